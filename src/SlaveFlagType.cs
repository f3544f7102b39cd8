/// <summary>
/// A single member, isLock = 0; the enum is not declared with [Flags].
/// </summary>
public enum SlaveFlagType
{
    isLock,
}
