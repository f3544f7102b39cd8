// Stand-in for the Pangle ad SDK (ByteDance.Union): a reward video that is shown as nothing and watched to the end.
using System;

namespace ByteDance.Union
{
    public sealed class RewardVideoAd : IDisposable
    {
        IRewardAdInteractionListener mListener;
        IAppDownloadListener mDownloadListener;

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            mListener = listener;
        }

        // Nothing is downloaded, so this listener is kept and never called.
        public void SetDownloadListener(IAppDownloadListener listener)
        {
            mDownloadListener = listener;
        }

        public void ShowRewardVideoAd()
        {
            IRewardAdInteractionListener listener = mListener;
            if (listener == null)
                return;
            listener.OnAdShow();
            listener.OnVideoComplete();
            // No reward amount or name is set on the slot.
            listener.OnRewardVerify(true, 0, string.Empty);
            listener.OnAdClose();
        }

        public void Dispose()
        {
            mListener = null;
            mDownloadListener = null;
        }
    }

    public sealed class ExpressRewardVideoAd
    {
    }
}
