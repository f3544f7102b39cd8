/*
 * Shows one property with a range value, so a minimum of 5 and a maximum of 12 render as "5-12",
 * next to its display name and an icon named after the enum value.
 */
using UnityEngine;

public class Property5 : MonoBehaviour
{
    public UILabel propertyName;
    public UISprite icon;
    public UILabel propertyValue;

    public void RefreshProperty(PropertyType _propertyType, int _minValue, int _maxValue)
    {
        propertyName.text = Utils.GetPropertyCnName(_propertyType);
        propertyValue.text = _minValue.ToString() + "-" + _maxValue.ToString();
        icon.spriteName = _propertyType.ToString();
    }
}
