/// <summary>
/// Node kinds in which none = 0 is the value of an unset field.
/// </summary>
public enum ThingNodeType
{
    none,
    useItem,
    moveTo,
    interactive,
}
