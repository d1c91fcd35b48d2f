/*
 * Adds lobby behaviour beside the base Lobby component: a rewarded-video promotion, the Facebook
 * connect state, and local ticking of progressive gold jackpots on machine buttons. Awake and
 * Start hook ad-manager, GUI and Facebook events, and OnDisable unhooks the ad and Facebook ones
 * along with the GUI Facebook-press handler. Create must supply the player and settings. Each
 * machine's jackpot is seeded once, by machine name, through the player. FixedUpdate then raises
 * it in steps smaller and more frequent than the configured rise and pushes the bet-scaled value
 * to each button.
 */
namespace MelriRia {
	[UnityEngine.RequireComponent(typeof(Lobby))]
	public class PandaLobby : UnityEngine.MonoBehaviour, ILobbyExtension
	{
		[UnityEngine.SerializeField]
		private PandaSlotsLobbyGUI m_GUI;
		private Lobby m_BaseLobby;

		private Player m_Player;
		private LobbyStageSettings m_LobbySettings;

		[UnityEngine.SerializeField]
		private PandaNewsStand m_NewsStand;

		/// <summary>
		/// Set when the server says a video should be offered; the GUI shows the promotion only
		/// when this flag is set as an ad-ready event arrives.
		/// </summary>
		private bool m_ShouldShowVideo;

		private void Awake()
		{
			m_BaseLobby = GetComponent<Lobby>();

			AdManager.instance.OnVideoAdReady += onVideoAdReady;
			m_GUI.onPageLoad = OnPageLoad;
		}

		private void Start()
		{
			m_GUI.hideVideoPromotion();

			// If Create has not run yet, m_Player is null and nothing is seeded; OnPageLoad and
			// setProgressiveJackpotForMachineButton retry later.
			setInitialProgressiveJackpots(m_GUI.getMachineSettingsForProgressiveJackpotMachines());

			AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);

			FacebookManager.instance.OnLogOut += onFBLogOut;
			FacebookManager.instance.OnLogIn += onFBLogIn;
		}

		private void OnPageLoad()
		{
			setInitialProgressiveJackpots(m_GUI.getMachineSettingsForProgressiveJackpotMachines());
		}
		/// <summary>
		/// Names of machines already seeded, so each machine is seeded at most once per component.
		/// </summary>
		private System.Collections.Generic.List<string> initializedJackpots = new System.Collections.Generic.List<string>();

		/// <summary>
		/// When show is false nothing changes, so a hidden promotion stays hidden.
		/// </summary>
		private void onShouldShowVideo(bool show,  long reward_coins, int reward_gems)
		{
			if (show)
			{
				m_ShouldShowVideo = true;
				// The first callback credits the coin reward and refreshes the balance. The second
				// hides the promotion and asks the server again, which re-enters this method.
				AdManager.VideoAdRequest request = new AdManager.VideoAdRequest(reward_coins, 0,
					(AdManager.VideoAdRequest request_) =>
					{
						m_Player.addBalance(request_.coinReward);
						m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
						m_GUI.setBalance(m_Player.getBalance());
					},
					(AdManager.VideoAdRequest request_) =>
					{
						m_ShouldShowVideo = false;
						m_GUI.hideVideoPromotion();
						AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
					});

				// Readiness comes back through onVideoAdReady, which shows the button only while
				// m_ShouldShowVideo is set.
				AdManager.instance.checkVideoAdReady();
				// Replaced on each call, so a click always opens the screen for the latest
				// request.
				m_GUI.OnVideoAdBtnClicked = () =>
				{
					PandaVideoPromotionScreen videoScreen = PandaVideoPromotionScreen.Create(request, m_LobbySettings.lobbyTag);
				};
			}
		}

		private void onVideoAdReady()
		{
			if (m_ShouldShowVideo)
			{
				m_GUI.showVideoPromotion();
			}
		}

		/// <summary>
		/// Must run before the paths that use the player: jackpot seeding, the video reward and the
		/// Facebook login all use m_Player.
		/// </summary>
		public void Create(Player player, LobbyStageSettings settings)
		{
			this.m_Player = player;
			this.m_LobbySettings = settings;

			m_NewsStand.Create(player);

			m_GUI.OnFacebookPress += requestFacebookLogin;
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
		}

		void onFBLogOut ()
		{
			m_GUI.UpdateFacebookConnectState(false, m_Player);
		}

		void onFBLogIn()
		{
			m_GUI.UpdateFacebookConnectState(true, m_Player);
		}

		private void requestFacebookLogin()
		{
			// The connect reward is looked up only for players who have never connected; otherwise
			// 0 is passed on.
			long reward = 0;
			if (!m_Player.didConnectToFB())
			{
				reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
			}

			// Success hands the reward to the base lobby and marks the GUI as connected; failure
			// shows the disconnected state.
			FacebookManager.instance.login(m_Player, () =>
			{
				m_BaseLobby.onFacebookConnectDone(reward);
				m_GUI.UpdateFacebookConnectState(true, m_Player);
			},
			(Facebook.Unity.IResult result) =>
			{
				m_GUI.UpdateFacebookConnectState(false, m_Player);
			},
			true);
		}

		private void OnDisable()
		{
			// Skipped when the manager is already destroyed, so unhooking does not go through a
			// destroyed singleton.
			if (!AdManager.wasDestroyed)
			{
				AdManager.instance.OnVideoAdReady -= onVideoAdReady;
			}

			if (!FacebookManager.wasDestroyed)
			{
				FacebookManager.instance.OnLogOut -= onFBLogOut;
				FacebookManager.instance.OnLogIn -= onFBLogIn;
			}
			m_GUI.OnFacebookPress -= requestFacebookLogin;
		}
		/// <summary>
		/// Each fixed step adds deltaTime (the fixed timestep inside FixedUpdate) to each button's
		/// counter. At most one step is used per call, and the counter keeps the remainder.
		/// </summary>
		private void FixedUpdate()
		{
			System.Collections.Generic.List<PandaSlotsLobbyMachineButton> buttonList = m_GUI.getMachineSettingsForProgressiveJackpotMachines();
			foreach (PandaSlotsLobbyMachineButton lobbyMachineButton in buttonList)
			{
				lobbyMachineButton.progJackpotTickCounter+= UnityEngine.Time.deltaTime;
				int serverUpdateRatio = 4;
				MachineSettings machineSettings = lobbyMachineButton.getMachineSettings();

				if (machineSettings != null)
				{
					float timePerTick = machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.jackpotRiseIntervalSeconds;
					// The step is a quarter of the configured interval, and the rise below is a
					// quarter of the configured rise. Example: an 8 s interval with a rise of 100
					// adds 25 every 2 s, and with integer division a rise of 10 adds only 2.
					timePerTick = timePerTick / serverUpdateRatio;

					if (lobbyMachineButton.progJackpotTickCounter > timePerTick)
					{
						// With hasBetMultiplier, the value shown is scaled by the multiplier for
						// the max bet at level int.MaxValue; otherwise by 1. The stored jackpot
						// stays unscaled.
						long betMultiplier = machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.hasBetMultiplier ? ProgressiveJackpot.GetJackpotMultiplierByBet(LevelComponent.getMaxBetForLevel(int.MaxValue), machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig) : 1L;
						lobbyMachineButton.progJackpotTickCounter-= timePerTick;

						foreach(ProgressiveJackpotParams jackpotParams in machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.progressiveJackpots)
						{
							eJackpotType jackpotType = jackpotParams.jackpotType;
							// Only GOLD jackpots are advanced; other types match no case and are
							// left as they are.
							switch(jackpotType)
							{
							case eJackpotType.GOLD:
								int tickValue = jackpotParams.jackpotRisePerTick;
								// Calculate new jackpot so that next server update is increased by the time counter
								tickValue = tickValue / serverUpdateRatio;
								m_Player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG, m_Player.getGoldJackpot(machineSettings.MACHINE_TAG) + tickValue);

								lobbyMachineButton.onGoldenJackpotChanged(m_Player.getGoldJackpot(machineSettings.MACHINE_TAG) * betMultiplier);
								break;
							}
						}
					}
				}
			}
		}

		private void setInitialProgressiveJackpots(System.Collections.Generic.List<PandaSlotsLobbyMachineButton> buttonList)
		{
			foreach (PandaSlotsLobbyMachineButton lobbyMachineButton in buttonList)
			{
				MachineSettings machineSettings = lobbyMachineButton.getMachineSettings();
				// Skipped while there is no player. The name is recorded only after seeding, so a
				// later call with a player still seeds it.
				if (m_Player != null &&
					!initializedJackpots.Contains(lobbyMachineButton.machineName))
				{
					m_Player.setInitialProgressiveJackpots(machineSettings);					
					initializedJackpots.Add(lobbyMachineButton.machineName);
				}
			}
		}

		/// <summary>
		/// Seeds the button's machine on demand, then shows its gold jackpot scaled as in
		/// FixedUpdate; m_Player must already be set.
		/// </summary>
		public void setProgressiveJackpotForMachineButton(PandaSlotsLobbyMachineButton button)
		{
			if (!initializedJackpots.Contains(button.machineName))
			{
				setInitialProgressiveJackpots(new System.Collections.Generic.List<PandaSlotsLobbyMachineButton>(){button});
			}

			MachineSettings machineSettings = button.getMachineSettings();
			long betMultiplier = machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.hasBetMultiplier ? ProgressiveJackpot.GetJackpotMultiplierByBet(LevelComponent.getMaxBetForLevel(int.MaxValue), machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig) : 1L;
			button.onGoldenJackpotChanged(m_Player.getGoldJackpot(machineSettings.MACHINE_TAG) * betMultiplier);
		}
	}
}
