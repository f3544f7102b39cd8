/// <summary>
/// Two selection modes numbered implicitly: combin = 0 and wash = 1.
/// </summary>
public enum SlaveChooseType
{
    combin,
    wash,
}
