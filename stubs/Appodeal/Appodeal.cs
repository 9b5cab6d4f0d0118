// Stand-in for the Appodeal ad network's Unity API: ads are logged as shown, a rewarded video is watched to the end.
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1, SKIPPABLE_VIDEO = 2, BANNER = 4, BANNER_BOTTOM = 8, REWARDED_VIDEO = 128;
        static int loaded;
        static AppodealAds.Unity.Common.IRewardedVideoAdListener rewardedListener;

        public static void disableLocationPermissionCheck() { }

        public static void setTesting(bool testing) { }

        /// <summary>The initialized types report loaded.</summary>
        public static void initialize(string appKey, int adTypes) => loaded |= adTypes;

        public static void setRewardedVideoCallbacks(AppodealAds.Unity.Common.IRewardedVideoAdListener listener) => rewardedListener = listener;

        public static bool isLoaded(int adTypes) => (loaded & adTypes) == adTypes;

        public static bool show(int adTypes) => show(adTypes, "default");

        /// <summary>
        /// This stub fires shown, finished (1, "reward") and closed inside the call and returns
        /// true. The Appodeal SDK instead calls the listener back later, as the ad plays.
        /// </summary>
        public static bool show(int adTypes, string placement)
        {
            Debug.Log("[ad] shown: type " + adTypes + ", " + placement);
            if (adTypes == REWARDED_VIDEO && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(1, "reward");
                rewardedListener.onRewardedVideoClosed();
            }
            return true;
        }

        public static void hide(int adTypes) => Debug.Log("[ad] hidden: type " + adTypes);

        internal static void ResetAds()
        {
            loaded = 0;
            rewardedListener = null;
        }
    }
}
