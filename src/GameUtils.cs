/*
 * Shared static helpers and lookup tables for the game's UI, items, stages and stats. Init builds
 * the displayed-property list, the combat-weight table, the base-to-rate property map, the
 * equipment ability parameters and two localized string arrays; it must run before the getters
 * that read them. The other methods mostly read config tables through LoaderManager or the
 * singletons PlayerInfo, PlayerStage, IapManager and FunctionManager. Together they handle item
 * use, death penalties, colors, time formatting, seeded random numbers and the naming and login
 * flow. All state is static, so every caller shares the same tables and throttle timestamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Net.Sockets;

public class GameUtils
{
    /// <summary>
    /// Four base stats in a fixed order. GetSlaveGrowItemConfigID maps exactly these four to item
    /// config ids.
    /// </summary>
    public static PropertyType[] mainPlayerPropertys = new PropertyType[]
    {
        PropertyType.MaxHp,
        PropertyType.MaxMp,
        PropertyType.PhysicalAttack,
        PropertyType.PhysicalDefense,
    };

    /// <summary>
    /// Item sub-types that IsEquip treats as wearable equipment; membership is a linear scan, so
    /// order does not matter.
    /// </summary>
    public static ItemSubType[] equipItemSubTypes = new ItemSubType[]
    {
        ItemSubType.Sword,
        ItemSubType.Sarmour,
        ItemSubType.Helmet,
        ItemSubType.Glove,
        ItemSubType.Streasuer, 
        ItemSubType.Ring,
        ItemSubType.SleftJewelry,
        ItemSubType.SrightJewelry,
    };

    /// <summary>
    /// Element stats kept in attack/defense pairs for fire, ice, thunder and poison.
    /// </summary>
    public static PropertyType[] magicPropertys = new PropertyType[]
    {
        PropertyType.FireAttack,
        PropertyType.FireDefense,               
        
        PropertyType.IceAttack,
        PropertyType.IceDefense,

        PropertyType.ThunderAttack,        
        PropertyType.ThunderDefense,
        
        PropertyType.PoisonAttack,
        PropertyType.PoisonDefense,
    };

    public static String[] famSence = new string[]
    {
        "SceneDMJ0001",
        "SceneDMJ0002",
        "SceneDMJ0003",
    };

    //////////////////////////////////////////////////////////////////////////
    public static List<PropertyType> showPropertyList = new List<PropertyType>();

    /// <summary>
    /// Keyed by the PropertyType cast to int. Init fills it only with positive config weights, so a
    /// missing key and a zero weight look the same to GetCombatValueParam.
    /// </summary>
    public static Dictionary<int, float> combatValueParam = new Dictionary<int, float>();

    public static string[] detailOpStr;
    public static string[] slaveOpStr;

    /// <summary>
    /// Rebuilds every table from config. Each collection is cleared first, so Init can be called
    /// again without duplicates; the Clear on mDicRateProperType also matters because
    /// Dictionary.Add throws on a key that is already present.
    /// </summary>
    public static void Init()
    {
        combatValueParam.Clear();
        showPropertyList.Clear();
        List<PropertyNameData> list = LoaderManager.Instance.GetAllStringConfigData<PropertyNameData>();
        for (int i = 0; i < list.Count; ++i)
        {
            // Case-insensitive parse of the config's property name. Enum.Parse throws if a row
            // names a property that PropertyType does not have, which stops the rest of Init.
            PropertyType type = (PropertyType)(Enum.Parse(typeof(PropertyType), list[i].property, true));
            if (list[i].show > 0)
            {
                showPropertyList.Add(type);
            }
            if (list[i].combatValue > 0f)
            {
                // The indexer, rather than Add, lets a later row with the same property overwrite
                // an earlier one without throwing.
                combatValueParam[(int)type] = list[i].combatValue;
            }
        }
        // Maps each base attack, defense, HP and MP stat to its percentage companion, which
        // GetRateWinAttribute returns.
        mDicRateProperType.Clear();
        mDicRateProperType.Add(PropertyType.MaxHp, PropertyType.MaxHpRate);
        mDicRateProperType.Add(PropertyType.MaxMp, PropertyType.MaxMpRate);
        mDicRateProperType.Add(PropertyType.PhysicalAttack, PropertyType.PhysicalAttackRate);
        mDicRateProperType.Add(PropertyType.FireAttack, PropertyType.FireAttackRate);
        mDicRateProperType.Add(PropertyType.ThunderAttack, PropertyType.ThunderAttackRate);
        mDicRateProperType.Add(PropertyType.PoisonAttack, PropertyType.PoisonAttackRate);
        mDicRateProperType.Add(PropertyType.IceAttack, PropertyType.IceAttackRate);
        mDicRateProperType.Add(PropertyType.PhysicalDefense, PropertyType.PhysicalDefenseRate);
        mDicRateProperType.Add(PropertyType.FireDefense, PropertyType.FireDefenseRate);
        mDicRateProperType.Add(PropertyType.ThunderDefense, PropertyType.ThunderDefenseRate);
        mDicRateProperType.Add(PropertyType.PoisonDefense, PropertyType.PoisonDefenseRate);
        mDicRateProperType.Add(PropertyType.IceDefense, PropertyType.IceDefenseRate);

        // The comma-separated game parameter becomes a list indexed by quality in
        // GetEquipAbilityParam.
        equipAbilityParam = Utils.GetIntListByComma(GameParamData.Instance.equipAbilityParam);
        detailOpStr = LanguageManager.Instance.GetLanguageBuf(76);
        slaveOpStr = LanguageManager.Instance.GetLanguageBuf(150);
    }

    public void Radom()
    {
    }

    /// <summary>
    /// Null until Init runs.
    /// </summary>
    static List<int> equipAbilityParam;

    /// <summary>
    /// Returns 0 before Init has run or when _qu is past the end of the list. For example, list
    /// [3,5,8] with _qu 1 gives 5, and _qu 3 gives 0.
    /// </summary>
    public static int GetEquipAbilityParam(int _qu)
    {
        if (equipAbilityParam != null && _qu < equipAbilityParam.Count)
            return equipAbilityParam[_qu];

        return 0;
    }

    static Dictionary<PropertyType, PropertyType> mDicRateProperType = new Dictionary<PropertyType, PropertyType>();

    /// <summary>
    /// True only for the twelve base stats that Init registered.
    /// </summary>
    public static bool hasRateWinAttribute(PropertyType _type)
    {
        return mDicRateProperType.ContainsKey(_type);
    }

    /// <summary>
    /// Looks up the rate stat paired with a base stat. Callers can check hasRateWinAttribute first
    /// to tell whether a pair exists.
    /// </summary>
    public static PropertyType GetRateWinAttribute(PropertyType _type)
    {
        PropertyType type = PropertyType.MaxHpRate;
        mDicRateProperType.TryGetValue(_type, out type);
        return type;
    }

    /// <summary>
    /// Returns 0 for any property whose configured weight was missing or not positive.
    /// </summary>
    public static float GetCombatValueParam(int _typeIdx)
    {
        float val = 0f;
        if (combatValueParam.TryGetValue(_typeIdx, out val))
        {
            return val;
        }
        return 0f;
    }

    /// <summary>
    /// A tab counts as open when any function behind it is open: Skill needs any of three skill
    /// functions, and Story needs any of story, achievement or handbook. Tab types not listed here
    /// are reported closed.
    /// </summary>
    public static bool IsOpenTabType(TabType _tabtype)
    {
        switch (_tabtype)
        {
            case TabType.Player:
                return FunctionManager.GetInst().IsOpenFun(FuncType.bag);
            case TabType.Skill:
                return FunctionManager.GetInst().IsOpenFun(FuncType.roleSkill) ||
                    FunctionManager.GetInst().IsOpenFun(FuncType.buildingSkill) ||
                    FunctionManager.GetInst().IsOpenFun(FuncType.slaveSkill);
            case TabType.Forge:
                return FunctionManager.GetInst().IsOpenFun(FuncType.forge);
            case TabType.Slave:
                return FunctionManager.GetInst().IsOpenFun(FuncType.slave);
            case TabType.MoFa:
                return FunctionManager.GetInst().IsOpenFun(FuncType.life);
            case TabType.Story:
                return FunctionManager.GetInst().IsOpenFun(FuncType.story) ||
                    FunctionManager.GetInst().IsOpenFun(FuncType.achievement) ||
                    FunctionManager.GetInst().IsOpenFun(FuncType.handbook);
        }
        return false;
    }

    /// <summary>
    /// One function flag per story sub-page; pages not listed are closed.
    /// </summary>
    public static bool IsOpenStoryTabPage(StoryTabPage _page)
    {
        switch (_page)
        {
            case StoryTabPage.story:
                return FunctionManager.GetInst().IsOpenFun(FuncType.story);
            case StoryTabPage.achievement:
                return FunctionManager.GetInst().IsOpenFun(FuncType.achievement);
            case StoryTabPage.handbook:
                return FunctionManager.GetInst().IsOpenFun(FuncType.handbook);
        }
        return false;
    }

    /// <summary>
    /// Only the actor and building pages are checked; any other value is closed.
    /// </summary>
    public static bool IsOpenAbilityTabType(AbilityTabType _type)
    {
        switch (_type)
        {
            case AbilityTabType.actor:
                return FunctionManager.GetInst().IsOpenFun(FuncType.roleSkill);
            case AbilityTabType.building:
                return FunctionManager.GetInst().IsOpenFun(FuncType.buildingSkill);
        }
        return false;
    }

    //////////////////////////////////////////////////////////////////////////

    public static bool IsEquip(ItemSubType _subType)
    {
        for (int i = 0; i < equipItemSubTypes.Length; i++)
        {
            if (equipItemSubTypes[i] == _subType)
                return true;
        }
        return false;
    }

    //////////////////////////////////////////////////////////////////////////
    public static string[] timeFlag = new string[] { ".", "..", "..." };

    /// <summary>
    /// Colors for floating combat text, one per damage kind. GetPropertyTypeColor picks the four
    /// element colors from here.
    /// </summary>
    public static Color baojiColor = new Color(1f, 0.92f, 0f);
    public static Color huixueColor = new Color(0.05f, 1f, 0f);
    public static Color fireDamageColor = new Color(1f, 0f, 0f);
    public static Color thunderDamageColor = new Color(1f, 0.33f, 0f);
    public static Color poisonDamageColor = new Color(0.95f, 0.15f, 1f);
    public static Color iceDamageColor = new Color(0f, 0.83f, 1f);
    public static Color fixDamageColor = new Color(0.37f, 0.37f, 1f);
    public static Color mpColor = Color.cyan;

    /// <summary>
    /// Takes deathGold from gold without any floor. Experience is reduced by deathExp, but becomes
    /// 0 when exp is not above deathExp, so exp never drops below zero. Only a real death (_death
    /// true) also clears the SiLing state on the player and in the bag.
    /// </summary>
    public static void OnDeathPenalty(bool _death = true)
    {
        PlayerInfo.instance.gold -= PlayerInfo.instance.deathGold;

        if (PlayerInfo.instance.exp > PlayerInfo.instance.deathExp)
        {
            PlayerInfo.instance.exp -= PlayerInfo.instance.deathExp;
        }
        else
        {
            PlayerInfo.instance.exp = 0;
        }

        if (_death)
        {
            PlayerInfo.instance.ClearSiLing();
            BagManager.GetInst().ClearSiLing();
        }
    }

    /// <summary>
    /// Uses one item and returns the HP amount for blood bottles; every other path returns 0.
    /// Equipment is worn only if this instance is still in the bag, is not sealed, is not a special
    /// type during combat and, for swords, passes the weapon checks. A failed check shows a notice
    /// and wears nothing.
    /// </summary>
    public static int OnUseItem(ItemInfo _item, int _count = 1)
    {
        if (_item == null)
            return 0;
        if (_item is EquipItemInfo)
        {
            if (BagManager.GetInst().HasItem(_item.instatceId))
            {
                EquipItemInfo outItem = _item as EquipItemInfo;
                if (outItem.isSeal)
                {
                    GameNotice.ShowNotcie(29, new string[] { outItem.name});
                    return 0;
                }

                //装备 判断
                if (MainGame.Instance.isInCombat && outItem.isSpecEquipType)
                {
                    GameNotice.ShowNotcie(106, new string[] { });
                    return 0;
                }
                if (outItem.itemSubType == ItemSubType.Sword)
                {
                    // The hero may only wear weapon types in weaponTypeList. After that, the item
                    // level may not exceed the hero's proficiency level with that weapon type.
                    if (!PlayerInfo.instance.weaponTypeList.Contains((int)outItem.weaponType))
                    {
                        GameNotice.ShowNotcie(207, new string[] { PlayerInfo.instance.heroName ,LanguageManager.Instance.GetWeaponTypeName(outItem.weaponType) });
                        return 0;
                    }

                    if (outItem.level > PlayerInfo.instance.GetWeaponProficiencyLevel(outItem.weaponType))
                    {
                        GameNotice.ShowNotcie(40, new string[] { LanguageManager.Instance.GetWeaponTypeName(outItem.weaponType) });
                        return 0;
                    }
                    PlayerInfo.instance.WearEquip(outItem);
                    return 0;
                }
                else
                {
                    PlayerInfo.instance.WearEquip(outItem);
                    return 0;
                }
            }
            return 0;
        }
        else
        {
            switch (_item.itemSubType)
            {
                // Heal = flat part + percent-of-flat part + percent-of-max-HP part, in integer
                // hundredths of a percent (rate / 10000). The hpRateAdd parameter is multiplied by
                // 100, so a value of 1 adds one percent. Example: hpRecover 500, XuePingAdd 100
                // and parameter 0 give hpXp 600; XuePingAddRate 2000 gives 500*2000/10000 = 100;
                // maxHp 4000, hpRecoverRatio 500 and hpRateAdd 1 give 4000*600/10000 = 240. The
                // total is 940.
                case ItemSubType.Blood:         //回血瓶
                    {
                            {
                                //治疗道具增加
                                int hpXp = PlayerInfo.instance.GetProperty(PropertyType.XuePingAdd, PropertyPart.all) + _item.hpRecover +
                                    PlayerInfo.instance.GetParam(SpecPropertyType.XuePingAdd, SpecPropertyParamType.intParam);
                                //治疗道具增加比例
                                int hpXpcent = _item.hpRecover * PlayerInfo.instance.GetProperty(PropertyType.XuePingAddRate, PropertyPart.all)/10000;
                                //治疗百分比
                                int hpRatio = PlayerInfo.instance.maxHp * (_item.hpRecoverRatio +
                                    PlayerInfo.instance.GetParam(SpecPropertyType.hpRateAdd, SpecPropertyParamType.intParam) * 100) / 10000;
                                // Healing is skipped at full HP, but the effect, the slave heal
                                // and the sound below still run. ZhiLiaoXiaoGuo scales only the
                                // amount added here: with 1000, the 940 above becomes
                                // 940*11000/10000 = 1034, while the method still returns the
                                // unscaled 940. In dungeon stages, each bottle that heals is
                                // counted in eatHpCount.
                                if (PlayerInfo.instance.hp < PlayerInfo.instance.maxHp)
                                {
                                    PlayerInfo.instance.hp += (hpXp + hpXpcent + hpRatio) * (10000 + PlayerInfo.instance.GetProperty(PropertyType.ZhiLiaoXiaoGuo, PropertyPart.all)) / 10000;
                                    if(Stage.GetCurStageType()==StageType.DungeonStage)
                                    {
                                        PlayerInfo.instance.eatHpCount++;
                                    }
                                }

                                Player player = PlayerStage.Instance.player;
                                if (player != null)
                                {
                                    ParticleCtrl pc = ParticlePool.Instance.GetObject("Prefabs/Effect/Buff_HP_H");
                                    pc.TurnOn = true;
                                    Utils.SetTransParent(pc.gameObject, player.canvas.transform);
                                    pc.SetObstacleLayer(player.xPos, player.yPos, CanvasWeight.Weight2);
                                }
                                // The slave is healed only in combat and only when below its max
                                // HP. It uses its own flat and rate properties plus the item's
                                // ratio, without the player's special parameters or the
                                // ZhiLiaoXiaoGuo multiplier.
                                if (MainGame.Instance.isInCombat)
                                {
                                    Slave slave = PlayerStage.Instance.slave;
                                    if (slave != null)
                                    {
                                        SlaveInfo slaveInfo = slave.GetSlaveInfo();
                                        if (slaveInfo != null && slaveInfo.hp < slaveInfo.maxHp)
                                        {
                                            int xpAdd = slaveInfo.GetProperty(PropertyType.XuePingAdd, PropertyPart.all) + _item.hpRecover;
                                            int xpCent = _item.hpRecover * slaveInfo.GetProperty(PropertyType.XuePingAddRate, PropertyPart.all)/10000;
                                            int xpRadio = slaveInfo.maxHp * _item.hpRecoverRatio / 10000;
                                            slaveInfo.hp += xpAdd + xpCent + xpRadio;
                                        }

                                        ParticleCtrl pc = ParticlePool.Instance.GetObject("Prefabs/Effect/Buff_HP_H");
                                        pc.TurnOn = true;
                                        Utils.SetTransParent(pc.gameObject, slave.canvas.transform);
                                        pc.SetObstacleLayer(slave.xPos, slave.yPos, CanvasWeight.Weight2);
                                    }
                                }
                                AudioSourceManager.Instance.PlaySound("hpmp");
                                return hpXp + hpXpcent + hpRatio;
                            }
                    }
                case ItemSubType.Torch:       //炬
                    {
                        PlayerInfo.instance.torchRound += PlayerInfo.instance.GetTorch();
                        break;
                    }
                case ItemSubType.Instruction:       //指示
                    {
                        ForgeManager.GetInst().AddForgeInfo(_item.skillID, false);
                        break;
                    }
                case ItemSubType.TimeStop:       //锚定
                    {
                        // The gray camera effect is switched on only when no anchor rounds were
                        // left, so using another item while one is active does not turn it on
                        // again. The round count is overwritten with itemValue + 1 rather than
                        // added to.
                        if (PlayerInfo.instance.anchorageRount == 0)
                        {
                            FollowCamera.Instance.OpenGray(true);
                        }
                        PlayerInfo.instance.anchorageRount = _item.itemValue + 1;
                        AudioSourceManager.Instance.PlayBGM("shuidi");

                        break;
                    }
                case ItemSubType.ability:       //能力
                    {
                        PlayerInfo.instance.LearnAbility(_item.skillID, _count);
                        break;
                    }
                case ItemSubType.Compass:       //指南针 增加回合
                    {
                        // Only the item with config id 26 passes true as the second argument of
                        // SetCompasCount.
                        bool hasRound = _item.configId == 26;
                        PlayerInfo.instance.SetCompasCount(_item.itemValue + PlayerInfo.instance.GetCompassAddRound(), hasRound);
                        break;
                    }
            }
        }
        return 0;
    }

    /// <summary>
    /// Last play time per sound name, in seconds of real time since startup.
    /// </summary>
    static Dictionary<string, float> lastSoundTime = new Dictionary<string, float>();

    /// <summary>
    /// Plays a sound at most once per 0.5 seconds for each name; calls inside that window are
    /// dropped, not queued. A name never played before counts as last played at time 0. Real time
    /// is used, so the spacing does not depend on Time.timeScale.
    /// </summary>
    public static void PlaySoundWithSpace(string _name)
    {
        float lastTime = 0f;
        if(!lastSoundTime.TryGetValue(_name,out lastTime))
        {
            lastTime = 0f;
        }
        if(Time.realtimeSinceStartup-lastTime>=0.5f)
        {
            lastSoundTime[_name] = Time.realtimeSinceStartup;
            AudioSourceManager.Instance.PlaySound(_name);
        }
    }

    /// <summary>
    /// Indexed by quality. Index 0 and 1 are both white, and indices 2 to 5 are the same four
    /// colors that GetAbilityQualityColor returns.
    /// </summary>
    public static Color[] qualityColor = new Color[]
    {
        Color.white,
        Color.white,
        Color.green,
        new Color(0.20784314f,0.5411765f,1f),
        new Color(0.44313726f,0.18431373f,0.8862745f),
        new Color(1f,0.70980394f,0.27058825f),
    };

    /// <summary>
    /// Levels go in bands of two: up to 2 white, 3–4 green, 5–6 blue, 7–8 purple, and anything
    /// above 8 orange.
    /// </summary>
    public static Color GetAbilityQualityColor(int _level)
    {
        if (_level <= 2)
            return Color.white;
        if (_level <= 4)
            return Color.green;
        if (_level <= 6)
            return new Color(0.20784314f, 0.5411765f, 1f);
        if (_level <= 8)
            return new Color(0.44313726f, 0.18431373f, 0.8862745f);
        return new Color(1f, 0.70980394f, 0.27058825f);
    }

    /// <summary>
    /// The share is _now / _max. The max of 0.1 and _max keeps a zero or negative _max from
    /// dividing by zero. Example: 75 of 100 gives 0.75, which is above 0.7 and at most 0.8, so
    /// qualityColor[3]. Above 0.9 the result is red.
    /// </summary>
    public static Color GetQualityColorByRate(int _now, int _min, int _max)
    {
        float rate = (float)_now / System.Math.Max(0.1f, _max);
        if (rate <= 0.7f)
            return qualityColor[1];
        if (rate <= 0.8f)
            return qualityColor[3];
        if (rate <= 0.9f)
            return qualityColor[5];
        return Color.red;
    }

    /// <summary>
    /// Uses the same thresholds as GetQualityColorByRate but returns a grade from 0 to 3. For
    /// example, 95 of 100 gives 3.
    /// </summary>
    public static int GetSlaveGrowQualityByRate(int _now, int _min, int _max)
    {
        float rate = (float)_now / System.Math.Max(0.1f, _max);
        if (rate <= 0.7f)
            return 0;
        if (rate <= 0.8f)
            return 1;
        if (rate <= 0.9f)
            return 2;
        return 3;
    }

    /// <summary>
    /// Wraps text in a hex color tag and a closing "[-]". Each channel is truncated to an integer
    /// from 0 to 255. Example: Color(1, 0.92, 0) gives 255, 234, 0, so the result is
    /// "[ffea00]text[-]". Alpha is ignored.
    /// </summary>
    public static string GetColorFormatString(string _str, Color _color)
    {
        int r = (int)(255f * _color.r);
        int g = (int)(255f * _color.g);
        int b = (int)(255f * _color.b);
        return "[" + r.ToString("x2") + g.ToString("x2") + b.ToString("x2") + "]" + _str + "[-]";
    }

    /// <summary>
    /// Local wall-clock time in 100-nanosecond ticks, so differences between two reads are in
    /// ticks, not seconds.
    /// </summary>
    public static long nowTime
    {
        get
        {
            return DateTime.Now.Ticks;
        }
    }

    public static Color pageNormalColor = new Color(0.73f, 0.73f, 0.73f, 0.9f);
    public static Color pageSelectColor = new Color(0.98f, 0.98f, 0.98f, 0.91f);
    /// <summary>
    /// Seven entries, kept as ProtectInt values like abilityUpItemID.
    /// </summary>
    public static ProtectInt[] abilityUpLimitFloor = new ProtectInt[]
    {
        (ProtectInt)5,(ProtectInt)5,(ProtectInt)5,(ProtectInt)8,(ProtectInt)9,(ProtectInt)9,(ProtectInt)10
    };
    /// <summary>
    /// Six item config ids. IsConditionItem indexes this array by level, so valid levels are 0 to
    /// 5.
    /// </summary>
    public static ProtectInt[] abilityUpItemID = new ProtectInt[]
    {
        (ProtectInt)42,(ProtectInt)43,(ProtectInt)44,(ProtectInt)45,(ProtectInt)46,(ProtectInt)64
    };
    public static int maxQueueWaitCount = 25;
    public static int[] resolveIdRate = new int[] { 0, 80, 100, 150, 200, 300 };

    /// <summary>
    /// Shows "??" when no proficiency config exists for the level.
    /// </summary>
    public static string GetWeaponProficiencyName(int _level)
    {
        ProficiencyData data = LoaderManager.Instance.GetConfigData<ProficiencyData>(_level);
        if (data != null)
        {
            return data.name;
        }
        return "??";
    }

    /// <summary>
    /// A difference in x wins over a difference in y. If the x values differ, the result is 1 when
    /// the target x is larger and 3 otherwise. If they are equal, it is 0 when the target y is
    /// larger and 2 otherwise, so the same tile also gives 2.
    /// </summary>
    public static int GetMoveDir(int _nowx, int _nowy, int _tarx, int _tary)
    {
        if (_nowx != _tarx)
        {
            if (_nowx < _tarx)
                return 1;
            return 3;
        }
        else
        {
            if (_nowy < _tary)
                return 0;
            return 2;
        }
    }

    /// <summary>
    /// Reads the building damage from the level-award row of the current tile map. The result is 0
    /// when that row is missing or the skill type is not one of the four listed.
    /// </summary>
    public static int GetBuildIngDamage(BuildingSkillType _bst)
    {
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        if (levelAwardData != null)
        {
            switch (_bst)
            {
                case BuildingSkillType.dianTa:
                    return levelAwardData.dianTa;
                case BuildingSkillType.xianJin:
                    return levelAwardData.xianJin;
                case BuildingSkillType.nuChe:
                    return levelAwardData.nuChe;
                case BuildingSkillType.touShiQi:
                    return levelAwardData.touShiQi;
            }
        }
        return 0;
    }

    /// <summary>
    /// 获取资源图标地址。
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public static string GetPropertyNameIcon(PropertyName _type)
    {
        switch (_type)
        {
            case PropertyName.Money: return "lansezuanshi";
            case PropertyName.Gold: return "coin";
            case PropertyName.SkillPoint: return "kejidian";
        }
        // Other resource types have no icon and get the empty string.
        return "";
    }
    /// <summary>
    /// 获取武器熟练度图标
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public static string GetWeaponTypeIcon(WeaponType _type)
    {
        switch (_type)
        {
            case WeaponType.Axe: return "fujingyan";
            case WeaponType.Sword: return "jianjingyan";
            case WeaponType.Spear: return "maoyjingyan";
            case WeaponType.Hammer: return "chuijingyan";
            case WeaponType.Bishou: return "bishoujingyan";
            case WeaponType.DoubleSword: return "shuangjianjingyan";
            default: return "xinshulianshu";
        }
    }

    /// <summary>
    /// Items the des.
    /// </summary>
    /// <returns>The des.</returns>
    /// <param name="_info">Info.</param>
    /// <param name="_count">Count.</param>
    public static string GetItemDes(IComonIconInfo _info, int _count)
    {
        // The name is colored by quality. The count suffix is added for every plain item, even
        // when the count is 1, and for other icon types only when the count is above 1.
        string des = GetColorFormatString(_info.name, Utils.GetQualityColor(_info.quality));
        if (_info.commonType == ComonIconInfoType.item || _count > 1)
        {
            des += "x" + _count;
        }
        return des;
    }

    /// <summary>
    /// The following scene helpers all look up the SceneMapData row by scene key. When the row is
    /// missing they return 0, "??" or false.
    /// </summary>
    public static int GetSceneLayer(string _str)
    {
        SceneMapData data = LoaderManager.Instance.GetStringConfigData<SceneMapData>(_str);
        if (data != null)
        {
            return data.layer;
        }
        return 0;
    }

    public static string GetSceneName(string _str)
    {
        SceneMapData data = LoaderManager.Instance.GetStringConfigData<SceneMapData>(_str);
        if (data != null)
        {
            return LanguageManager.Instance.GetLanguage(data.nameLid);
        }
        return "??";
    }
    /// <summary>
    /// 根据场景获取地狱关键
    /// </summary>
    /// <param name="_str"></param>
    /// <returns></returns>
    public static int GetDamnationSceneMap(string _str)
    {
        SceneMapData data = LoaderManager.Instance.GetStringConfigData<SceneMapData>(_str);
        if (data != null)
        {
            return data.damnation;
        }
        return 0;
    }

    public static bool IsRestartSceneMap(string _str)
    {
        SceneMapData data = LoaderManager.Instance.GetStringConfigData<SceneMapData>(_str);
        return data != null && data.restart > 0;
    }

    public static DateTime GetServerTime(long _time)
    {
        // The argument is seconds since 1970-01-01 00:00. The result has an unspecified
        // DateTimeKind, so no time-zone conversion is applied.
        DateTime minTime = new DateTime(1970, 1, 1, 0, 0, 0);
        return minTime.AddSeconds(_time);
    }

    /// <summary>
    /// Only the four element attacks have their own color; everything else is white.
    /// </summary>
    public static Color GetPropertyTypeColor(PropertyType _type)
    {
        switch(_type)
        {
            case PropertyType.FireAttack:
                return fireDamageColor;
            case PropertyType.ThunderAttack:
                return thunderDamageColor;
            case PropertyType.PoisonAttack:
                return poisonDamageColor;
            case PropertyType.IceAttack:
                return iceDamageColor;
        }
        return Color.white;
    }

    /// <summary>
    /// Leftover seconds are dropped. Example: 3725 gives hour 1 and minute 2, so the hour text plus
    /// the minute text. The hour part is left out when it is zero, and the minute part is always
    /// present, even as "0".
    /// </summary>
    public static string GetFormatTime(int _sec)
    {
        int hour = _sec / 3600;
        int minute = (_sec % 3600) / 60;

        string useTime = "";
        if (hour > 0)
        {
            useTime = hour + LanguageManager.Instance.GetLanguage(847);//小时
        }
        useTime += minute + LanguageManager.Instance.GetLanguage(848);
        return useTime;
    }

    /// <summary>
    /// The tower layer's sceneName is a comma list. One entry is chosen uniformly, because the int
    /// Range excludes its upper bound, and the stage change carries the layer in towerLevel. A
    /// layer with no config does nothing.
    /// </summary>
    public static void ToClimbingTower(int _layer)
    {
        ClimbingTowerData data = LoaderManager.Instance.GetConfigData<ClimbingTowerData>(_layer);
        if (data != null)
        {
            string[] names = data.sceneName.Split(new char[] { ',' });
            string nowName = names[UnityEngine.Random.Range(0, names.Length)];
            StageParam param = new StageParam(0, 0);
            param.towerLevel = _layer;
            PlayerStage.ChangeStage(nowName, param);
        }
    }

    /// <summary>
    /// Returns null when the property config id is unknown, so callers have to check the result.
    /// </summary>
    public static AttributeProtectSet GetPropertyAttributeSet(int _id)
    {
        PropertyData data = LoaderManager.Instance.GetConfigData<PropertyData>(_id);
        if (data != null)
        {
            return data.attributeSet;
        }
        return null;
    }

    /// <summary>
    /// These level checks return false when there is no current PlayerStage or no level-award row
    /// for its tile map.
    /// </summary>
    public static bool IsTrian()
    {
        if (PlayerStage.Instance == null)
            return false;
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        return levelAwardData != null && levelAwardData.isTrain == 1;
    }

    public static bool IsBoosLevel()
    {
        if (PlayerStage.Instance == null)
            return false;
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        return levelAwardData != null && levelAwardData.isBoss == 1;
    }

    public static bool CanFootprint()
    {
        if (PlayerStage.Instance == null)
            return false;
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(PlayerStage.Instance.tileMapName);
        // Footprints are allowed only on levels that are neither training levels nor repeat-reward
        // levels.
        return levelAwardData != null && levelAwardData.isTrain == 0 && levelAwardData.repeatReward == 0;
    }

    /// <summary>
    /// Unlike the checks above, this one takes the tile map name directly instead of reading
    /// PlayerStage.
    /// </summary>
    public static bool IsNormalLevel(string _tileMapName)
    {
        LevelAwardData levelAwardData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(_tileMapName);
        return levelAwardData != null && levelAwardData.isTrain == 0;
    }

    /// <summary>
    /// Maps the four stats in mainPlayerPropertys to item config ids; any other stat gives 0.
    /// </summary>
    public static int GetSlaveGrowItemConfigID(PropertyType _pt)
    {
        switch (_pt)
        {
            case PropertyType.MaxHp: return 32;
            case PropertyType.MaxMp: return 33;
            case PropertyType.PhysicalAttack: return 30;
            case PropertyType.PhysicalDefense: return 31;
        }
        return 0;
    }



    /// <summary>
    /// Opens the name window and, when a name is entered, posts it to register.php. A "failed"
    /// reply or a network failure shows notice 116. On "success" a rename costs 100 money, the name
    /// is stored, the window closes and _successCallback runs. Any other reply text does nothing
    /// and leaves the window open.
    /// </summary>
    public static void TakePlayerName(Action _successCallback = null)
    {
        UIManager.Instance.OpenWindow<NameInputWindow>().OnOpenName(NameInputType.player, IapManager.GetInst().playerName, (name) =>
        {
            {
                System.Action callback = () =>
                {
                    Dictionary<string, string> value = new Dictionary<string, string>();
                    value["name"] = name;
                    WebLoader.Instance.DownLoad("register.php?", true, value, (_ret, _www, _text) =>
                    {
                        if (_ret == WWWFormResult.Success)
                        {
                            if (_text == "failed")
                            {
                                GameNotice.ShowNotcie(116);
                            }
                            else if (_text == "success")
                            {
                                // This check has to come before the name is assigned below. It
                                // decides whether this was a rename, and only a rename is charged.
                                if (!string.IsNullOrEmpty(IapManager.GetInst().playerName))
                                {
                                    IapManager.GetInst().money -= 100;
                                }

                                IapManager.GetInst().playerName = name;
                                UIManager.Instance.CloseWindow<NameInputWindow>();
                                GameNotice.ShowNotcie(117);

                                if (_successCallback != null)
                                    _successCallback();
                            }
                        }
                        else
                        {
                            GameNotice.ShowNotcie(116);
                        }
                    });
                };

                // A first name is sent without asking. A rename first needs confirmation and at
                // least 100 money, but the money is only deducted after the server reports
                // success.
                if (string.IsNullOrEmpty(IapManager.GetInst().playerName))  
                {
                    //第一次修改名称
                    callback.Invoke();
                }
                else
                {
                    GameNotice.ShowConfrimWindow(118, (a) =>
                    {
                        if (IapManager.GetInst().money < 100)
                        {
                            GameNotice.ShowNotcie(20);
                            return;
                        }
                        callback.Invoke();
                    });
                }
            }
        });
    }

    /// <summary>
    /// Converts a stored value to display units by integer division by perRate, which is at least
    /// 1. Example: 1550 with perRate 100 shows 15. Without a config row the value is returned
    /// unchanged.
    /// </summary>
    public static int GetShowPropertyValue(PropertyType _type,int _value)
    {
        PropertyNameData data = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_type.ToString());
        if (data != null)
        {
            int value = Mathf.Max(1, data.perRate);
            return _value / value;
        }
        return _value;
    }

    /// <summary>
    /// Equipment qualifies only if its config id is in the condition's comma list of itemID and its
    /// base property meets the test chosen by protectType: 0 means below, 1 means the same display
    /// bucket, 2 means above. Any other type fails. Items that are not equipment qualify only as
    /// the ability-up item whose id matches abilityUpItemID[_level].
    /// </summary>
    public static bool IsConditionItem(ItemInfo _item,int _level, EquipConditionData _data)
    {
        if (_item != null)
        {
            if (_item is EquipItemInfo)
            {
                if (Utils.GetIntListByComma(_data.itemID).Contains(_item.configId))
                {
                    int val = (_item as EquipItemInfo).baseAttributeSet.GetAttributeValue(_data.property);
                    switch (_data.protectType)
                    {
                        case 0:
                            return val < _data.protectValue;
                        case 1://品级
                            {
                                int highValue = 1;
                                PropertyNameData data = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_data.property.ToString());
                                if (data != null)
                                {
                                    highValue = Mathf.Max(1, data.perRate);
                                }

                                // Both sides are divided by perRate before they are compared.
                                // Example: perRate 100, value 1550 and target 1500 both give 15,
                                // so this returns true.
                                return val / highValue == _data.protectValue / highValue;
                            }
                        case 2:
                            return val > _data.protectValue;
                    }
                }
                return false;
            }
            return _item.itemSubType == ItemSubType.abilityUpItem && _item.configId == abilityUpItemID[_level];
        }
        return false;
    }

    /// <summary>
    /// Types 0 and 1 have their own text; every other type shares text 159.
    /// </summary>
    public static string GetConditionName(int _type)
    {
        switch(_type)
        {
            case 0:
                return LanguageManager.Instance.GetLanguage(157);
            case 1:
                return LanguageManager.Instance.GetLanguage(158);
        }
        return LanguageManager.Instance.GetLanguage(159);
    }

    /// <summary>
    /// True when _a stands on the tile one step ahead of _b in _b's moveDir, using FindPath's
    /// offset tables. Only _b's facing is checked, not _a's.
    /// </summary>
    public static bool IsFaceToFace(Actor _a,Actor _b)
    {
        int dir = (int)_b.moveDir;
        return _b.xPos + FindPath.dX[dir] == _a.xPos && _b.yPos + FindPath.dY[dir] == _a.yPos;
    }

    /// <summary>
    /// Runs two 0.1-second curves. The first goes from 1 to 0.9, and its completion callback starts
    /// the second, which goes from 0.9 back to 1. The null checks inside the callbacks matter
    /// because the object can be destroyed while a curve is running.
    /// </summary>
    public static void TweenScaleOnce(GameObject _go)
    {
        if (_go == null)
            return;

        Curve.StartCurve(_go, Ease.Type.Smooth, 1f, 0.9f, 0.1f, (_from) =>
        {
            if (_go != null)
                _go.transform.localScale = Vector3.one * _from;
        }, () =>
        {
            Curve.StartCurve(_go, Ease.Type.Smooth, 0.9f, 1f, 0.1f, (_to) =>
            {
                if (_go != null)
                    _go.transform.localScale = Vector3.one * _to;
            });
        });
    }

    /// <summary>
    /// Starts a coroutine on MainGame that never ends.
    /// </summary>
    public static void DeadCycleNotice(int _notice)
    {
        MainGame.Instance.StartCoroutine(DeadCycleCoroutine(_notice));
    }

    /// <summary>
    /// Shows the confirm window, then waits one frame at a time. After each click it reopens the
    /// window on the next frame, so the notice can never be dismissed for good.
    /// </summary>
    protected static IEnumerator DeadCycleCoroutine(int _noticeID)
    {
        bool hasclick = false;
        while (true)
        {
            if (!hasclick)
            {
                hasclick = true;
                GameNotice.ShowConfrimWindow(_noticeID, (a) =>
                {
                    hasclick = false;
                });
            }
            yield return null;
        }
    }

    /// <summary>
    /// Reuses an existing UIEffect on the object or adds one, then sets its depth and a 2×2 size.
    /// </summary>
    public static UIEffect GetUIEffect(GameObject _go, int _depth = 100)
    {
        UIEffect eff = Utils.GetOrAddComponent<UIEffect>(_go);
        eff.depth = _depth;
        eff.width = 2;
        eff.height = 2;
        return eff;
    }

    /// <summary>
    /// Takes a particle from the pool only when the caller has none yet. Callers should keep the
    /// returned instance and pass it back, so repeated calls reuse one particle. Null is returned
    /// if the pool gives nothing.
    /// </summary>
    public static ParticleCtrl ShowUIEffect(ParticleCtrl _pc, UIEffect _uieffect, string _path)
    {
        if (_pc == null)
        {
            _pc = ParticlePool.Instance.GetObject(_path);
        }
        if (_pc == null)
            return null;
        _uieffect.UpdateUIEffect(_pc.gameObject);
        Utils.SetTransParent(_pc.trans, _uieffect.cachedTransform);
        _pc.TurnOn = true;
        _pc.gameObject.SetActive(true);
        return _pc;
    }

    /// <summary>
    /// Reads PlayerStage.Instance without a null check, so it must be called while a stage exists.
    /// </summary>
    public static bool IsShowMinMap()
    {
        return PlayerStage.Instance.stageType != StageType.SecretAreaStage &&  //密室
            PlayerStage.Instance.stageType != StageType.ClimbingTowerStage;     //爬塔
    }

    /// <summary>
    /// The derived seed from the last seeded Random call; unseeded calls leave it unchanged.
    /// </summary>
    public static int lastRadomValue = 0;

    /// <summary>
    /// With a seed of 0 or more, the global Unity random state is reseeded twice. The first draw
    /// becomes the real seed and is saved in lastRadomValue. The same seed therefore always gives
    /// the same result, and it also resets the random sequence seen by all later callers. A
    /// negative seed just draws from the current state. _max is exclusive in both cases.
    /// </summary>
    public static int Random(int _min, int _max,int _seed = -1)
    {
        if (_seed >= 0)
        {
            UnityEngine.Random.InitState(_seed);
            lastRadomValue = UnityEngine.Random.Range(0, int.MaxValue);
            UnityEngine.Random.InitState(lastRadomValue);
            return UnityEngine.Random.Range(_min, _max);
        }
        return UnityEngine.Random.Range(_min, _max);
    }

    /// <summary>
    /// Same result as the seeded Random above, and it also returns the derived seed through _val.
    /// </summary>
    public static int Random(int _min, int _max,int _seed,ref ProtectInt _val)
    {
        int time = Random(_min, _max, _seed);
        _val = (ProtectInt)lastRadomValue;
        return time;
    }

    /// <summary>
    /// Does nothing when there is no player info; otherwise it opens the web window on a fixed
    /// page.
    /// </summary>
    static protected void OnLoginKtPlay()
    {
        if (PlayerInfo.instance == null)
            return;
        UIManager.Instance.OpenWindowByParam<WebWindow>("https://www.taptap.com/app/APP_ID/topic");
    }
    //last login time;
    static float lastLoginTime = 0;
    /// <summary>
    /// Leaves early when isZuoBi is set, when there is no network (notice 31), or when the last
    /// attempt was at most 2 seconds ago. Otherwise it saves game data and records the time before
    /// opening the page. A player without a name must choose one first, and the page opens only
    /// after the name is registered successfully.
    /// </summary>
    public static void LoginKtPlay()
    {
        if(IapManager.GetInst().isZuoBi)
        {
            return;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameNotice.ShowNotcie(31);
            return;
        }
        if(Time.realtimeSinceStartup-lastLoginTime<=2f)
            return;
        GameDataManager.Instance.TrySaveData();
        lastLoginTime = Time.realtimeSinceStartup;
        if (string.IsNullOrEmpty(IapManager.GetInst().playerName))
        {
            TakePlayerName(()=>{
                OnLoginKtPlay();
            });
        }
        else
        {
            OnLoginKtPlay();
        }
    }
}
