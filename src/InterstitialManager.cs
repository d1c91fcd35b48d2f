/*
 * Lazily created shared object that turns ad lifecycle steps into AnalyticsManager events. Each
 * interstitial report builds placement and source parameters. It sends an extra named event only
 * for the CHARTBOOST and MELRIRIA sources, then a standard event for every source. Sliding-offer
 * reports send standard events, and the shown report also includes the duration.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public class InterstitialManager
{
	public static InterstitialManager instance;

	public InterstitialManager ()
	{
	}
	
	/// <summary>
	/// Creates the instance on first use and returns the same one after that.
	/// </summary>
	public static InterstitialManager sharedManager()
	{
		if (instance == null)     
		{
			instance = new InterstitialManager();
		}
		
		return instance;
	}

    public enum InterstitialSource { CHARTBOOST, MELRIRIA, APPLOVIN, UNITYADS, ADMOB, FBAUDIENCE };

    public void reportSlidingAdCalled(IPlayer player)
    {
        AnalyticsManager.sharedManager ().reportEventWithStandardParameters ("SLIDING_OFFER_CALLED");
    }

    public void reportSlidingAdShown(IPlayer player, int duration)
    {
        // The duration is sent as text, so 5 becomes "5".
        System.Collections.Generic.Dictionary<string, string> parameters = new Dictionary<string, string>() 
                                                            {                                                    
                                                                {"duration shown", duration.ToString() }
                                                            };

        AnalyticsManager.sharedManager ().reportEventWithStandardParameters ("SLIDING_OFFER_SHOWN", parameters);
    }

    public void reportSlidingAdClicked(IPlayer player)
    {
        AnalyticsManager.sharedManager ().reportEventWithStandardParameters ("SLIDING_OFFER_CLICKED");
    }


    public void reportInterstitialCalled(IPlayer player, string placement, InterstitialSource source)
	{
		System.Collections.Generic.Dictionary<string, string> parameters = new Dictionary<string, string>() 
		{
			{"placement", placement },
			{"source", source.ToString() }
		};


		// Only these two sources get an extra named event; every other source gets just the
		// standard event below.
		if (source == InterstitialSource.CHARTBOOST)
		{
			AnalyticsManager.sharedManager().reportEvent("Chartboost interstitial was called", parameters);
		}
		else if (source == InterstitialSource.MELRIRIA)
		{
			AnalyticsManager.sharedManager().reportEvent("MelriRia interstitial was called", parameters);
		}


		AnalyticsManager.sharedManager().reportEventWithStandardParameters("INTERSTITIAL_CALLED", parameters);
	}


	public void reportInterstitialShown(IPlayer player, string placement, InterstitialSource source)
	{
		System.Collections.Generic.Dictionary<string, string> parameters = new Dictionary<string, string>() 
		{
			{"placement", placement },
			{"source", source.ToString() }
		};


		if (source == InterstitialSource.CHARTBOOST)
		{
			AnalyticsManager.sharedManager().reportEvent("Chartboost interstitial was shown", parameters);
		}
		else if (source == InterstitialSource.MELRIRIA)
		{
			AnalyticsManager.sharedManager().reportEvent("MelriRia interstitial was shown", parameters);
		}


		AnalyticsManager.sharedManager().reportEventWithStandardParameters("INTERSTITIAL_SHOWN", parameters);
	}


	/// <summary>
	/// Used by networks that have no target app; to_app_id is filled with "N/A".
	/// </summary>
	public void reportInterstitialClicked(IPlayer player, string placement, InterstitialSource source)
	{
		reportInterstitialClicked (player, placement, source, "N/A");
	}

	
	/// <summary>
	/// InterstitialScreen calls this overload with the promoted app's id from its InterstitialData.
	/// </summary>
	public void reportInterstitialClicked(IPlayer player, string placement, InterstitialSource source, string to_app_id)
	{
		System.Collections.Generic.Dictionary<string, string> parameters = new Dictionary<string, string>() 
		{
			{"placement", placement },
			{"source", source.ToString() },
			{"to_app_id", to_app_id }
		};
		
		if (source == InterstitialSource.CHARTBOOST)
		{
			AnalyticsManager.sharedManager().reportEvent("Chartboost interstitial was clicked", parameters);
		}
		else if (source == InterstitialSource.MELRIRIA)
		{
			AnalyticsManager.sharedManager().reportEvent("MelriRia interstitial was clicked", parameters);
		}
		
		
		AnalyticsManager.sharedManager().reportEventWithStandardParameters("INTERSTITIAL_CLICKED", parameters);
	}
}
