/// <summary>
/// Every value is explicit, so adding members shifts nothing. The values fall in groups 1–20, 30,
/// 50–51, 100–104 and 200–228, and 204 is unused. No member is 0, so default(SpecPropertyType) is
/// unnamed.
/// </summary>
public enum SpecPropertyType
{
    ability = 1,        // 功能类
    dieCount = 2,       // 复活牌数量
    /// <summary>
    /// 金币增加值
    /// </summary>
    goldAdd = 3,        // 金币收益增加值
    expAdd = 4,
    proficiencyAdd = 5,
    hangupTime = 6,
    atkAdd = 7,
    diePenalty = 8,
    adMoney = 9,
    /// <summary>
    /// 方块MP消耗比例
    /// </summary>
    floorMpCostRate = 10,    // 方块 MP消耗比例
    tieqiaoMpCostRate = 11,  // 重器 MP消耗比例
    zhaDanMpCostRate = 12,  // 炸弹 MP消耗比例
    xuePingMpCostRate = 13,  // 血瓶 MP消耗比例
    huoJuMpCostRate = 14,  // 火炬 MP消耗比例
    timeStopMpCostRate = 15,  // 懒怠卷 MP消耗比例
    luopanCostRate = 16, // 罗盘
    buffItemCostRate = 17, // 道具 mp消耗比例
    nuCheCostRate = 18, // 奴隶冲刺 mp消耗比例
    toushiqiCostRate = 19, // 透视镜 mp消耗比例
    reviveMp = 20,//神魂卷回复值（命令方尘灵魂提升）
    /// <summary>
    /// This is 30, while PropertyType.XuePingAdd is 34. Casting between the enums does not preserve
    /// the name.
    /// </summary>
    XuePingAdd = 30,  // 血瓶恢复值追加值(命令方尘增幅)
    removeDebuff = 50,          // 去除负面效果
    hpRateAdd = 51,       // 血量百分比增加
    adGold = 100,       // 广告金币增加值（命令方尘增幅）
    adMaoXianjia = 101,  // 广告毛线甲增加值
    equipSuit = 102,  // 套装属性
    damnationHurt = 103,    // 天谴伤害
    shilingCountAdd = 104,  // 试炼次数增加

    meetLevel = 200,    // 遇见货物质量
    bagCapacity = 201,  // 背包容量
    storeCapacity = 202,  // 货品商店容量增加
    slaveCapacity = 203,    // 魂典容量增加
    /// <summary>
    /// 204 is skipped, so casting 204 gives an unnamed value.
    /// </summary>
    shopPriceDown = 205,    // 命令式魂店铺下降比例
    slaveGrabNum = 206,  // 奴隶递补数量
    trainMobNum = 207,    // 击杀怪物数量增加
    killMobGoldAdd = 208,           // 击杀怪物获得的金币量增加
    killMobExpAdd = 209,           // 击杀怪物获得的经验量增加
    hangupMobGoldAdd = 210,           // 挂机怪物获得的金币量增加
    hangupMobExpAdd = 211,           // 挂机怪物获得的经验量增加
    hangupSubTime = 212,             // 挂机时间减少时间增加（命令方尘增幅）
    towerShopCost = 213,                // 苦难之塔商店花费
    famShopCost = 214,                  // 卢恩商店花费
    slaveSpecRate = 215,                // 扫荡命运魂典掉落奖励增幅
    famSpecMobAwardRate = 216,           // 卢恩奖励增加
    towerSpecMobAwardRate = 217,        // 苦难之塔奖励增加
    famDoublePointRate = 218,           // 卢恩额外奖励几率
    towerDoublePointRate = 219,           // 苦难之塔额外奖励几率
    dayAotoCombatCount = 220,           // 每日挂机时间增加
    famBossExExpRate = 221,         // 额外获得卢恩boss额外经验 key:甲种怪物经验增加
    towerLevelExExpRate = 222,         // 额外获得的苦难之塔通过每层额外经验  key:乙种怪物经验增加
    trainMobExExpRate = 223,         // 额外击败一个试炼场怪物所获得的经验 key:丙种怪物经验增加
    famBossExGoldRate = 224,        // 额外获得卢恩boss金币 key:丁种怪物金币增加
    towerLevelExGoldRate = 225,        // 额外获得苦难之塔通关每层的金币 key:戊种怪物金币增加
    trainMobExGoldRate = 226,         // 额外获得击败试炼场怪物所获得的金币 keyL:己种怪物金币增幅
    famTurntableDoubelRate = 227,          // 卢恩转盘双倍概率 抽奖可额外获得双倍奖励
    resolveGoldRate = 228,  // 分解获得金币增幅
}
