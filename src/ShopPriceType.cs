/// <summary>
/// Currency kinds gold = 0 and money = 1; ShopType lists these two in the reverse order.
/// </summary>
public enum ShopPriceType
{
    gold,
    money,
}
