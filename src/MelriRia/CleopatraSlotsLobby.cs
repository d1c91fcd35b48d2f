/*
 * Extends the `Lobby` component on the same object with Facebook connect handling and a rewarded
 * video promotion button. `Awake` caches the `Lobby` and listens for the ad-ready event. `Start`
 * listens for Facebook log in and log out, hides the video button and asks `AdManager` whether to
 * offer a video. `Create` supplies the player and stage settings that the Facebook and video
 * callbacks later read, so it has to run before the user can press those buttons.
 * `m_ShouldShowVideo` links the offer callback and the ready event, so the button appears only
 * when an offer exists and an ad is ready.
 */
using UnityEngine;

namespace MelriRia
{ 
    [RequireComponent(typeof(Lobby))]
	public class CleopatraSlotsLobby : MonoBehaviour, ILobbyExtension
	{
		[SerializeField]
		private CleopatraSlotsLobbyGUI m_GUI;

		private Lobby m_BaseLobby;
		private Player m_Player;
		private LobbyStageSettings m_LobbySettings;
		/// <summary>
		/// Set when an offer arrives and cleared when that request's second callback runs;
		/// `onVideoAdReady` shows the button only while it is true.
		/// </summary>
		private bool m_ShouldShowVideo;

		private void Awake()
		{
			// `RequireComponent` guarantees a `Lobby` on this object.
			m_BaseLobby = this.GetComponent<Lobby>() as Lobby;
			AdManager.instance.OnVideoAdReady += onVideoAdReady;
		}

		void Start()
		{
			FacebookManager.instance.OnLogOut += onFBLogOut;
			FacebookManager.instance.OnLogIn += onFBLogIn;
			m_GUI.hideVideoPromotion ();
			// The answer comes back through `onShouldShowVideo`, which can start another fetch,
			// forming a chain of offers.
			AdManager.instance.getVideoAdInfoForUser (onShouldShowVideo);
		}

        /// <summary>
        /// When `show` is false nothing changes and the button stays hidden as set in `Start`.
        /// </summary>
        private void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
        {
            if (show)
            {
                m_ShouldShowVideo = true;
                // The first callback credits `request.coinReward`, shoots coins from the video
                // button and refreshes the balance. The second hides the button, clears the flag
                // and asks for the next offer.
                AdManager.VideoAdRequest videoAdRequest = new AdManager.VideoAdRequest(reward_coins, 0, (request) =>
                {
                    m_Player.addBalance(request.coinReward);
                    m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
                    m_GUI.setBalance(m_Player.getBalance());
                },
                (request )=>
                {
                    m_GUI.hideVideoPromotion();
                    m_ShouldShowVideo = false;
                    //fetch next video ad
                    AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
                });
                // This only asks for a readiness check; the button itself is shown in
                // `onVideoAdReady`.
                AdManager.instance.checkVideoAdReady();
                // Assigning (not adding) replaces any earlier handler, so a press always opens the
                // newest request.
                m_GUI.OnVideoAdBtnClicked = () =>
                {
                    PandaVideoPromotionScreen.Create(videoAdRequest, m_LobbySettings.lobbyTag);
                };
            }
        }

        private void onVideoAdReady()
        {
            if (m_ShouldShowVideo == true)
            {
                m_GUI.showVideoPromotion();
            }
        }

        /// <summary>
        /// Subscribes the GUI's Facebook button here rather than in `Start`, because
        /// `requestFacebookLogin` needs `m_Player`, which is first set here.
        /// </summary>
        public void Create(Player player, LobbyStageSettings settings)
		{
			m_Player = player;
			m_GUI.OnFacebookPress += requestFacebookLogin;
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
			m_LobbySettings = settings;
		}

		private void onFBLogOut()
		{
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
		}

		private void onFBLogIn()
		{
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
		}

		private void requestFacebookLogin()
		{
			// Stays 0 for a player who already connected once, so reconnecting gives no reward;
			// first-time connection uses the configured amount.
			long reward = 0;
			if (m_Player.didConnectToFB() == false)
			{
				reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
			}

			// On success the reward goes to the base lobby before the GUI is refreshed; on failure
			// only the connect state is refreshed.
			FacebookManager.instance.login(m_Player, () =>
			{
				m_BaseLobby.onFacebookConnectDone(reward);
				m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);

			}, (result) =>
			{
				m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
			}, true);
		}

		void OnDisable()
		{
			// Skips unsubscribing when the manager has already been destroyed.
			if (!FacebookManager.wasDestroyed)
			{
				FacebookManager.instance.OnLogOut -= onFBLogOut;
				FacebookManager.instance.OnLogIn -= onFBLogIn;
			}

            if (!AdManager.wasDestroyed)
            {
                AdManager.instance.OnVideoAdReady -= onVideoAdReady;
            }

			m_GUI.OnFacebookPress -= requestFacebookLogin;
		}
	}
}
