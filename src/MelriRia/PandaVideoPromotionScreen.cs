/*
 * Offers a rewarded video. Create loads and instantiates the prefab and stores the pending ad
 * request. Start reads that request to show the coin reward and to report an analytics event with
 * the coin and gem rewards. Pressing play passes the request to AdManager and closes the attached
 * Screen.
 */
using System.Collections.Generic;
using UnityEngine;



namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class PandaVideoPromotionScreen : MonoBehaviour
	{
		public const string PREFAB_NAME = "PandaVideoScreen";
		private const string REPROT_SCREEN_OPEN = "VIDEO_SCREEN_OPEN";

		#region members
		
		private AdManager.VideoAdRequest m_PendingVideoAdRequest = null;

		private Screen m_Screen = null;
		[SerializeField]
		private GameObject m_CoinRewardTextObject;
		private ITextComponent m_CoinRewardText;
		
		[SerializeField]
		private tk2dUIItem m_VideoPlayBtn;
		
		#endregion
		//---------------------------------------------------------------------------------------------------
		
		#region factory		

		public static PandaVideoPromotionScreen Create(AdManager.VideoAdRequest pending_video_ad_request, string request_tag)
    	{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(PREFAB_NAME, request_tag);
			GameObject go = GameObject.Instantiate(prefab) as GameObject;

			PandaVideoPromotionScreen video_promotion_screen = go.GetComponent<PandaVideoPromotionScreen>();
			// Unity runs Awake inside Instantiate but runs Start later, so this request is in
			// place when Start reads it. A null request makes Start throw.
			video_promotion_screen.m_PendingVideoAdRequest = pending_video_ad_request;

			return video_promotion_screen;
    	}

		#endregion

		#region unity messages
		private void Awake()
		{
			this.m_Screen = GetComponent<Screen>();
			this.m_CoinRewardText = this.m_CoinRewardTextObject.GetComponent<ITextComponent>();
		}

		private void Start()
		{
			this.m_CoinRewardText.text = Tools.getNumericFormatString(this.m_PendingVideoAdRequest.coinReward);
			this.m_VideoPlayBtn.OnClick += onVideoBtnClick;

			// The reward values are sent as strings, matching the dictionary type.
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(REPROT_SCREEN_OPEN, new Dictionary<string, string>
			{
				{ "coin_reward", m_PendingVideoAdRequest.coinReward.ToString() },
				{ "gem_reward", m_PendingVideoAdRequest.gemReward.ToString() }
			});
		}

		private void onVideoBtnClick()
        {
			// The screen closes right after the ad is requested, without waiting for the ad's
			// result.
			AdManager.instance.showVideoAd(m_PendingVideoAdRequest);

			m_Screen.Close();
        }

		private void Destroy()
		{
			this.m_VideoPlayBtn.OnClick -= onVideoBtnClick;
		}
		#endregion
	}	
}
