// Stand-in of the Chartboost SDK: nothing is ever cached; every show or cache answers at once with a NoAdFound failure,
// except a rewarded video that a test made available (HaveRewardedVideoForTest).
using System;

namespace ChartboostSDK
{
    public enum CBImpressionError { NoAdFound, ImpressionAlreadyVisible }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

        readonly string name;

        CBLocation(string name) { this.name = name; }

        public static CBLocation locationFromName(string name) { return new CBLocation(name); }

        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<bool> onPause;

        public static bool isAnyViewVisible() { return false; }

        public static void showInterstitial(CBLocation location)
        {
            if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
        }

        public static bool hasMoreApps(CBLocation location) { return false; }
        public static void showMoreApps(CBLocation location) { }
        public static void cacheMoreApps(CBLocation location) { }

        static bool rewardedVideoForTest;

        /// <summary>Only tests call this: one rewarded video is cached, and showing it plays it to the end (completed, then closed).</summary>
        public static void HaveRewardedVideoForTest() { rewardedVideoForTest = true; }

        public static bool hasRewardedVideo(CBLocation location) { return rewardedVideoForTest; }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (rewardedVideoForTest) { if (didCacheRewardedVideo != null) didCacheRewardedVideo(location); }
            else if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!rewardedVideoForTest)
            {
                if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                return;
            }
            rewardedVideoForTest = false;
            if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 0);
            if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
        }
    }
}
