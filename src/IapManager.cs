/*
 * Holds the player's purchase-related state (premium money, recharge totals, mall purchase
 * history, share and ad reward flags, bit flags and hero bits) and stores all of it as one
 * protobuf Purchase message. Init loads that message, rebuilds IapSDK's transaction list and
 * recomputes sumRechargetMoney, and SaveData writes every field back. OnRegisterEvent hooks the
 * IapSDK and AndroidIapManager callbacks, so a verified purchase adds money and triggers a save.
 * Most property setters fire a PlayerAttribute event carrying the new and old values, and only
 * when the value changes. Checks at startup and on server login time compare saved values with
 * thresholds and call OnZuoBi, which wipes and re-creates the game data. Instance is set only in
 * Init, so GetInst returns null before Init has run.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using NFMsg;
using ProtoBuf;

public class IapManager : GameDataBase
{
    /// <summary>
    /// Assigned only in Init; every caller of GetInst depends on Init having run first.
    /// </summary>
    static protected IapManager Instance = null;
    public static IapManager GetInst()
    {
        return IapManager.Instance;
    }
    protected ProtectInt mMoney = 0;
    /// <summary>
    /// The PropertyValueParam is built before mMoney is overwritten, so listeners get both the new
    /// and the old value; setting the same value fires nothing.
    /// </summary>
    public int money
    {
        get { return mMoney; }
        set
        {
            if(mMoney != value)
            {
                var propertyparam = new PropertyValueParam(value, mMoney);
                propertyparam.propertyName = PropertyName.Money;
                mMoney = value;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    protected string mPlayerName;
    public string playerName
    {
        get { return mPlayerName; }
        set
        {
            // On a change the name goes to the external setName call and then to NameUpdate
            // listeners; an equal string does neither.
            if(mPlayerName != value)
            {
                mPlayerName = value;
                TapDB.setName(mPlayerName);
                EventGenerator.FireEvent<string>(GeneratorType.NameUpdate, value);
            }
        }
    }
    protected ProtectInt mRechargeCount = 0;
    /// <summary>
    /// Unlike most of the counters here, this setter fires no event, so UI bound to PlayerAttribute
    /// is not told about recharge count changes.
    /// </summary>
    public int rechargeCount
    {
        get { return mRechargeCount; }
        set
        {
            if(mRechargeCount != value)
            {
                mRechargeCount = value;
            }
        }
    }
    private ProtectInt mHasRewardCommont = 0;
    /// <summary>
    /// The flag is stored as a ProtectInt of 0 or 1, and the getter treats any positive value as
    /// true; a loaded value of 2 reads true, and setting true then fires an event and normalises it
    /// to 1.
    /// </summary>
    public bool hasRewardCommont
    {
        get { return mHasRewardCommont > 0; }
        set
        {
            int nValue = value ? 1 : 0;
            if(mHasRewardCommont != nValue)
            {
                var propertyparam = new PropertyValueParam(nValue, mHasRewardCommont);
                propertyparam.propertyName = PropertyName.HasRewardCommont;
                mHasRewardCommont = nValue;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    private ProtectInt mHasRewardShareWeChat = 0;
    public bool hasRewardShareWeChat
    {
        get { return mHasRewardShareWeChat > 0; }
        set
        {
            int nValue = value ? 1 : 0;
            if(mHasRewardShareWeChat != nValue)
            {
                var propertyparam = new PropertyValueParam(nValue, mHasRewardShareWeChat);
                propertyparam.propertyName = PropertyName.HasRewardShareWeChat;
                mHasRewardShareWeChat = nValue;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    private ProtectInt mHasRewardShareQQ = 0;
    public bool hasRewardShareQQ
    {
        get { return mHasRewardShareQQ > 0; }
        set
        {
            int nValue = value ? 1 : 0;
            if(mHasRewardShareQQ != nValue)
            {
                var propertyparam = new PropertyValueParam(nValue, mHasRewardShareQQ);
                propertyparam.propertyName = PropertyName.HasRewardShareQQ;
                mHasRewardShareQQ = nValue;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    private ProtectInt mAdRewardCount = 0;
    public int adRewardCount
    {
        get { return mAdRewardCount; }
        set
        {
            if (mAdRewardCount != value)
            {
                var propertyparam = new PropertyValueParam(value, mAdRewardCount);
                propertyparam.propertyName = PropertyName.AdRewardCount;
                mAdRewardCount = value;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    private ProtectInt mBuffItemCount = 0;
    public int buffItemCount
    {
        get { return mBuffItemCount; }
        set
        {
            if(mBuffItemCount != value)
            {
                var propertyparam = new PropertyValueParam(value, mBuffItemCount);
                propertyparam.propertyName = PropertyName.BuffItemCount;
                mBuffItemCount = value;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    /// <summary>
    /// Public field, so direct writes skip the TripleExpCount event that the property raises.
    /// </summary>
    public ProtectInt mMaxTripleExpCount = 0;
    public int maxTripleExpCount
    {
        get { return mMaxTripleExpCount; }
        set
        {
            if(mMaxTripleExpCount != value)
            {
                var param = new PropertyValueParam(value, mMaxTripleExpCount);
                param.propertyName = PropertyName.TripleExpCount;
                mMaxTripleExpCount = value;
                EventGenerator.FireEvent(GeneratorType.PlayerAttribute, PlayerInfo.instance, param);
            }
        }
    }
    private ProtectInt mAbilityAddCount = 0;
    public int abilityAddCount
    {
        get { return mAbilityAddCount; }
        set
        {
            if (mAbilityAddCount != value)
            {
                var propertyparam = new PropertyValueParam(value, mAbilityAddCount);
                propertyparam.propertyName = PropertyName.AbilityAddCount;
                mAbilityAddCount = value;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    /// <summary>
    /// 云起奴隶比武场解锁增加数
    /// </summary>
    private ProtectInt mAddSlaveBattleNum = 0;
    public int addSlaveBattleNum
    {
        get { return mAddSlaveBattleNum; }
        set
        {
            if(mAddSlaveBattleNum != value)
            {
                var param = new PropertyValueParam(value, mAddSlaveBattleNum);
                param.propertyName = PropertyName.SlaveBattleAddCount;
                mAddSlaveBattleNum = value;
                EventGenerator.FireEvent(GeneratorType.PlayerAttribute, PlayerInfo.instance, param);
            }
        }
    }

    private ProtectInt mGoldBoxBuyCount = 0;
    public int goldBoxBuyCount
    {
        get { return mGoldBoxBuyCount; }
        set
        {
            if(mGoldBoxBuyCount != value)
            {
                var propertyparam = new PropertyValueParam(value, mGoldBoxBuyCount);
                propertyparam.propertyName = PropertyName.GoldBoxBuyCount;
                mGoldBoxBuyCount = value;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    /// <summary>
    /// Starts at 1 so bit 0 (hero 1) counts as open; Init also clamps the loaded value to at least
    /// 1.
    /// </summary>
    protected ProtectInt mHeroFlag = 1;
    public int heroFlag
    {
        get { return mHeroFlag; }
        set
        {
            if(mHeroFlag != value)
            {
                var propertyparam = new PropertyValueParam(value, mHeroFlag);
                propertyparam.propertyName = PropertyName.HeroFlag;
                mHeroFlag = value;
                EventGenerator.FireEvent<PlayerInfo, PropertyValueParam>(GeneratorType.PlayerAttribute, PlayerInfo.instance, propertyparam);
            }
        }
    }
    /// <summary>
    /// Plain public field with no change event; BuyMall and OnZuoBi write it directly.
    /// </summary>
    public ProtectInt hangupAddCount = 0;

    protected ProtectInt mCanInvited = 0;
    /// <summary>
    /// The setter writes without comparing and fires no event, unlike the other bool properties.
    /// </summary>
    public bool canInvited
    {
        get { return mCanInvited > 0; }
        set
        {
            mCanInvited = value ? 1 : 0;
        }
    }
    protected ProtectInt mGameVersion = 0;
    protected ProtectInt sumRechargetMoney = 0;
    public ProtectInt cdKeyMoney = 0;
    /// <summary>
    /// Total of verified recharge value and CD-key money; SettlementServerTime uses it to decide
    /// whether the slave ability check applies (10000 or below).
    /// </summary>
    public int sumMoney { get { return sumRechargetMoney + cdKeyMoney; } }

    /// <summary>
    /// Keyed by configID and prefilled in Init from every MallItemData row; loading only updates
    /// buyCount on entries already present, so saved history for config IDs that no longer exist is
    /// dropped.
    /// </summary>
    protected Dictionary<int, MallInfo> mDicMallHistory = new Dictionary<int, MallInfo>();

    public ProtectInt bindiCloud = 0;
    public ProtectInt sumViewAddCount = 0;
    public ProtectInt signNowDay = 1;
    public bool signCanGet = true;

    public string edsKeyPlayerID;
    public ProtectInt meetCount = 0;
    protected ProtectInt mFlagType = 0;

    public bool isZuoBi;
    protected ProtectInt mGameTime;
    public bool hasVersionAward;
    public int illegalRecharge;

    /// <summary>
    /// Seconds-based anchors compared with MainGame.Instance.wwwLoginTime; SettlementServerTime
    /// moves them forward whenever it credits or spends elapsed time.
    /// </summary>
    protected long mLastAdTime = 0;
    protected long mLastMeetTime = 0;

    /// <summary>
    /// Static and saved and loaded as-is through keyValue; nothing else in this class reads it.
    /// </summary>
    public static string fileKeyValue;
    public bool fengDang = false;
    /// <summary>
    /// Static, so the startup check in OnCheckStartOpen runs once per process even if the manager
    /// is re-created.
    /// </summary>
    protected static bool hasCheckZuobi = false;
    static public bool mfileIsZuobi = false;
    public static bool fileIsZuobi
    {
        get { return mfileIsZuobi; }
        set
        {
            if(mfileIsZuobi != value)
            {
                mfileIsZuobi = value;
            }
        }
    }
    /// <summary>
    /// Runs the threshold checks once per process, then on every call asks IapSDK to handle
    /// purchases left unfinished.
    /// </summary>
    public void OnCheckStartOpen()
    {
        if(!hasCheckZuobi)
        {
            hasCheckZuobi = true;
            // The operands are joined with OR, so any one of them calls OnZuoBi: money, gold or
            // recharge count at or above its limit, MainGame.edsKey equal to one of the fixed
            // strings, item 34023 held while IsAllFinishShengJian is false, or items 40000 and
            // 34024 both held.
            if (mMoney >= 299999 || PlayerInfo.instance.gold >= 980000000 || mRechargeCount >= 2000 ||
                MainGame.edsKey == "89962ebd-aee7-4f6a-a200-4c472f7e6ed7" ||
                MainGame.edsKey == "c1f4a277-9d0a-42c4-8589-985374128695" ||
                MainGame.edsKey == "67fd87a7-660e-4bd7-a6c2-2cde6ce00a90" ||
                MainGame.edsKey == "658e004c-6815-43b1-a91a-5dc71c2f9522" ||
                MainGame.edsKey == "9dafebda-ef0f-4efa-9b63-4f291528e066" ||
                MainGame.edsKey == "c904e8db-674e-41d6-85d9-968eff6eb3c5" ||
                MainGame.edsKey == "55820b0a-7c2e-4a41-ba80-b53673646889" ||
                MainGame.edsKey == "c5122b30-e5e2-4fe3-a6ab-c66d63071f98" ||
                MainGame.edsKey == "27975201-99e5-47bc-b361-e23b8e5e6ab3" ||
                MainGame.edsKey == "3b79862f-c327-42ad-8238-5819c9d70d07" ||
                MainGame.edsKey == "d6297410-dd59-4fc1-ae05-413226390214" ||
                MainGame.edsKey == "b8dfafa9-ecef-45d0-9a2d-a95f2dcc76a2" ||
                MainGame.edsKey == "560263d2-fc7f-40a2-841d-a22cefc879ac" ||
                MainGame.edsKey == "0ad23345-3144-454c-a0dd-99f1cb8fb031" ||
                MainGame.edsKey == "7b75919a-f264-44ca-ba09-6e8f052af288" ||
                MainGame.edsKey == "34f1e34d-931b-4a37-a4b5-d4d9aee7f875" ||
                MainGame.edsKey == "45b8824d-e9fb-4ee1-b5e9-175d0811e8d2" ||
                MainGame.edsKey == "095a5258-7a49-478f-a347-980010caba6d" ||
                ((BagManager.GetInst().GetItemCount(34023) > 0 && !PlayerInfo.instance.IsAllFinishShengJian()) ||
                (BagManager.GetInst().GetItemCount(40000) > 0 && BagManager.GetInst().GetItemCount(34024) > 0)))
                    OnZuoBi();
            // Inside the one-time guard, so a mismatched file number found by Init is logged once
            // per process.
            if (fileIsZuobi)
                AssetLoader.Instance.SendZuoBiLog("copy part file fileIsZuobi!!");
        }
        // Outside the guard, so pending purchases are handed back to IapSDK on every call.
        IapSDK.Instance.HandleUnFinishPurchase();
    }
    //保存游戏数据
    public override void SaveData()
    {
        NFMsg.Purchase purchase = new NFMsg.Purchase();
        purchase.buycount = mRechargeCount;
        var transList = IapSDK.GetPurchaseTransactions();
        // Transactions still waiting for verification (none) are saved with their verify string in
        // waits, and verified ones (pass) are saved with their product id in purchases; any other
        // result is not saved and is lost on reload.
        for (int i = 0; i < transList.Count; i++)
        {
            switch (transList[i].result)
            {
                case VerifyPruchaseResult.none:
                    {
                        NFMsg.VerifyTransaction vt = new VerifyTransaction();
                        vt.transaction_id = transList[i].transaction_id;
                        vt.verifyStr = transList[i].verifyStr;
                        purchase.waits.Add(vt);
                    }
                    break;
                case VerifyPruchaseResult.pass:
                    {
                        NFMsg.BuyTransaction vt = new BuyTransaction();
                        vt.transaction_id = transList[i].transaction_id;
                        vt.purchase_id = transList[i].purchase_id;
                        purchase.purchases.Add(vt);
                    }
                    break;
            }
        }
        // money goes through the property getter; the other values are read from the ProtectInt
        // fields and converted implicitly.
        purchase.money = money;
        purchase.hasRewardCommont = mHasRewardCommont;
        purchase.hasRewardShareWeChat = mHasRewardShareWeChat;
        purchase.hasRewardShareQQ = mHasRewardShareQQ;
        purchase.adRewardCount = mAdRewardCount;
        purchase.gameTime = mGameTime;
        purchase.gameVersion = mGameVersion;
        purchase.hasGetVersionAward = (hasVersionAward) ? 1 : 0;
        purchase.zuobi = isZuoBi ? 1 : 0;
        purchase.name = mPlayerName;
        purchase.buffItemCount = mBuffItemCount;
        // Every mall entry is written, including those with zero buys, because the dictionary is
        // prefilled from config.
        var hisit = mDicMallHistory.GetEnumerator();
        while (hisit.MoveNext())
        {
            NFMsg.MallBuyHistory history = new MallBuyHistory();
            history.configID = hisit.Current.Value.configID;
            history.count = hisit.Current.Value.buyCount;
            purchase.mallHistorys.Add(history);
        }
        purchase.abilityAddCount = abilityAddCount;
        purchase.hangupAddCount = hangupAddCount;
        purchase.hasBeInvited = mCanInvited;
        purchase.cdKeyMoney = cdKeyMoney;
        purchase.goldBoxCount = mGoldBoxBuyCount;
        purchase.bindiCloud = bindiCloud;
        purchase.sumViewAddCount = sumViewAddCount;
        purchase.flagType = mFlagType;
        purchase.lastAdTime = mLastAdTime;
        purchase.heroFlag = mHeroFlag;
        purchase.lastMeetTime = mLastMeetTime;
        purchase.meetCount = meetCount;
        purchase.keyValue = fileKeyValue;
        purchase.fengDang = fengDang ? 1 : 0;
        purchase.edsKey = edsKeyPlayerID;
        purchase.addSlaveBattleNum = addSlaveBattleNum;
        // Init compares this saved number with MainGame.fileNumber to set fileIsZuobi.
        purchase.filenumber = MainGame.fileNumber;
        purchase.tripleExpCount = maxTripleExpCount;
        ProtobufSave(purchase, false);
    }
    /// <summary>
    /// Order matters: Instance is set first so callbacks can use GetInst, the mall dictionary is
    /// filled before the saved history is applied to it, and hero speed effects are applied only
    /// after heroFlag is loaded.
    /// </summary>
    public override void Init()
    {
        Instance = this;
        var mallData = LoaderManager.Instance.GetAllConfigData<MallItemData>();
        for (int i = 0; i < mallData.Count; i++)
        {
            var info = MallInfo.NewMallInfo(mallData[i]);
            if (info != null)
                mDicMallHistory[info.configID] = info;
        }
        // Reset before loading so that running Init again does not add the saved purchases a
        // second time.
        sumRechargetMoney = 0;
        // When PBDeSerialize returns false the player is treated as new, which only sets
        // canInvited below; the callback is where all saved fields are read.
        bool isStartPlayer = !PBDeSerialize<Purchase>((data) =>
        {
            // Most fields are loaded into backing fields directly and fire no events; money,
            // addSlaveBattleNum and maxTripleExpCount go through their properties and do fire
            // PlayerAttribute events.
            mRechargeCount = data.buycount;
            for (int i = 0; i < data.purchases.Count; i++)
            {
                var transaction = new PurchaseTransaction();
                transaction.transaction_id = data.purchases[i].transaction_id;
                transaction.purchase_id = data.purchases[i].purchase_id;
                transaction.result = VerifyPruchaseResult.pass;
                // A saved purchase whose transaction_id begins with its own non-empty purchase_id
                // is only counted in illegalRecharge; it is not given back to IapSDK and adds
                // nothing to sumRechargetMoney.
                if (!string.IsNullOrEmpty(transaction.purchase_id) && transaction.transaction_id.StartsWith(transaction.purchase_id))
                {
                    illegalRecharge++;
                }
                else
                {
                    IapSDK.AddPurchaseTransaction(transaction);
                    // Each accepted purchase adds its configured protectMoney, and an id with no
                    // PurchaseData adds 300; for example one 600 entry plus one unknown id gives
                    // 900.
                    var purchaseData = LoaderManager.Instance.GetStringConfigData<PurchaseData>(transaction.purchase_id);
                    if (purchaseData != null)
                        sumRechargetMoney += purchaseData.protectMoney;
                    else
                        sumRechargetMoney += 300;
                }
            }
            // Pending transactions are re-registered as none so IapSDK can verify them again; they
            // add nothing to the recharge sum until verified.
            for (int i = 0; i < data.waits.Count; i++)
            {
                var transaction = new PurchaseTransaction();
                transaction.transaction_id = data.waits[i].transaction_id;
                transaction.verifyStr = data.waits[i].verifyStr;
                transaction.result = VerifyPruchaseResult.none;
                IapSDK.AddPurchaseTransaction(transaction);
            }

            money = data.money;

            mHasRewardCommont = data.hasRewardCommont;
            mHasRewardShareWeChat = data.hasRewardShareWeChat;
            mHasRewardShareQQ = data.hasRewardShareQQ;
            mAdRewardCount = data.adRewardCount;
            mGameTime = data.gameTime;
            mGameVersion = data.gameVersion;
            hasVersionAward = data.hasGetVersionAward > 0;
            isZuoBi = data.zuobi > 0;
            mPlayerName = data.name;

            // Only updates entries that FindMallInfo already knows; unknown config IDs are
            // skipped.
            for (int i = 0; i < data.mallHistorys.Count; i++)
            {
                var info = FindMallInfo(data.mallHistorys[i].configID);
                if (info != null)
                    info.buyCount = data.mallHistorys[i].count;
            }
            this.mAbilityAddCount = data.abilityAddCount;
            hangupAddCount = data.hangupAddCount;
            mBuffItemCount = data.buffItemCount;
            mCanInvited = data.hasBeInvited;
            cdKeyMoney = data.cdKeyMoney;
            mGoldBoxBuyCount = data.goldBoxCount;
            bindiCloud = data.bindiCloud;
            sumViewAddCount = data.sumViewAddCount;
            mFlagType = data.flagType;
            mLastAdTime = data.lastAdTime;
            // A save holding 0 here is raised to 1, keeping hero 1 open.
            mHeroFlag = Mathf.Max(1, data.heroFlag);
            mLastMeetTime = data.lastMeetTime;
            meetCount = data.meetCount;
            fileKeyValue = data.keyValue;
            fengDang = data.fengDang > 0;
            edsKeyPlayerID = data.edsKey;
            addSlaveBattleNum = data.addSlaveBattleNum;
            maxTripleExpCount = data.tripleExpCount;
            // A fileNumber of 0 turns the comparison off; otherwise any mismatch sets the static
            // fileIsZuobi that OnCheckStartOpen logs.
            if(MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                fileIsZuobi = true;
            }
        }, false);
        if (isStartPlayer)
            canInvited = true;
        // Applies the movement bonus from loaded hero bits.
        UpdateHeroReward();
    }
    public override void Clear()
    {
    }
    //tick数据数据
    public override void Tick()
    {
        // Work is done only on frames that MainGame marks as update frames.
        if (!MainGame.isUpdateFrame)
            return;
        // While fengDang is true, confirm window 210 is shown on every update frame.
        if(fengDang)
            GameNotice.ShowConfrimWindow(210, null, null);
    }
    public override void OnRegisterEvent()
    {
        // Ids verified before this manager subscribed are queued in IapSDK; draining them first
        // credits them through the same path as live callbacks.
        while (IapSDK.quPruchase.Count > 0)
        {
            var pid = IapSDK.quPruchase.Dequeue();
            OnVerifyPruchaseSuccess(pid);
        }
        IapSDK.Instance.actionGetProductList += OnGetProductList;
        IapSDK.Instance.actionBuyResult += OnBuyResult;
        IapSDK.Instance.actionVerifyPruchaseSuccess += OnVerifyPruchaseSuccess;
        AndroidIapManager.Instance.actionVerifyPruchaseSuccess += OnVerifyPruchaseSuccess;
        ProtectInt.actionZuoBi += OnZuoBi;
        // Runs once here and again on each LoginWWWAccount event, whenever a fresh server time is
        // available.
        SettlementServerTime();
        RegisterEvent(GeneratorType.LoginWWWAccount, OnLoginWWWAccount);
    }
    /// <summary>
    /// Removes each delegate added in OnRegisterEvent, then lets the base class do its own
    /// unregistering.
    /// </summary>
    public override void OnUnRegisterEvent()
    {
        IapSDK.Instance.actionGetProductList -= OnGetProductList;
        IapSDK.Instance.actionBuyResult -= OnBuyResult;
        IapSDK.Instance.actionVerifyPruchaseSuccess -= OnVerifyPruchaseSuccess;
        AndroidIapManager.Instance.actionVerifyPruchaseSuccess -= OnVerifyPruchaseSuccess;
        ProtectInt.actionZuoBi -= OnZuoBi;
        base.OnUnRegisterEvent();
    }
    protected void OnLoginWWWAccount(System.EventArgs _e)
    {
        SettlementServerTime();
    }
    protected void SettlementServerTime()
    {
        // Without a positive server login time nothing is settled, not even the anchors.
        if(MainGame.Instance.wwwLoginTime > 0)
        {
            // The anchor resets when it was never set or lies in the future compared with server
            // time, so a clock going back cannot produce negative elapsed time.
            if(mLastAdTime == 0 || mLastAdTime > MainGame.Instance.wwwLoginTime)
            {
                mLastAdTime = MainGame.Instance.wwwLoginTime;
            }
            else
            {
                // One ad count is given back per 1200 seconds, capped at the current count; with a
                // count of 3 and 3000 seconds elapsed, 3000/1200 = 2, leaving 1. The anchor jumps
                // to login time, so the leftover 600 seconds are dropped.
                int nValue = Math.Min(adRewardCount, (int)(MainGame.Instance.wwwLoginTime - mLastAdTime) / 1200);
                if(nValue > 0)
                {
                    mLastAdTime = MainGame.Instance.wwwLoginTime;
                    // Goes through the property, so a PlayerAttribute event fires.
                    adRewardCount -= nValue;
                }
            }
            if(mLastMeetTime == 0 || mLastMeetTime > MainGame.Instance.wwwLoginTime)
            {
                mLastMeetTime = MainGame.Instance.wwwLoginTime;
            }
            else
            {
                // One meet is added per full 3600 seconds and the total is capped at 10; with 8
                // meets and 10000 seconds elapsed, 2 are added and the result is 10.
                int nValue = (int)(MainGame.Instance.wwwLoginTime - mLastMeetTime) / (3600);
                if(nValue > 0)
                {
                    mLastMeetTime = MainGame.Instance.wwwLoginTime;
                    meetCount += nValue;
                    meetCount = Math.Min(10, meetCount);
                }
            }

            // Applies only to players with sumMoney of 10000 or less whose max slave ability
            // exceeds 10; a missing GameMemoryInfo(1) skips the check.
            if (sumMoney <= 10000 && PlayerInfo.instance.GetMaxSlaveAbilityNum() > 10)
            {
                GameMemoryInfo gInfo = PlayerInfo.instance.GetGameMemoryInfo(1);
                int abilitynum = PlayerInfo.instance.GetMaxSlaveAbilityNum();
                if (gInfo != null)
                {
                    // Whole days since the recorded memory time. Up to 15 days, any ability over
                    // 10 triggers OnZuoBi; up to 30 it needs at least 14, up to 100 more than 16,
                    // and up to 300 more than 22; after 300 days nothing triggers. For example, 40
                    // days with ability 17 triggers.
                    var spanTime = (int)(MainGame.Instance.wwwLoginTime - gInfo.time) / 3600 / 24;
                    if (spanTime <= 15)
                    {
                        OnZuoBi();
                    }
                    else if (spanTime <= 30)
                    {
                        if (abilitynum >= 14)
                        {
                            OnZuoBi();
                        }
                    }
                    else if (spanTime <= 100)
                    {
                        if (abilitynum > 16)
                        {
                            OnZuoBi();
                        }
                    }
                    else if (spanTime <= 300)
                    {
                        if (abilitynum > 22)
                        {
                            OnZuoBi();
                        }
                    }
                }
            }
        }
    }

    protected bool HasFlag(IapFlagType _flag)
    {
        // The enum value is the bit index; for example a flag value of 2 tests bit 4.
        return ((mFlagType & (1 << (int)_flag)) > 0);
    }
    public void SetFlag(IapFlagType _flag, bool _value)
    {
        // XOR is only reached when the current bit differs from the wanted value, so here it
        // always moves the bit to _value; IapFlagChange fires only on a real change.
        if(HasFlag(_flag) != _value)
        {
            mFlagType ^= (1 << (int)_flag);
            EventGenerator.FireEvent(GeneratorType.IapFlagChange, _flag);
        }
    }
    public bool isTripleSign { get { return HasFlag(IapFlagType.tripleSign); } }
    public bool isDoubleSer { get { return HasFlag(IapFlagType.ser_double); } }
    public bool hasCheckNine { get { return HasFlag(IapFlagType.check_nine); } }
    public bool hasCheckTen { get { return HasFlag(IapFlagType.check_ten); } }
    /// <summary>
    /// 请求平台刷新商品
    /// </summary>
    public void QueryProductList()
    {
        // Cleared so that the 25-second timer can tell whether OnGetProductList arrived; if it has
        // not, listeners receive IapProducts with a null list and must handle null.
        mbHasGettProduct = false;
        var data = LoaderManager.Instance.GetAllStringConfigData<PurchaseData>();
        List<string> productIdentifiers = new List<string>();
        for(int i = 0; i < data.Count; i++)
        {
            productIdentifiers.Add(data[i].id);
        }
        AndroidIapManager.Instance.QueryProductList();
        // The timer is not cancelled; a list arriving after 25 seconds produces a null event first
        // and then a second event with the real list.
        TimerManager.StartTimer(25, TimeMode.Once, () =>
        {
            if (!mbHasGettProduct)
            {
                EventGenerator.FireEvent(GeneratorType.IapProducts, null);
            }
        });
    }
    protected bool mbHasGettProduct = false;
    void OnGetProductList(List<PurchaseProduct> _list)
    {
        mbHasGettProduct = true;
        EventGenerator.FireEvent<List<PurchaseProduct>>(GeneratorType.IapProducts, _list);
    }
    protected string mCurBuyID = null;
    /// <summary>
    /// 购买传入的商品对应id
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public bool BuyProduct(string _id)
    {
        // Returns false while IapSDK has a buy request in progress, and in test versions, where
        // confirm window 245 is shown instead and confirming calls JoinQQGroup. mCurBuyID is set
        // before the test-version return.
        if (IapSDK.Instance.isRequstBuyProduct)
            return false;
        mCurBuyID = _id;
        if (MainGame.Instance.IsTestVersion())
        {
            GameNotice.ShowConfrimWindow(245, null, (object a) => { NativeUtils.JoinQQGroup(); });
            return false;
        }
        AndroidIapManager.Instance.BuyProduct(_id);
        return true;
    }
    void OnBuyResult(PurchaseProductBuyResult _result)
    {
        // Failures are reported at once under mCurBuyID; a success only starts a 30-second wait
        // for verification, after which verifyFail is reported unless OnVerifyPruchaseSuccess ran
        // in the meantime.
        if (_result != PurchaseProductBuyResult.success)
        {
            EventGenerator.FireEvent<string, PurchaseProductBuyResult>(GeneratorType.IapBuyResult, mCurBuyID, _result);
            return;
        }
        mbHasVerifyPruchaseSuccess = false;
        TimerManager.StartTimer(30, TimeMode.Once, () =>
        {
            if (!mbHasVerifyPruchaseSuccess)
            {
                EventGenerator.FireEvent<string, PurchaseProductBuyResult>(GeneratorType.IapBuyResult, mCurBuyID, PurchaseProductBuyResult.verifyFail);
            }
        });
    }
    protected bool mbHasVerifyPruchaseSuccess = false;
    void OnVerifyPruchaseSuccess(string _str)
    {
        // The success event fires for any id, but money is credited only when the id has
        // PurchaseData; an unknown id is announced and gives nothing.
        mbHasVerifyPruchaseSuccess = true;
        EventGenerator.FireEvent<string, PurchaseProductBuyResult>(GeneratorType.IapBuyResult, _str, PurchaseProductBuyResult.success);
        PurchaseData pData = LoaderManager.Instance.GetStringConfigData<PurchaseData>(_str);
        if (pData != null)
        {
            // sumRechargetMoney is checked before this purchase is added, so the two achievement
            // updates fire only when earlier verified value already exists, including value loaded
            // from the save.
            if(sumRechargetMoney > 0)
            {
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, 1, AchievementUpdateType.greaterEqual, 8);
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, 1, AchievementUpdateType.greaterEqual, 10);
            }
            // Money gets both the base and the additional amount, while the recharge sum gets only
            // the base; protectMoney 60 with protectAdditional 6 adds 66 to money and 60 to the
            // sum.
            money += pData.protectAdditional + pData.protectMoney;
            sumRechargetMoney += pData.protectMoney;
            rechargeCount++;
            if(rechargeCount >= 3)
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, 1, AchievementUpdateType.greaterEqual, 12);
            // Saved straight away so the credited money and the verified transaction are stored
            // together.
            GameDataManager.Instance.TrySaveData();
        }
    }
    /// <summary>
    /// Marks the save, logs, clears the cache, zeroes money and the purchase counters without
    /// firing events, then clears all game data, moves to the Start stage, rebuilds and saves the
    /// data, and closes the open windows.
    /// </summary>
    protected void OnZuoBi()
    {
        AssetLoader.Instance.SendZuoBiLog("OnZuoBi error");
        isZuoBi = true;
        IapManager.ClearChace();
        mMoney = 0;
        mRechargeCount = 0;
        mBuffItemCount = 0;
        mAbilityAddCount = 0;
        hangupAddCount = 0;
        GameDataManager.Instance.ClearGameData();
        PlayerStage.ChangeStage("Start", new ReStart());
        GameDataManager.Instance.InitGameData();
        GameDataManager.Instance.SaveData();
        UIManager.Instance.DestoryWnds();
    }
    public MallInfo FindMallInfo(int _configid)
    {
        MallInfo info;
        // Returns null for config IDs that were never loaded from MallItemData.
        if (mDicMallHistory.TryGetValue(_configid, out info))
            return info;
        return null;
    }
    public bool HasBuyMallInfo(int _configid)
    {
        var info = FindMallInfo(_configid);
        return info != null && info.buyCount > 0;
    }
    /// <summary>
    /// Works on a copy of the values, so removing and sorting leave the dictionary unchanged.
    /// </summary>
    public List<MallInfo> GetMallInfoList()
    {
        List<MallInfo> list = new List<MallInfo>(mDicMallHistory.Values);
        list.RemoveAll((MallInfo a) =>
        {
            // Hides entries above the player's level or highest floor, and entries whose
            // prerequisite item (preItemID not 0) has not been bought at least once.
            return a.needlevel > PlayerInfo.instance.level || a.needFloor > PlayerInfo.instance.highestFloor || (a.preItemID != 0 && !HasBuyMallInfo(a.preItemID));
        });
        // Buyable entries come first, then by configID; IDs 5 (not buyable), 3 and 7 come out as
        // 3, 7, 5.
        list.Sort((MallInfo a, MallInfo b) =>
        {
            var type1 = a.canBuy ? 0 : 1;
            var type2 = b.canBuy ? 0 : 1;
            if (type1 != type2)
                return type1.CompareTo(type2);
            return a.configID.CompareTo(b.configID);
        });
        return list;
    }
    public void BuyMall(MallInfo _info)
    {
        // Does nothing, and fires no event, when money is short or canBuy is false; it does not
        // save.
        if (money >= _info.price && _info.canBuy)
        {
            _info.buyCount++;
            money -= _info.price;
            abilityAddCount += _info.abilityCount;
            hangupAddCount += _info.hangupCount;
            buffItemCount += _info.buffItemCount;
            // Triple-exp count is added both to the maximum kept here and to the player's current
            // count, so a purchase can be used at once.
            maxTripleExpCount += _info.tripleExpCount;
            if (_info.tripleExpCount > 0)
                PlayerInfo.instance.tripleExpCount += _info.tripleExpCount;
            // An iapFlag of 0 means the entry sets no flag; any other value is cast straight to
            // IapFlagType.
            if (_info.iapFlag > 0)
            {
                SetFlag((IapFlagType)_info.iapFlag, true);
            }
            EventGenerator.FireEvent<MallInfo>(GeneratorType.MallBuySuccess, _info);
        }
    }
    public void ShareWebChatSuccess()
    {
        // Pays out once per flag; nowVersion clears the flag on a version increase, so the reward
        // can be claimed again.
        if(!hasRewardShareWeChat)
        {
            hasRewardShareWeChat = true;
            money += GameParamData.Instance.protectRewardShareMoney;
        }
    }
    public void ShareQQSuccess()
    {
        if (!hasRewardShareQQ)
        {
            hasRewardShareQQ = true;
            money += GameParamData.Instance.protectRewardShareMoney;
        }
    }
    public void QuerySignGift()
    {
        // Players below floor 3 never query.
        if (PlayerInfo.instance.highestFloor < 3)
            return;
        WebLoader.Instance.DownLoad("login_gift.php?", true, null, (r, www, _text) =>
        {
            if(r == WWWFormResult.Success) 
            {
                // The reply is a comma list in which the first number is the sign day and a second
                // number of 0 means the gift can be claimed; "4,0" sets day 4 as claimable and
                // opens SignAwardWindow after 0.5 seconds, while replies with fewer than two
                // numbers are ignored.
                List<int> idxs = Utils.GetIntListByComma(_text);
                if(idxs.Count >= 2)
                {
                    GetInst().SetSignGift(idxs[0], idxs[1] == 0);
                    if(GetInst().signCanGet)
                    {
                        TimerManager.StartTimer(0.5f, TimeMode.Once, () =>
                        {
                            UIManager.Instance.OpenWindow<SignAwardWindow>();
                        });
                    }
                }
            }
        });
    }
    public void SetSignGift(int _day, bool _flag)
    {
        signNowDay = _day;
        signCanGet = _flag;
    }
    public void GetSignGift()
    {
        // Cleared before the config lookup, so a day with no DaySignAwardData still uses up the
        // claim and still fires IapSignSuccess.
        signCanGet = false;
        var data = LoaderManager.Instance.GetConfigData<DaySignAwardData>(signNowDay);
        if (data != null)
        {
            // The reward is tripled when the tripleSign flag is set; the auto-combat count and
            // current triple-exp count are reset to their maximums.
            Utils.HarvestReward(data.rewardID, (isTripleSign) ? 3 : 1, 100);
            PlayerInfo.instance.aoCombatCount = PlayerInfo.instance.maxDayAotoCombatCount;
            PlayerInfo.instance.tripleExpCount = maxTripleExpCount;
            GameDataManager.Instance.TrySaveData();
        }
        EventGenerator.FireEvent(GeneratorType.IapSignSuccess);
    }
    public bool HasOpenHero(int _idx)
    {
        var flag = heroFlag;
        // The index is 1-based; heroFlag 5 (binary 101) means heroes 1 and 3 are open.
        return (flag & (1 << (_idx - 1))) > 0;
    }
    public void OpenHero(int _idx)
    {
        var flag = heroFlag;
        // Setting through heroFlag fires the HeroFlag event, and UpdateHeroReward then applies the
        // speed bonus.
        flag |= (1 << (_idx - 1));
        heroFlag = flag;
        UpdateHeroReward();
    }
    protected int GetHeroCount()
    {
        var flag = heroFlag;
        int nCount = 0;
        while (flag > 0)
        {
            // flag & -flag isolates the lowest set bit, so each pass clears one bit; for 6 (110)
            // the loop removes 2 and then 4 and returns 2.
            flag -= (flag & -flag);
            nCount++;
        }
        return nCount;
    }
    protected void UpdateHeroReward()
    {
        // With two or more heroes open, the static Actor speeds are raised; nothing here lowers
        // them again.
        if (GetHeroCount() > 1)
        {
            Actor.moveSpeed = 9.5f;
            Actor.animationSpeed = 1.2f;
        }
    }
    public int nowVersion
    {
        get { return mGameVersion; }
        set
        {
            // The version only moves upward, and the first set from 0 grants no version award; 0
            // to 3 gives none, while 3 to 4 sets hasVersionAward. Each increase also resets the
            // share and comment rewards and the ad count, clears CD keys, adds guide 1002 and
            // resets the stored upload time.
            if(mGameVersion < value)
            {
                if (mGameVersion > 0)
                    hasVersionAward = true;
                mGameVersion = value;
                PlayerPrefs.SetInt("nowVersion", value);
                hasRewardShareWeChat = false;
                hasRewardShareQQ = false;
                hasRewardCommont = false;
                mAdRewardCount = 0;
                CDKeyManager.GetInst().Clear();
                GuideManager.GetInst().AddGuide(1002);
                PlayerPrefs.SetString("LastUploadTime", "0");
            }
        }
    }
    /// <summary>
    /// Static position read by OnCheckRobot; it is written outside this class.
    /// </summary>
    static public Vector3 dialogChoicePosition = Vector3.zero;
    private Vector3 mLastChoicePosition = Vector3.zero;
    private float mLastChoiceTime = 0f;
    private int mCheckCount = 0;
    private int mRobotCheckCount = 0;
    //机器人方法处理
    public void OnCheckRobot(bool _check)
    {
        // A false call only resets the streak and does not record position or time.
        if(!_check)
        {
            mCheckCount = 0;
            return;
        }
        // A choice more than 180 seconds after the previous one, or at least 0.8 units away from
        // it, starts both counters over.
        if(Time.realtimeSinceStartup - mLastChoiceTime > 180 || (Vector3.Distance(mLastChoicePosition, dialogChoicePosition) >= 0.8f))
        {
            mCheckCount = 0;
            mRobotCheckCount = 0;
        }
        else
        {
            mCheckCount++;
            // Five close, quick choices in a row while auto combat is on stop auto combat and show
            // window 199; the second time this happens, OnDeathPenalty(true) is applied. With auto
            // combat off, the count keeps rising, so the next choice made with auto combat on
            // triggers at once.
            if(mCheckCount >= 5 && PlayerInfo.instance.isAotoCombat)
            {
                GameNotice.ShowConfrimWindow(199, null, null);
                PlayerInfo.instance.isAotoCombat = false;
                mCheckCount = 0;
                mRobotCheckCount++;
                if (mRobotCheckCount >= 2)
                    GameUtils.OnDeathPenalty(true);
            }
        }
        // Each true call becomes the reference for the next call's distance and time check.
        mLastChoicePosition = dialogChoicePosition;
        mLastChoiceTime = Time.realtimeSinceStartup;
    }

    //作弊检测
    public void TestZuoBi()
    {
        // Sends money, gold, gold box buys, ads viewed, skill points, slave ability, SS count and
        // level to login_check.php.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["money"] = money.ToString();
        param["gold"] = PlayerInfo.instance.gold.ToString();
        param["boxbuycount"] = goldBoxBuyCount.ToString();
        param["adcount"] = sumViewAddCount.ToString();
        param["skillpoint"] = PlayerInfo.instance.GetTotalSkillPoint().ToString();
        param["slavenum"] = PlayerInfo.instance.GetMaxSlaveAbilityNum().ToString();
        param["ssnum"] = (PlayerInfo.instance.GetSSCount() + BagManager.GetInst().GetSSCount()).ToString();
        param["level"] = PlayerInfo.instance.level.ToString();
        WebLoader.Instance.DownLoad("login_check.php?", true, param, (r, www, _text) =>
        {
            if (r == WWWFormResult.Success)
            {
                // A reply of exactly "yes" sets fengDang, which is saved and makes Tick show
                // window 210, and it clears the check_nine flag; any other successful reply clears
                // fengDang, and a failed request leaves it unchanged.
                if (_text == "yes")
                {
                    fengDang = true;
                    SetFlag(IapFlagType.check_nine, false);
                }
                else {
                    fengDang = false;
                }
            }
        });
    }
}
