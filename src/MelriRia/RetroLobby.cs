/*
 * Connects the lobby GUI to the Facebook and video-ad managers. Facebook login and logout events,
 * and the results of login requests started from the GUI, refresh the GUI's connect state. On
 * Start it asks AdManager whether to offer a video. When the answer is yes, it builds a request
 * whose reward credits coins and whose completion hides the promotion and asks again, so offers
 * repeat. The promotion button appears only when the ad-ready event arrives while an offer is
 * pending. Create must run before these callbacks, because they use the player and settings it
 * stores.
 */
using UnityEngine;

namespace MelriRia {
	public class RetroLobby : MonoBehaviour, ILobbyExtension {

		[SerializeField]
		private RetroLobbyGui m_GUI;
		private Player m_Player;
		private Lobby m_BaseLobby;
		private bool m_ShouldShowVideo;
		private LobbyStageSettings m_LobbySettings;


		void Awake()
		{
			m_BaseLobby = GetComponent<Lobby>();
			AdManager.instance.OnVideoAdReady += onVideoAdReady;
		}

		void Start () {
			FacebookManager.instance.OnLogOut += onFBLogOut;
			FacebookManager.instance.OnLogIn += onFBLogIn;

			AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);

			m_GUI.OnFacebookPress += requestFacebookLogin;

			m_GUI.hideVideoPromotion();
		}

		public void Create(Player player, LobbyStageSettings settings)
		{
			m_Player = player;
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
			m_LobbySettings = settings;
		}

		private void onFBLogOut(){
			
			m_GUI.UpdateFacebookConnectState(false, m_Player);
			
		}
		
		private void onFBLogIn(){
			
			m_GUI.UpdateFacebookConnectState(true, m_Player);
			
		}


		private void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
		{
			if(show)
			{
				m_ShouldShowVideo = show;

				// The first callback credits the response's coin reward, animates coins from the
				// video button and refreshes the balance. The second hides the promotion, clears
				// the pending flag and asks AdManager again.
				var videoAdRequest = new AdManager.VideoAdRequest(reward_coins, 0, ((AdManager.VideoAdRequest response)=>{

					m_Player.addBalance(response.coinReward);
					m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
					m_GUI.setBalance(m_Player.getBalance());
				}), 
				                               ((AdManager.VideoAdRequest request)=>{
					m_GUI.hideVideoPromotion();
					m_ShouldShowVideo = false;
					AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
				}));

				AdManager.instance.checkVideoAdReady();

				// This is assigned rather than added to, so each new offer replaces the click
				// handler with one bound to its own request.
				m_GUI.OnVideoAdBtnClicked = ()=>{
					
					var screen = PandaVideoPromotionScreen.Create(videoAdRequest, m_LobbySettings.lobbyTag);


				};
				


			

			}
		}

		private void onVideoAdReady()
		{

			if(m_ShouldShowVideo)
			{
				m_GUI.showVideoPromotion();
			}
		}


		void OnDestroy(){
			
			
			// The wasDestroyed checks skip unsubscribing from managers that report having been
			// destroyed.
			if(!AdManager.wasDestroyed)
			{
				AdManager.instance.OnVideoAdReady -= onVideoAdReady;
			}

			if(!FacebookManager.wasDestroyed)
			{
				FacebookManager.instance.OnLogOut -= onFBLogOut;
				FacebookManager.instance.OnLogIn -= onFBLogIn;
			}

			
			m_GUI.OnFacebookPress -= requestFacebookLogin;
			
		}


		private void requestFacebookLogin()
		{
			// On success, the base lobby is told the connection is done (with 0) and the GUI shows
			// connected; on failure, the GUI shows not connected.
			FacebookManager.instance.login(m_Player as IFacebookData, ()=>{
				m_BaseLobby.onFacebookConnectDone(0);
				m_GUI.UpdateFacebookConnectState(true, m_Player);
			}, 
			                               (result) =>{
				m_GUI.UpdateFacebookConnectState(false, m_Player);
			}, true);


		}
		
	}
}
