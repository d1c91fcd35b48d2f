/*
 * Holds two lobby widgets. PageIndicator lays out a row of indicator sprites cloned from a prefab
 * and lights only the one for the current page. PandaFBGuiComponent switches between connected and
 * not-connected Facebook panels. When connected, it asks the Graph API for the first name and the
 * profile picture and fills each in as its reply arrives. Otherwise it shows connect text, with or
 * without the reward amount, depending on whether the player has connected before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class PageIndicator : MonoBehaviour
{
	public tk2dSprite _indicatorPrefab;

	private tk2dSprite[] indicators;
	private const string lightOn = "PromoSelectionItem_indicator_white";
	private const string lightOff = "PromoSelectionItem_indicator_black";

	public void init(int numOfPages)
	{
		// This creates numOfPages+1 sprites, so valid indexes for moveToPage run from 0 to
		// numOfPages.
		indicators = new tk2dSprite[numOfPages+1];

		for (int i=0; i<indicators.Length; i++)
		{		
			indicators[i] = (tk2dSprite)GameObject.Instantiate(_indicatorPrefab);
			indicators[i].gameObject.transform.parent = this.gameObject.transform;
			// The row starts half of numOfPages sprite widths left of the prefab's x, and each
			// clone steps one width to the right. For example, numOfPages 2 and width 10 give
			// offsets -10, 0 and 10, centred on the prefab.
			indicators[i].gameObject.transform.localPosition = new Vector3(  _indicatorPrefab.transform.localPosition.x -  _indicatorPrefab.GetBounds().size.x * numOfPages / 2f +  _indicatorPrefab.GetBounds().size.x * i, _indicatorPrefab.transform.localPosition.y, _indicatorPrefab.transform.localPosition.z );
			indicators[i].gameObject.SetActive(true);
			indicators[i].SetSprite(lightOff);
		}
	}

	public void moveToPage(int pageIndex)
	{
		// The chosen sprite is lit first and the loop then turns every other sprite off, so any
		// page lit earlier is cleared.
		indicators[pageIndex].SetSprite(lightOn);

		for (int i=0; i<indicators.Length; i++)
		{	
			if (pageIndex != i)
				indicators[i].SetSprite(lightOff);
		}
	}

}



namespace MelriRia {
    public class PandaFBGuiComponent : MonoBehaviour {
        [SerializeField]
        private GameObject m_ConnectedStateObj;

        [SerializeField]
        private GameObject m_NotConnectedStateObj;

        [SerializeField]
        private GameObject m_UserNameTextObj;
        private ITextComponent m_UserNameText;

        [SerializeField]
        private GameObject m_RewardTextObj;
        private ITextComponent m_RewardText;

        [SerializeField]
        private GameObject m_ConnectInfoTextObj;

        [SerializeField]
        private GameObject m_ConnectInfoAndWinTextObj;

        [SerializeField]
        private Renderer m_UserPicture;

        [SerializeField]
        private tk2dUIItem m_LogInBtn;

        private System.Action m_OnRequestLogIn;

        /// <summary>
        /// The stored callback is called directly by onClick when the player is logged out, so
        /// Create must run before such a click.
        /// </summary>
        public void Create(System.Action requestLogIn) {
            m_OnRequestLogIn = requestLogIn;
        }

        void Awake() {
            m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
            m_RewardText = m_RewardTextObj.GetComponent<ITextComponent>();
            m_LogInBtn.OnClick += onClick;
        }

        void onClick() {
            if (!FacebookManager.instance.isLoggedIn()) {
                m_OnRequestLogIn();
            }
        }

        /// <summary>
        /// The panel toggles below happen at once. The name and picture fill in later, when the
        /// asynchronous Graph replies arrive, and a reply with an error leaves the previous value
        /// in place.
        /// </summary>
        public void UpdateState(bool connected, Player player) {
            if (connected) {
                FB.API("/me?fields=first_name", HttpMethod.GET,
                    (Facebook.Unity.IGraphResult _result) => {
                        if (_result.Error == null) {
                            string name = _result.ResultDictionary["first_name"] as string;
                            m_UserNameText.text = name;
                        }
                    });


                FB.API("/me/picture?type=square&type=normal&redirect=0", HttpMethod.GET,
                    (Facebook.Unity.IGraphResult _result) => {
                        if (_result.Error == null) {
                            object sender = new object();
                            string imageUrl = ((IDictionary<string, object>)_result.ResultDictionary["data"])["url"].ToString();
                            CachingManager.instance.LoadImageFromCacheOrWeb(imageUrl, sender,
                                (Texture2D _tex, object _sender) => {
                                    // The downloaded or cached picture is set into the material's
                                    // _ScrollTex texture slot.
                                    this.m_UserPicture.material.SetTexture("_ScrollTex", _tex);
                                },
                                (object _obj) => {
                                }
                           );
                        }
                    });


                m_ConnectedStateObj.SetActive(true);
                m_NotConnectedStateObj.SetActive(false);
            } else {
                // A player who has connected before sees the plain connect text with the reward
                // hidden. Otherwise the reward from GameConfig is formatted and shown with the
                // connect-and-win text.
                if (player.didConnectToFB()) {
                    m_ConnectInfoTextObj.SetActive(true);
                    m_ConnectInfoAndWinTextObj.SetActive(false);
                    m_RewardTextObj.SetActive(false);
                } else {
                    m_RewardTextObj.SetActive(true);
                    m_ConnectInfoTextObj.SetActive(false);
                    m_ConnectInfoAndWinTextObj.SetActive(true);
                    m_RewardText.text = Tools.getNumericFormatString(GameConfig.data.getFBConnectRewardForPlayer(player));
                }
                m_ConnectedStateObj.SetActive(false);
                m_NotConnectedStateObj.SetActive(true);
            }
        }
    }
}
