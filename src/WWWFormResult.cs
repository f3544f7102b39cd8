//服务器通讯结果
public enum WWWFormResult
{
    /// <summary>
    /// success is 0, so an unassigned result reads as success.
    /// </summary>
    success = 0, //成功
    fail = 1, //失败
}
