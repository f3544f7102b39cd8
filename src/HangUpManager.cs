/*
 * Runs idle play in three parts: a live session that pays one reward per timed turn, an offline
 * settlement that turns time spent away into the same rewards in bulk, and a meet event fired on a
 * real-time timer. Init loads the last offline time, the accumulated play time, the chosen zone
 * and the auto-sell bitmask, and SaveData writes them back; the settlement uses these to compute
 * the seconds away. StartHangUp arms a session, Tick counts each turn down and calls EndTurn then
 * NewTurn until the turns run out, and EndHangUp shows the summary. Play time is gathered by Tick
 * and folded into the offline time by UpdateGameTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HangUpManager : GameDataBase
{
    private static HangUpManager Instance;
    public System.Action actionNewTurn;
    public System.Action<HangUpSettlementInfo> actionHangUpSettlement;

    /// <summary>
    /// Uses the same time base as MainGame.Instance.wwwLoginTime; the settlement subtracts it from
    /// the login time to get the seconds away.
    /// </summary>
    protected static long mLastOffLineTime = 0;
    /// <summary>
    /// Bitmask read by GetAotoSellFlag, one bit per quality value plus bits 20 and 21.
    /// </summary>
    protected int mAotoSellEquipFlag = 0;
    /// <summary>
    /// Zero means no zone chosen yet; lastHangUpID then fills it lazily.
    /// </summary>
    protected ProtectInt mLastHangID = 0;
    /// <summary>
    /// Filled by SettlementOffLineHangUp and emptied once shown; it is kept separate from the
    /// live-session summary below.
    /// </summary>
    private HangUpSettlementInfo mOffLineHangUpSettlementInfo = new HangUpSettlementInfo();

    //挂机相关 不需要记录
    private HangUpInfo mNowHangUpInfo;
    private HangUpAwardInfo mNowAwardInfo;
    /// <summary>
    /// Turns still to start in the live session. NewTurn decrements it before building the turn.
    /// </summary>
    private ProtectInt mLeftCount = 0;
    private List<HangUpAwardInfo> mListHangAwardUpInfo = new List<HangUpAwardInfo>();
    private HangUpSettlementInfo mHangUpSettlementInfo = new HangUpSettlementInfo();

    public static HangUpManager GetInst()
    {
        return Instance;
    }

    public override void Init()
    {
        Instance = this;

        this.PBDeSerialize<NFMsg.HangUp>((data) =>
        {
            mLastOffLineTime = data.lastLoginTime;
            mSumGameTime = data.sumGameTime;
            mLastHangID = (ProtectInt)data.lastHangID;
            mAotoSellEquipFlag = data.aotoSellEquipFlag;
            if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
        }, true);
    }
    public override void SaveData()
    {
        var sd = new NFMsg.HangUp();
        
        sd.lastLoginTime = mLastOffLineTime;
        sd.sumGameTime = mSumGameTime;
        sd.lastHangID = (int)mLastHangID;
        sd.aotoSellEquipFlag = mAotoSellEquipFlag;
        sd.filenumber = MainGame.fileNumber;
        
        this.ProtobufSave(sd, true);
    }
    public override void Clear()
    {
    }
    public override void OnRegisterEvent()
    {
        // Settles time away as soon as events are registered, and settles again on each online
        // login, because wwwLoginTime may only become known then.
        SettlementOffLineHangUp();
        RegisterEvent(GeneratorType.LoginWWWAccount, OnLoginWWWAccount);
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected void OnLoginWWWAccount(EventArgs _e)
    {
        SettlementOffLineHangUp();
    }
    protected void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> vale = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (vale == null)
        {
            return;
        }
        PropertyName pname = vale.param2.propertyName;
        if (pname == PropertyName.HighestFloor)
        {
            // Resetting to zero makes the next lastHangUpID read pick the highest zone, which can
            // change after a new floor is reached.
            mLastHangID = 0;
        }
    }

    public List<HangUpInfo> GetHangUpInfoList()
    {
        List<HangUpInfo> listhang = new List<HangUpInfo>();
        List<HangUpData> listData = LoaderManager.Instance.GetAllConfigData<HangUpData>();
        for (int i = 0; i < listData.Count; ++i)
        {
            // Also lists zones that open one floor past highestFloor; for those, HangUpInfo.isOpen
            // is false.
            if (listData[i].openLevel <= PlayerInfo.instance.highestFloor + 1)
            {
                HangUpInfo info = new HangUpInfo(listData[i]);
                listhang.Add(info);
            }
        }
        return listhang;
    }
    public int GetHighestHangUpIndex()
    {
        List<HangUpData> listData = LoaderManager.Instance.GetAllConfigData<HangUpData>();
        // Scans backward, so it returns the id of the last row in config order whose openLevel has
        // been reached, or 0 when no row qualifies.
        for (int i = listData.Count - 1; i >= 0; --i)
        {
            if (listData[i].openLevel <= PlayerInfo.instance.highestFloor)
            {
                return listData[i].id;
            }
        }
        return 0;
    }
    
    
    public bool HasOpen()
    {
        return PlayerInfo.instance.highestFloor >= 2;
    }

    public int lastHangUpID
    {
        get
        {
            // Zero triggers the lazy fill. If no zone is open the fill gives 0 again, and the
            // settlement then skips its work.
            if (mLastHangID == 0)
            {
                mLastHangID = GetHighestHangUpIndex();
            }
            return mLastHangID;
        }
    }

    public bool GetAotoSellFlag(int _flag)
    {
        // Tests a single bit; for example, _flag 21 checks 1 << 21.
        return ((mAotoSellEquipFlag & (1 << _flag)) != 0);
    }
    public void SetAotoSellEquipFlag(int _value)
    {
        mAotoSellEquipFlag = _value;
    }

    public bool CanAoToSellEquip(ItemQualityType _type, ItemSubType _subType, bool _hassuit)
    {
        // Rings and Streasuer items need bit 20 as well as their quality bit; items with a suit
        // also need bit 21. Any missing bit blocks the sale.
        if (_subType == ItemSubType.Ring || _subType == ItemSubType.Streasuer)
        {
            if (false == GetAotoSellFlag(20))
            {
                return false;
            }
        }
        if (_hassuit)
        {
            if (false == GetAotoSellFlag(21))
            {
                return false;
            }
        }
        return GetAotoSellFlag((int)_type);
    }

    public void SettlementOffLineHangUp()
    {
        // Cleared first, so settling twice, at registration and again at login, never adds rewards
        // twice.
        mOffLineHangUpSettlementInfo.Clear();
        if (HasOpen() && mLastOffLineTime > 0 && lastHangUpID > 0)
        {
            HangUpData hanginfo = LoaderManager.Instance.GetConfigData<HangUpData>(lastHangUpID);
            if (hanginfo != null)
            {
                // Seconds away are the login time minus the last saved offline time, minus play
                // time not yet folded in. For example, a login at 10000 with a last time of 6000
                // and 400 seconds of play gives 3600.
                int lefttime = (int)(MainGame.Instance.wwwLoginTime - mLastOffLineTime) - mSumGameTime;
                if (PlayerInfo.instance != null)
                {
                    PlayerInfo.instance.UpdateMemory(MainGame.Instance.wwwLoginTime);
                }
                // Runs before the reward loop, so a long absence schedules a meet sooner.
                UpdateMeetTime(lefttime);
                // Turns earned are seconds away divided by the turn length, with the length
                // floored at 5 and the total capped by maxHangUpCount. For example, 3600 seconds
                // with a protectCD of 60 and a reduction of 10 give 3600 / 50 = 72 turns.
                int maxcount = Math.Min(PlayerInfo.instance.maxHangUpCount, lefttime / Mathf.Max(5, ((int)hanginfo.protectCD - PlayerInfo.instance.GetParam(SpecPropertyType.hangupSubTime, SpecPropertyParamType.intParam))));
                AbilityInfo aInfo = PlayerInfo.instance.GetAbilityInfo(AbilityType.MaoXianJia);
                AbilityRankData arData = null;
                AbilityUpData upData = null;
                if (aInfo != null)
                {
                    arData = aInfo.GetCurAbilityRankData(aInfo.level + aInfo.addLevel);
                    upData = aInfo.GetCurAbilityUpData(aInfo.upLevel);
                }
                AotoSellAwardNode tempNode = new AotoSellAwardNode();
                for (int i = 0; i < maxcount; ++i)
                {
                    // Each turn uses up one triple charge, if any are left, and pays three times
                    // the reward.
                    if (PlayerInfo.instance.hangUpTripleCount > 0)
                    {
                        PlayerInfo.instance.hangUpTripleCount -= 1;
                        tempNode.OnAward(hanginfo.rewardID, 3, RewardFromType.hangUp);
                    }
                    else
                    {
                        tempNode.OnAward(hanginfo.rewardID, 1, RewardFromType.hangUp);
                    }
                    mOffLineHangUpSettlementInfo.AddItemList(tempNode);
                    // Extra-reward rows are keyed by zone id * 10000 + turn number starting at 1;
                    // zone 3 on the first turn looks up 30001.
                    HangUpExtraData extra = LoaderManager.Instance.GetConfigData<HangUpExtraData>(lastHangUpID * 10000 + i + 1);
                    if (null != extra)
                    {
                        tempNode.OnAward(extra.rewardID, 1);
                        mOffLineHangUpSettlementInfo.AddExtraList(tempNode);
                    }

                    // For each turn, a MaoXianJia ability with rank data has a chance out of 100
                    // set by protectHangUpMaoXianJia to add an explore item. Only when that roll
                    // succeeds is there a second roll against upProbability, for an extra reward.
                    if (null != arData
                        && (ProtectInt)UnityEngine.Random.Range(0, 100) < GameParamData.Instance.protectHangUpMaoXianJia)
                    {//猫先甲额外加成物品
                        HangUpSettlementItemInfo matouinfo = Utils.HarvestExplore((int)arData.protectIntParam);
                        if (null != matouinfo)
                        {
                            mOffLineHangUpSettlementInfo.AddMaoXianJiaInfo(matouinfo);
                        }
                        if (null != upData && (ProtectInt)UnityEngine.Random.Range(0, 100) < upData.protectUpProbability)
                        {
                            RewardInfo upreward = Utils.HarvestReward((int)upData.protectUpIntParam, 1);
                            if (null != upreward)
                            {
                                for (int j = 0; j < upreward.getItemList.Count; ++j)
                                {
                                    mOffLineHangUpSettlementInfo.AddMaoXianJiaInfo(upreward.getItemList[j]);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            UpdateMeetTime(0);
        }
        // With no online login time, the offline time can't be moved forward, so counting resumes
        // from the stored play time. Otherwise the offline time jumps to the login time, and play
        // time restarts at zero from now.
        if (MainGame.Instance.wwwLoginTime <= 0)
        {
            mTempSumGameTime = mSumGameTime;
            mTempCountTime = Time.realtimeSinceStartup;
        }
        else
        {
            mTempSumGameTime = 0;
            mTempCountTime = Time.realtimeSinceStartup;
            mSumGameTime = 0;
            mLastOffLineTime = MainGame.Instance.wwwLoginTime;
        }
        // The event is fired even when nothing was earned; OnSettlementOffLineHangUp decides what
        // to show.
        EventGenerator.FireEvent(GeneratorType.OffLineHangUpAward, mOffLineHangUpSettlementInfo);
    }

    /// <summary>
    /// Play time is split into a saved total, a base captured when counting started, and the
    /// real-time start point; Tick keeps the total equal to base plus elapsed time.
    /// </summary>
    protected static ProtectInt mSumGameTime = 0;
    static ProtectInt mTempSumGameTime = 0;
    static float mTempCountTime = 0;
    public static int onLineTime
    {
        get
        {
            if (mTempCountTime > 0f)
            {
                // Measured in real seconds since counting began. It is 0 while counting is
                // stopped, which UpdateGameTime does.
                return (int)(Time.realtimeSinceStartup - mTempCountTime);
            }
            return 0;
        }
    }

    /// <summary>
    /// Folds play time into the saved state and stops counting. With an online login time, the
    /// offline time becomes login time plus seconds played, and the total resets to 0, so the next
    /// settlement measures only real absence.
    /// </summary>
    public static void UpdateGameTime()
    {
        if (MainGame.Instance.wwwLoginTime > 0)
        {
            mSumGameTime = mTempSumGameTime + onLineTime;
            mLastOffLineTime = MainGame.Instance.wwwLoginTime + (int)mSumGameTime;
            mSumGameTime = 0;
        }
        else
        {
            mSumGameTime = mTempSumGameTime + onLineTime;
        }
        mTempCountTime = 0;
        mTempSumGameTime = 0;
    }

    public void OnSettlementOffLineHangUp()
    {
        // An empty summary moves straight on to QuerySignGift. Note that isEmpty ignores the extra
        // and MaoXianJia lists.
        if (mOffLineHangUpSettlementInfo.isEmpty)
        {
            if (IapManager.GetInst() != null)
            {
                IapManager.GetInst().QuerySignGift();
            }
        }
        else
        {
            // Saves before the window opens, then clears, so a later call sees an empty summary.
            GameDataManager.Instance.TrySaveData();
            UIManager.Instance.OpenWindow<HangUpAwardWindow>().SetHangUpAward(true, mOffLineHangUpSettlementInfo);
            mOffLineHangUpSettlementInfo.Clear();
        }
    }

    bool isHangUp
    {
        get
        {
            return mNowHangUpInfo != null;
        }
    }
    public int leftHangUpCount
    {
        get
        {
            return mLeftCount;
        }
    }
    public List<HangUpAwardInfo> hangAwardUpList
    {
        get
        {
            return mListHangAwardUpInfo;
        }
    }
    /// <summary>
    /// Starting while no session runs resets the turn count to maxHangUpCount, clears both lists
    /// and opens the first turn. Starting during a session only switches the zone, and the current
    /// turn keeps its remaining cd.
    /// </summary>
    public void StartHangUp(HangUpInfo _hanginfo)
    {
        if (_hanginfo == null)
        {
            return;
        }
        if (mNowHangUpInfo == null)
        {
            mLastHangID = _hanginfo.configID;
            mNowHangUpInfo = _hanginfo;
            mLeftCount = PlayerInfo.instance.maxHangUpCount;
            mListHangAwardUpInfo.Clear();
            mHangUpSettlementInfo.Clear();
            NewTurn();
        }
        else
        {
            mLastHangID = _hanginfo.configID;
            mNowHangUpInfo = _hanginfo;
        }
    }

    /// <summary>
    /// Stops the session and shows the accumulated summary; ClearHangUp stops it without any
    /// summary.
    /// </summary>
    public void EndHangUp()
    {
        mNowHangUpInfo = null;
        UIManager.Instance.OpenWindow<HangUpAwardWindow>().SetHangUpAward(false, mHangUpSettlementInfo);
        if (actionHangUpSettlement != null)
        {
            actionHangUpSettlement(mHangUpSettlementInfo);
        }
    }
    public void ClearHangUp()
    {
        mNowHangUpInfo = null;
    }


    //挂机流程
    bool hasStart = false;
    protected void NewTurn()
    {
        hasStart = true;
        // Decrementing first makes the turn number 1-based: with a maximum of 10, the first turn
        // leaves 9 and gets number 1.
        mLeftCount -= 1;
        mNowAwardInfo = new HangUpAwardInfo((int)(PlayerInfo.instance.maxHangUpCount - mLeftCount));
        mNowAwardInfo.cd = mNowHangUpInfo.cd;
        // The oldest entry is dropped only when there are more than 20, so the list holds at most
        // 21 turns after the add.
        if (mListHangAwardUpInfo.Count > 20)
        {
            mListHangAwardUpInfo.RemoveAt(0);
        }
        mListHangAwardUpInfo.Add(mNowAwardInfo);
        if (actionNewTurn != null)
        {
            actionNewTurn();
        }
    }
    protected void EndTurn()
    {
        // hasStart makes sure each turn started by NewTurn is paid exactly once.
        if (!hasStart)
        {
            return;
        }
        hasStart = false;
        if (PlayerInfo.instance.hangUpTripleCount > 0)
        {
            PlayerInfo.instance.hangUpTripleCount -= 1;
            mNowAwardInfo.OnAward(mNowHangUpInfo.reward, 3, RewardFromType.hangUp);
        }
        else
        {
            mNowAwardInfo.OnAward(mNowHangUpInfo.reward, 1, RewardFromType.hangUp);
        }
        mHangUpSettlementInfo.AddItemList(mNowAwardInfo.node);
        // Same 1-based turn number that NewTurn used, so for zone 3 the third turn reads extra row
        // 30003.
        int index = (PlayerInfo.instance.maxHangUpCount - mLeftCount);
        HangUpExtraData extra = LoaderManager.Instance.GetConfigData<HangUpExtraData>(mNowHangUpInfo.configID * 10000 + index);
        if (null != extra)
        {
            AotoSellAwardNode tempNode = new AotoSellAwardNode();
            tempNode.OnAward(extra.rewardID, 1);
            mHangUpSettlementInfo.AddExtraList(tempNode);
            // The extra reward is added to this turn's text as gold, then exp, then items, joined
            // by commas, with any bonus in a green colour tag, all wrapped in language entry 49.
            mNowAwardInfo.info += "\n";
            string tempStr = "";
            if (tempNode.gold > 0)
            {
                if (tempNode.specGold > 0)
                {
                    tempStr += tempNode.gold + "([00ff00]+" + tempNode.specGold + "[-])" + Utils.GetPropertyCnName(PropertyName.Gold);
                }
                else
                {
                    tempStr += tempNode.gold + Utils.GetPropertyCnName(PropertyName.Gold);
                }
            }
            if (tempNode.exp > 0)
            {
                if (!string.IsNullOrEmpty(tempStr))
                {
                    tempStr += ",";
                }
                if (tempNode.specExp > 0)
                {
                    tempStr += tempNode.exp + "([00ff00]+" + tempNode.specExp + "[-])" + Utils.GetPropertyCnName(PropertyName.Exp);
                }
                else
                {
                    tempStr += tempNode.exp + Utils.GetPropertyCnName(PropertyName.Exp);
                }
            }
            if (!string.IsNullOrEmpty(tempStr))
            {
                tempStr += ",";
            }
            tempStr += tempNode.GetItemAwardDes();
            mNowAwardInfo.info += LanguageManager.Instance.GetLanguage(49,tempStr);
        }

        //猫先甲额外加成
        AbilityInfo aInfo = PlayerInfo.instance.GetAbilityInfo(AbilityType.MaoXianJia);
        AbilityRankData arData = null;
        AbilityUpData upData = null;
        if (aInfo != null)
        {
            arData = aInfo.GetCurAbilityRankData(aInfo.level + aInfo.addLevel);
            upData = aInfo.GetCurAbilityUpData(aInfo.upLevel);
        }
        // Same two nested chance rolls as the offline loop, but each item found is also added to
        // the turn's text under language entry 48.
        if (null != arData
            && (ProtectInt)UnityEngine.Random.Range(0,100) < GameParamData.Instance.protectHangUpMaoXianJia)
        {
             HangUpSettlementItemInfo matouinfo = Utils.HarvestExplore((int)arData.protectIntParam);
            if (null != matouinfo)
            {
                mHangUpSettlementInfo.AddMaoXianJiaInfo(matouinfo);

                mNowAwardInfo.info += "\n";
                mNowAwardInfo.info += LanguageManager.Instance.GetLanguage(48, GameUtils.GetItemDes(matouinfo.itemInfo, matouinfo.count));
            }

            if (null != upData
                && (ProtectInt)UnityEngine.Random.Range(0, 100) < upData.protectUpProbability)
            {
                RewardInfo upreward = Utils.HarvestReward((int)upData.protectUpIntParam, 1);
                if (null != upreward)

                {
                    for (int i = 0; i < upreward.getItemList.Count; ++i)
                    {
                        mHangUpSettlementInfo.AddMaoXianJiaInfo(upreward.getItemList[i]);

                        mNowAwardInfo.info += "\n";
                        mNowAwardInfo.info += LanguageManager.Instance.GetLanguage(48, GameUtils.GetItemDes(upreward.getItemList[i].itemInfo, upreward.getItemList[i].count));
                    }
                }
            }
        }
    }

    //会见相关 不需要记录
    float mLastMeetTime;
    MeetInfo mMeetInfo;
    public override void Tick()
    {
        // A turn lasts the zone's cd; when it runs out the turn is paid and the next one starts,
        // until the turns are used up and the idle summary opens.
        if (isHangUp)
        {
            // The turn timer uses scaled deltaTime, while the meet timer below uses real time.
            mNowAwardInfo.cd -= Time.deltaTime;
            if (mNowAwardInfo.cd <= 0)
            {
                EndTurn();
                if (mLeftCount > 0)
                {
                    NewTurn();
                }
                else
                {
                    EndHangUp();
                }
            }
        }
        if (mLastMeetTime > float.Epsilon &&
            Time.realtimeSinceStartup >= mLastMeetTime)
        {
            // Cleared before UpdateMeetTime, because that method returns early while a meet time
            // is pending.
            mLastMeetTime = 0;
            UpdateMeetTime(0);

            // A new meet is rolled only when none is waiting for a choice and meetCount is above
            // zero.
            if (mMeetInfo == null && IapManager.GetInst().meetCount > 0)
            {
                ResetMeet();
            }
        }
        if (mTempCountTime > float.Epsilon)
        {
            // Keeps the saved play-time total current every frame while counting is active.
            mSumGameTime = mTempSumGameTime + onLineTime;
        }
    }

    public MeetInfo nowMeetInfo
    {
        get
        {
            return mMeetInfo;
        }
    }

    protected void UpdateMeetTime(int _num)
    {
        // No meets before floor 4, and an already scheduled meet is never pushed back.
        if (PlayerInfo.instance.highestFloor < 4)
        {
            return;
        }
        if (mLastMeetTime > float.Epsilon)
        {
            return;
        }
        // An absence of 1800 seconds or more schedules the next meet 60 to 119 seconds from now;
        // otherwise it is 500 to 799 seconds away. The result is an absolute realtimeSinceStartup
        // value.
        if (_num >= 1800)
        {
            mLastMeetTime = UnityEngine.Random.Range(60, 120);
        }
        else
        {
            mLastMeetTime = UnityEngine.Random.Range(500, 800);
        }
        mLastMeetTime += Time.realtimeSinceStartup;
    }

    protected void ResetMeet()
    {
        // Rows are eligible up to one level above the stored meetLevel param. When sumMoney is at
        // least 20000, the weights come from moneyRate instead of rate.
        int meetlevel = PlayerInfo.instance.GetParam(SpecPropertyType.meetLevel, SpecPropertyParamType.intParam) + 1;
        List<MeetData> temp = LoaderManager.Instance.GetAllConfigData<MeetData>();
        int num = 0;
        for (int i = 0; i < temp.Count; ++i)
        {
            if (temp[i].needLevel <= meetlevel)
            {
                if (IapManager.GetInst().sumMoney >= 20000)
                {
                    num += temp[i].moneyRate;
                }
                else
                {
                    num += temp[i].rate;
                }
            }
        }
        // This is a weighted pick over the running sum: weights 10, 30 and 60 total 100, and a
        // roll of 35 passes 10 and stops at 40, on the second row. With a total of 0, the roll is
        // 0 and no row can satisfy ran < num.
        int ran = UnityEngine.Random.Range(0, num);
        MeetData tempMeet = null;
        num = 0;
        for (int i = 0; i < temp.Count; ++i)
        {
            if (temp[i].needLevel <= meetlevel)
            {
                if (IapManager.GetInst().sumMoney >= 20000)
                {
                    num += temp[i].moneyRate;
                }
                else
                {
                    num += temp[i].rate;
                }
                if (ran < num)
                {
                    tempMeet = temp[i];
                    break;
                }
            }
        }
        if (null == tempMeet)
        {
            // Returning here leaves meetCount untouched when nothing was picked.
            return;
        }
        IapManager.GetInst().meetCount -= 1;
        mMeetInfo = MeetInfo.NewMeetInfo(tempMeet, meetlevel);
        EventGenerator.FireEvent(GeneratorType.MeetHappy, true);
    }
    public void OnChooseMeet(bool _ok)
    {
        if (mMeetInfo == null)
        {
            return;
        }
        if (_ok)
        {
            // Payment is taken from gold, from money, or from bag items given by needValue. If the
            // balance is short, a notice is shown and nothing is paid or granted.
            if (mMeetInfo.needType == (int)ShopPriceType.gold)
            {
                if (PlayerInfo.instance.gold < mMeetInfo.needCount)
                {
                    GameNotice.ShowNotcie(8);
                }
                else
                {
                    PlayerInfo.instance.gold -= mMeetInfo.needCount;
                    if (mMeetInfo.meetType == MeetType.exchange)
                    {
                        RewardInfo rewardinfo = Utils.HarvestReward(mMeetInfo.rewardId,1);
                        UIManager.Instance.OpenWindowByParamList<ShowAwardWindow>(new List<object>() { rewardinfo.GetFinalComonIconInfoList(), mMeetInfo.GetNoticeString(_ok) });
                    }
                    else
                    {
                        mMeetInfo.OnGambling();
                    }
                }
            }
            else if (mMeetInfo.needType == (int)ShopPriceType.money)
            {
                if (IapManager.GetInst().money < mMeetInfo.needCount)
                {
                    GameNotice.ShowNotcie(20);
                }
                else
                {
                    IapManager.GetInst().money -= mMeetInfo.needCount;
                    if (mMeetInfo.meetType == MeetType.exchange)
                    {
                        RewardInfo rewardinfo = Utils.HarvestReward(mMeetInfo.rewardId,1);
                        UIManager.Instance.OpenWindowByParamList<ShowAwardWindow>(new List<object>() { rewardinfo.GetFinalComonIconInfoList(), mMeetInfo.GetNoticeString(_ok) });
                    }
                    else
                    {
                        mMeetInfo.OnGambling();
                    }
                }
            }
            else
            {
                if (BagManager.GetInst().GetItemCount(mMeetInfo.needValue) < mMeetInfo.needCount)
                {
                    GameNotice.ShowNotcie(11);
                }
                else
                {
                    // For items, the reward is granted only when removal reports success.
                    if (BagManager.GetInst().RemoveItemByConfigId(mMeetInfo.needValue, (int)mMeetInfo.needCount))
                    {
                        if (mMeetInfo.meetType == MeetType.exchange)
                        {
                            RewardInfo rewardinfo = Utils.HarvestReward(mMeetInfo.rewardId,1);
                            UIManager.Instance.OpenWindowByParamList<ShowAwardWindow>(new List<object>() { rewardinfo.GetFinalComonIconInfoList(), mMeetInfo.GetNoticeString(_ok) });
                        }
                        else
                        {
                            mMeetInfo.OnGambling();
                        }
                    }
                }
            }
        }
        else
        {
            if (mMeetInfo.meetType == MeetType.exchange)
            {
                mMeetInfo.ShowNotice(_ok);
            }
        }
        // The meet is discarded after any choice, including a failed payment, and listeners get
        // MeetHappy false.
        mMeetInfo = null;

        EventGenerator.FireEvent(GeneratorType.MeetHappy, false);
    }
}
