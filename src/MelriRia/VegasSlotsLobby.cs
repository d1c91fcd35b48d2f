/*
 * Lobby add-on that drives the Vegas lobby GUI from the inbox service, Facebook login and gifts,
 * and the player's progressive jackpot values. Create stores the player and settings, subscribes
 * to the InboxService and FBGiftsService singletons, and OnDestroy removes those handlers again.
 * Facebook login and logout events are hooked in Start and released in OnDisable. Jackpots are
 * seeded once per machine name through setInitialProgressiveJackpots. FixedUpdate then raises each
 * machine's gold jackpot on the player in small ticks and pushes the multiplied value to its
 * button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;

namespace MelriRia
{
	[RequireComponent(typeof(Lobby))]
	public class VegasSlotsLobby : MonoBehaviour, ILobbyExtension
	{
		[SerializeField]
		private VegasSlotsLobbyGUI m_GUI;

		private Lobby m_BaseLobby;

		private Player m_Player;

		private LobbyStageSettings m_LobbySettings;

		private InboxService inboxService;

		private FBGiftsService fbGiftsService;

		private VegasFBGiftServiceScreen m_VegasFBGiftServiceScreen;

		/// <summary>
		/// Machine names whose jackpots are already seeded on the player, so page loads and
		/// per-button calls do not seed them twice.
		/// </summary>
		private List<string> initializedJackpots = new List<string>();

		void Awake()
		{
			m_BaseLobby = GetComponent<Lobby>();
			// Each GUI page load may bring new machine buttons, so their jackpots are seeded here
			// as well as in Start.
			m_GUI.onPageLoad = OnPageLoad;
		}

		void Start()
		{
			// If Create has not run yet, m_Player is null and no button is seeded here; those
			// buttons are seeded on a later page load or by setProgressiveJackpotForMachineButton.
			setInitialProgressiveJackpots(m_GUI.getMachineSettingsForProgressiveJackpotMachines());
			FacebookManager.instance.OnLogOut += onFBLogOut;
			FacebookManager.instance.OnLogIn += onFBLogIn;
		}

		void OnPageLoad()
		{
			setInitialProgressiveJackpots(m_GUI.getMachineSettingsForProgressiveJackpotMachines());
		}

		public void Create(Player player, LobbyStageSettings settings)
		{
			m_Player = player;
			m_LobbySettings = settings;

			// Facebook events
			m_GUI.OnFacebookPress += requestFacebookLogin;
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);

			//  Inbox
			inboxService = InboxService.instance;
			// Polls with an empty callback; count, balance and gift changes reach the lobby
			// through the events subscribed below.
			inboxService.PollInbox(delegate {});
			inboxService.onMessageCountChange += InboxService_onMessageCountChange;
			inboxService.onBalanceAdd += InboxService_onBalanceAdd;
			inboxService.OnOpenStore += InboxService_OnOpenStore;
			inboxService.onFreeSpinsGiftAdd += InboxService_onFreeSpinsGiftAdd;
			inboxService.onSendGift += InboxService_onSendGift;
			m_GUI.onInboxClick += gui_onInboxClick;
			// Sets the badge from the current count at once, instead of waiting for a change
			// event.
			m_GUI.setInboxMessagesCount(inboxService.messageCount);


			//  FBGifts
			fbGiftsService = FBGiftsService.instance;
			fbGiftsService.Setup(player);
			if (FacebookManager.instance.isLoggedIn())
			{
				fbGiftsService.pollFriendsData();
				// The handler is added only when already logged in; a later login subscribes the
				// same handler in onFBLogIn or in the gifts permission flow, replacing any earlier
				// subscription.
				fbGiftsService.onSuccessfulResponse -= onGiftsSuccessfulResponse;
				fbGiftsService.onSuccessfulResponse += onGiftsSuccessfulResponse;
			}
			m_GUI.onGiftsClick += onGiftsClicked;

			// A lobby entered with user-gift stage data opens the same free-spins selection as a
			// gift coming from the inbox.
			if (m_BaseLobby.getStageData () != null &&
				m_BaseLobby.getStageData ().getStageDataType () == eStageDataType.USER_GIFT)
			{
				var gift = (UserGift)m_BaseLobby.getStageData ();
				InboxService_onFreeSpinsGiftAdd (gift.freeSpins, gift.bet, gift.stages);
			}
		}

		void gui_onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT openContext)
		{
			// worldPositionStays false keeps the prefab's local layout under the lobby transform.
			var prefab = ResourceManager.sharedManager.LoadPrefab("Inbox");
			GameObject inboxInstance = (GameObject)Instantiate(prefab);
			inboxInstance.transform.SetParent(transform, false);
			InboxServiceUser inboxUI = inboxInstance.GetComponent<InboxServiceUser>();
			inboxUI.Setup(inboxService, openContext);
		}

		void onGiftsClicked()
		{
			// If the friends permission is missing, the GUI prompts for it, and accepting logs in
			// again asking for it; on success, friends are polled and the response handler is
			// hooked once. If the permission is present but no friends response has arrived, the
			// click does nothing.
			if (FacebookManager.instance.hasPermission("user_friends"))
			{
				if (FBGiftsService.instance.GotResponse)
				{
					var prefab = ResourceManager.sharedManager.LoadPrefab("FBGiftScreen", m_LobbySettings.lobbyTag);
					GameObject giftScreenInstance = (GameObject)Instantiate(prefab);
					giftScreenInstance.transform.SetParent(transform, false);
					m_VegasFBGiftServiceScreen = giftScreenInstance.GetComponent<VegasFBGiftServiceScreen>();
					m_VegasFBGiftServiceScreen.Setup(FBGiftsService.instance.FriendsList, onSendGift, m_LobbySettings.lobbyTag);
				}
			}
			else
			{
				m_GUI.onNoFriendsPermissionGranted(() =>
				{
					List<string> permissions = new List<string>();
					permissions.Add("user_friends");

					FacebookManager.instance.login(m_Player, permissions, 
						() => 
						{
							fbGiftsService.pollFriendsData();
							fbGiftsService.onSuccessfulResponse -= onGiftsSuccessfulResponse;
							fbGiftsService.onSuccessfulResponse += onGiftsSuccessfulResponse;
						}, null, true);
					
				});

			}
		}

		/// <summary>
		/// Gift send started from the gift screen; success, failure and cancel are reported back to
		/// that screen.
		/// </summary>
		void onSendGift(List<string> recipientsIds, FBGiftsService.GIFT_TYPE giftType)
		{
			fbGiftsService.SendGift(recipientsIds, giftType, (FBGiftsService.GIFT_TYPE type) =>
			{
                if (m_VegasFBGiftServiceScreen != null)
                {
                    m_VegasFBGiftServiceScreen.onRequestSentSuccessfully(giftType);
                }
			}, () =>
			{
				DialogManager.sharedManager().displayAlert("Gift Service Error", "Could not complete your action, please check your internet connection", "OK", string.Empty);
				m_VegasFBGiftServiceScreen.onRequestSentFailure(giftType);
			}, () =>
			{
				m_VegasFBGiftServiceScreen.onRequestCancelled();
			});
		}

		/// <summary>
		/// Gift send started from the inbox: success opens a confirmation screen that is not
		/// parented to the lobby, failure alerts, and cancel does nothing.
		/// </summary>
		void InboxService_onSendGift(List<string> recipientsIds, FBGiftsService.GIFT_TYPE giftType)
		{
			fbGiftsService.SendGift(recipientsIds, giftType, (FBGiftsService.GIFT_TYPE type) =>
                                    {
				var prefab = ResourceManager.sharedManager.LoadPrefab("FBGiftSentSuccessFullyScreen", m_LobbySettings.lobbyTag);
				GameObject giftSentSuccessFulInstance = (GameObject)Instantiate(prefab);
				FBGiftSentSuccessFullyScreen giftSSFScreen = giftSentSuccessFulInstance.GetComponent<FBGiftSentSuccessFullyScreen>();
				giftSSFScreen.Setup(type);

			}, () =>
                                    {
				DialogManager.sharedManager().displayAlert("Gift Service Error", "Could not complete your action, please check your internet connection", "OK", string.Empty);
				if (m_VegasFBGiftServiceScreen != null)
				{
					m_VegasFBGiftServiceScreen.onRequestSentFailure(giftType);
				}
			}, () =>
                                    {
			});
		}

		void InboxService_OnOpenStore()
		{
			m_GUI.OnOpenStore();
		}

		/// <summary>
		/// The coin animation starts at the message's position, then the player is credited and the
		/// label is refreshed from the player's total.
		/// </summary>
		void InboxService_onBalanceAdd(int balanceAddition, Vector3 position)
		{
			m_GUI.shootCoinsAnimationFromPosition(position);
			m_Player.addBalance(balanceAddition);
			m_GUI.setBalance(m_Player.getBalance());
		}

		void InboxService_onMessageCountChange(int newMessageCount)
		{
			m_GUI.setInboxMessagesCount(newMessageCount);
		}

		/// <summary>
		/// Keeps only the machines named in stages, in the order of StageUnlock's list: stages {B,
		/// A} with list {A, B, C} gives {A, B}, and duplicates in stages add nothing. The picked
		/// machine and the gift are stored as pending stage data.
		/// </summary>
		void InboxService_onFreeSpinsGiftAdd(int numberOfFreeSpins, int bet, List<string> stages)
		{
			UserGift userGift = new UserGift();
			userGift.freeSpins = numberOfFreeSpins;
			userGift.bet = bet;
			List<string> machineList = StageUnlock.getAllMachinesList();
			List<string> machineListFiltered = new List<string>();
			foreach(string machine in machineList)
			{
				if (stages.Contains(machine))
					machineListFiltered.Add(machine);
			}
			m_GUI.openFreeSpinsSelectionScreen(machineListFiltered, (string machine) =>
			{
				AppEnvironment.instance.setPendingStageData(machine, userGift);
			});
		}

		void onFBLogOut()
		{
			m_GUI.UpdateFacebookConnectState(false, m_Player);
		}

		void onFBLogIn()
		{
			m_GUI.UpdateFacebookConnectState(true, m_Player);
			fbGiftsService.pollFriendsData();
			// Removing before adding leaves a single subscription when login events repeat.
			fbGiftsService.onSuccessfulResponse -= onGiftsSuccessfulResponse;
			fbGiftsService.onSuccessfulResponse += onGiftsSuccessfulResponse;

			inboxService.PollInbox(delegate {});
		}

		/// <summary>
		/// Refreshes an open gift screen in place with the new friends list.
		/// </summary>
		private void onGiftsSuccessfulResponse()
		{
			m_GUI.onSuccessfulGiftsResponse();
			if (m_VegasFBGiftServiceScreen != null)
			{
				m_VegasFBGiftServiceScreen.ClearScreen();
				m_VegasFBGiftServiceScreen.SetFriendsList(FBGiftsService.instance.FriendsList);
				m_VegasFBGiftServiceScreen.PopulateMessages();
			}
		}

		void requestFacebookLogin()
		{
			// The reward is fixed before login starts: 0 for a player who has already connected,
			// otherwise the configured amount. It is passed to the base lobby on success.
			long reward = 0;
			if(!m_Player.didConnectToFB())
			{
				reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
			}

			List<string> permissions = new List<string>();
			permissions.Add("user_friends");

			FacebookManager.instance.login(m_Player, permissions, () =>
				{
					m_BaseLobby.onFacebookConnectDone(reward);
					m_GUI.UpdateFacebookConnectState(true, m_Player);
				}, (Facebook.Unity.IResult result) =>
				{
					m_GUI.UpdateFacebookConnectState(false, m_Player);
				}, true);
		}

		void OnDisable()
		{
			// Skips the Facebook unsubscription once FacebookManager is destroyed, so its instance
			// is not reached after that.
			if(!FacebookManager.wasDestroyed)
			{
				FacebookManager.instance.OnLogOut -= onFBLogOut;
				FacebookManager.instance.OnLogIn -= onFBLogIn;
			}
			m_GUI.OnFacebookPress -= requestFacebookLogin;
		}

		void FixedUpdate()
		{
			List<VegasSlotsMachineButton> buttonsWithJackpot = m_GUI.getMachineSettingsForProgressiveJackpotMachines();
			foreach(VegasSlotsMachineButton button in buttonsWithJackpot)
			{
				// Timer
				button.progJackpotTickCounter += Time.deltaTime;
				// Each interval and each rise is split into 4 ticks, with the rise divided as an
				// int. Example: interval 2 s and rise 10 give a tick every 0.5 s adding 2, with
				// the remainder dropped.
				var progressiveJackpotTickFrequency = 4;
				int jackpotRisePerTick = 0;

				MachineSettings machineSettings = button.getMachineSettings();
				if (machineSettings != null)
				{
					float timeSecsPerTick = machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.jackpotRiseIntervalSeconds;
					timeSecsPerTick = timeSecsPerTick / progressiveJackpotTickFrequency;
					if (button.progJackpotTickCounter > timeSecsPerTick)
					{
						// With hasBetMultiplier, the shown value is scaled by the multiplier for
						// the max bet at level int.MaxValue, otherwise by 1. The value stored on
						// the player is not scaled.
						long jackpotMultiplier = machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.hasBetMultiplier ? 
							ProgressiveJackpot.GetJackpotMultiplierByBet(LevelComponent.getMaxBetForLevel(int.MaxValue), machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig) : 1;
						// Subtracting instead of zeroing keeps the leftover time. At most one tick
						// is applied per FixedUpdate, even if the counter covers several
						// intervals.
						button.progJackpotTickCounter -= timeSecsPerTick;
						foreach(ProgressiveJackpotParams ppConfig in machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.progressiveJackpots)
						{
							switch(ppConfig.jackpotType)
							{

							// Only GOLD entries rise; other jackpot types in the list are left
							// unchanged.
							case eJackpotType.GOLD:

								jackpotRisePerTick = ppConfig.jackpotRisePerTick;
								jackpotRisePerTick = jackpotRisePerTick / progressiveJackpotTickFrequency;

								m_Player.setGoldProgressiveJackpot (machineSettings.MACHINE_TAG, m_Player.getGoldJackpot (machineSettings.MACHINE_TAG) + jackpotRisePerTick);
								button.onGoldenJackpotChanged (m_Player.getGoldJackpot (machineSettings.MACHINE_TAG) * jackpotMultiplier);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Seeds only buttons not yet in initializedJackpots, and only once a player is set.
		/// </summary>
		private void setInitialProgressiveJackpots(List<VegasSlotsMachineButton> buttonList)
		{
			foreach(VegasSlotsMachineButton button in buttonList)
			{
				MachineSettings machineSettings = button.getMachineSettings();
				if (m_Player != null && !initializedJackpots.Contains(button.machineName))
				{
					m_Player.setInitialProgressiveJackpots(machineSettings);
					initializedJackpots.Add(button.machineName);
				}
			}
		}

		/// <summary>
		/// Seeds this button if needed, then shows the player's gold jackpot times the same
		/// multiplier FixedUpdate uses.
		/// </summary>
		public void setProgressiveJackpotForMachineButton(VegasSlotsMachineButton button)
		{
			if (!initializedJackpots.Contains(button.machineName ) ) {
				setInitialProgressiveJackpots(new List<VegasSlotsMachineButton>(){button});
			}
			MachineSettings machineSettings = button.getMachineSettings ();
			long jackpotMultiplier =  machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.hasBetMultiplier ? 
				ProgressiveJackpot.GetJackpotMultiplierByBet(LevelComponent.getMaxBetForLevel(int.MaxValue), machineSettings.JACKPOT_CONFIGURATION.progressiveJackpotConfig) : 1;
			button.onGoldenJackpotChanged (m_Player.getGoldJackpot (machineSettings.MACHINE_TAG) * jackpotMultiplier);
		}

		/// <summary>
		/// Releases the service handlers added in Create; the Facebook events are released in
		/// OnDisable.
		/// </summary>
		void OnDestroy()
		{
			inboxService.onMessageCountChange -= InboxService_onMessageCountChange;
			inboxService.onBalanceAdd -= InboxService_onBalanceAdd;
			inboxService.OnOpenStore -= InboxService_OnOpenStore;
			inboxService.onFreeSpinsGiftAdd -= InboxService_onFreeSpinsGiftAdd;
			inboxService.onSendGift -= InboxService_onSendGift;
			fbGiftsService.onSuccessfulResponse -= onGiftsSuccessfulResponse;
		}
	}
}
