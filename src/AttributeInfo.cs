/// <summary>
/// Pairs a property type with the raw integer value it holds.
/// </summary>
public class AttributeInfo
{
    public PropertyType type;
    public int value;
}
