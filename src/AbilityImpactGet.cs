
/// <summary>
/// Builds the AbilityImpact object for an ability. GenerateAbilityImpact switches on the ability's
/// abilityType and creates a new instance of the matching impact class. For a few types it also
/// sets one field through an object initializer, then binds the instance to the actor and ability
/// with SetAbilityInfo. Several types share one class, and any abilityType without a case yields
/// null. Because every call constructs with new, each returned impact carries its own per-instance
/// state, such as the tile list in HeiAnQinXiImpact or the hit counts in QieGeImpact.
/// </summary>
public class AbilityImpactGet
{
    /// <summary>
    /// _ability must not be null, because its abilityType is read before any check. _actor is only
    /// forwarded to SetAbilityInfo. Callers must handle a null return, which happens for every
    /// abilityType that has no case below, including any enum value added without a matching case
    /// here.
    /// </summary>
    public static AbilityImpact GenerateAbilityImpact(AbilityInfo _ability, Actor _actor)
    {
        // Starting at null is what makes an unmatched type return null: there is no default
        // branch, so the switch leaves this value untouched.
        AbilityImpact impact = null;
        // Each case body assigns exactly one new object and breaks. No case body falls into
        // another, so the order of cases does not matter; only stacked labels share a body.
        switch (_ability.abilityType)
        { 
            case AbilityType.Property:
                impact = new PropertyImpact();
                break;
            case AbilityType.LianJi:
                impact = new LianJiImpact();
                break;
            case AbilityType.TuLu:
                impact = new TuLuImpact();
                break;
            case AbilityType.LingHunShouGe:
                impact = new LingHunShouGeImpact();
                break;
            case AbilityType.GuZhuYiZhi:
                impact = new GuZhuYiZhiImpact();
                break;
            case AbilityType.WanQiang:
                impact = new WanQiangImpact();
                break;
            case AbilityType.YingYong:
                impact = new YingYongImpact();
                break;
            case AbilityType.ZaiSheng:
                impact = new ZaiShengImpact();
                break;
            case AbilityType.XingYunNvShen:
                impact = new XingYunNvShenImpact();
                break;
            case AbilityType.ShengMingTouQu:
                impact = new ShengMingTouQuImpact();
                break;
            case AbilityType.BuBuWeiYing:
                impact = new BuBuWeiYingImpact();
                break;
            case AbilityType.GuLi:
                impact = new GuLiImpact();
                break;
            case AbilityType.HaoZhan:
                impact = new HaoZhanImpact();
                break;
            case AbilityType.YaoJiDaShi:
                impact = new YaoJiDaShiImpact();
                break;
            case AbilityType.MaoXianJia:
                impact = new MaoXianJiaImpact();
                break;
            case AbilityType.BuWenDingDaoDianTi:
                impact = new BuWenDingDaoDianTiImpact();
                break;
            case AbilityType.FanZhi:
                impact = new FanZhiImpact();
                break;
            // JuRen and JuRenTwo map to separate classes. The same holds for the other numbered
            // variants below (JiaoHua, ShunYi, PenHuo, ShiDun, YuanQi, MoHuaPiFu), so no behaviour
            // is shared between siblings through this switch.
            case AbilityType.JuRen:
                impact = new JuRenImpact();
                break;
            case AbilityType.JuRenTwo:
                impact = new JuRenTwoImpact();
                break;
            case AbilityType.GuDu:
                impact = new GuDuImpact();
                break;
            case AbilityType.JiaSi:
                impact = new JiaSiImpact();
                break;
            case AbilityType.ZhongShang:
                impact = new ZhongShangImpact();
                break;
            case AbilityType.GuangHuan:
                impact = new GuangHuanImpact();
                break;
            case AbilityType.NuLiZhu:
                impact = new NuLiZhuImpact();
                break;
            case AbilityType.JiTui:
                impact = new JiTuiImpact();
                break;
            case AbilityType.FuChou:
                impact = new FuChouImpact();
                break;
            case AbilityType.HunDunGongJi:
                impact = new HunDunGongJiImpact();
                break;
            // The four ShuXingXiShou cases all build ShuXingXiShouImpact and differ only in the
            // propertyType set by the initializer: ThunderAttack, FireAttack, PoisonAttack and
            // IceAttack, in case order. The initializer runs before SetAbilityInfo at the end, so
            // propertyType is already set when the instance is bound.
            case AbilityType.LeiShuXingXiShou:
                impact = new ShuXingXiShouImpact() { propertyType = PropertyType.ThunderAttack };
                break;
            case AbilityType.HuoShuXingXiShou:
                impact = new ShuXingXiShouImpact() { propertyType = PropertyType.FireAttack };
                break;
            case AbilityType.DuShuXingXiShou:
                impact = new ShuXingXiShouImpact() { propertyType = PropertyType.PoisonAttack };
                break;
            case AbilityType.BingShuXingXiShou:
                impact = new ShuXingXiShouImpact() { propertyType = PropertyType.IceAttack };
                break;
            case AbilityType.NengLiangXiQu:
                impact = new NengLiangXiQuImpact();
                break;
            case AbilityType.JingJi:
                impact = new JingJiImpact();
                break;
            case AbilityType.FanShang:
                impact = new FanShangImpact();
                break;
            case AbilityType.JiaoHua:
                impact = new JiaoHuaImpact();
                break;
            case AbilityType.ZiLiao:
                impact = new ZiLiaoImpact();
                break;
            case AbilityType.FenLie:
                impact = new FenLieImpact();
                break;
            case AbilityType.HeBing:
                impact = new HeBingImpact();
                break;
            // ZhongJi, BingDong, DianRan and ZhongDu share one body and build a plain
            // AttackAddBuffImpact with no extra field. XuanGuang and AttackAddBuff below build the
            // same class, so these six types are identical here and can only differ through the
            // _ability passed to SetAbilityInfo.
            case AbilityType.ZhongJi:
            case AbilityType.BingDong:
            case AbilityType.DianRan:
            case AbilityType.ZhongDu:
                impact = new AttackAddBuffImpact();
                break;
            // ShanBiAddBuff and CriticaAddBuff get their own classes rather than joining the
            // AttackAddBuffImpact group.
            case AbilityType.ShanBiAddBuff:
                impact = new ShanBiAddBuffImpact();
                break;
            case AbilityType.CriticaAddBuff:
                impact = new CriticaAddBuffImpact();
                break;
            case AbilityType.RuoDian:
                impact = new RuoDianImpact();
                break;
            case AbilityType.JiaoHuaTwo:
                impact = new JiaoHuaTwoImpact();
                break;
            case AbilityType.JiaoHuaThree:
                impact = new JiaoHuaThreeImpact();
                break;
            case AbilityType.TanLan:
                impact = new TanLanImpact();
                break;
            case AbilityType.MpHuiFu:
                impact = new MpHuiFuImpact();
                break;
            case AbilityType.RouBo:
                impact = new RouBoImpact();
                break;
            case AbilityType.NaiDa:
                impact = new NaiDaImpact();
                break;
            case AbilityType.BaoFa:
                impact = new BaoFaImpact();
                break;
            case AbilityType.XuShiDaiFa:
                impact = new XuShiDaiFaImpact();
                break;
            // Several class names from here on end in Imapct rather than Impact, so a search for
            // the Impact suffix alone will not find them.
            case AbilityType.TianShiJuanGu:
                impact = new TianShiJuanGuImapct();
                break;
            case AbilityType.ChaoFeng:
                impact = new ChaoFengImapct();
                break;
            case AbilityType.JingZhun:
                impact = new JingZhunImapct();
                break;
            case AbilityType.BianShen:
                impact = new BianShenImapct();
                break;
            case AbilityType.XuePingQiangHua:
                impact = new XuePingQiangHuaImapct();
                break;
            case AbilityType.XuanGuang:
                // XuanGuang reuses AttackAddBuffImpact, the same class as the ZhongJi group, but
                // through its own case label rather than that group's shared body.
                impact = new AttackAddBuffImpact();
                break;
            case AbilityType.EatHpAddBuff:
                impact = new EatHpAddBuffImpact();
                break;
            // The five QianFu cases all build QianFuImapct and differ only in sceneObjType: Water,
            // Magma, Poison, Thunder and YuanSu, in case order. As with propertyType above, the
            // field is set before SetAbilityInfo runs.
            case AbilityType.QianFuBing:
                impact = new QianFuImapct()
                {
                    sceneObjType = SceneObjType.Water,
                };
                break;
            case AbilityType.QianFuHuo:
                impact = new QianFuImapct()
                {
                    sceneObjType = SceneObjType.Magma,
                };
                break;
            case AbilityType.QianFuDu:
                impact = new QianFuImapct()
                {
                    sceneObjType = SceneObjType.Poison,
                };
                break;
            case AbilityType.QianFuThunder:
                impact = new QianFuImapct()
                {
                    sceneObjType = SceneObjType.Thunder,
                };
                break;
            case AbilityType.QianFuYuanSu:
                impact = new QianFuImapct()
                {
                    sceneObjType = SceneObjType.YuanSu,
                };
                break;
            case AbilityType.ShiDun:
                impact = new ShiDunImpact();
                break;
            case AbilityType.ChongSheng:
                impact = new ChongShengImpact();
                break;
            case AbilityType.TuLong:
                impact = new TuLongImpact();
                break;
            // TuLong and TuLongDefense are separate classes despite the shared prefix.
            case AbilityType.TuLongDefense:
                impact = new TuLongDefenseImpact();
                break;
            // AttackAddBuff is the sixth type mapped to AttackAddBuffImpact.
            case AbilityType.AttackAddBuff:
                impact = new AttackAddBuffImpact();
                break;
            case AbilityType.HurtAddBuff:
                impact = new HurtAddBuffImpact();
                break;
            // HurtAddBuff and HurtDelBuff build different classes; the mapping is one to one here.
            case AbilityType.HurtDelBuff:
                impact = new HurtDelBuffImpact();
                break;
            case AbilityType.HpAddBuff:
                impact = new HpAddBuffImpact();
                break;
            case AbilityType.PenHuo:
                impact = new PenhuoImapct();
                break;
            case AbilityType.PenHuoTwo:
                impact = new PenhuoTwoImapct();
                break;
            case AbilityType.PenhuoThree:
                impact = new PenhuoThreeImapct();
                break;
            case AbilityType.ShiDunTwo:
                impact = new ShiDunTwoImpact();
                break;
            case AbilityType.FuHuo:
                impact = new FuHuoImapct();
                break;
            case AbilityType.FanJi:
                impact = new FanJiImpact();
                break;
            case AbilityType.XingTai:
                impact = new XingTaiImapct();
                break;
            case AbilityType.Fushi:
                impact = new FushiImapct();
                break;
            case AbilityType.DuSu:
                impact = new DuSuImapct();
                break;
            case AbilityType.HeroHurt:
                impact = new HeroHurtImpact();
                break;
            case AbilityType.ZheShe:
                impact = new ZheSheImapct();
                break;
            case AbilityType.ShengQi:
                impact = new ShengQiImapct();
                break;
            case AbilityType.YuanQi:
                impact = new YuanQiImpact();
                break;
            case AbilityType.YuanQiTwo:
                impact = new YuanQiTwoImpact();
                break;
            case AbilityType.BingZhui:
                impact = new BingZhuiImpact();
                break;
            case AbilityType.HurtShare:
                impact = new HurtShareImpact();
                break;
            case AbilityType.WeiShe:
                impact = new WeiSheImpact();
                break;
            case AbilityType.MpToHp:
                impact = new MpToHpImpact();
                break;
            case AbilityType.YuanChengFanTan:
                impact = new YuanChengFanTanImpact();
                break;
            case AbilityType.WuWei:
                impact = new WuWeiImpact();
                break;
            case AbilityType.DuBao:
                impact = new DuBaoImpact();
                break;
            case AbilityType.TiaoPi:
                impact = new TiaoPiImpact();
                break;
            case AbilityType.LueDuo:
                impact = new LueDuoImpact();
                break;
            case AbilityType.ShunYi:
                impact = new ShunYiImpact();
                break;
            case AbilityType.ShunYiTwo:
                impact = new ShunYiTwoImpact();
                break;
            case AbilityType.MoveAddBuff:
                impact = new MoveAddBuffImpact();
                break;
            case AbilityType.MoveAddHp:
                impact = new MoveAddHpImpact();
                break;
            case AbilityType.DamageMianYi:
                impact = new DamageMianYiImpact();
                break;
            case AbilityType.ZiBao:
                impact = new ZiBaoImpact();
                break;
            case AbilityType.HurtAddHp:
                impact = new HurtAddHpImpact();
                break;
            case AbilityType.ChengMoAttack:
                impact = new ChengMoAttackImpact();
                break;
            case AbilityType.ZhiMingDaJi:
                impact = new ZhiMingDaJiImpact();
                break;
            case AbilityType.BingShuangDaJi:
                impact = new BingShuangDaJiImpact();
                break;
            case AbilityType.BaoFu:
                impact = new BaoFuImpact();
                break;
            case AbilityType.XingYun:
                impact = new XingYunImpact();
                break;
            case AbilityType.DaZaiBian:
                impact = new DaZaiBianImpact();
                break;
            case AbilityType.MoHuaPiFu:
                impact = new MoHuaPiFuImpact();
                break;
            case AbilityType.MoHuaPiFuTwo:
                impact = new MoHuaPiFuTwoImpact();
                break;
            case AbilityType.YuanSuHuiFu:
                impact = new YuanSuHuiFuImpact();
                break;
            case AbilityType.TianShenXiaFan:
                impact = new TianShenXiaFanImpact();
                break;
            case AbilityType.NengLiangJiZhong:
                impact = new NengLiangJiZhongImpact();
                break;
            case AbilityType.HeiAnBaoZha:
                impact = new HeiAnBaoZhaImpact();
                break;
            // HeiAnQinXiImpact keeps the tiles it blocks in a per-instance list, so each fresh
            // instance from this factory starts with none recorded.
            case AbilityType.HeiAnQinXi:
                impact = new HeiAnQinXiImpact();
                break;
            case AbilityType.JueDuiHeiAn:
                impact = new JueDuiHeiAnImpact();
                break;
            // XueTongImpact adds entries to, and clears, its mAbilityInfo.abilityPropertys, so the
            // ability data it holds changes at run time.
            case AbilityType.XueTong:
                impact = new XueTongImpact();
                break;
            case AbilityType.FenLieShangHai:
                impact = new FenLieShangHaiImpact();
                break;
            case AbilityType.QieGe:
                impact = new QieGeImpact();
                break;
            case AbilityType.WangZheZhiJian:
                impact = new WangZheZhiJianImpact();
                break;
            case AbilityType.BuMie:
                impact = new BuMieImpact();
                break;
            // NuCheShuImpact and TouShiCheShuImpact declare OnPerformDamage without override.
            // Building them here does not by itself make them act; a caller must invoke that
            // method on the returned object.
            case AbilityType.NuCheShu:
                impact = new NuCheShuImpact();
                break;
            case AbilityType.TouShiCheShu:
                impact = new TouShiCheShuImpact();
                break;
            case AbilityType.HuDunQiangHua:
                impact = new HuDunQiangHuaImpact();
                break;
            case AbilityType.MoFaDun:
                impact = new MoFaDunImpact();
                break;
        }
        // SetAbilityInfo runs once per new instance, only for a matched type, and after any
        // initializer field has been set.
        if (impact != null)
        {
            impact.SetAbilityInfo(_actor, _ability); 
        }
        // Nothing is cached: two calls with the same arguments return two separate objects with
        // separate state, or null for an unmatched type.
        return impact;
    }
}
