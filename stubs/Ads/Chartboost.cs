// Stand-in of the Chartboost SDK: caching a rewarded video for a location caches one at once, and showing it plays it to the
// end (completed, then closed) and uses it up; an interstitial, or a video shown with none cached, answers at once with a NoAdFound failure.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    /// <summary>
    /// Events fire inside the calls that cause them, before those calls return, whereas the SDK
    /// reports them later; cached rewarded videos live only in a static set keyed by location name.
    /// </summary>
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

        static readonly HashSet<string> cachedRewardedVideos = new HashSet<string>();

        public static bool hasRewardedVideo(CBLocation location) { return cachedRewardedVideos.Contains(location.ToString()); }

        public static void cacheRewardedVideo(CBLocation location)
        {
            cachedRewardedVideos.Add(location.ToString());
            if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!cachedRewardedVideos.Remove(location.ToString()))
            {
                if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                return;
            }
            // The reward passed here is always 0, where the SDK passes the reward amount set for
            // the video.
            if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 0);
            if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
        }
    }
}
