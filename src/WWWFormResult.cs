//服务器通讯结果
public enum WWWFormResult
{
    /// <summary>
    /// Success is 0, so an unassigned result reads as success.
    /// </summary>
    Success = 0, //成功
    fail = 1, //失败
}
