/*
 * Scroll item bound to an AttributeInfo. Each data change calls Refresh, which reads the current
 * data through curData.
 */
using UnityEngine;

/// <summary>
/// 角色属性项UI
/// </summary>
public class SlaveAttributeItemUI : BetterScrollObject
{
    public UISprite icon;
    public UILabel text;

    protected override void OnInit()
    {

    }

    /// <summary>
    /// The as-cast yields null when Data is not an AttributeInfo.
    /// </summary>
    AttributeInfo curData { get { return Data as AttributeInfo; } }

    protected override void OnChange()
    {
        Refresh();
    }

    public void Refresh()
    {
        AttributeInfo _info = curData;
    }
}
