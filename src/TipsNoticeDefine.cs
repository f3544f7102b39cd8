/// <summary>
/// Notice ids (GameNoticeData rows) that MainGame shows for the server time check, the version
/// check and sharing.
/// </summary>
public enum TipsNoticeDefine
{
    LOGWWW_FAIL = 247,
    Version_Tip = 248,
    MSG_SHARE_SUCCESS = 249,
    MSG_SHARE_FAIL = 250,
}
