/// <summary>
/// 购买平台类型
/// </summary>
public enum PurchasePlatform
{
    apple,
    wechat,
    ali,
}
