/*
 * Builds a monster's runtime stats from its MobData config entry and exposes that entry's fields,
 * some with defaults or overrides applied. NewMobInfo loads the config, sets the level and then
 * runs OnInit, which applies the base property set, the level growth bonus, the configured
 * abilities and full hp. Each level change reruns SetGrowupProperty, which rebuilds
 * increaseProperty, and GetPropertyValue adds that table onto base values whenever basics are
 * requested. Changes to level and maxHp are reported through FireAttributeEvent, which raises the
 * base event and then a MobAttribute event carrying this instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MobInfo : ActorInfo
{
    protected MobData mMobData;

    /// <summary>
    /// Growth bonus per property, keyed by the int value of PropertyType; SetGrowupProperty clears
    /// and refills it on each call, and GetPropertyValue reads it.
    /// </summary>
    protected Dictionary<int, int> increaseProperty = new Dictionary<int, int>();

    protected ProtectInt mLevel = 0;
    public override int level
    {
        get { return mLevel; }
        set 
        { 
            if (mLevel != value)
            {
                // The event parameter is built before mLevel is overwritten so it carries both the
                // new and the old level.
                PropertyValueParam attrValueParam = new PropertyValueParam(value, mLevel);
                attrValueParam.propertyName = PropertyName.Level;
                mLevel = value;
                // mLevel is assigned before this call because SetGrowupProperty reads the level
                // property as well as its argument.
                SetGrowupProperty(mLevel);
                PropertyChange(false);
                FireAttributeEvent(attrValueParam);
            }
        }
    }

    public override int maxHp
    {
        get
        {
            return mMaxHp;
        }
        protected set
        {
            if (mMaxHp != value)
            {
                // Current hp moves by the same amount as the cap, so raising maxHp from 100 to 150
                // takes hp from 80 to 130, and lowering it takes the difference off hp.
                int incVal = (value - mMaxHp);
                PropertyValueParam attrValueParam = new PropertyValueParam(value, mMaxHp);
                attrValueParam.propertyName = PropertyName.MaxHp;
                mMaxHp = value;
                hp += incVal;
                FireAttributeEvent(attrValueParam);
            }
        }
    }

    public int configID { get { return mMobData.id; } }

    private MobInfo()
    {
    }

    public static MobInfo NewMobInfo(int _configId)
    {
        // Level 0 is read by the two-argument overload as "use the level from the config".
        return NewMobInfo(_configId, 0);
    }

    public static MobInfo NewMobInfo(int _configId, int _level=0)
    {
        MobData data = LoaderManager.Instance.GetConfigData<MobData>(_configId);

        if (data != null)
        {
            MobInfo info = new MobInfo();
            // The runtime id comes from the object's hash code and is kept apart from the config
            // id that configID exposes.
            info.id = info.GetHashCode();
            // mMobData must be assigned before level, because the level setter calls
            // SetGrowupProperty, which reads the config.
            info.mMobData = data;

            if(_level == 0)
            {
                info.level = data.level;
            }
            else
            {
                info.level = _level;
            }            

            // OnInit runs after the level is set, so it applies growth for the final level and
            // fills hp to the resulting maxHp.
            info.OnInit();

            return info;
        }

        // An unknown config id gives null, so callers must check the result.
        return null;
    }

    /// <summary>
    /// 怪物怪物奖励
    /// </summary>
    public int rewardId
    {
        get { return mMobData.protectRewardID; }
    }
    /// <summary>
    ///跟随主人的碎片掉落组id
    /// </summary>
    public int oneRewardId
    {
        get { return mMobData.oneRewardId; }
    }
    /// <summary>
    /// 怪物怪物掉落的金币数量
    /// </summary>
    public int rewardGold
    {
        get { return mMobData.protectGold; }
    }
    /// <summary>
    /// 怪物掉落的营地经验数量
    /// </summary>
    public int rewardExp
    {
        get { return mMobData.protectExp; }
    }
  
    public int attackRange
    {
        get
        {
            // A custom range of 0 means none was set and the config range is used; any non-zero
            // value set through curstomAttackRange wins.
            if (mCurstomAttackRange == 0)
            {
                return mMobData.attackRange;
            }
            else
            {
                return mCurstomAttackRange;
            }
        }
    }
    /// <summary>
    /// 自定义攻击距离  (直接求怪的最大距离 , 备战防线使用 小怪可以发挥最大战力)
    /// </summary>
    private int mCurstomAttackRange;

    public int curstomAttackRange
    {
        set { mCurstomAttackRange = value; }
    }

    public string name    {        get {   return LanguageManager.Instance.GetLanguage(mMobData.nameLid);       }   }
    /// <summary>
    /// 名字颜色 0：白色  1黄色   2红色   3 绿色
    /// </summary>
    public Color nameColor
    {
        get
        {
            if (mMobData.colorType == 1)
            {
                return Color.yellow;
            }
            else if (mMobData.colorType == 2)
            {
                return Color.red;
            }
            else if (mMobData.colorType == 3)
            {
                return Color.green;
            }
            // colorType 0 and any value other than 1, 2 or 3 fall back to white.
            return Color.white;
        }
    }

    /// <summary>
    /// 小于2为近战  大于等于2视为远程
    /// </summary>
    public bool longDistance     {   get { return mMobData.attackRange > 1; }        }

    public bool sleep    {        get {   return mMobData.sleep == 1;}       }
    public int handbookId    {   get {   return mMobData.handbookID;}   }


    /// <summary>
    /// 提醒范围
    /// </summary>
    public int warningRange
    {
        get { return mMobData.warningRange; }
    }

    public AttackType attackType
    {
        get
        {
            // AttackType.None marks no override; any other value set through curstomAttackType
            // replaces the config's attack type.
            if (mCurstomAttackType == AttackType.None)
            {
                return (AttackType)mMobData.attackType;
            }
            else
            {
                return mCurstomAttackType;
            }
        }
    }

    public WeaponType weaponType
    {
        get
        {
            return (WeaponType)mMobData.weaponType;
        }
    }

    public AttackType curstomAttackType
    {
        set
        {
            mCurstomAttackType = value;
        }
    }
    private AttackType mCurstomAttackType = AttackType.None;

    public override string bullettPath
    {
        get {
            // An empty config path yields an empty string rather than the bare prefix.
            if (!string.IsNullOrEmpty(mMobData.bullettPath))
            {
                return "Prefabs/Effect/" + mMobData.bullettPath;
            }
            return "";
        }
    }

    public override string bulletExplosionPath
    {
        get
        {
            if (!string.IsNullOrEmpty(mMobData.bulletExplosionPath))
            {
                return "Prefabs/Effect/" + mMobData.bulletExplosionPath;
            }
            return "";
        }
    }

    public override float scale
    {
        get
        {
            // A scale of 0 in config is read as unset and shown at normal size.
            if (mMobData.scale == 0)
            {
                return 1f;
            }
            return mMobData.scale;
        }
    }

    public List<MobRewardData> GetMobRewardDataList()
    {
        // Returns null, not an empty list, when the config has no reward ids; an empty list can
        // still come back when none of the ids resolve.
        if (string.IsNullOrEmpty( mMobData.mobRewardID))
        {
            return null;
        }
        List<int> idList = Utils.GetIntListByComma(mMobData.mobRewardID);
        List<MobRewardData> mobRewardList = new List<MobRewardData>();
        for (int i = 0; i < idList.Count; i++)
        {
            MobRewardTypeData mobRewardType = LoaderManager.Instance.GetConfigData<MobRewardTypeData>(idList[i]);
            if (mobRewardType != null)
            {
                // The lookup key packs the reward type with the level clamped to 1..maxLevel: type
                // 12 at level 35 with maxLevel 30 reads entry 12030. Types or entries missing from
                // config are skipped.
                int mobLevel = Mathf.Clamp(level, 1, mobRewardType.maxLevel);
                MobRewardData mobReward = LoaderManager.Instance.GetConfigData<MobRewardData>(mobRewardType.id * 1000 + mobLevel);
                if (mobReward != null)
                {
                    mobRewardList.Add(mobReward);
                }
            }
        }
        return mobRewardList;
    }

    protected override void FireAttributeEvent(PropertyValueParam _attrValueParam)
    {
        base.FireAttributeEvent(_attrValueParam);
        EventGenerator.FireEvent<MobInfo, PropertyValueParam>(GeneratorType.MobAttribute, this, _attrValueParam);
    }

    protected void OnInit()
    {
        // Base stats first, then growth for the current level, then PropertyChange(true); growth
        // is recomputed here even though the level setter already ran it.
        SetBaseProperty(mMobData.propertyId);
        SetGrowupProperty(level);

        PropertyChange(true);

        //自动带上怪物技能列表
        if (!string.IsNullOrEmpty(mMobData.abilityID))
        {
            List<int> results = Utils.GetIntListByComma(mMobData.abilityID);
            for (int i = 0; i < results.Count; i++)
            {
                // AddAbilityInfo can return null; abilities it finds are equipped at level 1
                // whatever the monster's level.
                AbilityInfo abilityInfo = AddAbilityInfo(results[i]);
                if (abilityInfo != null)
                {
                    abilityInfo.isEquip = true;
                    abilityInfo.level = 1;
                }
            }
        }

        // hp is set through the field after all stats are applied, so the monster starts at full
        // health without going through the maxHp setter.
        mHp = maxHp;
    }

    private void SetGrowupProperty(int _level)
    {
        //有技能递增则用累计技能递增
        if(!string.IsNullOrEmpty(mMobData.growupPropertyId))
        {
            //根据当前等级将累计技能递增规则转换为增加技能属性增加规则
            increaseProperty.Clear();
            // growupPropertyId is a comma list of level:propertyId pairs read in order, each
            // covering the levels from the previous pair's level up to its own; int.Parse throws
            // on a malformed entry.
            string[] pairs = mMobData.growupPropertyId.Split(',');
            int index = 1;
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] pair = pairs[i].Split(':');
                // With pairs 10:A,20:B at level 15, A adds 9 times its values (10-1), index
                // becomes 10, then B adds 5 times (15-10) and the loop stops because 15 <= 15.
                // Both callers pass the current level, so level and _level agree here.
                int pLevel = Mathf.Min(int.Parse(pair[0]), level);
                int propertyConfigId = int.Parse(pair[1]);
                var attrset = LoaderManager.Instance.GetConfigData<PropertyData>(propertyConfigId).attributeSet;
                foreach (var item in attrset)
                {
                    if (increaseProperty.ContainsKey(item.Key))
                    {
                        increaseProperty[item.Key] += item.Value * (pLevel - index);
                    }
                    else
                    {
                        increaseProperty[item.Key] = item.Value * (pLevel - index);
                    }
                }
                
                index = pLevel;
                if (_level <= pLevel)
                {
                    PropertyChange(false);
                    return;
                }
            }
        }
        else if (mMobData.increasePropertyId != 0)//无累计技能递增则添加固定技能增加属性
        {
            increaseProperty.Clear();
            PropertyData pData = LoaderManager.Instance.GetConfigData<PropertyData>(mMobData.increasePropertyId);
            if (pData != null)
            {
                var attrset = pData.attributeSet;
                foreach (var item in attrset)
                {
                    // Fixed growth scales from level 1: a property worth 20 per level gives 80 at
                    // level 5 and nothing at level 1.
                    increaseProperty[item.Key] = item.Value * (_level - 1);
                }

                PropertyChange(false);
                return;
            }
            // A missing config only logs; increaseProperty was already cleared, so no growth bonus
            // remains.
            Debuger.LogError("Can not find the increaseProperty = " + mMobData.increasePropertyId);
        }        
    }

    /// <summary>
    /// 是否为Boss
    /// </summary>
    public bool isBoss
    {
        get
        {
            return mMobData.boss > 0;
        }
    }

    public bool isSpec
    {
        get
        {
            return mMobData.outOf == 1;
        }
    }
    /// <summary>
    /// 对应的移动音效
    /// </summary>
    public string moveSound
    {
        get { return mMobData.moveSound; }
    }
    /// <summary>
    /// 对应的攻击音效
    /// </summary>
    public string attackSound
    {
        get { return mMobData.attackSound; }
    }
    /// <summary>
    /// 对应的受击音效
    /// </summary>
    public string hurtSound
    {
        get { return mMobData.hurtSound; }
    }

    public override bool ignoreZhongDu
    {
        get
        {
            return mMobData.ignoreZhongDu > 0;
        }
    }

    public override bool ignoreAllKill
    {
        get
        {
            return mMobData.ignoreAllKill > 0;
        }
    }

    public int race
    {
        get { return mMobData.mobType; }
    }

    public MoveType moveType
    {
        get { return (MoveType)mMobData.moveType; }
    }

    public int slaveID
    {
        get { return mMobData.slaveID; }
    }

    public override int GetBuildIngDamage(BuildingSkillType _type)
    {       
        if (_type == BuildingSkillType.zhaDan)
        { 
            // zhaDan damage comes from the player's own building skill: 0 if the player lacks it,
            // at least 1 otherwise.
            BuildSkillInfo buildSkillInfo = PlayerInfo.instance.GetBuildSkillInfo(_type);
            if (buildSkillInfo == null)
            {
                return 0;
            }
            return Mathf.Max(1, buildSkillInfo.damage);
        }

        int selfDamage = GameUtils.GetBuildIngDamage(_type);

        //仙晶减伤
        if (_type == BuildingSkillType.nuChe
            || _type == BuildingSkillType.xianJin
            || _type == BuildingSkillType.dianTa
            || _type == BuildingSkillType.touShiQi
            )
        {
            int xianjingJS = GetProperty(PropertyType.XianJingDefense);
            // XianJingDefense is in ten-thousandths: 200 damage with 2500 defense becomes 200 *
            // 7500 / 10000 = 150, with integer truncation.
            selfDamage = selfDamage * (10000 - xianjingJS) / 10000;
        }

        // Floored at 1, so even a reduction of 10000 or more still deals 1 damage.
        return Mathf.Max(1, selfDamage);
    }

    protected override int GetPropertyValue(PropertyType _propertyType, PropertyPart _part = PropertyPart.all)
    {
        int baseValue = base.GetPropertyValue(_propertyType, _part);

        // The growth bonus is added only when the requested part includes basics.
        if ((_part & PropertyPart.basics) > 0)
        {
            int additionValue;
            // TryGetValue leaves additionValue at 0 when the property has no growth entry.
            increaseProperty.TryGetValue((int)_propertyType, out additionValue);
            baseValue += additionValue;

        }

        return baseValue;
    }

    /// <summary>
    /// 恢复基础属性
    /// </summary>
    public void ResetToBaseProperty()
    {
        // Only the base set is reapplied; increaseProperty is untouched, so the level growth bonus
        // still applies through GetPropertyValue.
        SetBaseProperty(mMobData.propertyId);
    }

    public string equipName
    {
        get { return mMobData.equipName; }
    }
}
