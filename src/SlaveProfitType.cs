using DraviLix;

public enum SlaveProfitType
{
    /// <summary>
    /// No member is 0, so default(SlaveProfitType) matches no named value.
    /// </summary>
    Money = 1,// 金币
    Seoul = 2,  // 魂币
    Coin = 3,  // 铜钱
    TieKuang = 4,
    TongKuang = 5,
}
