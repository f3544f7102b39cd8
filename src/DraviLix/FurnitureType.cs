namespace DraviLix
{
    /// <summary>
    /// 装置类型
    /// </summary>
    public enum FurnitureType
    {
        /// <summary>
        /// The explicit numbers run 0 to 3, and Door is the default.
        /// </summary>
        Door = 0,       // 门
        Drop = 1,       // 掉落陷阱
        Chest = 2,      // 宝箱
        Barrel = 3,     // 木桶
    }
}
