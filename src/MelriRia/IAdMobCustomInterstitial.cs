/*
 * Contract for a custom interstitial ad: request it, show it, and react to destroy, pause and
 * resume.
 */
namespace MelriRia
{
    public interface IAdMobCustomInterstitial
    {
        void requestInterstitialAd(AdMobCustomInterstitialRequest request);

        void showInterstitial();

        void onDestroy();

        void onPause();

        void onResume();
    }
}
