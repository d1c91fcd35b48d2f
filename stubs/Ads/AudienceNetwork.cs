// Stand-in of Facebook Audience Network's interstitial: it never fills; LoadAd answers at once through InterstitialAdDidFailWithError.
using System;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdWillClose;

        public InterstitialAd(string placementId) { }

        public void Register(UnityEngine.GameObject gameObject) { }

        public void LoadAd()
        {
            if (InterstitialAdDidFailWithError != null) InterstitialAdDidFailWithError("No fill");
        }

        public void Show() { }
    }
}
