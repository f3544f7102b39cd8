/*
 * Shows one property as its display name, an integer value and an icon whose sprite name is the
 * enum value's name.
 */
using UnityEngine;

public class Property4 : MonoBehaviour
{
    public UILabel propertyName;
    public UISprite icon;
    public UILabel propertyValue;

    public void RefreshProperty(PropertyType _propertyType, int _value)
    {
        propertyName.text = Utils.GetPropertyCnName(_propertyType);
        propertyValue.text = _value.ToString();
        icon.spriteName = _propertyType.ToString();
    }
}
