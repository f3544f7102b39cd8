/// <summary>
/// 日志颜色
/// </summary>
public enum DebugColor
{
    White = 0,
    Red = 1,
    Green = 2,
    Blue = 3,
    Yellow = 4,
}
