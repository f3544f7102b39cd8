/*
 * Wraps a UI node whose "icon" and "value" children are looked up once; SetProperty uses the
 * PropertyType name as the sprite name and prefixes the value with a plus, so 5 shows "+5".
 */
using UnityEngine;

/// <summary>
/// 属性加成UI
/// </summary>
public class PropertyAddUI
{
    public Transform tr;

    protected UISprite mSprIcon;
    protected UILabel mLabValue;

    public PropertyAddUI(Transform _tr)
    {
        tr = _tr;
        mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
        mLabValue = _tr.Find("value").GetComponent<UILabel>();
    }

    public void SetProperty(PropertyType _type,int _value)
    {
        mSprIcon.spriteName = _type.ToString();
        mLabValue.text = "+" + _value;
    }
}
