/*
 * Serves in-house interstitials and timed sliding icon ads. ShowInterstitial gets an ad
 * description from getinterstitial.php through fetchInterstitial, loads its image through
 * CachingManager and raises onShowNetworkInterstitial, marking the placement's status entry as
 * displayed or failed. Separately, a coroutine started in Start fires every 120 seconds while
 * f_isShowSlidingOffers is set. It fetches a sliding ad through AdManager, stores it in
 * currentSlidingAd, and shows it in an instantiated IconSlider prefab for its duration. Calls,
 * shows and clicks are reported to InterstitialManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public class MelriRiaAdNetwork : AdNetwork {
        /// <summary>
        /// Delay between sliding ad attempts; the first attempt comes one full interval after
        /// Start.
        /// </summary>
        private const int SLIDING_AD_INTERVAL_REQUEST_SECONDS = 120;

        /// <summary>
        /// Gate read on each timer tick; clearing it does not stop the coroutine.
        /// </summary>
        private bool f_isShowSlidingOffers;      
        /// <summary>
        /// The last sliding ad handed to displaySliderAd, read by the display coroutine once the
        /// image arrives.
        /// </summary>
        private AdData currentSlidingAd;

        /// <summary>
        /// Raised from displayAd once the image has loaded and game time is running.
        /// </summary>
        public event Action<Texture2D, InterstitialData> onShowNetworkInterstitial;

        private void Awake() {
            adNetworkId = AdManager.AdNetworkId.MelriRia;
        }

        private void Start() {
            StartShowingSlidingOffers();
        }

        private void Update() {
        }

        /* Show interstitial.
         * 
         */
        override public void ShowInterstitial(string placement) {
            // Both callbacks look up the status with the indexer, so interstitialsStatusDictionary
            // must already hold an entry for placement, or a KeyNotFoundException is thrown.
            base.ShowInterstitial(placement);
            fetchInterstitial(player, placement, (successData) => {
                // An ad with no image URL is neither shown nor marked as failed.
                if (!string.IsNullOrEmpty(successData.ImageURL)) {
                    displayAd(successData);
                    InterstitialDisplayStatus adDisplayStatus = interstitialsStatusDictionary [placement];
                    adDisplayStatus.interstitialDisplayed = true;
                    onInterstitialShow (adNetworkId, lastInterstitialPlacement);
                }
            }, (failureData) => {
                InterstitialDisplayStatus interstitialDisplayStatus = interstitialsStatusDictionary [placement];

                interstitialDisplayStatus.interstitialLoadFailed = true;
                onInterstitialLoadFailed (adNetworkId, lastInterstitialPlacement);
            });

            // Reported as called whatever the fetch's outcome.
            InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.MELRIRIA);
        }     
       
        /// <summary>
        /// Fetchs the data about the interstitial asynchronously.
        /// </summary>
        /// <param name="player">Player.</param>
        /// <param name="placement">Placement.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        public void fetchInterstitial(IPlayer player, string placement, Action<InterstitialData> onSuccess, Action<InterstitialData> onFailure) {           
            // A single instance is filled and passed to whichever callback runs.
            InterstitialData ad = new InterstitialData();

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["placement"] = placement;
            ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);
            request.sendRequest("getinterstitial.php", delegate(ServerResponse successResult) {
                LogManager.sharedManager.Log("getinterstitial:" + successResult.text);
                JSONObject jsonObject = new JSONObject(successResult.text);
                // A null or null-valued JSON result skips this block and reaches onSuccess with an
                // empty ad.
                if (jsonObject != null && jsonObject.IsNull == false) {
                    JSONObject interstitials = jsonObject.GetField("interstitials");
                    // Only the first entry is used; if two interstitials come back, the second is
                    // ignored. An empty list calls onFailure, or falls through to onSuccess with
                    // an empty ad when onFailure is null.
                    if (interstitials.Count > 0) {
                        JSONObject interstitial = interstitials[0];
                        JSONObject interstitialImageUrl = interstitial.GetField ("interstitial_image_url");
                        JSONObject landingUrl = interstitial.GetField ("ad_url");
                        JSONObject to_app_id = interstitial.GetField ("to_app_id");

                        ad.ImageURL = interstitialImageUrl.str;
                        ad.AdURL = landingUrl.str;
                        ad.placement = placement;
                        ad.to_app_id = to_app_id.str;
                    } else if(onFailure != null){
                        ad.placement = placement;
                        onFailure(ad);
                        return;
                    }
                }               
                if (onSuccess != null) {
                    onSuccess(ad);
                }
            }, delegate(ServerResponse failureResult) {
                // Transport failures report only the placement; no image or URL is set.
                if (onFailure != null) {
                    ad.placement = placement;
                    onFailure(ad);
                }
            });
        }

        private void displayAd(InterstitialData ad) {
            Debug.Log("loading image: " + ad.ImageURL);
            CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, (object)this, (texture, sender) => {
                // Images that arrive while Time.timeScale is 0 are dropped rather than shown.
                if (0 < Time.timeScale) {
                    onShowNetworkInterstitial(texture, ad);
                }
            }, (sender) => {
                Debug.LogError("Could not load Interstitial Image, Not Displaying");
            });
        }
        
        /// <summary>
        /// Starts the showing sliding offers.
        /// IT IS NECESSARY TO CALL THIS IN ORDER FOR THE SLIDING OFFERS TO WORK
        /// </summary>
        private void StartShowingSlidingOffers() {
            // Called from Start; nothing shows until the first 120-second wait ends.
            f_isShowSlidingOffers = true;
            StartCoroutine(SlidingAdAppearanceTimer());
        }

        /// <summary>
        /// Pauses the showing sliding offers.
        /// </summary>
        public void PauseShowingSlidingOffers() {
            // Only clears the flag; the timer keeps running, so after ContinueShowingSlidingOffers
            // the next ad comes at the next tick, up to 120 seconds later.
            f_isShowSlidingOffers = false;
        }

        /// <summary>
        /// Continues the showing sliding offers.
        /// </summary>
        public void ContinueShowingSlidingOffers() {
            f_isShowSlidingOffers = true;
        }

        private IEnumerator SlidingAdAppearanceTimer() {
            while (true) {
                yield return new WaitForSeconds(SLIDING_AD_INTERVAL_REQUEST_SECONDS);
                if (f_isShowSlidingOffers) {
                    ShowSlidingAd();                    
                }
            }
        }

        private void ShowSlidingAd() {
            Debug.Log("Sliding ad called");
   
            // The result arrives through onSlidingIconReceived, which ignores ads without an image
            // URL.
            AdManager.instance.fetchSlidingAd(player, onSlidingIconReceived);

            InterstitialManager.sharedManager().reportSlidingAdCalled(player);
        }

        private void onSlidingIconReceived(AdData slidingData) {
            if (!string.IsNullOrEmpty(slidingData.ImageURL)) {              
                displaySliderAd(slidingData);             
            }
        }

        private void displaySliderAd(AdData ad) {
            Debug.Log("loading image for slider: " + ad.ImageURL);
            // Stored before loading so the coroutine can read it when the image callback fires.
            currentSlidingAd = ad;
            CachingManager.instance.LoadImageFromCacheOrWeb (ad.ImageURL, (object)this, (texture, sender) => {
                StartCoroutine(displaySliderAdRutine(texture,sender));
            }, (sender) => {
                Debug.LogError("Could not load Sliding Ad Image, Not Displaying");
            });
        }

        private IEnumerator displaySliderAdRutine(Texture2D texture,object sender) {
            // Copied at the start because currentSlidingAd can be replaced by a later ad during
            // the wait.
            AdData ad = currentSlidingAd;
            GameObject sliderPrefab = ResourceManager.sharedManager.LoadPrefab("IconSlider");
            GameObject sliderObject = GameObject.Instantiate(sliderPrefab);        
            AdSlider sliderScript = sliderObject.GetComponent<AdSlider>();
            sliderScript.loadAd(texture, ad, onSlidingAdClicked);
            sliderScript.ShowSlider(2);

            InterstitialManager.sharedManager().reportSlidingAdShown(player, ad.Duration_Sec);
            // Visible for at least 2.5 seconds: Duration_Sec 0 gives 2.5 s, and Duration_Sec 8
            // gives 8 s.
            yield return new WaitForSeconds(Mathf.Max(2.5f, ad.Duration_Sec));

            //Show the ad for x seconds, then hide it
            sliderScript.hideSlider(2);
        }
        /// <summary>
        /// Given to the slider in loadAd; it only reports the click.
        /// </summary>
        private void onSlidingAdClicked() {
            InterstitialManager.sharedManager().reportSlidingAdClicked(player);
        }

    }
}
