// Stand-in for the ReorderableList inspector helper: the attribute and the GameObject list it draws in the editor.
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ReorderableListAttribute : Attribute
{
    public string Tooltip;

    public ReorderableListAttribute(string tooltip)
    {
        Tooltip = tooltip;
    }
}

[Serializable]
public class ReorderableList_GameObject
{
    public List<GameObject> List;
}
