/// <summary>
/// Purchase outcomes with explicit values: success is 0, and every failure case is nonzero.
/// </summary>
public enum PurchaseProductBuyResult
{
    success = 0,
    fail = 1,
    canceled = 2,
    verifyFail = 3,
}
