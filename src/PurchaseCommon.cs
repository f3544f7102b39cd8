using UnityEngine.Networking;
/// <summary>
/// 平台信息
/// </summary>
public class PurchaseProduct
{
    public string productIdentifier;                //产品ID
    /// <summary>
    /// This holds the store's formatted price with its currency sign, a display string rather than
    /// a number.
    /// </summary>
    public string price;                            //正式商店价格 (示例 $1.99,  ￥6)
    public string localizedTitle;
    public string localizedDescription;
}

/// <summary>
/// 充值交易记录
/// </summary>
public class PurchaseTransaction
{
    public string transaction_id;
    public string verifyStr;                    //验证信息
    public string jsonPayload;                  //充值记录
    public string purchase_id;                  //充值商品ID
    public VerifyPruchaseResult result;          //校验结果
    public PurchasePlatform platform;
    public int tryCount;
}
