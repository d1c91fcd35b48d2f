/*
 * Connects the AppLovin SDK to the shared AdNetwork flow. Awake sets the network id, gives the SDK
 * its key, initializes it and registers this GameObject's name as the listener, so that SDK
 * messages reach onAppLovinEventReceived by name. ShowInterstitial resets the placement's status
 * through the base class, asks the SDK to show, and reports the call. Incoming event strings set
 * status flags and raise the base callbacks, always for lastInterstitialPlacement.
 */
using System;
using UnityEngine;

using MelriRia;

public class AppLovinAdNetwork : AdNetwork 
{
	private void Awake()
	{
		adNetworkId = AdManager.AdNetworkId.AppLovin;

		AppLovin.SetSdkKey(GameConfig.data.APPLOVIN_SDK_KEY);
		AppLovin.InitializeSdk ();
		AppLovin.SetUnityAdListener(gameObject.name);
	}

	// Use this for initialization
	private void Start () 
    {
	
	}
	
	// Update is called once per frame
	private void Update () 
    {
	
	}


	public void Init()
	{
	}


	public override void ShowInterstitial(string placement)
	{
		base.ShowInterstitial (placement);

		AppLovin.ShowInterstitial ();


		InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.APPLOVIN);
	}


	private void onAppLovinEventReceived(string ev)
	{
		// SDK events carry no placement, so the last requested one is used; the dictionary indexer
		// throws if an event arrives before any ShowInterstitial call.
		InterstitialDisplayStatus status = interstitialsStatusDictionary [lastInterstitialPlacement];

		if (string.Equals(ev, "LOADEDINTER"))
		{
		}

		if (string.Equals(ev, "LOADFAILED"))
		{
			status.interstitialLoadFailed = true;
			
			onInterstitialLoadFailed (adNetworkId, lastInterstitialPlacement);
		}
		
		if (string.Equals(ev, "DISPLAYEDINTER"))
		{
			status.interstitialDisplayed = true;
			
			onInterstitialShow (adNetworkId, lastInterstitialPlacement);
			
			InterstitialManager.sharedManager().reportInterstitialShown(player, lastInterstitialPlacement, InterstitialManager.InterstitialSource.APPLOVIN);
		}

		if (string.Equals(ev, "CLICKED"))
		{
			// The click is reported with an empty placement, unlike the shown and called reports.
			InterstitialManager.sharedManager().reportInterstitialClicked(player, string.Empty, InterstitialManager.InterstitialSource.APPLOVIN);
		}

		if (string.Equals(ev, "HIDDENINTER"))
		{
			onInterstitialClosed (adNetworkId, lastInterstitialPlacement);
		}

		if (string.Equals(ev, "VIDEOBEGAN"))
		{
		}

		if (string.Equals(ev, "VIDEOSTOPPED"))
		{
		}
	}
}
