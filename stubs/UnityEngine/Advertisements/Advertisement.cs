// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready once initialized, and an ad shown is shown as nothing and watched to the end.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();

        public static string gameId { get; private set; }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            Advertisement.gameId = gameId;
            isInitialized = true;
        }

        public static void AddListener(IUnityAdsListener listener)
        {
            listeners.Add(listener);
        }

        public static void RemoveListener(IUnityAdsListener listener)
        {
            listeners.Remove(listener);
        }

        public static bool IsReady(string placementId)
        {
            // Any placement id counts as ready once Initialize has run, unlike Unity Ads, where a
            // placement is ready only after its ad has loaded.
            return isInitialized;
        }

        public static void Show(string placementId)
        {
            if (!isInitialized)
                return;
            foreach (IUnityAdsListener listener in listeners.ToArray())
            {
                listener.OnUnityAdsDidStart(placementId);
                listener.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
            }
        }
    }
}
