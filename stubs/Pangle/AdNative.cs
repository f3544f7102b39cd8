// Stand-in for the Pangle ad SDK (ByteDance.Union): a reward video asked for always loads (there is nothing to show).
namespace ByteDance.Union
{
    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            RewardVideoAd ad = new RewardVideoAd();
            listener.OnRewardVideoAdLoad(ad);
            listener.OnRewardVideoCached();
        }
    }
}
