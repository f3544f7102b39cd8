// Stand-in for the Pangle ad SDK (ByteDance.Union): the listeners, with the calls this stand-in makes.
namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnVideoComplete();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
        void OnAdClose();
    }

    public interface IAppDownloadListener
    {
    }
}
