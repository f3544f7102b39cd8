/// <summary>
/// Number constants. TENMILLION is the count of DateTime ticks in one second.
/// </summary>
public class NumberConst
{
    public const int TENTHOUSAND = 10000;
    public const long TENMILLION = 10000000;
}
