/*
 * Rewarded-video provider built on the ByteDance.Union SDK. PrepareShow disposes any held ad, sets
 * the deadline and starts a load. OnRewardVideoAdLoad stores the loaded ad after attaching this
 * object as its listeners, so the base Update can show it. OnRewardVerify records whether the view
 * earns a reward, and OnAdClose grants the reward through AdsManager before disposing the ad.
 * OnError sets bHasError, which blocks showing until ReSetAd.
 */
using UnityEngine;
using ByteDance.Union;

public class AdsOpenad : AdsBase, IRewardAdInteractionListener, IRewardVideoAdListener, IAppDownloadListener
{
     RewardVideoAd rewardAd;
    AdNative adNative;
    bool rewardVerify;
    /// <summary>
    /// Created on first use and then reused for every load.
    /// </summary>
    AdNative AdNative
    {
        get
        {
            if (adNative == null)
            {
                adNative = ByteDance.Union.SDK.CreateAdNative();
            }
            return adNative;
        }
    }

    public override void Init()
    {
       
    }

    private void LoadRewardAds()
    {
        // Skips loading while an ad object is held. PrepareShow disposes any held ad first, so
        // every accepted request starts a new load.
        if (rewardAd != null)
        {
            Debuger.Log("广告已经加载");
            return;
        }
        AdSlot adSlot = new AdSlot.Builder()
            .SetCodeId("YOUR_REWARD_AD_CODE_ID") //广告位ID
            .SetSupportDeepLink(true)
            .SetNativeAdType(AdSlotType.Feed)
            .SetAdCount(1)
            .SetUserID(MainGame.gameServerID)//用户id,必传参数
            .SetMediaExtra("media_extra") //附加参数，可选
            .SetOrientation(AdOrientation.Vertical)//必填参数，期望视频的播放方向
            .Build();
        //调用展示激励视频广告
        AdNative.LoadRewardVideoAd(adSlot, this);
    }

    public override void Clear()
    {
        ReSetAd();
    }

    public override bool CanShowAd()
    {
        return !bHasError && rewardAd != null;
    }

    protected override void ShowAd()
    {
        Debug.Log("show Openad ads");
        bWaitShow = false;
        bHasError = false;
        rewardAd.ShowRewardVideoAd();
    }
    public override bool PrepareShow(AdRewardType rewardType)
    {
        // A second request while one is pending returns false and changes nothing.
        if(bWaitShow)
        {
            return false;
        }
        bWaitShow = true;
        RewardType = rewardType;
        if (rewardAd != null)
        {
            rewardAd.Dispose();
            rewardAd = null;
        }
        // The deadline is set before the load starts, so a load slower than ADS_WAIT_TIME seconds
        // ends the request in base Update.
        bNextShowTime = Time.realtimeSinceStartup + ADS_WAIT_TIME;
        LoadRewardAds();
        return true;
    }
    
    public void GiveReward()
    {
        AdsManager.Instance.GiveReward(RewardType, false);
    }
    public void OnError(int code, string message)
    {
        Debug.LogError("OnRewardError: " + code.ToString() + " : " + message);
        // With this flag set, base Update no longer acts on the pending request, and CanShowAd
        // returns false until ReSetAd clears it.
        bHasError = true;
    }

    public void OnRewardVideoAdLoad(RewardVideoAd ad)
    {
        Debug.Log("OnRewardVideoAdLoad");
        //监听广告行为
        ad.SetRewardAdInteractionListener(this);
        ad.SetDownloadListener(this);
        // Stored only after the listeners are attached. Once it is set, CanShowAd turns true and
        // the next base Update shows the ad.
        rewardAd = ad;
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    {
        Debug.Log("OnExpressRewardVideoAdLoad");
    }

    public void OnRewardVideoCached()
    {
        Debug.Log("OnRewardVideoCached");
    }

    //广告行为监听
    public void OnAdShow()
    {
        Debug.Log("rewardVideoAd show");
    }

    public void OnAdVideoBarClick()
    {
        Debug.Log("rewardVideoAd bar click");
    }

    public void OnAdClose()
    {
        Debug.Log("rewardVideoAd close");
        if (rewardAd != null)
        {
            // The reward is granted only when OnRewardVerify reported true. The flag is then
            // cleared so the next view starts unverified.
            if(rewardVerify)
            {   
                GiveReward();
                rewardVerify = false;
            }
            // Disposing and nulling here means a closed ad is never shown again; a new one comes
            // only through PrepareShow.
            rewardAd.Dispose();
            rewardAd = null;
        }
    }

    public void OnVideoComplete()
    {
        Debug.Log("rewardVideoAd complete");
    }

    public void OnVideoError()
    {
        Debug.LogError("rewardVideoAd error");
    }
    
    public void OnRewardVerify(bool _rewardVerify, int rewardAmount, string rewardName)
    {
        // The SDK's own verify flag decides whether the view is marked as rewarded.
        rewardVerify = _rewardVerify;
        Debug.Log("verify:" + _rewardVerify + " amount: " + rewardAmount + " name: " + rewardName);
    }

    //激励视频广告下载监听回调函数，应用需要从静态广告（即type为image类型）跳转到下载类广告时，可以展示下载应用的进度
    public void OnIdle()
    {}

    /// <summary>
    /// The download callbacks only write log messages.
    /// </summary>
    public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
    {
        Debug.Log("下载中，点击下载区域暂停");
    }

    public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
    {
        Debug.Log("下载暂停，点击下载区域继续");
    }

    public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
    {
        Debug.LogError("下载失败，点击下载区域重新下载");
    }

    public void OnDownloadFinished(long totalBytes, string fileName, string appName)
    {
        Debug.Log("下载完成，点击下载区域重新下载");
    }

    public void OnInstalled(string fileName, string appName)
    {
        Debug.Log("安装完成，点击下载区域打开");
    }
}
