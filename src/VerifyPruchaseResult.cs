//苹果内购验证后台返回码
public enum VerifyPruchaseResult
{
    /// <summary>
    /// Because none is 0, an unset result reads as none rather than pass or fail.
    /// </summary>
    none = 0,
    pass = 1,
    fail = 2,
}
