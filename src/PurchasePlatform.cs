//需与proto里字段一致
public enum PurchasePlatform
{
    /// <summary>
    /// Explicit values 0 to 3 stay fixed even if the members are reordered.
    /// </summary>
    apple = 0,
    google = 1,
    wechat = 2,
    ali = 3
}
