using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace MelriRia
{
	/// <summary>
	/// Wraps one Google Mobile Ads interstitial per call; the last requested placement is kept so
	/// the load callbacks can find its status entry.
	/// </summary>
	public class AdMobAdNetwork : AdNetwork
	{
		private string adUnitId;
		private InterstitialAd interstitial;
		private string placement;

		private void Awake()
		{
			adNetworkId = AdManager.AdNetworkId.AdMob;
		}

		// Use this for initialization
		private void Start()
		{
			
		}
		
		// Update is called once per frame
		private void Update()
		{

		}


		public override void ShowInterstitial(string placement)
		{
			InterstitialManager.sharedManager().reportInterstitialCalled (player, placement, InterstitialManager.InterstitialSource.ADMOB);

			// The base call must run before the callbacks are wired, since it creates the status
			// entry that the loaded and failed handlers index by placement.
			base.ShowInterstitial(placement);
			
			// A new InterstitialAd is built on every call, so a second call before the first
			// finishes replaces the object and placement the handlers read.
			interstitial = new InterstitialAd(GameConfig.data.getAdMobAdUnitId(placement));
			this.placement = placement;
			
			// Called when an ad is successfully received.
			interstitial.AdLoaded += HandleInterstitialLoaded;
			
			// Called when an ad request failed to load.
			interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
			
			// Called when an ad is clicked.
			interstitial.AdOpened += HandleInterstitialOpened;
			
			// Called when the user is about to return to the application after
			// clicking on an ad.
			interstitial.AdClosing += HandleInterstitialClosing;
			
			// Called when the user returned from the app after an ad click.
			interstitial.AdClosed += HandleInterstitialClosed;
			
			// Called when the ad click caused the user to leave the application.
			interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
			
			AdRequest request = new AdRequest.Builder()
				.Build();
			interstitial.LoadAd(request);
		}
		
		private void HandleInterstitialLoaded(object sender, EventArgs args)
		{
			Debug.Log ("AdMob:HandleInterstitialLoaded");

			// The ad is shown as soon as it loads, so "displayed" here means the show was
			// requested, not that the user saw it.
			if (interstitial.IsLoaded())
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary [placement];
				status.interstitialDisplayed = true;

				InterstitialManager.sharedManager().reportInterstitialShown(player, placement, InterstitialManager.InterstitialSource.ADMOB);

				onInterstitialShow (adNetworkId, placement);

				interstitial.Show();
			}
		}
		
		private void HandleInterstitialFailedToLoad(object sender, EventArgs args)
		{
			Debug.Log ("AdMob:HandleInterstitialFailedToLoad");

			// Looks up the status by the last requested placement, not by the ad that failed.
			InterstitialDisplayStatus status = interstitialsStatusDictionary [placement];
			status.interstitialLoadFailed = true;

			onInterstitialLoadFailed (adNetworkId, placement);
		}
		
		private void HandleInterstitialOpened(object sender, EventArgs args)
		{
			Debug.Log ("AdMob:HandleInterstitialOpened");
		}
		
		private void HandleInterstitialClosing(object sender, EventArgs args)
		{
			Debug.Log ("AdMob:HandleInterstitialClosing");
		}
		
		private void HandleInterstitialClosed(object sender, EventArgs args)
		{
			Debug.Log ("AdMob:HandleInterstitialClosed");

			// Releases the native ad once it closes; a later show always builds a fresh one.
			if (interstitial != null)
			{
				interstitial.Destroy ();
			}
		}
		
		private void HandleInterstitialLeftApplication(object sender, EventArgs args)
		{
			Debug.Log ("AdMob:HandleInterstitialLeftApplication");
		}
	}
}
