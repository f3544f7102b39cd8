using UnityEngine;
using UnityEngine.Advertisements;

public class AdsUnity : AdsBase, IUnityAdsListener
{
    
    /// <summary>
    /// 初始化广告
    /// </summary>
    public override void Init()
    {
#if !UNITY_EDITOR
        try
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
            Advertisement.AddListener(this);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
#endif
    }

    public override void Clear()
    {
        ReSetAd();
        Advertisement.RemoveListener(this);
    }

    public override bool CanShowAd()
    {
        return !bHasError && Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo");
    }

    /// <summary>
    /// 准备播放广告
    /// </summary>
    /// <returns></returns>
    public override bool PrepareShow(AdRewardType rewardType)
    {
        if (bWaitShow)
            return false;
        bWaitShow = true;
        RewardType = rewardType;
        if (CanShowAd())
        {
            ShowAd();   
        }
        else
        {
            bNextShowTime = Time.realtimeSinceStartup + ADS_WAIT_TIME;
        }
        return true;
    }

    /// <summary>
    /// 播放广告
    /// </summary>
    protected override void ShowAd()
    {
        Debug.Log("show unity ads");
        bWaitShow = false;
        bHasError = false;
        Advertisement.Show("rewardedVideo");
    }

    public void OnUnityAdsDidError(string message)
    {
        Debug.Log("OnUnityAdsDidError = " + message);
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        // Define conditional logic for each ad completion status:
        switch (showResult)
        {
            case ShowResult.Finished:
                // Reward the user for watching the ad to completion.
                Debug.Log("The ad was successfully shown.");
                AdsManager.Instance.GiveReward(RewardType, true);
                break;
            case ShowResult.Skipped:
                // Do not reward the user for skipping the ad.
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void OnUnityAdsDidStart(string placementId)
    {
        // Optional actions to take when the end-users triggers an ad.
        Debug.Log("OnUnityAdsDidStart = " + placementId);
    }

    public void OnUnityAdsReady(string placementId)
    {
        Debug.Log("OnUnityAdsReady = " + placementId);   
    }

}
