/*
 * Holds the player character's whole state: level and experience, currencies and counters kept as
 * ProtectInt, several equipment loadouts, abilities, weapon proficiency, building skills, skill
 * trees, followers (slaves), saved buffs and game memories. Most setters compare against the old
 * value, write the backing field and then report the change through FireAttributeEvent, which also
 * broadcasts a PlayerAttribute event. Derived stats come from GetPropertyValue, which stacks
 * equipment, capped extra properties, proficiency, challenge awards, suits and secret-area buffs
 * on the base. Level, equipment and loadout changes then call OnUpdateAbilityAddLevel and
 * PropertyChange to refresh them. Init must run first: it publishes the static instance, builds
 * the loadouts and suit controller, and then either restores a protobuf save through Restore or
 * seeds a new character; SaveData writes the same fields back out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NFMsg;
using ProtoBuf;
public class PlayerInfo : ActorInfo
{
    /// <summary>
    /// Set in Init. Several members read their values through this static instead of through this,
    /// so they only agree with the object that last ran Init.
    /// </summary>
    public static PlayerInfo instance;

    public string name;


    /// <summary>
    /// Written to and read from the save's edsKey field; nothing else in this class reads it.
    /// </summary>
    public string edsKeyPlayerID;

    /// <summary>
    /// Per-level config row loaded by UpdateLevelConfig. maxExp, deathGold and deathExp read it, so
    /// it must be loaded before any of them is used.
    /// </summary>
    protected PlayerData mPlayerData = null;
    /// <summary>
    /// Config row for the current hero, loaded by UpdateHeroConfig. While it is null, the
    /// animation, model and name members fall back to fixed defaults and weaponTypeList is null.
    /// </summary>
    protected HeroData mHeroData = null;

    /// <summary>
    /// One equipment set per loadout slot; mEquipInfoIndex picks the active one. Every slot is
    /// filled with a PlayerEquipInfo in Init, so the array holds nulls until Init has run.
    /// </summary>
    protected PlayerEquipInfo[] mListPlayerEquipInfo = new PlayerEquipInfo[PlayerEquipInfo.equipInfoCount];
    protected int mEquipInfoIndex = 0;

    /// <summary>
    /// Created in Init with this player. GetPropertyValue, GetParam and the other parameter lookups
    /// read it, so it must exist before they are called.
    /// </summary>
    public EquipSuitCtrl equipSuitCtrl = null;
    /// <summary>
    /// Basics-part value of each shown property type, recorded at the end of every PropertyChange;
    /// GetPropertyChangeValue measures against it.
    /// </summary>
    protected Dictionary<int, int> mDicLastProperty = new Dictionary<int, int>();
    /// <summary>
    /// 玩家额外加的属性
    /// </summary>
    protected AttributeProtectSet additionalProperty = new AttributeProtectSet();

    /// <summary>
    /// Per-type upper bound on additionalProperty, loaded from a fixed property set in Init. It
    /// only clamps the value added in GetPropertyValue; the stored extra properties can exceed it.
    /// </summary>
    protected AttributeProtectSet maxAdditionalProperty = new AttributeProtectSet();

    public int nowBattleID = 0;

    public bool hasChooseInitAbility = false;

    /// <summary>
    /// Snapshot of hp/mp that OnEndTower copies back onto the player; both are saved and restored.
    /// </summary>
    public ProtectInt lastHp = 0;
    public ProtectInt lastMp = 0;

    /// <summary>
    /// Saved and restored as a plain list; this class only copies it.
    /// </summary>
    public List<int> mobAddBuffList = new List<int>();

    ProtectInt mGold = 0;
    /// <summary>
    /// Assigning a different value fires a Gold change carrying the new and old amounts; assigning
    /// the same value does nothing.
    /// </summary>
    public int gold
    { get { return (int)mGold; } set { if (mGold != value) { PropertyValueParam param = new PropertyValueParam(value, (int)this.mGold); param.propertyName = PropertyName.Gold; mGold = value; this.FireAttributeEvent(param); } } }

    //经验
    protected ProtectInt mExp = 0;
    /// <summary>
    /// Raising exp converts the gain into level-ups; lowering it only clamps at zero. Example with
    /// maxExp 100: from 80, setting 130 means a gain of 50. 80+50 reaches 100, so 30 is left over,
    /// exp resets to 0 and level goes up. The new level reloads mPlayerData and so maxExp (say
    /// 150). Then 0+30 &lt; 150, so exp ends at 30. Once rj reaches 130, gains simply pile up
    /// without levelling.
    /// </summary>
    public int exp { 
        get {
            return (int)mExp;
        } 
        set {
            if (mExp != value) {
                int addExp = value - (int)mExp;

                if (addExp > 0)
                {
                    // Reports the whole positive gain once, before it is split across level-ups.
                    EventGenerator.FireEvent<int>(GeneratorType.ExpAdd, addExp);
                    while (addExp > 0)
                    {
                        // maxExp is read again on each pass because the level setter below reloads
                        // mPlayerData, so each new level brings its own threshold.
                        if ((int)mExp + addExp >= maxExp && (int)rj < 130)
                        {
                            // On a level-up pass the event carries the remaining gain as the new
                            // value and 0 as the old one, and it is fired both before and after
                            // the level changes.
                            PropertyValueParam param = new PropertyValueParam(addExp, 0);
                            param.propertyName = PropertyName.Exp;
                            this.FireAttributeEvent(param);
                            // Only the part needed to fill the current bar is used up; the rest
                            // carries into the next loop pass.
                            addExp -= (maxExp - (int)mExp);
                            mExp = 0;
                            this.level = this.level + 1;
                            this.FireAttributeEvent(param);
                        }
                        else
                        {
                            int afterExp = (int)mExp + addExp;
                            PropertyValueParam param = new PropertyValueParam(afterExp, (int)this.mExp);
                            param.propertyName = PropertyName.Exp;
                            mExp = afterExp;
                            addExp = 0;
                            this.FireAttributeEvent(param);
                        }
                    }
                    // A gain never reaches the clamp below; only decreases do.
                    return;
                }

                // Lowering exp fires no attribute event, and the result never goes below 0.
                mExp = Mathf.Max(0, (int)(mExp + addExp));
            }
        } 
    }

    /// <summary>
    /// Experience needed to finish the current level, taken from the level config row; it fails if
    /// mPlayerData is not loaded yet.
    /// </summary>
    public int maxExp{ get {
            return (int)mPlayerData.protectExp;
        } }

    //指南针
    protected ProtectInt mCompassCount = 0;
    public int compassCount {
        get {
            // mCompassCount packs two values: the low 16 bits are the count and bit 16 is the flag
            // read by delicacyCompass. Masking returns only the count.
            return (int)mCompassCount & 0xffff;
        }
    }


    //爬塔
    protected ProtectInt mTowerLevel = 0;
    public int towerLevel {
        get
        {
            return (int)mTowerLevel;
        }set
        {
            mTowerLevel = value;
        }
    }

    //当前人物英雄
    protected ProtectInt mHeroID = 1;
    /// <summary>
    /// Changing hero reloads the hero config first, because weaponTypeList reads it. If the
    /// equipped sword's weapon type is not allowed for the new hero, the sword goes back to the bag
    /// and notice 208 is shown with the hero and weapon-type names. The HeroID event fires last.
    /// </summary>
    public int heroID
    {
        get
        {
            return mHeroID;
        }
        set
        {
            if (mHeroID != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mHeroID);
                param.propertyName = PropertyName.HeroID;
                mHeroID = value;
                UpdateHeroConfig();
                EquipItemInfo weapon = GetEquip(ItemSubType.Sword);
                if (weapon != null && !weaponTypeList.Contains((int)weapon.weaponType))
                {
                    UnfixEquip(weapon);
                    GameNotice.ShowNotcie(208, new string[] { heroName, LanguageManager.Instance.GetWeaponTypeName(weapon.weaponType) });
                }
                this.FireAttributeEvent(param);
            }
        }
    }

    //剩余自动战斗次数
    ProtectInt mAoCombatCount = 0;
    public int aoCombatCount
    {
        get { return (int)mAoCombatCount; }
        set
        {
            if (mAoCombatCount != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mAoCombatCount);
                param.propertyName = PropertyName.AoCombatCount;
                mAoCombatCount = value;
                this.FireAttributeEvent(param);
            }
        }
    }



    //最大每日挂机战斗次数
    public int maxDayAotoCombatCount
    {
        get
        {
            // A base of 30 plus any bonus from equipment, suits and trees.
            return 30 + GetParam(SpecPropertyType.dayAotoCombatCount, SpecPropertyParamType.intParam);
        }
    }

    /// <summary>
    /// 是否是食材
    /// </summary>
    public bool delicacyCompass
    {
        get
        {
            // Keeps only the high 16 bits and shifts them down, so it is true only when bit 16 is
            // the sole high bit set. Example: 65543 gives (65543 & -65536) >> 16 = 1, so true.
            return ((int)mCompassCount & (-65536)) >> 16 == 1;
        }
    }

    /// <summary>
    /// 设置指南针等级
    /// </summary>
    /// <param name="_compassCount"></param>
    /// <param name="_delicacy"></param>
    public void SetCompasCount(int _compassCount,bool _delicacy = false)
    {
        // Packs the count and flag into one int. Example: SetCompasCount(7, true) gives 7 | 65536
        // = 65543. An event fires only if the packed value changed.
        int delicacy = (_delicacy ? 1 : 0) << 16;
        int newCompassCount = _compassCount | delicacy;
        if (mCompassCount != newCompassCount)
        {
            // The event reports only the 16-bit count, so a change to the flag alone fires an
            // event with equal new and old counts.
            PropertyValueParam param = new PropertyValueParam((newCompassCount & 0xffff), this.compassCount);
            param.propertyName = PropertyName.CompassCount;
            mCompassCount = newCompassCount;
            this.FireAttributeEvent(param);
        }
    }

    /// <summary>
    /// Reads and writes rj. A change reloads the level config and base property, recomputes derived
    /// stats, fully refills hp and mp to the new maxima, and only then fires the Level event.
    /// </summary>
    public override int level
    {
        get { return (int)rj; }
        set
        {
            if (rj != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.rj);
                param.propertyName = PropertyName.Level;
                rj = value;
                // This must run before PropertyChange and the hp/mp refill, so that maxHp and
                // maxMp reflect the new level.
                UpdateLevelConfig();
                PropertyChange();
                hp = maxHp;
                mp = maxMp;
                this.FireAttributeEvent(param);
            }
        }
    }
    
    /// <summary>
    /// Loads the PlayerData row keyed by rj and pushes its protected property id into the base
    /// stats through SetBaseProperty.
    /// </summary>
    protected void UpdateLevelConfig()
    {
        mPlayerData = LoaderManager.Instance.GetConfigData<PlayerData>((int)rj);
        SetBaseProperty((int)mPlayerData.protectProperty);
    }

    protected void UpdateHeroConfig()
    {
        // Looks up the HeroData row for mHeroID; the result is null if no row exists.
        mHeroData = LoaderManager.Instance.GetConfigData<HeroData>(mHeroID);
    }

    //火炬剩余回合数 
    private ProtectInt mTorchround = 0;
    public int torchRound
    {
        get { return mTorchround; }
        set {

            // Negative values are ignored, so the round count never drops below zero through this
            // setter.
            if (mTorchround != value && value >= 0)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mTorchround);
                param.propertyName = PropertyName.TorchRound;
                mTorchround = value;
                this.FireAttributeEvent(param);
            }
        }
    }
    
    //秘密区域剩余回合数
    private ProtectInt mSecreAreaRound = 0;
    public int secreAreaRound
    {
        get { return mSecreAreaRound; }
        set
        {
            // Same rule as torchRound: a negative assignment is dropped without an event.
            if (mSecreAreaRound != value && value >= 0)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mSecreAreaRound);
                param.propertyName = PropertyName.SecreAreaRound;
                mSecreAreaRound = value;
                this.FireAttributeEvent(param);
            }
        }
    }


    //技能点
    private ProtectInt mSkillPoint = 0;
    public int skillPoint
    {
        get { return mSkillPoint; }
        set
        {
            if (mSkillPoint != value) {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mSkillPoint);
                param.propertyName = PropertyName.SkillPoint;
                mSkillPoint = value;
                this.FireAttributeEvent(param);
            }
        }
    }
    //黑暗之心状态
    private ProtectInt mIsHeiAn = 0;
    public int heiAnState
    {
        get { return mIsHeiAn; }
        set
        {
            if (mIsHeiAn != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mIsHeiAn);
                param.propertyName = PropertyName.HeiAnState;
                mIsHeiAn = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    //剧情值
    private ProtectInt mStoryPoint = 0;
    public int storyPoint
    {
        get { return mStoryPoint; }
        set
        {
            if (mStoryPoint != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mStoryPoint);
                param.propertyName = PropertyName.StoryPoint;
                mStoryPoint = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    //最高击杀层数
    private ProtectInt mHighestKillLevel = 0;
    /// <summary>
    /// Fires a HighestKillLevel change only when the value differs.
    /// </summary>
    public int highestKillLevel
    {
        get { return mHighestKillLevel; }
        set
        {
            if (mHighestKillLevel != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mHighestKillLevel);
                param.propertyName = PropertyName.HighestKillLevel;
                mHighestKillLevel = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    //最高进入层数
    private ProtectInt mHighestFloor = 0;
    /// <summary>
    /// After storing the new floor and firing its event, reaching floors 2 to 6 checks a per-run
    /// counter. An achievement is reported only if that counter is still zero. Floor 3 also asks
    /// IapManager for the sign gift whenever it exists.
    /// </summary>
    public int highestFloor
    {
        get { return mHighestFloor; }
        set
        {
            if (mHighestFloor != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mHighestFloor);
                param.propertyName = PropertyName.HighestFloor;
                mHighestFloor = value;
                this.FireAttributeEvent(param);
                // Matches the exact new value, so jumping over a floor skips its check; floors
                // above 6 trigger nothing here.
                switch ((int)mHighestFloor)
                {
                    case 2:
                        {
                            // eatHpCount is restored from the save and never reset in this class,
                            // so this requires that it stayed 0 across the whole run.
                            if (eatHpCount <= 0)
                            {
                                //达成不死之身
                                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.notEatHp, 1, AchievementUpdateType.add);
                            }
                        }
                        break;
                    case 3:
                        {

                            if (dieCount <= 0)
                            {
                                //达成无惧生死
                                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.notDie, 1, AchievementUpdateType.add);
                            }

                            if (IapManager.GetInst() != null)
                            {
                                IapManager.GetInst().QuerySignGift();
                            }
                        }
                        break;
                    case 4:
                        {
                            if (useFloorCount <= 0)
                            {
                                //达成天孤双璧
                                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.notUseFloor, 1, AchievementUpdateType.add);
                            }
                        }
                        break;
                    case 5:
                        {
                            // Floors 5 and 6 run the same jiaoHuaZhongDu check, so reaching both
                            // can report that achievement twice.
                            if (jiaoHuaZhongDu <= 0)
                            {
                                //达成绝对清醒
                                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.notZhongDu, 1, AchievementUpdateType.add);
                            }
                        }
                        break;
                    case 6:
                        {
                            
                            if (jiaoHuaZhongDu <= 0)
                            {
                                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.notZhongDu, 1, AchievementUpdateType.add);
                            }

                        }
                        break;
                }
            }
        }
    }

    //成就点
    private ProtectInt mAchievementPoint = 0;
    public int achievementPoint
    {
        get { return mAchievementPoint; }
        set
        {
            if (mAchievementPoint != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mAchievementPoint);
                param.propertyName = PropertyName.AchievementPoint;
                mAchievementPoint = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    //邀请标记
    private ProtectInt mInvitationFlag = 0;
    public int invitationFlag {
        get { return mInvitationFlag; }
        set            {
            if (mInvitationFlag != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mInvitationFlag);
                param.propertyName = PropertyName.InvitationFlag;
                mInvitationFlag = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    //充值标记
    private ProtectInt mRechargeFlag1 = 0;
    /// <summary>
    /// Bit set for recharge reward indices 1 to 9; see HasGetRechargeAward for the bit mapping.
    /// </summary>
    protected int rechargeFlag1 {
        get { return mRechargeFlag1; }
        set {
            if (mRechargeFlag1 != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)mRechargeFlag1);
                param.propertyName = PropertyName.RechargeFlag;
                mRechargeFlag1 = value;
                this.FireAttributeEvent(param);
            }
        }
    }
    private ProtectInt mRechargeFlag2 = 0;
    /// <summary>
    /// Bit set for recharge reward indices 10 and above. It fires the same RechargeFlag property
    /// name as rechargeFlag1.
    /// </summary>
    protected int rechargeFlag2 {
        get { return mRechargeFlag2; }
        set {
            if (mRechargeFlag2 != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)mRechargeFlag2);
                param.propertyName = PropertyName.RechargeFlag;
                mRechargeFlag2 = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    private ProtectInt mTowerMaxLevel = 0;
    public int towerMaxLevel {
        get { return mTowerMaxLevel; }
        set {
            if (mTowerMaxLevel != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mTowerMaxLevel);
                param.propertyName = PropertyName.TowerMaxLevel;
                mTowerMaxLevel = value;
                this.FireAttributeEvent(param);
            }
        }
    }


    private ProtectInt mTowerPoint = 0;
    public int towerPoint
    {
        get { return mTowerPoint; }
        set
        {
            if (mTowerPoint != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mTowerPoint);
                param.propertyName = PropertyName.TowerPoint;
                mTowerPoint = value;
                this.FireAttributeEvent(param);
            }
        }
    }


    /// <summary>
    /// Starts at 1 for a new character. AddSlaveInfo and RemoveSlavleInfo adjust it by one each,
    /// and it is saved separately from the slave dictionary.
    /// </summary>
    private int mWorkerCount = 1;
    public int workerCount
    {
        get { return mWorkerCount; }
        set
        {
            if (mWorkerCount != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, this.mWorkerCount);
                param.propertyName = PropertyName.WorkerCount;
                mWorkerCount = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    /// <summary>
    /// 这些值为达成成就使用
    /// </summary>
    public ProtectInt eatHpCount = 0;
    public ProtectInt dieCount = 0;
    public ProtectInt useFloorCount = 0;
    public ProtectInt jiaoHuaZhongDu = 0;
    /// <summary>
    /// 被诅咒计数
    /// </summary>
    public ProtectInt beiguValue = 0;
    /// <summary>
    /// 死亡累计损失生命值 
    /// </summary>
    public ProtectInt beiguCost = 0;
    /// <summary>
    /// 被自己炸弹炸死的次数
    /// </summary>
    public ProtectInt beiguSumBomb = 0;
    /// <summary>
    /// 该层死亡受到的损失次数
    /// </summary>
    public ProtectInt damnationHurt = 0;

    /// <summary>
    /// 十二咒戟状态
    /// </summary>
    public ProtectInt shierZuilong = 0;

    /// <summary>
    /// Saved and restored only; no member of this class changes it.
    /// </summary>
    public ProtectInt resetTreeCount = 0;


    //加速队伍最大数量
    public int slaveMaxBattleNum
    {
        get
        {
            // Reads the static instance's highest floor, not this object's. Below floor 6 one
            // slave may fight, from floor 6 on two, plus any IapManager bonus.
            if (instance.highestFloor < 6)
            {
                return 1 + IapManager.GetInst().addSlaveBattleNum;
            }
            return 2 + IapManager.GetInst().addSlaveBattleNum;
        }
    }

    public ProtectInt hongLianCount = 0;

    public ProtectInt musicGame = 0;

    /// <summary>
    /// 暗契元
    /// </summary>
    public ProtectInt anQiYuan = 0;

    public ProtectInt anQiYuanKillCount = 0;

    public ProtectInt tripleExpCount = 0;

    public ProtectInt huanJingZhiQiang = 0;

    //魔物打败状态list
    protected List<ProtectInt> mListShengjian = new List<ProtectInt>();
    //剔骨凌迟[王者之剑]状态
    public ProtectInt wangZheZhiJian = 0;

    //禁咒局记忆
    public List<int> buMieNumList = new List<int>();

    public int buffItemCount
    {
        get
        {
            // The store count plus one, capped at 2.
            return Mathf.Min(2,IapManager.GetInst().buffItemCount + 1);
        }
    }

    /// <summary>
    /// 生剑是否达成
    /// </summary>
    /// <param name="_pos"></param>
    /// <returns></returns>
    public bool HasFinishShengJian(int _pos)
    {
        // Gives false while fewer than ten words exist. Example: _pos 45 reads word 45/30 = 1, bit
        // 45%30 = 15.
        if (mListShengjian.Count < 10)
            return false;
        int _index1 = (_pos / 30);
        int _index2 = (_pos % 30);
        return ((mListShengjian[_index1] & (1 << _index2)) > 0);
    }

    /// <summary>
    /// 生剑达成
    /// </summary>
    /// <param name="_pos"></param>
    public void FinishShengJian(int _pos)
    {
        // Sets the bit for _pos the same way and fires ShengJianUp. It does nothing while the list
        // has fewer than ten words; setting a bit that is already set still fires the event.
        if (mListShengjian.Count < 10)
            return;
        int index1 = (_pos / 30);
        int index2 = (_pos % 30);
        mListShengjian[index1] |= (1 << index2);
        EventGenerator.FireEvent<int>(GeneratorType.ShengJianUp, _pos);
    }

    /// <summary>
    /// 所有生剑达成
    /// </summary>
    /// <returns></returns>
    public bool IsAllFinishShengJian()
    {
        int _count = 0;
        for(int i=0;i< mListShengjian.Count; i++)
        {
            // A word plus one equals 2^30 only when its low 30 bits are all set, for example
            // 1073741823.
            if(mListShengjian[i] + 1 == (1 << 30))
            {
                _count++;
            }
        }
        // All ten words must be complete. A longer list with more than ten complete words would
        // return false.
        return (_count == 10);
    }


    /// <summary>
    /// 获得生剑经验
    /// </summary>
    /// <returns></returns>
    public int GetFinishExpShengJian()
    {
        int _count = 0;
        for (int i = 0; i < mListShengjian.Count; i++)
        {
            // Counts set bits in the low 30 bits of each word; bits 30 and 31 are never counted.
            for (int j = 0; j < 30; j++)
            {
                if ((mListShengjian[i] & (1 << j)) > 0)
                {
                    _count++;
                }
            }
        }
        return _count;
    }


    /// <summary>
    /// 获得暗契元数量
    /// </summary>
    /// <returns></returns>
    public int GetAnQiYuanCount()
    {
        // Counts set bits by stripping the lowest one each pass: _bit & -_bit isolates it.
        // Example: 11 (1011b) removes 1, 2 and then 8, giving 3. A zero or negative value gives 0.
        int _bit = anQiYuan;
        int tmpCount = 0;
        while (_bit > 0)
        {
            int i = _bit & (-_bit);
            _bit -= i;
            ++tmpCount;
        }
        return tmpCount;
    }

    //基础基础挂机次数
    public int maxHangUpCount
    {
        get
        {
            // A base of 80 plus the store bonus and the hangupTime parameter from the static
            // instance.
            return (int)(80 + IapManager.GetInst().hangupAddCount + instance.GetParam(SpecPropertyType.hangupTime, SpecPropertyParamType.intParam));
        }
    }

    protected ProtectInt mHangUpTripleCount = 0;
    public int hangUpTripleCount
    {
        get { return mHangUpTripleCount;  }
        set
        {
            if (mHangUpTripleCount != value)
            {
                PropertyValueParam param = new PropertyValueParam(value, (int)this.mHangUpTripleCount);
                param.propertyName = PropertyName.HangUpTripleCount;
                mHangUpTripleCount = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    //安静度
    protected ProtectInt mAnchorageRount = 0;
    /// <summary>
    /// Exposes the ProtectInt itself; the event still carries plain int new and old values.
    /// </summary>
    public ProtectInt anchorageRount
    {
        get { return mAnchorageRount; }
        set
        {
            if (mAnchorageRount != value)
            {
                PropertyValueParam param = new PropertyValueParam((int)value, (int)this.mAnchorageRount);
                param.propertyName = PropertyName.AnchorageRount;
                mAnchorageRount = value;
                this.FireAttributeEvent(param);
            }
        }
    }

    /// <summary>
    /// Base number of abilities that may be equipped at once; maxEquipAbilityCount adds the store
    /// bonus and caps the result at 6.
    /// </summary>
    protected ProtectInt mxEquipAbilityCount = 5;

    /// <summary>
    /// Switches the active loadout. Values equal to the current index, or not below the number of
    /// loadouts, are ignored. After the switch the new loadout's sword is checked against the
    /// hero's weapon types, ability bonus levels and suits are rebuilt, the event fires and stats
    /// are recomputed.
    /// </summary>
    public int nowEquipInfoIndex
    {
        get { return mEquipInfoIndex; }
        set {
            if (mEquipInfoIndex != value && value < mListPlayerEquipInfo.Length)
            {
                // Built before the index changes so that it can carry the old index.
                PropertyValueParam param = new PropertyValueParam(value, mEquipInfoIndex);
                mEquipInfoIndex = value;
                EquipItemInfo weapon = GetEquip(ItemSubType.Sword);
                if (weapon != null && !weaponTypeList.Contains((int)weapon.weaponType))
                {
                    UnfixEquip(weapon);
                    GameNotice.ShowNotcie(208, new string[] { heroName, LanguageManager.Instance.GetWeaponTypeName(weapon.weaponType) });
                }
                OnUpdateAbilityAddLevel();
                param.propertyName = PropertyName.NowEquipIndex;
                this.FireAttributeEvent(param);
                PropertyChange();
            }
        }
    }


    public ProtectInt nowRevivedCount = 0;

    /// <summary>
    /// 当前装备的所有装备
    /// </summary>
    Dictionary<ItemSubType, EquipItemInfo> equipInfos
    {
        get
        {
            return mListPlayerEquipInfo[nowEquipInfoIndex].equipInfos;
        }
    }

    public PlayerEquipInfo curPlayerEquipInfo
    {
        get
        {
            return mListPlayerEquipInfo[nowEquipInfoIndex];
        }
    }

    //新手礼包
    public ProtectInt newGiftIndex = 0;

    /// <summary>
    /// Every player attribute change is reported twice: through the base actor event and then as a
    /// global PlayerAttribute event carrying this player.
    /// </summary>
    protected override void FireAttributeEvent(PropertyValueParam _attrValueParam)
    {
        base.FireAttributeEvent(_attrValueParam);
        EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, this, _attrValueParam);
    }

    protected ProtectInt mFlagType = 0;
    
    /// <summary>
    /// Counts abilities flagged as equipped among all known actor abilities; LearnAbility compares
    /// it with maxEquipAbilityCount.
    /// </summary>
    public int GetEquipAbilityCount()
    {
        int abilityCount = 0;
        foreach (AbilityInfo _info in actorAbilityInfos.Values)
        {
            if (_info.isEquip)
            {
                abilityCount++;
            }
        }
        return abilityCount;
    }

    /// <summary>
    /// 获得玩家的所有属性
    /// </summary>
    /// <param name="_basicsProperty"></param>
    /// <returns></returns>
    protected override int GetPropertyValue(PropertyType _propertyType, PropertyPart _part = PropertyPart.all)
    {
        // The base value comes first; the player-specific layers are added only for the parts
        // requested by the bit flags in _part.
        int _value = base.GetPropertyValue(_propertyType, _part);
        if ((_part & PropertyPart.basics) > 0)
        {
            foreach (var _equip in equipInfos)
            {
                // Each item in the active loadout adds its own value for this property type.
                _value += _equip.Value.GetProperty(_propertyType);
            }
          
            // Extra properties count only up to the cap for that type. Example: stored 50 with a
            // cap of 30 adds 30; with no cap entry the minimum is taken against whatever the cap
            // set returns.
            _value += Mathf.Min(additionalProperty.GetAttributeValue(_propertyType), maxAdditionalProperty.GetAttributeValue(_propertyType));


            // Sword users gain Disrupting equal to 100 times their sword proficiency parameter.
            if (_propertyType == PropertyType.Disrupting && nowWeaponType == WeaponType.Sword)
            {
                WeaponProficiencyInfo info = GetWeaponProficiencyInfo(nowWeaponType);
                if (info != null)
                {
                    _value += info.propertyParam * 100;
                }
            }

            if (ChallengeLevelManger.GetInst() != null)
                _value += ChallengeLevelManger.GetInst().GetAwardProperty(_propertyType);
            //添加套装属性
            _value += equipSuitCtrl.GetSuitAddProperty(_propertyType);
        }

        // Secret-area buffs count only toward the additional part and only while the current stage
        // is a secret area and FamManager exists.
        if ((_part & PropertyPart.additional) > 0 && Stage.GetCurStageType() == StageType.SecretAreaStage && FamManager.GetInst() != null)
        {
            _value += FamManager.GetInst().buffAttributeSet.GetAttributeValue(_propertyType);
        }
        
        return _value;
    }

    /// <summary>
    /// 穿装备
    /// </summary>
    /// <param name="_equipInfo"></param>
    public void WearEquip(EquipItemInfo _equipInfo)
    {
        // A null item is ignored. The item must be removable from the bag, or nothing changes.
        if (_equipInfo == null)
        {
            return;
        }
        EquipItemInfo _tmpInfo = null;
        // With the slot empty, the item simply moves from the bag into the slot and WearEquip
        // fires.
        if (!equipInfos.TryGetValue(_equipInfo.itemSubType, out _tmpInfo))
        {
            if (BagManager.GetInst().RemoveItem(_equipInfo))
            {
                equipInfos[_equipInfo.itemSubType] = _equipInfo;
                EventGenerator.FireEvent<EquipItemInfo>(GeneratorType.WearEquip, _equipInfo);
                OnUpdateAbilityAddLevel();
                PropertyChange();
            }
        }
        else
        {
            if (BagManager.GetInst().RemoveItem(_equipInfo))
            {
                // With the slot occupied, the old item goes back to the bag after the new one
                // leaves it, and ReplaceEquip fires with the old and new items.
                BagManager.GetInst().AddItem(_tmpInfo);
                equipInfos[_equipInfo.itemSubType] = _equipInfo;
                EventGenerator.FireEvent<EquipItemInfo, EquipItemInfo>(GeneratorType.ReplaceEquip, _tmpInfo, _equipInfo);
                // Ability bonuses and suits are rebuilt before PropertyChange, because
                // GetPropertyValue reads the suit controller.
                OnUpdateAbilityAddLevel();
                PropertyChange();
            }
        }
    }

    /// <summary>
    /// 脱装备
    /// </summary>
    /// <param name="_equipInfo"></param>
    public void UnfixEquip(EquipItemInfo _equipInfo)
    {

        EquipItemInfo _tmpInfo = null;
        // Acts only if this exact instance occupies its slot in the active loadout; an equal item
        // elsewhere is left alone. The item returns to the bag, an event fires and stats are
        // rebuilt.
        if (equipInfos.TryGetValue(_equipInfo.itemSubType, out _tmpInfo) && _tmpInfo == _equipInfo)
        {
            equipInfos.Remove(_equipInfo.itemSubType);
            BagManager.GetInst().AddItem(_equipInfo);
            EventGenerator.FireEvent<EquipItemInfo>(GeneratorType.UnfixEquip, _equipInfo);
            OnUpdateAbilityAddLevel();
            PropertyChange();
        }

    }
   
    /// <summary>
    /// 获得当前所有装备信息
    /// </summary>
    public Dictionary<ItemSubType, EquipItemInfo> GetAllEquips()
    {
        // Returns the active loadout's own dictionary, so callers that change it bypass the bag,
        // events and stat updates.
        return equipInfos;
    }

    /// <summary>
    /// 获得普通装备列表
    /// </summary>
    /// <returns></returns>
    public List<EquipItemInfo> GetNormalEquipList()
    {
        List<EquipItemInfo> itemList = new List<EquipItemInfo>();
        foreach (var _equip in equipInfos.Values)
        {
            // Rings and the Streasuer subtype are left out; this list is what the suit controller
            // receives.
            if (_equip != null && _equip.itemSubType != ItemSubType.Ring && _equip.itemSubType != ItemSubType.Streasuer)
            {
                itemList.Add(_equip);
            }
        }
        return itemList;
    }


    /// <summary>
    /// 根据装备类型获得装备
    /// </summary>
    /// <param name="_subType"></param>
    /// <returns></returns>
    public EquipItemInfo GetEquip(ItemSubType _subType)
    {
        if (equipInfos.ContainsKey(_subType))
        {
            return equipInfos[_subType];
        }
        return null;
    }


    /// <summary>
    /// 是否有对应装备
    /// </summary>
    public bool HasEquip(ItemInfo _equip)
    {
        // Compares references, so an equipped item with the same config id but a different
        // instance does not count.
        return equipInfos.ContainsKey(_equip.itemSubType) && equipInfos[_equip.itemSubType] == _equip;
    }
    /// <summary>
    /// 是否有装备过装备
    /// </summary>
    /// <returns></returns>
    public bool HasWearEquip()
    {
        // Counts only the active loadout.
        return equipInfos.Count > 0;
    }

    /// <summary>
    /// 获得同种装备数量
    /// </summary>
    /// <param name="_configID"></param>
    /// <returns></returns>
    public int GetEquipCountByConfigID(int _configID)
    {
        // Counts matching items across every loadout, so the same config id equipped in two
        // loadouts counts twice.
        int _count = 0;
        for (int i = 0; i < mListPlayerEquipInfo.Length; i++)
        {
            foreach (var item in mListPlayerEquipInfo[i].equipInfos.Values)
            {
                if (item != null && item.configId == _configID)
                {
                    _count++;
                }
            }
        }
        return _count;
    }


    /// <summary>
    /// 获得同等级装备数量
    /// </summary>
    /// <param name="_level"></param>
    /// <returns></returns>
    public int GetEquipCountByLevel(int _level)
    {
        int _count = 0;
        for (int i = 0; i < mListPlayerEquipInfo.Length; i++)
        {
            foreach (var item in mListPlayerEquipInfo[i].equipInfos.Values)
            {
                if (item != null && item.level == _level)
                {
                    _count++;
                }
            }
        }
        return _count;
    }

    /// <summary>
    /// 移除相同配置ID的装备
    /// </summary>
    /// <param name="_configID"></param>
    public void RemoveEquipByConfigID(int _configID)
    {
        // Walks the fixed subtype list instead of each dictionary, so that entries can be removed
        // inside the loop. Removed items are not returned to the bag, and no event or stat update
        // runs.
        for (int i = 0; i < mListPlayerEquipInfo.Length; i++)
        {
            foreach (ItemSubType _subType in GameUtils.equipItemSubTypes)
            {
                EquipItemInfo equipInfo = null;
                if (mListPlayerEquipInfo[i].equipInfos.TryGetValue(_subType, out equipInfo))
                {
                    if (equipInfo != null && equipInfo.configId == _configID)
                    {
                        mListPlayerEquipInfo[i].equipInfos.Remove(_subType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据装备更新人物技能等级
    /// </summary>
    public void OnUpdateAbilityAddLevel()
    {
        // Sums ability levels granted by the active loadout's items per ability config id.
        // Example: a sword granting ability 5 at level 2 and a ring granting it at level 1 give
        // ability 5 an addLevel of 3.
        Dictionary<int, int> _dicTmp = new Dictionary<int, int>();
        foreach (var equip in equipInfos.Values)
        {
            for (int i = 0; i < equip.abilityCount; i++)
            {
                int _level = 0;
                if (!_dicTmp.TryGetValue(equip.abilityInfoList[i].configId, out _level))
                {
                    _level = 0;
                }
                _dicTmp[equip.abilityInfoList[i].configId] = _level + equip.abilityInfoList[i].level;
            }
        }

        // Abilities that no equipped item grants any more lose their equipment bonus.
        foreach (AbilityInfo _playerAbilityInfo in actorAbilityInfos.Values)
        {
            if (!_dicTmp.ContainsKey(_playerAbilityInfo.configId))
            {
                _playerAbilityInfo.addLevel = 0;
            }
        }

        foreach (var _info in _dicTmp)
        {
            // AddAbilityInfo adds the ability if it is missing, so an item can give the player an
            // ability that was never learned.
            AbilityInfo abilityInfo = AddAbilityInfo(_info.Key);
            if (abilityInfo != null)
            {
                abilityInfo.addLevel = _info.Value;
            }
        }
        // Suits are re-evaluated from the non-ring, non-Streasuer items, the equipSuit parameter
        // and the current weapon type.
        equipSuitCtrl.UpdataEquipSuit(GetNormalEquipList(),GetParam(SpecPropertyType.equipSuit,SpecPropertyParamType.intParam),nowWeaponType);
    }


    /// <summary>
    /// 学习主动技能
    /// </summary>
    /// <param name="_configid"></param>
    /// <returns></returns>
    public bool LearnAbility(int _configid, int _exp = 1)
    {
        // Returns false for an unknown ability or one at its maximum learn level. Otherwise a new
        // ability is activated at level 1; the first point of _exp is spent on activation and the
        // rest is added as experience. Example: _exp 3 on a new ability gives level 1 and exp +2.
        // An ability already learned gains the full _exp.
        AbilityInfo _info = AddAbilityInfo(_configid);
        if (_info == null || _info.isMaxLearnLevel)
        {
            return false;
        }
        if (_info.level == 0)
        {
            // A newly learned ability is equipped automatically only if an equip slot is free.
            if (GetEquipAbilityCount() < maxEquipAbilityCount)
            {
                _info.isEquip = true;
            }
            _info.level = 1;
            
            EventGenerator.FireEvent<AbilityInfo>(GeneratorType.AbilityActive, _info);
            if (_exp > 1)
            {
                _info.exp += (_exp - 1);
                EventGenerator.FireEvent<AbilityInfo, int>(GeneratorType.AbilityExpAdd, _info, (_exp - 1));
            }

            // Reports the total learned-ability count, so the achievement receives an absolute
            // count, not an increment.
            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.abilityCount, GetLearnAbilityCount(), AchievementUpdateType.greaterEqual);
        }
        else
        {
            _info.exp += _exp;
            EventGenerator.FireEvent<AbilityInfo, int>(GeneratorType.AbilityExpAdd, _info, _exp);
        }
        return true;
    }

    /// <summary>
    /// 是否一最大等级
    /// </summary>
    /// <param name="_configid"></param>
    /// <returns></returns>
    public bool IsMaxLearnAbility(int _configid)
    {
        AbilityInfo _info = GetAbilityInfo(_configid);
        return _info != null && _info.isMaxLearnLevel;
    }

    /// <summary>
    /// Adds every attribute of the PropertyData row, scaled by multiple, to the stored extra
    /// properties. An unknown id does nothing. The cap is applied when the value is read, not here.
    /// </summary>
    public void AdditionalProperty(int propertyId, int multiple = 1)
    {
        var property = LoaderManager.Instance.GetConfigData<PropertyData>(propertyId);
        if (property == null)
        {
            return;
        }
        foreach (var attr in property.attributeSet)
        {
            additionalProperty.AddAttributeValue(attr.Key, (int)(attr.Value * multiple));
        }
        PropertyChange();
    }

    public int GetAdditionalProperty(PropertyType _type)
    {
        return additionalProperty.GetAttributeValue((int)_type);
    }

    public int GetMaxAdditionalProperty(PropertyType _type)
    {
        return maxAdditionalProperty.GetAttributeValue((int)_type);
    }
    /// <summary>
    /// //死亡扣除金钱
    /// </summary>
    /// <returns></returns>
    public int deathGold
    {
        get
        {
            // diePenalty is a percentage reduction. Example: a base death gold of 200 with a
            // parameter of 25 gives 200*75/100 = 150.
            int _value = instance.GetParam(SpecPropertyType.diePenalty, SpecPropertyParamType.intParam);
            return (int)(mPlayerData.protectDeathGold * (100 - _value) / 100);
        }
    }

    /// <summary>
    /// //死亡扣除经验
    /// </summary>
    /// <returns></returns>
    public int deathExp
    {
        get
        {
            // Same percentage reduction as deathGold, applied to the level's death experience.
            int _value = instance.GetParam(SpecPropertyType.diePenalty, SpecPropertyParamType.intParam);
            return (int)(mPlayerData.protectDeathExp * (100 - _value) / 100);
        }
    }

    public bool isStartCG
    {
        get { return false; }
    }

    protected bool mbAotoCombat = false;
    /// <summary>
    /// 是否挂机
    /// </summary>
    public bool isAotoCombat {
        get
        {
            return mbAotoCombat;
        }
        set
        {
            if (mbAotoCombat != value)
            {
                mbAotoCombat = value;
                EventGenerator.FireEvent(GeneratorType.AotoCombatChange);
            }
        }
    }

    protected bool mbFixTarget = false;
    public bool isFixTarget
    {
        get
        {
            return mbFixTarget;
        }
        set
        {
            if (mbFixTarget != value)
            {
                mbFixTarget = value;
                EventGenerator.FireEvent(GeneratorType.FixTargetChange);
            }
        }
    }

    public int maxEquipAbilityCount
    {
        get
        {
            // The base count plus the store bonus, never more than 6.
            return Math.Min(6, mxEquipAbilityCount + IapManager.GetInst().abilityAddCount);
        }
    }

    public int maxRevivedCount
    {
        get
        {
            // Two revivals plus any dieCount bonus from equipment, suits and trees.
            return 2 + instance.GetParam(SpecPropertyType.dieCount, SpecPropertyParamType.intParam);
        }
    }

    public override void Init()
    {
        // Publishes this object as the static instance before anything else, since later calls in
        // this class read instance.
        instance = this;
        equipSuitCtrl = new EquipSuitCtrl(this);
        // The loadouts and the suit controller must exist before deserializing, because Restore
        // writes into them and calls OnUpdateAbilityAddLevel.
        for (int i = 0; i < mListPlayerEquipInfo.Length; i++)
        {
            mListPlayerEquipInfo[i] = new PlayerEquipInfo();
        }
        maxAdditionalProperty.SetAttributeProtectSet(GameUtils.GetPropertyAttributeSet(96013));
        // Restore runs only when a save is loaded. Otherwise a fresh character is seeded: level 1,
        // config rows loaded, stats computed before hp and mp are filled, 30 auto-combat uses, a
        // starting sword item, and ten empty completion words.
        if (!this.PBDeSerialize<NFMsg.PlayerInfo>(Restore, true))
        {
            // Math.Abs of the hash code keeps the id non-negative, except when the hash is
            // int.MinValue, where Math.Abs throws.
            id = Math.Abs(GetHashCode());
            rj = 1;
            UpdateLevelConfig();
            UpdateHeroConfig();
            PropertyChange(true);
            mHp = maxHp;
            mMp = maxMp;
            mAoCombatCount = 30;
            ItemInfo _initSword = ItemInfo.NewItemInfo(40000, 1, 5);
            if (_initSword != null)
            {
                // The starting item is placed straight into the active loadout, without the bag or
                // equip events.
                equipInfos[ItemSubType.Sword] = (EquipItemInfo)_initSword;
            }
            for (int i = 0; i < 10; i++)
            {
                mListShengjian.Add(0);
            }
        }
    }

    public override void Clear()
    {
        // Clears only the collections listed here; counters, currencies and the other loadouts
        // keep their values.
        actorAbilityInfos.Clear();
        equipInfos.Clear();
        buffInfos.Clear();
        mBaseProperty.Clear();
        additionalProperty.Clear();
        mDicLastProperty.Clear();
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public override void SaveData()
    {
        // Copies every persisted field into an NFMsg.PlayerInfo and hands it to ProtobufSave.
        // Backing fields are written directly, so the packed compass value and the raw flag ints
        // are stored as they are.
        NFMsg.PlayerInfo _msg = new NFMsg.PlayerInfo();
        _msg.id = id;
        _msg.exp = exp;
        _msg.level = level;
        _msg.abilityPoint = (int)mSkillPoint;
        _msg.highestFloor = highestFloor;
        _msg.achievementPoint = achievementPoint;
        _msg.highestKillLevel = highestKillLevel;
        _msg.storyPoint = storyPoint;
        _msg.workerCount = workerCount;
        _msg.hp = hp;
        _msg.mp = mp;
        _msg.lastHp = (int)lastHp;
        _msg.lastMp = (int)lastMp;
        _msg.gold = gold;
        _msg.hasChooseInitAbility = hasChooseInitAbility ? 1 : 0;
        _msg.torchRound = torchRound;
        _msg.secreAreaRound = secreAreaRound;
        _msg.compassCount = (int)mCompassCount;
        _msg.towerLevel = towerLevel;

        foreach (var item in additionalProperty)
        {
            NFMsg.Property _property = new NFMsg.Property();
            _property.propertyType = item.Key;
            _property.value = (int)item.Value;
            _msg.additionalProperty.Add(_property);
        }

        // Only loadouts 0 and 1 are written, together with the active index.
        mListPlayerEquipInfo[0].SaveEquips(_msg.equipInfos);
        mListPlayerEquipInfo[1].SaveEquips(_msg.secondEquipInfos);
        _msg.nowEquipIndex = mEquipInfoIndex;

        foreach (var item in actorAbilityInfos)
        {
            NFMsg.Ability _ability = new NFMsg.Ability();
            _ability.configId = item.Value.configId;
            _ability.level = item.Value.level;
            _ability.exp = item.Value.exp;
            _ability.isEquip = item.Value.isEquip ? 1 : 0;
            _ability.upValue = item.Value.upValue;
            _ability.topFlag = item.Value.isTop ? 1 : 0;
            _msg.abilityInfos.Add(_ability);
        }

        foreach (var item in weaponProficiency)
        {
            NFMsg.WeaponProficiency _proficiency = new NFMsg.WeaponProficiency();
            _proficiency.id = item.Key;
            _proficiency.level = item.Value.level;
            _proficiency.exp = item.Value.exp;
            _msg.weaponProficiency.Add(_proficiency);
        }

        foreach (var item in mDicBuildSkillInfo)
        {
            NFMsg.BuildSkill _buildSkill = new NFMsg.BuildSkill();
            _buildSkill.configid = item.Key;
            _buildSkill.level = item.Value.level;
            _msg.buildSkills.Add(_buildSkill);
        }

        for (int i = 0; i < mListGameMemoryInfo.Count; i++)
        {
            NFMsg.GameMemory _memory = new NFMsg.GameMemory();
            _memory.configId = mListGameMemoryInfo[i].configID;
            _memory.time = mListGameMemoryInfo[i].time;
            _msg.memorys.Add(_memory);
        }

        // Trees at level 0 are skipped; GetTreeInfo recreates them on demand after loading.
        foreach (var item in mDicTreeInfo)
        {
            if (item.Value.level > 0)
            {
                NFMsg.TreeSkill _tree = new NFMsg.TreeSkill();
                _tree.configId = item.Key;
                _tree.level = item.Value.level;
                _msg.trees.Add(_tree);
            }
        }

        _msg.eatHpCount = (int)eatHpCount;
        _msg.hangUpTripleCount = (int)mHangUpTripleCount;
        _msg.useFloorCount = (int)useFloorCount;
        _msg.jiaoHuaZhongDu = (int)jiaoHuaZhongDu;
        _msg.nowRevivedCount = (int)nowRevivedCount;
        _msg.newGift = (int)newGiftIndex;
        _msg.invitaFlag = invitationFlag;
        _msg.towerMaxLevel = towerMaxLevel;
        _msg.rechargeFlag = (int)mRechargeFlag1;
        _msg.towerPoint = (int)mTowerPoint;
        _msg.newRechargeFlag = (int)mRechargeFlag2;
        _msg.beiguValue = (int)beiguValue;
        _msg.beiguCost = (int)beiguCost;
        _msg.beiguSumBomb = (int)beiguSumBomb;
        _msg.dieCount = (int)dieCount;
        _msg.damnationHurt = (int)damnationHurt;
        _msg.heroId = heroID;
        _msg.aotoCombatCount = (int)mAoCombatCount;
        _msg.edsKey = edsKeyPlayerID;
        _msg.flagValue = (int)mFlagType;
        _msg.shierZuilong = (int)shierZuilong;
        _msg.resetTreeCount = (int)resetTreeCount;
        _msg.nowBattleID = nowBattleID;
        _msg.hongLianCount = (int)hongLianCount;
        _msg.musicGame = (int)musicGame;
        _msg.anqiyuan = (int)anQiYuan;
        _msg.anqiyuanKillCount = (int)anQiYuanKillCount;
        _msg.tripleExpCount = (int)tripleExpCount;
        _msg.huanJingZhiQiang = (int)huanJingZhiQiang;
        _msg.wangZheZhiJian = (int)wangZheZhiJian;
        _msg.mobAddBuff.AddRange(mobAddBuffList);

        // Buffs are grouped by id in memory and written out as one flat list entry per buff
        // instance, each with its round and stack count.
        foreach (var item in buffInfos)
        {
            foreach (BuffInfo _buff in item.Value)
            {
                NFMsg.SceneObjBuff _buffMsg = new NFMsg.SceneObjBuff();
                _buffMsg.buffId = _buff.configId;
                _buffMsg.buffRound = _buff.curRound;
                _buffMsg.overlayCount = _buff.overlayCount;
                _msg.objbuff.Add(_buffMsg);
            }
        }

        foreach (SlaveInfo _slave in mDicSlave.Values)
        {
            _msg.slaves.Add(_slave.GetMsgInfo());
        }

        // Records MainGame.fileNumber with the save; Restore compares it on load.
        _msg.filenumber = MainGame.fileNumber;
        for (int i = 0; i < mListShengjian.Count; i++)
        {
            _msg.shengjian.Add((int)mListShengjian[i]);
        }

        _msg.buMieNumber.Clear();
        _msg.buMieNumber.AddRange(buMieNumList);

        this.ProtobufSave(_msg, true);
    }

    /// <summary>
    /// 读取存档
    /// </summary>
    /// <param name="_playerInfo"></param>
    private void Restore(NFMsg.PlayerInfo _playerInfo)
    {
        // Writes backing fields directly, so no attribute events fire while loading.
        id = (int)_playerInfo.id;
        rj = _playerInfo.level;
        mExp = _playerInfo.exp;
        mSkillPoint = _playerInfo.abilityPoint;
        mHighestFloor = _playerInfo.highestFloor;
        mAchievementPoint = _playerInfo.achievementPoint;
        mHighestKillLevel = _playerInfo.highestKillLevel;
        mWorkerCount = _playerInfo.workerCount;
        mStoryPoint = _playerInfo.storyPoint;
        mGold = _playerInfo.gold;
        mTorchround = _playerInfo.torchRound;
        mSecreAreaRound = _playerInfo.secreAreaRound;
        mCompassCount = _playerInfo.compassCount;
        mTowerLevel = _playerInfo.towerLevel;
        hasChooseInitAbility = _playerInfo.hasChooseInitAbility > 0;

        for (int i = 0; i < _playerInfo.additionalProperty.Count; i++)
        {
            additionalProperty.SetAttributeValue(_playerInfo.additionalProperty[i].propertyType, _playerInfo.additionalProperty[i].value);
        }

        // Fills loadouts 0 and 1 and sets the active index as stored, without the bounds check
        // done by nowEquipInfoIndex.
        mListPlayerEquipInfo[0].RestoreEquips(_playerInfo.equipInfos);
        mListPlayerEquipInfo[1].RestoreEquips(_playerInfo.secondEquipInfos);
        mEquipInfoIndex = _playerInfo.nowEquipIndex;

        for (int i = 0; i < _playerInfo.abilityInfos.Count; i++)
        {
            NFMsg.Ability _abilityMsg = _playerInfo.abilityInfos[i];
            // Abilities are created by config id; saved ids that AddAbilityInfo cannot resolve are
            // dropped.
            AbilityInfo _ability = AddAbilityInfo(_abilityMsg.configId);
            if (_ability != null)
            {
                _ability.SetNFMsg(_abilityMsg);
            }
        }

        for (int i = 0; i < _playerInfo.weaponProficiency.Count; i++)
        {
            NFMsg.WeaponProficiency _proficiencyMsg = _playerInfo.weaponProficiency[i];
            WeaponProficiencyInfo _proficiency = new WeaponProficiencyInfo(_proficiencyMsg.id);
            _proficiency.level = _proficiencyMsg.level;
            _proficiency.exp = _proficiencyMsg.exp;
            weaponProficiency[_proficiencyMsg.id] = _proficiency;
        }

        for (int i = 0; i < _playerInfo.buildSkills.Count; i++)
        {
            NFMsg.BuildSkill _buildSkillMsg = _playerInfo.buildSkills[i];
            BuildSkillInfo _buildSkill = BuildSkillInfo.NewBuildSkillInfo(_buildSkillMsg.configid, _buildSkillMsg.level);
            if (_buildSkill != null)
            {
                mDicBuildSkillInfo[_buildSkill.configID] = _buildSkill;
            }
        }

        // The memory and tree collections are cleared before filling; skipped entries are those
        // the factories reject, and trees stored at level 0.
        mListGameMemoryInfo.Clear();
        for (int i = 0; i < _playerInfo.memorys.Count; i++)
        {
            GameMemoryInfo _memory = GameMemoryInfo.NewGameMemoryInfo(_playerInfo.memorys[i].configId);
            if (_memory != null)
            {
                _memory.time = _playerInfo.memorys[i].time;
                mListGameMemoryInfo.Add(_memory);
            }
        }

        mDicTreeInfo.Clear();
        for (int i = 0; i < _playerInfo.trees.Count; i++)
        {
            if (_playerInfo.trees[i].level > 0)
            {
                TreeInfo _tree = TreeInfo.NewTreeInfo(_playerInfo.trees[i].configId, _playerInfo.trees[i].level);
                if (_tree != null)
                {
                    mDicTreeInfo[_tree.configId] = _tree;
                }
            }
        }

        eatHpCount = _playerInfo.eatHpCount;
        mHangUpTripleCount = _playerInfo.hangUpTripleCount;
        useFloorCount = _playerInfo.useFloorCount;
        jiaoHuaZhongDu = _playerInfo.jiaoHuaZhongDu;

        // Runs after the level, equipment, abilities and trees are in place and before hp and mp
        // are assigned, so that the recomputed stats do not replace the saved hp and mp values.
        UpdateLevelConfig();
        OnUpdateAbilityAddLevel();
        UpdateAbilityFixedPropty();
        PropertyChange(true);

        mHp = _playerInfo.hp;
        mMp = _playerInfo.mp;
        lastHp = _playerInfo.lastHp;
        lastMp = _playerInfo.lastMp;
        nowRevivedCount = _playerInfo.nowRevivedCount;
        newGiftIndex = _playerInfo.newGift;
        mInvitationFlag = _playerInfo.invitaFlag;
        mTowerMaxLevel = _playerInfo.towerMaxLevel;
        mRechargeFlag1 = _playerInfo.rechargeFlag;
        mTowerPoint = _playerInfo.towerPoint;
        mRechargeFlag2 = _playerInfo.newRechargeFlag;
        beiguValue = _playerInfo.beiguValue;
        beiguCost = _playerInfo.beiguCost;
        beiguSumBomb = _playerInfo.beiguSumBomb;
        dieCount = _playerInfo.dieCount;
        damnationHurt = _playerInfo.damnationHurt;
        shierZuilong = _playerInfo.shierZuilong;
        resetTreeCount = _playerInfo.resetTreeCount;
        nowBattleID = (int)_playerInfo.nowBattleID;
        // A saved hero id below 1 becomes 1.
        mHeroID = Mathf.Max(1, _playerInfo.heroId);
        mAoCombatCount = _playerInfo.aotoCombatCount;
        edsKeyPlayerID = _playerInfo.edsKey;
        mFlagType = _playerInfo.flagValue;
        hongLianCount = _playerInfo.hongLianCount;
        musicGame = _playerInfo.musicGame;
        anQiYuan = _playerInfo.anqiyuan;
        anQiYuanKillCount = _playerInfo.anqiyuanKillCount;
        tripleExpCount = _playerInfo.tripleExpCount;
        huanJingZhiQiang = _playerInfo.huanJingZhiQiang;

        mobAddBuffList.Clear();
        mobAddBuffList.AddRange(_playerInfo.mobAddBuff);

        mListShengjian.Clear();
        for (int i = 0; i < _playerInfo.shengjian.Count; i++)
        {
            mListShengjian.Add(_playerInfo.shengjian[i]);
        }
        // Older or empty saves get ten zero words, so that the completion checks work.
        if (mListShengjian.Count == 0)
        {
            for (int i = 0; i < 10; i++)
            {
                mListShengjian.Add(0);
            }
        }

        wangZheZhiJian = _playerInfo.wangZheZhiJian;

        buMieNumList.Clear();
        for (int i = 0; i < _playerInfo.buMieNumber.Count; i++)
        {
            buMieNumList.Add(_playerInfo.buMieNumber[i]);
        }

        for (int i = 0; i < _playerInfo.objbuff.Count; i++)
        {
            NFMsg.SceneObjBuff _buffMsg = _playerInfo.objbuff[i];
            BuffInfo _buff = BuffInfo.NewBuffInfo(_buffMsg.buffId, null);
            if (_buff == null)
            {
                continue;
            }
            // A buff is restored if it has no round limit (roundCount <= 0) or still has rounds
            // left. Example: roundCount 5 with saved round 3 is kept; with saved round 5 it is
            // dropped.
            if (_buff.roundCount <= 0 || _buff.roundCount - _buffMsg.buffRound > 0)
            {
                List<BuffInfo> _buffList = null;
                if (!buffInfos.TryGetValue(_buffMsg.buffId, out _buffList))
                {
                    _buffList = new List<BuffInfo>();
                    buffInfos[_buffMsg.buffId] = _buffList;
                }
                _buff.curRound = _buffMsg.buffRound;
                _buff.overlayCount = _buffMsg.overlayCount;
                _buffList.Add(_buff);
            }
        }

        for (int i = 0; i < _playerInfo.slaves.Count; i++)
        {
            SlaveInfo _slave = SlaveInfo.NewSlaveInfo(_playerInfo.slaves[i]);
            if (_slave != null)
            {
                mDicSlave[_slave.id] = _slave;
            }
        }

        // The hero config is loaded only here, at the end. Hero-dependent members used before this
        // point still see mHeroData from before the load.
        UpdateHeroConfig();

        // When the game has a file number and it differs from the saved one,
        // IapManager.fileIsZuobi is set; a zero MainGame.fileNumber skips the check.
        if (MainGame.fileNumber != 0 && _playerInfo.filenumber != MainGame.fileNumber)
        {
            IapManager.fileIsZuobi = true;
        }
    }

    /// <summary>
    /// 挂机操作
    /// </summary>
    public void OnCheckStartOpen()
    {
        UpdatePropertyChange();
    }

    /// <summary>
    /// 记录属性值
    /// </summary>
    protected override void PropertyChange(bool _init = false)
    {
        // After the base recompute, the basics value of each shown property is recorded as the new
        // baseline, and the combat score high-water mark is updated.
        base.PropertyChange(_init);
        foreach (PropertyType _type in GameUtils.showPropertyList)
        {
            mDicLastProperty[(int)_type] = GetProperty(_type, PropertyPart.basics);
        }
        UpdateCombatValue();
    }

    /// <summary>
    /// 获得属性改变百分比
    /// </summary>
    /// <param name="_pt"></param>
    /// <returns></returns>
    public int GetPropertyChangeValue(PropertyType _pt)
    {
        // Current basics value minus the value recorded at the last PropertyChange; a type with no
        // record counts as 0.
        int value = GetProperty(_pt, PropertyPart.basics);
        int lastValue = 0;
        mDicLastProperty.TryGetValue((int)_pt, out lastValue);
        return value - lastValue;
    }

    /// <summary>
    /// 获得同种仆从的数量
    /// </summary>
    /// <param name="_configId"></param>
    public int GetWorkerCount(int _configId)
    {
        // Linear scan over all slaves matching the config id.
        int count = 0;
        foreach (SlaveInfo _info in mDicSlave.Values)
        {
            if (_info.configId == _configId)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 武器熟练度数据
    /// </summary>
    protected Dictionary<int, WeaponProficiencyInfo> weaponProficiency = new Dictionary<int, WeaponProficiencyInfo>();

    /// <summary>
    /// Creates proficiency data at level 1 on first request and stores it. It returns null only for
    /// WeaponType.None.
    /// </summary>
    public WeaponProficiencyInfo GetWeaponProficiencyInfo(WeaponType _type)
    {
        if (_type == WeaponType.None)
        {
            return null;
        }
        int iKey = (int)_type;
        WeaponProficiencyInfo _info = null;
        if (!weaponProficiency.TryGetValue(iKey, out _info))
        {
            _info = new WeaponProficiencyInfo(iKey);
            weaponProficiency[iKey] = _info;
            _info.level = 1;
        }
        return _info;
    }


    /// <summary>
    /// 获得武器熟练度
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int GetWeaponProficiencyLevel(WeaponType _type)
    {
        // Yields 0 only for WeaponType.None; any real type is at least level 1 through lazy
        // creation.
        WeaponProficiencyInfo _info = GetWeaponProficiencyInfo(_type);
        if (_info != null)
        {
            return _info.level;
        }
        return 0;
    }

    /// <summary>
    /// 获得当前武器类型
    /// </summary>
    public WeaponType nowWeaponType
    {
        get
        {
            // The item in the Sword slot of the active loadout decides the weapon type; an empty
            // slot means None.
            EquipItemInfo info = GetEquip(ItemSubType.Sword);
            if (info == null)
            {
                return WeaponType.None;
            }
            return info.weaponType;
        }
    }

    public int GetWeaponParam(WeaponType _wt)
    {
        if (_wt == WeaponType.None)
        {
            return 0;
        }
        WeaponProficiencyInfo info = GetWeaponProficiencyInfo(_wt);
        if (info != null)
        {
            return info.propertyParam;
        }
        return 0;
    }
    public int GetWeaponOtherParam(WeaponType _wt)
    {
        if (_wt == WeaponType.None)
        {
            return 0;
        }
        WeaponProficiencyInfo info = GetWeaponProficiencyInfo(_wt);
        if (info != null)
        {
            return info.propertyOtherParam;
        }
        return 0;
    }

    public int GetWeaponBuffParam(WeaponType _wt)
    {
        if (_wt == WeaponType.None)
        {
            return 0;
        }
        WeaponProficiencyInfo info = GetWeaponProficiencyInfo(_wt);
        if (info != null)
        {
            return info.buffID;
        }
        return 0;
    }


    /// <summary>
    /// 添加武器熟练度
    /// </summary>
    public void AddWeaponProficiency()
    {
        // Adds 1 proficiency experience to the current weapon. With probability rate out of
        // NumberConst.TENTHOUSAND, the proficiencyAdd bonus is added as well. With no weapon
        // nothing happens.
        WeaponProficiencyInfo info = GetWeaponProficiencyInfo(nowWeaponType);
        if (info != null)
        {
            int _addValue = 1;
            int rate = GetWeaponParam(SpecPropertyType.proficiencyAdd, SpecPropertyParamType.probability);
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < rate)
            {
                _addValue += GetWeaponParam(SpecPropertyType.proficiencyAdd, SpecPropertyParamType.intParam);
            }

            info.exp += _addValue;
        }
    }

    /// <summary>
    /// 最大强化等级
    /// </summary>
    public int maxStrengthenLevel
    {
        get
        {
            // Ten strengthen levels per highest floor reached.
            return mHighestFloor * 10;
        }
    }

    protected Dictionary<int, BuildSkillInfo> mDicBuildSkillInfo = new Dictionary<int, BuildSkillInfo>();
    /// <summary>
    /// Creates and stores a building skill on first request. It is keyed by the info's own
    /// configID, which the code expects to equal the requested type.
    /// </summary>
    public BuildSkillInfo GetBuildSkillInfo(BuildingSkillType _type)
    {
        BuildSkillInfo _info = null;
        if (!mDicBuildSkillInfo.TryGetValue((int)_type, out _info))
        {
            _info = BuildSkillInfo.NewBuildSkillInfo((int)_type);
            mDicBuildSkillInfo[_info.configID] = _info;
        }
        return _info;
    }

    /// <summary>
    /// Returning to town refills mp only, resets the revival count and battle id, clears the drop
    /// flag, and clears buffs on slaves currently fighting.
    /// </summary>
    public void OnBackTown()
    {
        mp = maxMp;
        nowRevivedCount = 0;
        nowBattleID = 0;
        isDrop = false;
        foreach (var slaveInfo in mDicSlave.Values)
        {
            if (slaveInfo.isBattle)
            {
                slaveInfo.ClearBuff();
            }
        }
    }


    /// <summary>
    /// Highest combat value seen since this object was created; it is not saved, so the achievement
    /// check starts from 0 each session.
    /// </summary>
    int mTempCombatValue = 0;
    /// <summary>
    /// 更新角色分数
    /// </summary>
    private void UpdateCombatValue()
    {
        // Fires the role-score achievement only when the score beats the previous high; drops in
        // score are ignored.
        int nowValue = GetCombatValue();
        if (nowValue > mTempCombatValue)
        {
            mTempCombatValue = nowValue;
            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.rolescore, mTempCombatValue, AchievementUpdateType.greaterEqual);
        }
    }

    /// <summary>
    /// 获得总战力值
    /// </summary>
    /// <returns></returns>
    public int GetCombatValue()
    {
        // Weighted sum of basics-part property values, truncated to int. Example: weights 0.5 and
        // 2 with values 100 and 30 give 50 + 60 = 110.
        float value = 0;
        foreach (var item in GameUtils.combatValueParam)
        {
            value += item.Value * GetProperty((PropertyType)item.Key, PropertyPart.basics);
        }
        return (int)value;
    }


    /// <summary>
    /// 获得特殊属性
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_ptype"></param>
    /// <returns></returns>
    public int GetParam(SpecPropertyType _type, SpecPropertyParamType _ptype)
    {
        // Sums one special parameter from the suit controller, from each special-type equipped
        // item in the active loadout, and from every skill tree.
        int _value = equipSuitCtrl.GetParam((int)_type, _ptype);
        foreach (var item in equipInfos)
        {
            if (item.Value.isSpecEquipType)
            {
                _value += item.Value.GetParam((int)_type, _ptype);
            }
        }

        foreach (var item in mDicTreeInfo)
        {
            _value += item.Value.GetParam((int)_type, _ptype);
        }

        return _value;
    }

    /// <summary>
    /// 根据技能获得特殊属性
    /// </summary>
    /// <param name="_abilityID"></param>
    /// <param name="_ptype"></param>
    /// <returns></returns>
    public int GetAbilityParam(int _abilityID, SpecPropertyParamType _ptype)
    {
       
        // Like GetParam, but keyed by ability and without tree contributions.
        int _value = equipSuitCtrl.GetAbilityParam(_abilityID,  _ptype);
        foreach (var item in equipInfos)
        {
            if (item.Value.isSpecEquipType)
            {
                _value += item.Value.GetAbilityParam(_abilityID, _ptype);
            }
        }

        return _value;
    }

    /// <summary>
    /// 获得商店打折属性
    /// </summary>
    /// <returns></returns>
    public int GetShopPriceParam(int _shopItemID, SpecPropertyParamType _ptype)
    {
        // Only skill trees contribute to shop price parameters.
        int _value = 0;
        foreach (var item in mDicTreeInfo)
        {
            _value += item.Value.GetShopPriceParam(_shopItemID,_ptype);
        }
        return _value;
    }

    /// <summary>
    /// 获得特殊武器属性
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_ptype"></param>
    /// <returns></returns>
    public int GetWeaponParam(SpecPropertyType _type, SpecPropertyParamType _ptype)
    {
        WeaponType _wt = nowWeaponType;
        // Uses the current weapon type, so bonuses tied to other weapon types do not count.
        int _value = equipSuitCtrl.GetWeaponParam((int)_type, _wt, _ptype);
        foreach (var item in equipInfos)
        {
            if (item.Value.isSpecEquipType)
            {
                _value += item.Value.GetWeaponParam((int)_type, _wt, _ptype);
            }
        }

        return _value;
    }

    /// <summary>
    /// 获得特殊属性加成后的金币
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public int GetSpecGold(int _value, RewardFromType _type, int _count = 1)
    {
        int _getValue = 0;
        // Non-positive amounts are returned unchanged, with no bonus. The general bonus rolls
        // against its probability out of NumberConst.TENTHOUSAND; kills roll a second bonus, while
        // idle rewards add a fixed bonus per _count.
        if (_value > 0)
        {
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < instance.GetParam(SpecPropertyType.goldAdd, SpecPropertyParamType.probability))
            {
                _getValue += instance.GetParam(SpecPropertyType.goldAdd, SpecPropertyParamType.intParam);
            }
            if (_type == RewardFromType.killMob)
            {
                if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < instance.GetParam(SpecPropertyType.killMobGoldAdd, SpecPropertyParamType.probability))
                {
                    _getValue += instance.GetParam(SpecPropertyType.killMobGoldAdd, SpecPropertyParamType.intParam);
                }
            }
            else if (_type == RewardFromType.hangUp)
            {
                _getValue += instance.GetParam(SpecPropertyType.hangupMobGoldAdd, SpecPropertyParamType.intParam) * _count;
            }
            
        }
        return _value + _getValue;
    }

    /// <summary>
    /// 获得特殊属性加成后的经验
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public int GetSpecExp(int _value, RewardFromType _type, out int _onlyhero, int _count = 1)
    {
        // _onlyhero reports only the kill or idle bonus part, not the general expAdd bonus, so
        // callers can treat that part separately.
        _onlyhero = 0;
        int _getValue = 0;
        if (_value > 0)
        {
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < instance.GetParam(SpecPropertyType.expAdd, SpecPropertyParamType.probability))
            {
                _getValue += instance.GetParam(SpecPropertyType.expAdd, SpecPropertyParamType.intParam);
            }
            if (_type == RewardFromType.killMob)
            {
                if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < instance.GetParam(SpecPropertyType.killMobExpAdd, SpecPropertyParamType.probability))
                {
                    _onlyhero = instance.GetParam(SpecPropertyType.killMobExpAdd, SpecPropertyParamType.intParam);
                    _getValue += _onlyhero;
                }
            }
            else if (_type == RewardFromType.hangUp)
            {
                _onlyhero = instance.GetParam(SpecPropertyType.hangupMobExpAdd, SpecPropertyParamType.intParam) * _count;
                _getValue += _onlyhero;
            }
        }
        return _value + _getValue;
    }

    /// <summary>
    /// 获得火炬等级
    /// </summary>
    /// <returns></returns>
    public int GetTorch()
    {
        // A base range of 40 plus the torch building skill's range.
        int _value = 40;//基础
        BuildSkillInfo _info = instance.GetBuildSkillInfo(BuildingSkillType.huoJu);
        if (_info != null)
        {
            _value += _info.range;
        }
        return _value;
    }

    /// <summary>
    /// 获取指南针加成回合数
    /// </summary>
    /// <returns></returns>
    public int GetCompassAddRound()
    {
        BuildSkillInfo _info = instance.GetBuildSkillInfo(BuildingSkillType.luoPan);
        if (_info != null)
        {
            return _info.range;
        }
        return 0;
    }


    public override int GetBuildIngDamage(BuildingSkillType _type)
    {
        // The bomb uses its skill damage directly; other types subtract the skill's damage from
        // GameUtils' default, and traps also subtract XianJingDefense. Positive damage is then
        // reduced by the kangXing rate in percent. Example: a default of 50 minus 10 gives 40; a
        // rate of 25 gives 30. The result is never below 1.
        BuildSkillInfo _info = instance.GetBuildSkillInfo(_type);
        if (_info == null)
        {
            return 0;
        }
        int _damgage = 0;
        if (_type == BuildingSkillType.zhaDan)
        {
            _damgage = _info.damage;
        }
        else
        {
            _damgage = GameUtils.GetBuildIngDamage(_type) - _info.damage;
        }

        if (_type == BuildingSkillType.xianJin)
        {
            _damgage -= GetProperty(PropertyType.XianJingDefense);
        }

        if (_damgage > 0)
        {
            BuildSkillInfo info = GetBuildSkillInfo(BuildingSkillType.kangXing);
            if (info != null)
            {
                _damgage = _damgage * (100 - info.rate) / 100;
            }
        }
        return Mathf.Max(1, _damgage);
    }

    //游戏记忆
    protected List<GameMemoryInfo> mListGameMemoryInfo = new List<GameMemoryInfo>();
    /// <summary>
    /// Memories unlock strictly in order: the next id is the list count plus one, and at most one
    /// is added per call. An id whose condition fails blocks the ones after it. A non-positive _t
    /// or a count already at 6 adds nothing.
    /// </summary>
    public void UpdateMemory(long _t)
    {
        if (_t > 0)
        {

            int _memoryId = mListGameMemoryInfo.Count + 1;

            GameMemoryInfo _info = null;
            switch (_memoryId)
            {
                case 1:
                    {
                        _info = GameMemoryInfo.NewGameMemoryInfo(_memoryId);
                    }
                    break;
                case 2:
                    {
                        if (HandbookManager.GetInst() != null && HandbookManager.GetInst().HasOpenHandBook(32))
                        {
                            _info = GameMemoryInfo.NewGameMemoryInfo(_memoryId);
                        }
                    }
                    break;
                case 3:
                    {
                        if (highestFloor >= 8)
                        {
                            _info = GameMemoryInfo.NewGameMemoryInfo(_memoryId);
                        }
                    }
                    break;
                case 4:
                    {
                        if (HandbookManager.GetInst() != null && HandbookManager.GetInst().HasOpenHandBook(49))
                        {
                            _info = GameMemoryInfo.NewGameMemoryInfo(_memoryId);
                        }
                    }
                    break;
                case 5:
                    {
                        if (highestFloor >= 10)
                        {
                            _info = GameMemoryInfo.NewGameMemoryInfo(_memoryId);
                        }
                    }
                    break;
                case 6:
                    {
                        if (BagManager.GetInst() != null && BagManager.GetInst().GetItemCount(34024) > 0)
                        {
                            _info = GameMemoryInfo.NewGameMemoryInfo(_memoryId);
                        }
                    }
                    break;
            }
            if (_info != null)
            {
                _info.time = _t;
                mListGameMemoryInfo.Add(_info);
            }
        }
    }

    /// <summary>
    /// 获得游戏记忆字符
    /// </summary>
    /// <returns></returns>
    public string GetMemoryString()
    {
        // Descriptions joined with newlines; an empty list gives an empty string.
        string _retStr = "";
        for (int i = 0; i < mListGameMemoryInfo.Count; i++)
        {
            if (!string.IsNullOrEmpty(_retStr))
            {
                _retStr += "\n";
            }
            _retStr += mListGameMemoryInfo[i].des;
        }
        return _retStr;
    }

    /// <summary>
    /// 获得游戏记忆类
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public GameMemoryInfo GetGameMemoryInfo(int _id)
    {
        for (int i = 0; i < mListGameMemoryInfo.Count; i++)
        {
            if (mListGameMemoryInfo[i].configID == _id)
            {
                return mListGameMemoryInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Bit _index of the invitation flags, starting from bit 0.
    /// </summary>
    public bool HasGetInvitedAward(int _index)
    {
        return (1 << _index & invitationFlag) > 0;
    }

    public void SetInvitedAward(int _index)
    {
        // Goes through the invitationFlag setter, so a newly set bit fires an attribute event.
        invitationFlag |= 1 << _index;
    }

    //充值档位表

    public bool HasGetRechargeAward(int _index)
    {
        // Indices 1 to 9 map to bits 0 to 8 of rechargeFlag1; 10 and above map to rechargeFlag2
        // from bit 0. Example: index 12 checks bit 2 of rechargeFlag2.
        if (_index <= 9)
        {
            return (1 << (_index-1) & rechargeFlag1) > 0;
        }
        else
        {
            return (1 << (_index - 10) & rechargeFlag2) > 0;
        }
    }

    public void SetRechargeAward(int _index)
    {
        if (_index <= 9)
        {
            rechargeFlag1 |= 1 << (_index - 1);
        }
        else
        {
            rechargeFlag2 |= 1 << (_index - 10);
        }
    }

    /// <summary>
    /// 是否有尚未领取的充值福利
    /// </summary>
    /// <returns></returns>
    public bool HasEmpeyRechargeAward()
    {
        // True as soon as any configured recharge reward id is not yet marked as claimed.
        List<RechargeAwardData> _datas = LoaderManager.Instance.GetAllConfigData<RechargeAwardData>();
        for (int i = 0; i < _datas.Count; i++)
        {
            if (!HasGetRechargeAward(_datas[i].id))
            {
                return true;
            }
        }
        return false;
    }

    protected bool HasFlag(PlayerFlagType _flag)
    {
        // Each PlayerFlagType value is a bit position in mFlagType.
        return ((int)mFlagType & (1 << (int)_flag)) > 0;
    }

    protected void SetFlag(PlayerFlagType _flag, bool _value)
    {
        // Toggles with XOR only when the current state differs, so setting the same value twice
        // leaves the bit unchanged.
        if (HasFlag(_flag) != _value)
        {
            mFlagType ^= 1 << (int)_flag;
        }
    }

    public bool isDrop
    {
        get
        {
            return HasFlag(PlayerFlagType.isDrop);
        }
        set
        {
            SetFlag(PlayerFlagType.isDrop, value);
        }
    }

    public void OnEndTower()
    {
        // Keeps the best tower level and reports it as an achievement. The run then resets to
        // level 1 and hp and mp return to the lastHp/lastMp snapshot.
        if (towerLevel > towerMaxLevel)
        {
            towerMaxLevel = towerLevel;
            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.towerFloor, towerMaxLevel, AchievementUpdateType.greaterEqual);
        }
        towerLevel = 1;
        instance.hp = instance.lastHp;
        instance.mp = instance.lastMp;
    }

    public int towerCostGold
    {
        get
        {
            // Five gold per cleared maximum level plus one. Example: a maximum of 3 costs 20.
            return 5 * (towerMaxLevel + 1);
        }
    }

    /// <summary>
    /// 视图模型
    /// </summary>
    public string viewModelName
    {
        get
        {
            if (mHeroData != null)
            {
                return mHeroData.model;
            }
            return "Player";
        }
    }

    /// <summary>
    /// 开门动作
    /// </summary>
    public string openAni
    {
        get
        {
            if (mHeroData != null)
            {
                return mHeroData.openAni;
            }
            return "open";
        }
    }

    public string throwAni
    {
        get
        {
            if (mHeroData != null)
            {
                return mHeroData.throwAni;
            }
            return "throw";
        }
    }

    public string exAnimPath
    {
        get
        {
            if (mHeroData != null)
            {
                // Prefixes the hero's animation path with the ActorAnimaton folder; without hero
                // data it falls back to ActorAnimaton/Player.
                return "ActorAnimaton/" + mHeroData.exAnimPath;
            }
            return "ActorAnimaton/Player";
        }
    }

    public string GetMoveClipName(WeaponType _type)
    {
        if (mHeroData == null)
        {
            return "move";
        }
        // Falls back to "move" when the hero row has no clip for this weapon type.
        string anidName = mHeroData.GetMoveAni(_type);
        if (string.IsNullOrEmpty(anidName))
        {
            return "move";
        }
        return anidName;
    }

    public List<int> weaponTypeList
    {
        get
        {
            if (mHeroData != null)
            {
                return mHeroData.weapon;
            }
            return null;
        }
    }

    public string heroName
    {
        get
        {
            if (mHeroData != null)
            {
                return LanguageManager.Instance.GetLanguage(mHeroData.nameLid);
            }
            return "";
        }
    }


    /// <summary>
    /// 获得SS级装备的数量
    /// </summary>
    /// <returns></returns>
    public int GetSSCount()
    {
        // Counts special-type, orange-quality items of level 8 or above across every loadout.
        int count = 0;
        for (int i = 0; i < mListPlayerEquipInfo.Length; i++)
        {
            foreach (var item in mListPlayerEquipInfo[i].equipInfos.Values)
            {
                if (item.isSpecEquipType && item.quality == ItemQualityType.Orange && item.level >= 8)
                {
                    count++;
                }
            }
        }
        return count;
    }

    //清除司令加成
    public void ClearSiLing()
    {
        // Resets the strengthen level to 0 on every loadout's sword that allows it.
        for (int i = 0; i < PlayerEquipInfo.equipInfoCount; i++)
        {
            if (mListPlayerEquipInfo[i].equipInfos.ContainsKey(ItemSubType.Sword))
            {
                EquipItemInfo _info = mListPlayerEquipInfo[i].equipInfos[ItemSubType.Sword];
                if (_info.CanShiling())
                {
                    _info.strengthenLevel = 0;
                }
            }
        }
    }

    //设置司令加成
    public void AddSiLing()
    {
        EquipItemInfo _info = GetEquip(ItemSubType.Sword);
        if (_info != null && _info.CanShiling())
        {
            // Raises the active sword's strengthen level by one, never above siLingMaxCount.
            _info.strengthenLevel = Mathf.Min(_info.strengthenLevel + 1, siLingMaxCount);
        }
    }

    public int siLingMaxCount
    {
        get
        {
            return GameParamData.Instance.protectShilingMaxCount + GetParam(SpecPropertyType.shilingCountAdd, SpecPropertyParamType.intParam);
        }
    }

    /// <summary>
    /// 获得小弟最大等级
    /// </summary>
    public int maxSlaveLevel
    {
        get
        {
            // Slaves may reach five levels above the player's level.
            return rj + 5;
        }
    }

    protected Dictionary<int, SlaveInfo> mDicSlave = new Dictionary<int, SlaveInfo>();
    public bool HasSlaveInfo(SlaveInfo _info)
    {
        return mDicSlave.ContainsKey(_info.id);
    }

    /// <summary>
    /// 添加小弟
    /// </summary>
    /// <param name="configId"></param>
    /// <returns></returns>
    public bool AddSlaveInfo(int configId)
    {
        // Fails when the slave count has reached capacity or creation fails. Outside combat, a new
        // slave takes the next battle position if one is free.
        if (slaveCount < GetMaxSlaveCount())
        {
            SlaveInfo _info = SlaveInfo.CreateSlaveInfo(configId);
            if (_info != null)
            {
                if (!MainGame.Instance.isInCombat)
                {
                    List<SlaveInfo> lst = GetBattleSlaves();
                    if (lst.Count < slaveMaxBattleNum)
                    {
                        _info.battleState = lst.Count + 1;
                    }
                }
                // Stored by its own id; workerCount rises in step and SlaveAdd fires.
                mDicSlave[_info.id] = _info;
                workerCount++;
                EventGenerator.FireEvent<SlaveInfo>(GeneratorType.SlaveAdd, _info);
                return true;
            }
        }
        return false;
    }

    public SlaveInfo GetSlaveInfo(int _configid)
    {
        // Returns the first slave with this config id in dictionary order; there may be others.
        foreach (SlaveInfo _info in mDicSlave.Values)
        {
            if(_info.configId == _configid)
            {
                return _info;
            }
        }
        return null;
    }

    /// <summary>
    /// 移除掉小弟
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public bool RemoveSlavleInfo(int _id)
    {
        // Removing an unknown id returns false and leaves workerCount unchanged.
        SlaveInfo _slave = null;
        if (mDicSlave.TryGetValue(_id, out _slave))
        {
            mDicSlave.Remove(_id);
            workerCount--;
            EventGenerator.FireEvent<SlaveInfo>(GeneratorType.SlaveRemove, _slave);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取出战中的
    /// </summary>
    /// <returns></returns>
    public List<SlaveInfo> GetBattleSlaves()
    {
        List<SlaveInfo> _listResult = new List<SlaveInfo>();
        foreach (var info in mDicSlave)
        {
            if (info.Value.isBattle)
            {
                _listResult.Add(info.Value);
            }
        }
        // Ordered by battle position, lowest first.
        _listResult.Sort((SlaveInfo a, SlaveInfo b) =>
        {
            return ((int)a.battleState).CompareTo((int)b.battleState);
        });
        return _listResult;
    }

    /// <summary>
    /// 获取列表
    /// </summary>
    /// <returns></returns>
    public List<SlaveInfo> GetSlaveInfoList()
    {
        List<SlaveInfo> _listResult = new List<SlaveInfo>(mDicSlave.Values);
        // Fighting slaves come before others (higher battleState first), then higher level, then
        // ascending config id.
        _listResult.Sort((SlaveInfo a, SlaveInfo b) =>
        {
            if (a.battleState != b.battleState)
            {
                return ((int)b.battleState).CompareTo((int)a.battleState);
            }
            if (a.level != b.level)
            {
                return b.level.CompareTo(a.level);
            }
            return a.configId.CompareTo(b.configId);
        });
        return _listResult;
    }

    /// <summary>
    /// 获得最大容量
    /// </summary>
    /// <returns></returns>
    public int GetMaxSlaveCount()
    {
        // Ten slots plus the slaveCapacity parameter.
        return 10 + GetParam(SpecPropertyType.slaveCapacity, SpecPropertyParamType.intParam);
    }

    public int slaveCount
    {
        get { return mDicSlave.Count; }
    }

    /// <summary>
    /// 获得出战小弟数量
    /// </summary>
    public int GetSlaveBattleCount()
    {
        int count = 0;
        foreach (var s in mDicSlave.Values)
        {
            if (s.isBattle)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 设置出战
    /// </summary>
    /// <param name="_slave"></param>
    /// <param name="_battle"></param>
    public void SetBattleSlave(SlaveInfo _slave,bool _battle)
    {
        // Joining renumbers the current fighters 1..n and appends this slave as n+1, which closes
        // gaps left by earlier removals. If every position is taken, nothing changes. Leaving sets
        // the position to 0. SlaveBattleChange fires in every case except joining while already
        // fighting.
        if (_battle)
        {
            if (_slave.isBattle)
            {
                return;
            }
            List<SlaveInfo> lst = GetBattleSlaves();
            if (lst.Count < slaveMaxBattleNum)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    lst[i].battleState = (i + 1);
                }
                _slave.battleState = lst.Count + 1;
            }
        }
        else
        {
            _slave.battleState = 0;

        }
        EventGenerator.FireEvent<SlaveInfo, ProtectInt>(GeneratorType.SlaveBattleChange, _slave, _slave.battleState);
    }

    /// <summary>
    /// 召集小弟成功
    /// </summary>
    /// <param name="_master"></param>
    /// <param name="_helper"></param>
    public void OnCombinSlave(SlaveInfo _master,SlaveInfo _helper)
    {
        // Both slaves must exist and allow combining. The helper must be removed successfully
        // before anything else changes.
        if (_master == null || _helper == null || !_master.CanCombin() || !_helper.CanCombin())
        {
            return;
        }

        if (RemoveSlavleInfo(_helper.id))
        {
            //合并成长值
            AttributeProtectSet _growSet = _master.growSet + _helper.growSet;
            _growSet.Divide(2);
            _growSet.MultiplyByRatio(UnityEngine.Random.Range(GameParamData.Instance.slaveCombinMin, GameParamData.Instance.slaveCombinMax), 100);
            _growSet.MinAttributeProtectSet(_master.maxGrowSet);
            _master.growSet = _growSet;

            //合并技能
            List<AbilityInfo> infos = _master.GetNormalAbilityList();
            List<AbilityInfo> otherInfos = _helper.GetNormalAbilityList();
            List<AbilityInfo> allInfos = new List<AbilityInfo>();
            int _addEpx = 0;
            for (int i = 0; i < infos.Count; i++)
            {
                //同化计算
                if (UnityEngine.Random.Range(0, 100) <= GameParamData.Instance.slaveSkillRate)
                {
                    allInfos.Add(infos[i]);
                }
                //技能转换为经验值
                else
                {
                    _addEpx += infos[i].GetTotalExp();
                }
                
            }

            for (int i = 0; i < otherInfos.Count; i++)
            {
                //同化计算
                if (UnityEngine.Random.Range(0, 100) <= GameParamData.Instance.slaveSkillRate)
                {
                    // A kept helper ability is added only if no kept ability shares its id or the
                    // kept one has a lower level. Otherwise its experience is pooled.
                    AbilityInfo _has = allInfos.Find((AbilityInfo a) => { return a.configId == otherInfos[i].configId; });
                    if (_has == null || _has.level < otherInfos[i].level)
                    {
                        allInfos.Add(otherInfos[i]);
                    }
                    else
                    {
                        _addEpx += otherInfos[i].GetTotalExp();
                    }
                }
                //技能转换为经验值
                else
                {
                    _addEpx += otherInfos[i].GetTotalExp();
                }
            }

            _master.SetNormalAbilityList(allInfos);
            _master.growBook = 0;

            //添加经验
            BagManager.GetInst().AddItem(12, _addEpx,true);

            EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.slaveCombin, 1, AchievementUpdateType.greaterEqual,_master.abilityCount);
            EventGenerator.FireEvent<SlaveInfo, SlaveInfo>(GeneratorType.SlaveCombinSuccess, _master, _helper);
            //记录上传
            Dictionary<string, string> _dicForm = new Dictionary<string, string>();
            _dicForm["masterid"] = _master.id.ToString();
            _dicForm["helperid"] = _helper.id.ToString();
            // Posts both slave ids to the combine endpoint; the response is ignored.
            WebLoader.Instance.DownLoad("combin_pet.php?", false, _dicForm,(WWWFormResult r, UnityEngine.Networking.UnityWebRequest www, string _text)=> { });
        }
    }


    #region 技能树

    protected Dictionary<int, TreeInfo> mDicTreeInfo = new Dictionary<int, TreeInfo>();

    /// <summary>
    /// Creates an unlearned tree at level 0 on first request and stores it.
    /// </summary>
    public TreeInfo GetTreeInfo(int _id)
    {
        TreeInfo _info = null;
        if (!mDicTreeInfo.TryGetValue(_id, out _info))
        {
            _info = TreeInfo.NewTreeInfo(_id, 0);
            mDicTreeInfo[_id] = _info;
        }
        return _info;
    }

    /// <summary>
    /// 获取投入总回合数
    /// </summary>
    /// <returns></returns>
    public int GetTotalSkillPoint()
    {
        // Unspent points plus the points invested in learned trees; level-0 trees add nothing.
        int _point = skillPoint;
        foreach (TreeInfo _info in mDicTreeInfo.Values)
        {
            if (_info.level > 0)
            {
                _point += _info.GetSumCostPoint();
            }
        }
        return _point;
    }

    public bool HasLearnTree()
    {
        foreach (TreeInfo _info in mDicTreeInfo.Values)
        {
            if (_info.level > 0)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 重置技能树
    /// </summary>
    public void ReSetTree()
    {
        // The total is taken before levels are zeroed, because afterwards the learned-tree sum
        // would be empty and the invested points would be lost.
        int totalPoint = GetTotalSkillPoint();
        foreach (TreeInfo _info in mDicTreeInfo.Values)
        {
            _info.level = 0;
        }
        skillPoint = totalPoint;
    }

    #endregion

    public int GetMaxSlaveAbilityNum()
    {
        // The largest ability count of any slave, or 0 with no slaves.
        int _maxCount = 0;
        foreach (var _slave in mDicSlave.Values)
        {
            if (_slave.abilityCount > _maxCount)
            {
                _maxCount = _slave.abilityCount;
            }
        }
        return _maxCount;
    }
}
