public enum StoreSelectType
{
    /// <summary>
    /// ability is 0 and so is the default selection.
    /// </summary>
    ability,        // 属性
    suit,           // 套装
}
