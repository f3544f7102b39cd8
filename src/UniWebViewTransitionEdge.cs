/// <summary>
/// None = 0 is the default, followed by Top, Left, Bottom and Right as 1 to 4.
/// </summary>
public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right,
}
