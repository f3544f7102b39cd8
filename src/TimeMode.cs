/// <summary>
/// Once = 0 is the default value; Loop = 1.
/// </summary>
public enum TimeMode
{
    Once,
    Loop,
}
