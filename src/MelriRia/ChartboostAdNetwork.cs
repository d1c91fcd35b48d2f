/*
 * Chartboost adapter. Awake subscribes to Chartboost's static events and updates status records,
 * analytics, the base callbacks and the pause state. ShowInterstitial resets the placement's
 * status, asks Chartboost for the location named after the placement, and reports the call. The
 * display and failure handlers look up status by the location's string form; that key must exist
 * in the dictionary, or the indexer throws.
 */
using UnityEngine;
using ChartboostSDK;

namespace MelriRia
{
	public class ChartboostAdNetwork : AdNetwork
	{
		private void Awake()
		{
			adNetworkId = AdManager.AdNetworkId.Chartboost;

			Chartboost.didClickInterstitial += (CBLocation interstitial) => {

				InterstitialManager.sharedManager().reportInterstitialClicked(player, interstitial.ToString(), InterstitialManager.InterstitialSource.CHARTBOOST);
			};
			

			Chartboost.didDisplayInterstitial += (CBLocation interstitial) => {
				
				InterstitialDisplayStatus status = interstitialsStatusDictionary [interstitial.ToString()];
				status.interstitialDisplayed = true;

				InterstitialManager.sharedManager().reportInterstitialShown(player, interstitial.ToString(), InterstitialManager.InterstitialSource.CHARTBOOST);

				// The status comes from the callback's location, but the event is raised with
				// lastInterstitialPlacement.
				onInterstitialShow (adNetworkId,lastInterstitialPlacement);
			};

			
			Chartboost.didDismissInterstitial += (CBLocation interstitial) => {
				
				AnalyticsManager.sharedManager ().reportEvent ("interstitial was dismissed", null);
				
				onInterstitialClosed (adNetworkId, lastInterstitialPlacement);
			};

			
			// Pauses under the "chartboost" key while the SDK reports it is paused, and unpauses
			// under the same key.
			Chartboost.onPause += (paused) => {
				
				if (paused)
				{
					PauseManager.sharedManager().Pause("chartboost");
				}
				else
				{
					PauseManager.sharedManager().UnPause("chartboost");
				}
			};


			Chartboost.didFailToLoadInterstitial += delegate(CBLocation cbLocation, CBImpressionError error) 
			{ 
				InterstitialDisplayStatus status = interstitialsStatusDictionary [cbLocation.ToString()];
				status.interstitialLoadFailed = true;

				// As with display, the failure event uses lastInterstitialPlacement rather than
				// the failing location.
				onInterstitialLoadFailed (adNetworkId, lastInterstitialPlacement);
			};
		}
		
		// Use this for initialization
		private void Start () 
		{
		}
		
		private void Update () 
		{
		}
		
		public override void ShowInterstitial(string placement)
		{	
			base.ShowInterstitial (placement);

			// The placement name becomes the Chartboost location.
			Chartboost.showInterstitial (CBLocation.locationFromName (placement));
			
			InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.CHARTBOOST);
		}
	}
}
