/// <summary>
/// Lists character property kinds. Every member before FireSubDamageRate takes its value from
/// declaration order, so moving or inserting a member renumbers every implicit member after it.
/// </summary>
public enum PropertyType
{
    /// <summary>
    /// None is 0, so an unset PropertyType field reads as None.
    /// </summary>
    None,
    MaxHp,
    MaxHpRate,
    MaxMp,
    Disrupting,
    LifeDamageRate,
    PhysicalDamageRate,
    ReboundDamageRate,
    ReboundMinDamage,
    PhysicalAttack,
    FireAttack,
    ThunderAttack,
    PoisonAttack,
    IceAttack,
    PhysicalAttackRate,
    FireAttackRate,
    ThunderAttackRate,
    PoisonAttackRate,
    IceAttackRate,
    PhysicalDefense,
    FireDefense,
    ThunderDefense,
    PoisonDefense,
    IceDefense,
    PhysicalDefenseRate,
    FireDefenseRate,
    ThunderDefenseRate,
    PoisonDefenseRate,
    IceDefenseRate,
    CriticalDamage,
    Critical,
    Dodge,
    MoveSpeed,
    Luck,
    XuePingAdd,           // 血瓶恢复值追加值
    XuePingAddRate,       // 血瓶恢复率
    MaxMpRate,            // 最大Mp增幅
    XianJingAttack,       // 仙晶加成攻击力
    XianJingDefense,      //仙晶加成防御力
    DisruptingValue,        // 乱流时间固定值
    Hit,                    // 命中率
    KangBao,                // 抗爆
    FireDefenseSubRate,     // 火防御减伤率
    ThunderDefenseSubRate,  // 雷防御减伤率
    PoisonDefenseSubRate,   // 毒防御减伤率
    IceDefenseSubRate,      // 冰防御减伤率

    FixedDamage,            // 闪躲后固定伤害

    PhysicalSubDamageRate,  // 物理防御概率
    PhysicalFixDamage,      // 物理防御固定伤害
    ZhiLiaoXiaoGuo,         // 治疗效果增强
    FireCritical,
    ThunderCritical,
    PoisonCritical,
    IceCritical,
    /// <summary>
    /// Pinned to 55 while IceCritical above is 53, so no member has the value 54. A member inserted
    /// above this line renumbers the earlier members but not this one.
    /// </summary>
    FireSubDamageRate = 55,     // 火女5技能 抵挡属性伤害概率
    ThunderSubDamageRate,     // 雷女5技能
    PoisonSubDamageRate,     // 毒女5技能
    IceSubDamageRate,     // 冰女5技能
    /// <summary>
    /// Numbering continues from 55, giving ThunderSubDamageRate 56, PoisonSubDamageRate 57,
    /// IceSubDamageRate 58 and CriticalDamageSub 59.
    /// </summary>
    CriticalDamageSub,          // Carrying 5技能减少Boss造成的伤害倍率（技能需要更改数值id为5的类型使用）
}
