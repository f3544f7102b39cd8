/// <summary>
/// 日志优先级：High 不受 debugerMask 过滤
/// </summary>
public enum LogPriority
{
    Normal = 0,
    High = 1,
}
