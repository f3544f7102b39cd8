using DraviLix;

public enum StorePageType
{
    /// <summary>
    /// all is 0 and Sword is 2, so 1 names no page.
    /// </summary>
    all, 
    Sword = 2 ,//剑
    Sarmour = 3 ,//衣    
    Helmet = 4,//帽    
    Glove = 5,//手套    
    Streasuer = 6,//鞋    
    Ring = 7 ,//指环
    SleftJewelry = 8,//左饰品    
    SrightJewelry = 9,// 右饰品    
}
