/// <summary>
/// Notice ids (GameNoticeData rows) of confirm windows.
/// </summary>
public enum ConfirmId
{
    confirmUnlockSolt = 251,
}
