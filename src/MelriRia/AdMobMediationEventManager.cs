/*
 * Persistent singleton registered with AdMobCustomInterstitial as the custom interstitial handler.
 * It answers every request by reporting the ad as loaded right away, and its show and lifecycle
 * callbacks do nothing. Create spawns the GameObject. Awake keeps the first instance across scene
 * loads and destroys any later duplicate.
 */
using UnityEngine;
using GoogleMobileAds.Api;


namespace MelriRia
{
	public class AdMobMediationEventManager : MonoBehaviour, IAdMobCustomInterstitial
	{
		private static AdMobMediationEventManager _instance;

		// getters
		public static AdMobMediationEventManager instance
		{ 
			get
			{
				return _instance;
			}
		}

		public static void Create()
		{
			GameObject adMobEventManager = new GameObject ("AdMobEventManager");
			adMobEventManager.AddComponent<AdMobMediationEventManager> ();
		}
		
		void Awake()
		{	
			if(_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad(this.gameObject);
			}
			else
			{
				// A duplicate destroys its own GameObject and returns, so calling Create twice
				// still leaves a single manager.
				Destroy (this.gameObject);
				return;
			}
			
			// Only the surviving instance reaches this point, so the static instance keeps
			// pointing at it.
			_instance = this;
		}
		
		void Start () 
		{
			AdMobCustomInterstitial.connectCallBack(this);
		}

		public void requestInterstitialAd(AdMobCustomInterstitialRequest request)
		{
			request.onAdLoaded ();
		}


		public void showInterstitial() {
		}
		
		public void onDestroy() 
		{
		}
		
		public void onPause() {
		}
		
		public void onResume() 
		{
		}
	}
}
