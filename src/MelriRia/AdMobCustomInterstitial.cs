using System;

namespace MelriRia
{
	/// <summary>
	/// AdMob's custom interstitial event: the game registers the handler that answers the ad
	/// requests AdMob makes.
	/// </summary>
	public class AdMobCustomInterstitial
	{
		private static IAdMobCustomInterstitial handler;

		public static void connectCallBack(IAdMobCustomInterstitial customInterstitial)
		{
			handler = customInterstitial;
		}
	}

	/// <summary>
	/// One ad request from AdMob; the handler calls onAdLoaded when its ad is ready.
	/// </summary>
	public class AdMobCustomInterstitialRequest
	{
		public Action onAdLoaded = delegate { };
	}
}
