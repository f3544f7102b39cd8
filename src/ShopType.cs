/// <summary>
/// moneyShop = 0 and goldShop = 1, so casting between this enum and ShopPriceType swaps gold and
/// money.
/// </summary>
public enum ShopType
{
    moneyShop,
    goldShop,
}
