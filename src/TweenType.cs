/// <summary>
/// Tween kinds numbered in declaration order, from TweenPosition = 0 through CustomTween = 5.
/// </summary>
public enum TweenType
{
    TweenPosition,
    TweenScale,
    TweenRotation,
    TweenColor,
    TweenAlpha,
    CustomTween,
}
