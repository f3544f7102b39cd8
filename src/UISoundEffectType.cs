/// <summary>
/// Two UI sound categories: buttonClick = 0 and other = 1.
/// </summary>
public enum UISoundEffectType
{
    buttonClick,
    other,
}
