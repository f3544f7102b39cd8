/// <summary>
/// Toolbar placement: Top = 0 is the default, and Bottom = 1.
/// </summary>
public enum UniWebViewToolbarPosition
{
    Top,
    Bottom,
}
