/*
 * Runs rewarded ads and pays out their rewards. Init builds the list of ad sources and Tick polls
 * them each frame. ShowRewardedAd may first ask for tracking permission, and then OnShowRewardedAd
 * or OnIdfaUpdate picks the first source with an ad ready. GiveReward stores the reward time,
 * which drives the adCD cooldown, and then grants money, gold and a chance of an explore harvest,
 * up to a daily count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : GameDataBase
{
    /// <summary>
    /// Assigned in Init, so it stays null until Init has run.
    /// </summary>
    public static AdsManager Instance;
    public const string gameAdsTimeKey = "CastleAdsTimeKey";

    List<AdsBase> adsList = new List<AdsBase>();
    protected AdsBase.AdRewardType mRewardType;
    /// <summary>
    /// -1 means the value has not been loaded yet, and the getter loads it on first read.
    /// </summary>
    private long mLastRewardTime = -1;
    protected long lastRewardTime
    {
        get
        {
            if (mLastRewardTime < 0)
            {
                if (PlayerPrefs.HasKey(gameAdsTimeKey))
                {
                    mLastRewardTime = long.Parse(PlayerPrefs.GetString(gameAdsTimeKey));
                }
                else
                    mLastRewardTime = GameUtils.nowTime - (int)GameParamData.Instance.protectAdsSpaceTime * NumberConst.TENMILLION;
            }
            return mLastRewardTime;
        }
        set
        {
            mLastRewardTime = value;
            // Every assignment writes through to PlayerPrefs as a decimal string, so the cooldown
            // survives restarts.
            PlayerPrefs.SetString(gameAdsTimeKey, value.ToString());
        }
    }
    public int adCD
    {
        get
        {
            long aTime = 10 * NumberConst.TENMILLION;
            // Example with T = TENMILLION: last reward at 0 and now at 3T gives 7T left, which
            // returns 7. Division truncates, so 7.5T gives 7, and negative values clamp to 0.
            long dtime = lastRewardTime + aTime - GameUtils.nowTime;
            dtime = Mathf.Max(0, (int)(dtime / NumberConst.TENMILLION));
            return (int)dtime;
        }
    }

    public override void Init()
    {
        Instance = this;
        // Clearing first keeps a repeated Init from stacking duplicate ad sources or subscribing
        // OnIdfaUpdate twice.
        Clear();
        adsList.Add(new AdsOpenad());
        for (int i = 0; i < adsList.Count; i++)
        {
            adsList[i].Init();
        }
        NativeUtils.actionUpdateiDFA += OnIdfaUpdate;
    }

    public override void Clear()
    {
        for (int i = 0; i < adsList.Count; i++)
        {
            adsList[i].Clear();
        }
        adsList.Clear();
        NativeUtils.actionUpdateiDFA -= OnIdfaUpdate;
    }

    public override void Tick()
    {
        bool rewareded = false;
        // Polling stops at the first source whose Update returns true, and every source is then
        // reset.
        for (int i = 0; i < adsList.Count && !rewareded; i++)
            rewareded = adsList[i].Update();
        if (rewareded)
        {
            for (int i = 0; i < adsList.Count; i++)
                adsList[i].ReSetAd();
        }
    }

    public void ShowRewardedAd(AdsBase.AdRewardType rewardType = AdsBase.AdRewardType.MONEY)
    {
        mRewardType = rewardType;
        // With no IDFA yet, a true result from RequestATTracking defers the ad until OnIdfaUpdate
        // fires. In every other case the ad is tried at once.
        if (string.IsNullOrEmpty(NativeUtils.iDFA) && NativeUtils.RequestATTracking())
            return;
        else
            OnShowRewardedAd();
    }

    protected void OnIdfaUpdate(string _idfa)
    {
        // An empty IDFA from the tracking prompt shows confirm window 246, and no ad is shown.
        if (string.IsNullOrEmpty(_idfa))
        {
            GameNotice.ShowConfrimWindow(246);
            return;
        }
        OnShowRewardedAd();
    }
    public void OnShowRewardedAd()
    {
        // During the cooldown the request is dropped without any notice.
        if (adCD > 0)
        {
            return;
        }

        for (int i = 0; i < adsList.Count; i++)
        {
            // A source that already has an ad waiting to show blocks a second show, and the player
            // gets notice 225.
            if(adsList[i].HaveAd() && adsList[i].IsWaitShow())
            {
                GameNotice.ShowNotcie(225);
                return;
            }
        }

        bool showADs = false;
        // The first source with an ad wins, in list order. If no source has an ad, all of them are
        // reset.
        for (int i = 0; i < adsList.Count; i++)
        {
            if (adsList[i].HaveAd())
            {
                adsList[i].PrepareShow(mRewardType);
                showADs = true;
                break;
            }
        }
        if (!showADs)
        {
            for (int i = 0; i < adsList.Count; i++)
            {
                adsList[i].ReSetAd();
            }
        }
    }

    public void GiveReward(AdsBase.AdRewardType rewardType, bool _isunity)
    {
        // The timestamp is updated before the daily-limit check, so the cooldown restarts even
        // when no reward is paid.
        lastRewardTime = GameUtils.nowTime;
        

        if (IapManager.GetInst().adRewardCount >= GameParamData.Instance.protectAdsDayLimitCount)
            return;

        int coef = _isunity ? 1 : 1;

        int rewardMoney = (int)GameParamData.Instance.protectAdsRewardMoney;
        // The probability parameter is compared with a random int in [0, TENTHOUSAND), so a
        // parameter p succeeds with chance p / TENTHOUSAND.
        if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.adMoney, SpecPropertyParamType.probability) / coef)
            rewardMoney += PlayerInfo.instance.GetParam(SpecPropertyType.adMoney, SpecPropertyParamType.intParam);
        IapManager.GetInst().money += rewardMoney;
        IapManager.GetInst().adRewardCount += 1;

        int ptCount = Mathf.Min((int)IapManager.GetInst().sumViewAddCount, 1600); // 永久增加

        // Example: sumViewAddCount 50 gives 150 gold. The cap of 1600 limits the base to 1700.
        int rewardGold = 100 + ptCount;
        if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.adGold, SpecPropertyParamType.probability) / coef)
            rewardGold += PlayerInfo.instance.GetParam(SpecPropertyType.adGold, SpecPropertyParamType.intParam);
        PlayerInfo.instance.gold += rewardGold;

        if(UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.adMaoXianjia, SpecPropertyParamType.probability) / coef)
        {
            AbilityInfo abilInfo = PlayerInfo.instance.GetAbilityInfo(AbilityType.MaoXianJia);
            AbilityRankData abilRandData = null;
            // The harvest needs both the ability and its current rank data. Otherwise the roll
            // succeeds silently with no effect.
            if (abilInfo != null)
                abilRandData = abilInfo.GetCurAbilityRankData(abilInfo.level + abilInfo.addLevel);

            if(abilRandData != null)
            {
                Utils.HarvestExplore((int)abilRandData.protectIntParam);
                GameNotice.ShowNotcie(191);
            }
        }
        // This count only grows when a reward passed the daily limit, and it feeds the gold bonus
        // above.
        IapManager.GetInst().sumViewAddCount += 1;
    }
}
