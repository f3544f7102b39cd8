/// <summary>
/// Operations drop, levelup, up and eatbook, numbered 0 to 3 in declaration order.
/// </summary>
public enum SlaveOpType
{
    drop,
    levelup,
    up,
    eatbook,
}
