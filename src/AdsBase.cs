/*
 * Base for rewarded-ad providers that share one show-request state. A subclass's PrepareShow sets
 * bWaitShow and a deadline in bNextShowTime. Update, polled by the caller, shows the ad once
 * CanShowAd allows it before that deadline. If the deadline passes first, Update clears the wait
 * and sets bHasError, and ReSetAd clears both flags.
 */
using UnityEngine;

public abstract class AdsBase
{
    public enum AdRewardType
    {
        MONEY = 1, GOLD = 2
    }
    public const float ADS_WAIT_TIME = 8;
    public AdRewardType RewardType = AdRewardType.MONEY;

    protected bool  bWaitShow;
    protected float bNextShowTime;
    protected bool  bHasError;
    

    public abstract void Init();
    public abstract void Clear();
    public abstract bool CanShowAd();
    public abstract bool PrepareShow(AdRewardType rewardType);
    protected abstract void ShowAd();

    /// <summary>
    /// 是否处于播放等待状态
    /// </summary>
    public bool IsWaitShow()
    {
        return bWaitShow;
    }

    /// <summary>
    /// 是否有广告
    /// </summary>
    public bool HaveAd()
    {
        return !bHasError;
    }

    public virtual bool Update()
    {
        if(bWaitShow && !bHasError)
        {
            // The deadline is in unscaled real seconds: a request at 100.0 s gives 108.0, and
            // showing is retried on each Update until then.
            if(bNextShowTime >= Time.realtimeSinceStartup)
            {
                if (CanShowAd())
                {
                    ShowAd();
                    return true;
                }
            }
            else
            {
                bWaitShow = false;
                bHasError = true;
            }
        }
        return false;
    }

    /// <summary>
    /// 重置广告
    /// </summary>
    public virtual void ReSetAd()
    {
        bWaitShow = false;
        bHasError = false;
    }
}
