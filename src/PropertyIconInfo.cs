/// <summary>
/// Describes a property reward such as gold, money, exp or skill points as an icon entry. Its type,
/// icon name, display name, count and quality are all derived from the property name and value.
/// </summary>
public class PropertyIconInfo : IComonIconInfo
{
    public PropertyName pName;
    public int value;
    public PropertyIconInfo(PropertyName _pname, int _value)
    {
        pName = _pname;
        value = _value;
    }
    public virtual ComonIconInfoType commonType
    {
        get
        {
            return ComonIconInfoType.property;
        }
    }
    public string icon
    {
        get
        {
            // Only the four listed properties have an icon name; any other property gets an empty
            // string.
            switch (pName)
            {
                case PropertyName.Gold:
                    return "coin";
                case PropertyName.Money:
                    return "lansezuanshi";
                case PropertyName.Exp:
                    return "exp";
                case PropertyName.SkillPoint:
                    return "kejidian";
            }
            return "";
        }
    }
    public string name
    {
        get
        {
            return Utils.GetPropertyCnName(pName);
        }
    }
    public int count
    {
        get
        {
            return value;
        }
    }
    public ItemQualityType quality
    {
        get
        {
            // Money and skill points show as orange, and every other property shows as blue.
            if (pName == PropertyName.Money || pName == PropertyName.SkillPoint)
            {
                return ItemQualityType.Orange;
            }
            return ItemQualityType.Blue;
        }
    }
}
