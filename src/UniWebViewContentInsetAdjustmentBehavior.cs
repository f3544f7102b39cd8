/// <summary>
/// Inset adjustment modes numbered implicitly, from Automatic = 0 to Always = 3.
/// </summary>
public enum UniWebViewContentInsetAdjustmentBehavior
{
    Automatic,
    ScrollableAxes,
    Never,
    Always,
}
