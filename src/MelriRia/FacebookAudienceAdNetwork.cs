/*
 * Audience Network adapter. ShowInterstitial resets the placement's status and maps the placement
 * to an Audience Network placement id through GameConfig. If there is no id, it marks the
 * placement failed and stops. Otherwise it creates an ad registered on this GameObject, attaches
 * handlers that capture the placement, starts the load and reports the call. The ad is shown from
 * its own load callback.
 */
using UnityEngine;
using AudienceNetwork;


namespace MelriRia
{
	public class FacebookAudienceAdNetwork : AdNetwork 
	{
		private InterstitialAd interstitialAd;


		public override void ShowInterstitial(string placement)
		{
		    bool shouldUpdate = false;
		    
		    base.ShowInterstitial (placement);
		    
		    string facebook_audience_placement = GameConfig.data.getFBAudiencePlacementID (placement);
		    // With no id configured, the placement is marked failed so pollers stop waiting; no
		    // call is reported, and onInterstitialLoadFailed is not raised on this path.
		    if (string.IsNullOrEmpty (facebook_audience_placement)
		        || shouldUpdate)
		    {
		        InterstitialDisplayStatus status = interstitialsStatusDictionary [placement];
		        status.interstitialLoadFailed = true;
		        
		        return;
		    }
		    
		    // Each call replaces the field with a new ad; the handlers below use the placement
		    // captured from this call.
		    interstitialAd = new InterstitialAd(facebook_audience_placement);
		    interstitialAd.Register(this.gameObject);
		    
		    interstitialAd.InterstitialAdDidLoad = delegate() 
		    {
		        InterstitialDisplayStatus status = interstitialsStatusDictionary [placement];
		        // The displayed flag is set before Show is called.
		        status.interstitialDisplayed = true;
		        
		        interstitialAd.Show();
		    };
		    
		    interstitialAd.InterstitialAdDidFailWithError = delegate(string error) 
		    {
		        InterstitialDisplayStatus status = interstitialsStatusDictionary [placement];
		        status.interstitialLoadFailed = true;
		        
		        Debug.LogError("Interstitial ad failed to load with error: " + error);
		    };
		    
		    interstitialAd.InterstitialAdWillLogImpression = delegate() {
		        
		        // "Shown" is reported at impression time, not when the ad loads.
		        InterstitialManager.sharedManager ().reportInterstitialShown (player, placement, InterstitialManager.InterstitialSource.FBAUDIENCE);
		    };
		    
		    interstitialAd.InterstitialAdDidClick = delegate() {
		        
		        InterstitialManager.sharedManager ().reportInterstitialClicked (player, placement, InterstitialManager.InterstitialSource.FBAUDIENCE);
		    };

		    interstitialAd.InterstitialAdWillClose = delegate() 
		    {
				
		    };
		    
		    
		    interstitialAd.LoadAd ();
			
			
			// Reported after the load has started, so a synchronous load callback would already
			// have run.
			InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.FBAUDIENCE);
		}
	}
}
