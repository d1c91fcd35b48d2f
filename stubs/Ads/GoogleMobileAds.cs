// Stand-in of Google Mobile Ads: an interstitial never fills; LoadAd answers at once through AdFailedToLoad.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// IsLoaded is always false and Show does nothing, unlike the SDK once an ad has loaded.
    /// </summary>
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (AdFailedToLoad != null) AdFailedToLoad(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return false; }
        public void Show() { }
        public void Destroy() { }
    }
}
