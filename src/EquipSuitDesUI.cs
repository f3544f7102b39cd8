/*
 * Holds a transform and the UILabel component found on it.
 */
using UnityEngine;

public class EquipSuitDesUI
{
    public Transform tr;

    public UILabel desLab;

    public EquipSuitDesUI(Transform _tr)
    {
        tr = _tr;
        desLab = _tr.GetComponent<UILabel>();
    }
}
