/*
 * A Unity stage component that runs the lobby screen from which the player opens game stages.
 * Awake builds a StageOpener whose callbacks report download progress and open stages. Start wires
 * the GUI, ad, environment and race events, and it reads the player, so setPlayer must have run
 * before it. The openWindows list decides whether a finished download may enter its stage.
 * Lobby-owned popups wait in a queue so that only one shows at a time. OnDisable and OnDestroy
 * both remove the event handlers again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	[RequireComponent (typeof(LobbyStageSettings))]
	public class Lobby : AbstractStage  
	{
		/// <summary>
		/// Names the two results of toggling a machine's favorite state.
		/// </summary>
		public enum eFavoriteMachineAction
		{
			AddedMachineToFavorites,
			RemovedMachineFromFavorites	
		}
		
		/// <summary>
		/// Keys kept in openWindows while the matching popup is visible. Any key in the list stops
		/// an automatic stage entry after a download.
		/// </summary>
		public const string INTERSTITIAL_WINDOW_OPEN_STRING = "InterstitialWindowOpen";
		public const string SETTINGS_WINDOW_OPEN_STRING = "SettingsWindowOpen";
		public const string SALE_PROMO_OPEN_STRING = "SalePromoOpen";
		public const string COIN_STORE_OPEN_STRING = "CoinStoreOpen";
		public const string MORE_GAMES_WINDOW_OPEN_STRING = "MoreGamesOpen";
		public const string PROMOTION_OPEN_STRING = "PromotionOpen";
		public static readonly string STAGE_UNLOCKED_STRING = "UnlockedStage";
		public static readonly string FEATURED_MACHINE_STRING = "FeaturedMachine";
		/// <summary>
		/// Key under which the preview screen holds its stage's asset bundle loaded. The same key
		/// releases it on confirm or cancel.
		/// </summary>
		private static readonly string PREVIEW_SCREEN_HOLDER_KEY = "previewscreen";
		// race amdin scren values (taken from race manager
		private const string RACE_NO_ACTIVE_RACE = "No Active Race";
		private const string RACE_NO_CONNECTION = "No Connection";
		private const string RACE_CONNECTING = "Connecting";
		private const string LANVIREL_URL_ADDRESS = "https://fanpage.example/getfanpage.php";

        /// <summary>
        /// The GUI that raises every button event handled here and shows balances, locks and
        /// download progress.
        /// </summary>
        public AbstractLobbyGUI lobbyGUI;
		/// <summary>
		/// When false, only a local download enters its stage on its own; see
		/// shouldOpenStageAfterDownload.
		/// </summary>
		public bool shouldEnterStageAfterDownload = true;
		/// <summary>
		/// Raised when the loading manager finishes its loading animation. setupTrail also chains
		/// the trail manager's handler onto it.
		/// </summary>
		public Action onLoadingAnimationComplete;
		protected Player player;
		protected LobbyStageSettings lobbyStageSettings;
		/// <summary>
		/// Set once a stage launch animation completes, and afterwards blocks further calls to
		/// startStage.
		/// </summary>
		private bool enteredStage = false;

		public AudioClip LobbyMusic;
		private float jackpotTickCounter = 0.0f;
		/// <summary>
		/// Runs the stage open request and its download lifecycle, calling back into this lobby.
		/// </summary>
		protected StageOpener m_stageOpener;

		/// <summary>
		/// Built in setupRace and passed as pending stage data to every stage launched while a race
		/// manager exists.
		/// </summary>
		private RaceStageData raceStageData;
		private RaceManager raceManager;
		/// <summary>
		/// The stage most recently launched. unloadOtherLoadedBundles keeps that stage's bundles
		/// loaded.
		/// </summary>
		private string m_CurrentLoadingStage;
		private Timer raceTime; //this is a workaround to a lag caused by the timer to regenerate too often
		/// <summary>
		/// The race machine list the GUI last showed, compared on each poll to spot changes.
		/// </summary>
		private string[] activeLobbyRaceMachines;
		/// <summary>
		/// The leaderboard instance shared with the race GUI; it is null until the competition info
		/// button creates or finds one.
		/// </summary>
		private GameObject raceLeaderboard;
		/// <summary>
		/// Set when the app resumes. Until a poll or a no-race response clears it, leaderboard
		/// opening and timer updates are skipped.
		/// </summary>
		private bool shouldRegenerateBoardOnNextPoll = false;
		
		/// <summary>
		/// One entry per open popup. List.Remove drops only the first match, so each Add pairs with
		/// one Remove on close.
		/// </summary>
		private List<string> openWindows = new List<string>();
		/// <summary>
		/// World position of the coin store's collect button, captured when the store opens, from
		/// which collected coins are animated.
		/// </summary>
		private Vector3 coinStoreCollectButtonPosition;
		/// <summary>
		/// The object holding the open coin store's collect component, so collect state changes can
		/// reach it while the store exists.
		/// </summary>
		private GameObject coinStoreCollectComponentObject;
		private ITrailManager m_trailManager;
		private ILobbyExtension m_LobbyExtension;
		
		private ITabProvider tabProvider;

		/// <summary>
		/// Popups waiting to show. The head of the queue is the one on screen or launching, and it
		/// leaves the queue only when it closes.
		/// </summary>
		private Queue<ScreenLauncher> pauseScreenLaunchers = new Queue<ScreenLauncher>();

		/// <summary>
		/// Caches the settings and optional extension before Start and other components use them.
		/// Subscribes to the loading animation event early, so the event is not missed.
		/// </summary>
		protected void Awake() {
			lobbyStageSettings = GetComponent<LobbyStageSettings>();
			LoadingManager.sharedManager().onLoadingAnimationComplete += onLobbyLoadingAnimationComplete;
			m_LobbyExtension = (ILobbyExtension)GetComponent(typeof(ILobbyExtension));
			
			lobbyGUI.LobbyTag = lobbyStageSettings.lobbyTag;
			
			// Callbacks in order: download completed, download started, progress, open stage, and
			// the predicate deciding whether to open after download.
			m_stageOpener = new StageOpener(
				onDownloadCompleted, onStageDownloadStarted, onDownloadProgressChange, openStage, 
				shouldOpenStageAfterDownload);
		}

		/// <summary>
		/// Order matters. Trail and race are set up first, because the tab provider and the race
		/// GUI need raceManager.
		/// </summary>
		protected void Start() {
			
			setupTrail();
			setupRace();
			tabProvider = (ITabProvider)GetComponent(typeof(ITabProvider));
			if ( tabProvider != null ) {
				tabProvider.setupTabProvider(raceManager, player.lobbyPlayerPrefrenceData);
				// On the first run of a new app version, the stored popular list is overridden
				// before fetching.
				if (!player.getLastPlayedVersion().Equals(GameConfig.data.APP_VERSION)) {
					tabProvider.overridePrefsPopularMachines();
				}
				// The popular tab is reported now with whatever lists exist, and again when the
				// fetch succeeds or fails, so each load leaves an analytics record.
				tabProvider.fetchPopularMachines(player, () => {
						lobbyGUI.onTabFetchingRequestComplete();
						ReportPopularTab();
					},
					() => {
						ReportPopularTab();
					});
				ReportPopularTab();
				
				lobbyGUI.initializeTabGui(tabProvider, raceManager);
			}
			
			
			AppSettingsManager.Instance.ShouldUpdate = true;
			AppSettingsManager.Instance.getModifiersFromServer(player);
			
			lobbyGUI.OnMachinePress += onMachinePress;
			lobbyGUI.OnMachineFavoritePress += onMachineFavoritePress;
			lobbyGUI.OnOpenStore += onOpenCoinStore;
			lobbyGUI.OnOpenPremiumStore += OnOpenPremiumStore;
			if(lobbyStageSettings.hasFacebookConnect)
			{
				lobbyGUI.OnFacebookPress += OnFacebookInsenativePress;
			}
			lobbyGUI.OnCompetitionInfoPress += onCompetitionInfoPressed;
			
			// Any balance change can unlock or lock stages by their balance requirement, so locks
			// are recomputed.
			player.onBalanceChanged += updateLocksState;

			if(player.didConnectToFB()) {
				lobbyGUI.SetActiveFacebookConnectIncenative(false);
			}
			
			// Collect state events are only wired when the game has a lobby. OnDestroy checks the
			// same flag before unsubscribing.
			if (GameConfig.data.HAS_LOBBY) {
				AppEnvironment.instance.onCollectChange += collectChange;
				AppEnvironment.instance.onCoinStoreCollectChange += onCoinStoreCollectChange;
				
			}
			
			AdManager.instance.onInterstitialShow += OnInterstitalShwon;
			AdManager.instance.onInterstitialClosed += OnInterstitialClosed;
			AdManager.instance.onShowNetworkInterstital += onShowNetworkInterstital;
			AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;
			AdManager.instance.onShowPromotion += onShowPromotion;
			
			if(lobbyStageSettings.loadsBannersFromServer)
			{
				LobbyBannersHandler.getBannersPath(player);
			}
			
			if(lobbyStageSettings.hasDailyBonus) {
				showDailyBonus();
			}
			
			lobbyGUI.OnCollectPress += collectPressed;
			lobbyGUI.OnSettingsPress += onSettingsPress;
			lobbyGUI.OnContactUsPress += onContactUsPress;
			lobbyGUI.OnFanPageClick += onFanPagePress;
			lobbyGUI.OnMoreGamesPress += moreGamesPressed;
            lobbyGUI.OnChapterReplace += onChapterReplace;
			AppEnvironment.instance.onSpecialGift += onSpecialGift;
			AppEnvironment.instance.onSyncedFromServer += OnSyncFromServer;
			
			LoadingManager.sharedManager().setResourceRequestTag(lobbyStageSettings.lobbyTag);
			
			// Restores download indicators for stages whose bundles were already loading before
			// this lobby opened.
			foreach (StageRequirements req in GameConfig.data.STAGES_REQUIREMENTS) {
				string stageName = req.stageName;
				bool isStageDownloading = AssetBundleManager.instance.isStageCurrentlyLoading(getRequirementsForStage(stageName));
				lobbyGUI.setStageDownloadStatus(stageName, isStageDownloading);
			}
			
			if(LobbyMusic != null) {
				SoundManager.sharedManager().crossInBackgroundMusic(LobbyMusic);
			}
			
			AppEnvironment.instance.initiateCollectUpdate();
			
			// Compares the stored version with the app version before updating it. The What's New
			// screen therefore shows once per new version.
			if (!player.getLastPlayedVersion().Equals(GameConfig.data.APP_VERSION)) {
				if(lobbyStageSettings.hasWhatsNewScreen) {
					displayWhatsNewScreen();
				}
				
				player.updateLastPlayedVersion();
			}
			
			// Shows the connecting text and the current race machines. It also computes the
			// initial lock state before the first poll.
			setupRaceGui(RACE_CONNECTING);
			updateLocksState();
			if (lobbyStageSettings.hasBonusCollectIndication) {
				if(player.seenCollectIndic == false && AppEnvironment.instance.canCollect()){
					lobbyGUI.showBonusCollectIndiciation(lobbyStageSettings.lobbyTag);
				}
			}

			// Ends any ad transition begun by startStage and asks for the promotion tied to
			// opening the lobby.
			AdManager.instance.endTransition();
			AdManager.instance.showPromotion(AdManager.OPENED_LOBBY_PLACEMENT);

			if(stageData != null) {
				if(stageData.getStageDataType() == eStageDataType.USER_GIFT) {
					UserGift gift = (UserGift)stageData;
				}
			}
			
			// Locks are applied from any cached featured list right away. The server request
			// refreshes them through onFeaturedMachineUpdated later.
			if(GameConfig.data.HAS_FEATURED_MACHINE_FROM_SERVER) {
				AppEnvironment.instance.featuredMachineManager.onGetFeaturedMachinesSuccess += onFeaturedMachineUpdated;
				AppEnvironment.instance.featuredMachineManager.getFeaturedMachineFromServer(player);
				if(AppEnvironment.instance.featuredMachineManager.unlockedMachines != null){
					onFeaturedMachineUpdated();
				}
			}
		}
		
		/// <summary>
		/// Sends one analytics event with each tab's machine names joined by commas, for example
		/// "a,b,c" for three machines. Call it only when tabProvider is not null.
		/// </summary>
		private void ReportPopularTab() {
			Dictionary<string, string> eventArgs = new Dictionary<string, string>();
			eventArgs.Add("all_tab", string.Join(",", tabProvider.getMachinesListForTab(eTabType.ALL).ToArray()));
			eventArgs.Add("favorites_tab", string.Join(",", tabProvider.getMachinesListForTab(eTabType.FAVORITES).ToArray()));
			eventArgs.Add("popular_tab", string.Join(",", tabProvider.getMachinesListForTab(eTabType.POPULAR).ToArray()));
			eventArgs.Add("race_tab", string.Join(",", tabProvider.getMachinesListForTab(eTabType.RACE).ToArray()));
			eventArgs.Add("recent_tab", string.Join(",", tabProvider.getMachinesListForTab(eTabType.RECENT).ToArray()));
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("POPULAR_TAB_LOADED", eventArgs);
		}
		
		/// <summary>
		/// Queues a popup from an already loaded prefab. It launches at once only if the queue was
		/// empty; otherwise it waits for the earlier ones to close.
		/// </summary>
		private void addPauseLauncherWithPrefab(GameObject prefab, Action<Screen> launchAction) {
			var launcher = new ScreenLauncher(prefab, launchAction);
			pauseScreenLaunchers.Enqueue(launcher);

			if (pauseScreenLaunchers.Count == 1) {
				onPauseSpot();
			}
		}
		
		/// <summary>
		/// Same queueing as addPauseLauncherWithPrefab, but loads the prefab by name under the
		/// lobby tag. Returns the launcher so callers can attach close handlers.
		/// </summary>
		private ScreenLauncher addPauseLauncher(string prefabName, Action<Screen> launchAction) {
			var launcher = new ScreenLauncher(prefabName, lobbyStageSettings.lobbyTag, launchAction);
			pauseScreenLaunchers.Enqueue(launcher);
			
			if (pauseScreenLaunchers.Count == 1) {
				onPauseSpot();
			}

			return launcher;
		}

		/// <summary>
		/// Launches the head of the queue. Its close callback removes it and recurses, so queued
		/// popups show one after another. Nothing launches while the app is closing.
		/// </summary>
		private void onPauseSpot() {
			if (AppEnvironment.instance.isClosing) {
				return;
			}

			if (pauseScreenLaunchers.Count > 0) {
				var launcher = pauseScreenLaunchers.Peek();
				// Guards against launching the same head twice when this is called again before it
				// closes.
				if (!launcher.wasLaunched) {
					launcher.Launch(() => {
							pauseScreenLaunchers.Dequeue();
							onPauseSpot();
						});
				}
			}
		}

		/// <summary>
		/// Forwards the loading manager's event to listeners of onLoadingAnimationComplete, which
		/// may be none.
		/// </summary>
		private void onLobbyLoadingAnimationComplete() {
			if (onLoadingAnimationComplete != null) {
				onLoadingAnimationComplete();
			}
		}
		
		/// <summary>
		/// Awards at most one daily bonus per calendar day, based on the stored last played date.
		/// For example, with 3 days stored and a last visit yesterday, the count becomes 4 and the
		/// bonus shows. A visit two or more days ago resets the count to 1. A visit earlier today
		/// shows nothing.
		/// </summary>
		private void showDailyBonus() {
			bool yesterdayVisit = player.getLastPlayedDate().Date == DateTime.Now.AddDays(-1).Date;
			
			// A count of zero means no streak was recorded yet, so it starts at 1 whatever the
			// date.
			if(player.getConcurrentDaysPlayed() == 0) {
				player.setConcurrentDaysPlayed(1);
				player.setLastPlayedDate(DateTime.Now);
				ShowDailyBonus();
			}
			else if(yesterdayVisit) {
				player.setConcurrentDaysPlayed(player.getConcurrentDaysPlayed() + 1);
				player.setLastPlayedDate(DateTime.Now);
				ShowDailyBonus();
			}
			else if(player.getLastPlayedDate().Date < DateTime.Now.AddDays(-1).Date){
				player.setConcurrentDaysPlayed(1);
				player.setLastPlayedDate(DateTime.Now);
				ShowDailyBonus();
			}
		}
		
		/// <summary>
		/// Queues the bonus wheel popup. Winnings trigger the coin animation from the wheel button
		/// and then credit the balance through onDailyBonusWin.
		/// </summary>
		private void ShowDailyBonus() {
			
			GameObject dailyBonus = ResourceManager.sharedManager.LoadPrefab("DailyBonusScreen", lobbyStageSettings.lobbyTag);
			addPauseLauncherWithPrefab(dailyBonus,
				(Screen screen) => {
					var daily_bonus = screen.GetComponent<PandaDailyBonusWheel>();
					daily_bonus.SetupBonus(player, onFacebookConnectDone,
						(long coins, Vector3 buttonPosition) =>
						{
							lobbyGUI.shootCoinsAnimationFromPosition(buttonPosition);
							onDailyBonusWin(coins);
						});
				});
		}
		
		private void onDailyBonusWin(long coins) {
			player.addBalance(coins);
			lobbyGUI.setBalance(player.getBalance());
		}
		
		/// <summary>
		/// Unlocks each featured machine that has an entry in the stage requirements. Names without
		/// an entry are skipped.
		/// </summary>
		public void onFeaturedMachineUpdated() {
			foreach(string machine in AppEnvironment.instance.featuredMachineManager.unlockedMachines) {
				if(GameConfig.data.STAGES_REQUIREMENTS.Exists(delegate(StageRequirements x) {
					return x.stageName == machine;
				})) {
					updateLockStateMachine(machine, false);
				}
			}
			
		}
		/// <summary>
		/// Opens the connect reward screen with the reward computed for this player. On failure,
		/// the connect incentive button is shown again.
		/// </summary>
		private void OnFacebookInsenativePress()
		{
			int coinsCalculation = GameConfig.data.getFBConnectRewardForPlayer(player);
			FacebookConnectRewardScreen fb = FacebookConnectRewardScreen.Create(player, coinsCalculation);
			fb.onFacebookConnectDone = () => onFacebookConnectDone(coinsCalculation);
			fb.onFacebookConnectFail = () => lobbyGUI.SetActiveFacebookConnectIncenative(true);
		}
		
		/// <summary>
		/// Syncs preferences, credits any positive reward with a sound, and reports the login. Then
		/// it hides the incentive button and fetches account details. A reward of zero, as the
		/// trail passes for an already connected player, adds no coins but still reports.
		/// </summary>
		public void onFacebookConnectDone(long coinsCalculation)
		{
			AppEnvironment.instance.syncPlayerPrefs();
			if(coinsCalculation > 0)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
				
				player.addBalance(coinsCalculation);
				lobbyGUI.setBalance(player.getBalance());
			}
			
			FacebookManager.instance.reportFBLogin(player, "lobby");
			lobbyGUI.SetActiveFacebookConnectIncenative(false);
			FacebookManager.instance.getFacebookDetails(player);
			Dictionary<string, string> eventArgs = new Dictionary<string, string> {
				{"coin_reward", coinsCalculation.ToString()},
				{"premium_coins_reward", "0"}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", eventArgs);;
		}
		
		/// <summary>
		/// Lobby enter and exit are delegated entirely to the GUI animation sequences, which call
		/// onCompletion when done.
		/// </summary>
		public override void open(Action onCompletion) {
			lobbyGUI.runStageEnterAnimationSequence(onCompletion);
		}
		
		public override void close(Action onCompletion) {
			lobbyGUI.runStageExitAnimationSequence(onCompletion);
		}
	   
		public override void setStageTransitionButtonsEnabledStatus(bool isEnabled) {
			lobbyGUI.setStagesButtonEnabledStatus(isEnabled);
		}
		
		/// <summary>
		/// Interstitial visibility is tracked in openWindows so a download finishing behind the ad
		/// does not enter its stage.
		/// </summary>
		private void OnInterstitalShwon() {
			openWindows.Add(INTERSTITIAL_WINDOW_OPEN_STRING);
		}
		
		private void OnInterstitialClosed() {
			openWindows.Remove(INTERSTITIAL_WINDOW_OPEN_STRING);
		}
		
		/// <summary>
		/// Loads the gift screen prefab before the texture request. On success it shows the screen
		/// and grants the gift when the screen calls back. If the texture fails to load, the gift
		/// is granted at once without a screen.
		/// </summary>
		private void onSpecialGift(SpecialGift specialGift) {
			GameObject specialGiftScreen = ResourceManager.sharedManager.LoadPrefab("SpecialGiftScreen");
			specialGift.loadPromotionTexture(()=> {
				GameObject a = UnityEngine.Object.Instantiate(specialGiftScreen) as GameObject;
				SpecialGiftScreen giftScreen = a.GetComponent<SpecialGiftScreen>();
				giftScreen.Show(specialGift, () => {
					player.addBalance(specialGift.Coins);
					player.addLevel(specialGift.Levels);
					player.addPremiumBalance(specialGift.PremiumCoins);
					lobbyGUI.setLevel(player.getLevel());
					lobbyGUI.setBalance(player.getBalance());
					lobbyGUI.setPremiumBalance(player.getPremiumBalance());
					updateLocksState();
					
					Dictionary<string, string> eventArgs = new Dictionary<string, string> {
						{"gift_coins", specialGift.Coins.ToString()},
						{"gift_premium", specialGift.PremiumCoins.ToString()}
					};
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("ADMIN_GIFT", eventArgs);
				});
			}, () => {
				player.addBalance(specialGift.Coins);
				player.addLevel(specialGift.Levels);
				player.addPremiumBalance(specialGift.PremiumCoins);
				lobbyGUI.setLevel(player.getLevel());
				lobbyGUI.setBalance(player.getBalance());
				lobbyGUI.setPremiumBalance(player.getPremiumBalance());
				updateLocksState();
				
				Dictionary<string, string> eventArgs = new Dictionary<string, string> {
						{"gift_coins", specialGift.Coins.ToString()},
						{"gift_premium", specialGift.PremiumCoins.ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("ADMIN_GIFT", eventArgs);
			});
		}
		
		/// <summary>
		/// Refreshes every displayed stat and the locks after a server sync. The null check covers
		/// a sync arriving when no GUI is assigned.
		/// </summary>
		private void OnSyncFromServer() {
			if (lobbyGUI != null) {
				lobbyGUI.setLevel(player.getLevel());
				lobbyGUI.setBalance(player.getBalance());
				lobbyGUI.setPremiumBalance(player.getPremiumBalance());
				lobbyGUI.setLevelProgress(player.getLevel(), player.getScore());
				updateLocksState();
			}
		}
		
		/// <summary>
		/// Picks the lobby variant of the settings screen when configured. The screen is tracked as
		/// open until its close action runs.
		/// </summary>
		private void onSettingsPress() {
			ISettingsScreen a = null;
			if(lobbyStageSettings.hasSpecialLobbySettingsScreen) {
				a = SettingsScreen.CreateLobbySettings(lobbyStageSettings.lobbyTag, player.getDeviceId(), 
											  gameObject, player, lobbyStageSettings.hasWhatsNewScreen);
			} else {
				a = SettingsScreen.Create(lobbyStageSettings.lobbyTag, player.getDeviceId(), 
											  gameObject, player, lobbyStageSettings.hasWhatsNewScreen);
			}										  
			openWindows.Add(SETTINGS_WINDOW_OPEN_STRING);
			a.OnCloseAction = () => {
				openWindows.Remove(SETTINGS_WINDOW_OPEN_STRING);
			};
			AnalyticsManager.sharedManager().reportEvent("Opened Settings", null);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("SETTINGS_OPENED");
		}
		
		/// <summary>
		/// Instantiates the support form directly, outside the popup queue, and fills it with this
		/// player's data.
		/// </summary>
		private void onContactUsPress() {
			GameObject contactUs = ResourceManager.sharedManager.LoadPrefab("ContactUs", lobbyStageSettings.lobbyTag);
			GameObject contactUsScreen = UnityEngine.GameObject.Instantiate(contactUs) as GameObject;
			ContactUsScreen supportScreen = contactUsScreen.GetComponent<ContactUsScreen>();
			supportScreen.resourceTag = lobbyStageSettings.lobbyTag;
			supportScreen.setSupportFormData(player);
			
			AnalyticsManager.sharedManager().reportEvent("Opened Contact Us", null);
		}
		
		/// <summary>
		/// Opens the fan page with the device id and app id as query parameters, for example
		/// ?device_id=X&amp;app_id=Y.
		/// </summary>
		private void onFanPagePress() {
			string url = LANVIREL_URL_ADDRESS;
			url += "?";
			url += "device_id=" + player.getDeviceId();
			url += "&";
			url += "app_id=" + GameConfig.data.APP_ID;
			Tools.openUrl(url);
		}
		
		/// <summary>
		/// Queues one promotion popup at a time. A second request while one is shown is dropped
		/// with a warning, not queued.
		/// </summary>
		private void onShowPromotion(IPromotionData data, string placement) {
			if (openWindows.Contains(PROMOTION_OPEN_STRING)) {
				LogManager.instance.LogWarnning("Lobby: Promotion already open, will not open another one");
				return;
			}
			
			// Slider pack promotions are rejected here before anything is queued.
			if (data.promotionType == "slider_pack_promotion") {
				LogManager.instance.LogWarnning("Lobby: lobby does not support instantiation of slider pack promotions");
				return;
			}

			// The open flag is set only when the screen actually launches, not when it is queued,
			// so a queued promotion does not block downloads.
			var launcher = addPauseLauncher(data.prefabName, (Screen screen) => {
				openWindows.Add(PROMOTION_OPEN_STRING);
				IPromotionScreen promotionScreen = screen.gameObject.GetComponent(typeof(IPromotionScreen)) as IPromotionScreen;
				// A texture load failure closes the promotion screen, which leads to the
				// launcher's close handler.
				data.loadPromotionTexture((Texture2D textrue) => {
					LogManager.sharedManager.Log("Showing: " + data.promotionName);
					AnalyticsManager.sharedManager().reportEvent("Shown " + data.promotionName, null);
					promotionScreen.Construct(textrue, data, player);
				}, () => promotionScreen.Close());
				// Each promotion type needs its concrete screen class, so the cast fails for a
				// prefab that does not match its type string.
				if(data.promotionType.Equals("single_pack_promotion")) {
					(promotionScreen as SinglePackScreen).onPurchase = (CoinPackData pack, string reciept, string saleId) =>
						onPurchaseSinglePackScreen(pack, reciept, placement, saleId);
				} else if(data.promotionType.Equals("url_promotion")) {
					(promotionScreen as URLPromotionScreen).onPress = (string url) => Tools.openUrl(url);
				} else if(data.promotionType.Equals("fb_connection_promotion")) {
					(promotionScreen as FacebookPromotionScreen).onFacebookConnectDone = onFacebookConnectFBPromotionScreen;
				} else if (data.promotionType.Equals("email_promotion")) {
					(promotionScreen as EmailPromotionScreen).onSubmittedEmail = onEmailPromotionScreen;
				} else if (data.promotionType.Equals("video_promotion")) {
					(promotionScreen as VideoPromoScreen).onClick = onVideoPromoAction;
				}
			});
			
			// Clears the flag when the launched promotion closes.
			launcher.onScreenLauncherClose += () => {
				openWindows.Remove(PROMOTION_OPEN_STRING);
			};
		}
		
		/// <summary>
		/// Credits coins and, if positive, premium coins from the connect promotion, then reports
		/// the same reward event as onFacebookConnectDone.
		/// </summary>
		private void onFacebookConnectFBPromotionScreen(long coins, long premiumCoins) {
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
			player.addBalance(coins);
			lobbyGUI.setBalance(player.getBalance());
			if (premiumCoins > 0) {
				player.addPremiumBalance(premiumCoins);
				lobbyGUI.setPremiumBalance(player.getPremiumBalance());
			}
			Dictionary<string, string> eventArgs = new Dictionary<string, string> {
				{"coin_reward", coins.ToString()},
				{"premium_coins_reward", premiumCoins.ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", eventArgs);
		}
		
		/// <summary>
		/// Credits a pack bought from a single pack promotion and reports it with the promotion's
		/// placement and sale id.
		/// </summary>
		private void onPurchaseSinglePackScreen(CoinPackData pack, string reciept, string placement, string saleId) {
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
			player.addBalance(pack.totalCoins);
			lobbyGUI.setBalance(player.getBalance());
			long premiumCoins = pack.premiumCoins;
			if (premiumCoins > 0) {
				player.addPremiumBalance(premiumCoins);
				lobbyGUI.setPremiumBalance(player.getPremiumBalance());
			}
			CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE, placement, saleId);
		}
		
		/// <summary>
		/// Requests a rewarded video. On success, both rewards are credited and the animations
		/// start from the promo screen. On failure the screen just closes.
		/// </summary>
		private void onVideoPromoAction(VideoPromoScreen screen, long coinsReward, int gemsReward) {		
			AdManager.VideoAdRequest req = new AdManager.VideoAdRequest(coinsReward, gemsReward,
				(AdManager.VideoAdRequest request) => {
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
					player.addBalance(request.coinReward);
					player.addPremiumBalance(request.gemReward);
					lobbyGUI.setBalance(player.getBalance());
					
					// shoot numeric coins from video screen button.
					if (coinsReward > 0) {
						lobbyGUI.shootCoinsAnimationFromPosition(screen.transform.position);
					} 
					
					// shoot numeric premium coins from video screen button.
					if (gemsReward > 0) {
						lobbyGUI.shootPremiumCoinsAnimationFromPosition(screen.transform.position);
					}
					
					// close video promotion screen!
					screen.Close();
				},
				(AdManager.VideoAdRequest request) => {
					screen.Close();
				});
			
			AdManager.instance.showVideoAd(req);
		}
		
		private void onEmailPromotionScreen(long coins, long premiumCoins) {
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
			player.addBalance(coins);
			lobbyGUI.setBalance(player.getBalance());
			if (premiumCoins > 0) {
				player.addPremiumBalance(premiumCoins);
				lobbyGUI.setPremiumBalance(player.getPremiumBalance());
			}
		}
		
		/// <summary>
		/// Network interstitials bypass the popup queue and launch at once. Raising AdManager's
		/// show and close events here keeps openWindows updated through OnInterstitalShwon and
		/// OnInterstitialClosed.
		/// </summary>
		private void onShowNetworkInterstital(Texture2D texture, InterstitialData ad) {
			ScreenLauncher launcher = new ScreenLauncher("InterstitialScreen", lobbyStageSettings.lobbyTag,
				(Screen screen) => {
					InterstitialScreen network = screen.GetComponentInParent<InterstitialScreen>();
					network.loadInterstitial(texture, ad, player);
					if (AdManager.instance.onInterstitialShow != null) {
						AdManager.instance.onInterstitialShow();
					}
					network.OnClose = () => {
						if (AdManager.instance.onInterstitialClosed != null) {
							AdManager.instance.onInterstitialClosed();
						}
					};
					InterstitialManager.sharedManager().reportInterstitialShown(player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
				});
			launcher.Launch(()=>{});
		}
		
		/// <summary>
		/// Queues the sale promo popup. Buying opens the coin store, and closing the store also
		/// closes the promo.
		/// </summary>
		private void onSalePromoDisplay(Texture2D texture) {
			GameObject salePromoScreen = ResourceManager.sharedManager.LoadPrefab("SalePromoScreen", lobbyStageSettings.lobbyTag);
			addPauseLauncherWithPrefab(salePromoScreen,
				(Screen screen) => {
					LogManager.sharedManager.Log("on Sale Promo Display Lobby");
					SalePromoScreen salePromo = screen.gameObject.GetComponent<SalePromoScreen>();
					salePromo.loadImage(texture);
					openWindows.Add(SALE_PROMO_OPEN_STRING);
					AnalyticsManager.sharedManager().reportEvent("Opened Sale Promo", null);
					// If the store is already open, the promo just closes instead of opening a
					// second store.
					salePromo.onSalePromoBuy = (SalePromoScreen salePromoScreen) => {
						if (CoinStoreManager.instance.isCoinStoreOpen) {
							LogManager.sharedManager.LogError("Trying to open coin store from promo: coin store already open");
							salePromo.onClose();
						} else {
							AnalyticsManager.sharedManager().reportEvent("Opened Coin Store from Sale Promo", null);
							tryOpenCoinStore(StoreCurrencyType.COINS, (ICoinStoreScreen coinStore) => coinStore.onCoinStoreClosed += () => salePromo.onClose());
						}
					};
					salePromo.onSalePromoClosed = () => openWindows.Remove(SALE_PROMO_OPEN_STRING);
				});
		}
		
		/// <summary>
		/// Forwards the environment's collect countdown text and availability to the GUI.
		/// </summary>
		private void collectChange(string newCollectString, bool canCollect) {
			lobbyGUI.setCollectState(canCollect, newCollectString);
		}
		
		/// <summary>
		/// Updates both the lobby button and the coin store's collect component, if one is still
		/// present.
		/// </summary>
		private void onCoinStoreCollectChange(string newCollectString, bool canCollect) {
			lobbyGUI.setCoinStoreCollectState(canCollect, newCollectString, player.hasTakenCoinStoreBonus);
			if (coinStoreCollectComponentObject != null) {
				CoinStoreCollectComponent collect = coinStoreCollectComponentObject.GetComponent<CoinStoreCollectComponent>();
				if (collect != null) {
					collect.onStateChange(canCollect);
				}
			}
		}
		
		/// <summary>
		/// Does nothing unless a collect is available. When the progressive collect bonus is
		/// enabled and complete, the bonus screen is queued, the progress is reset, and the balance
		/// refreshes after that screen closes. Otherwise the balance updates at once and a
		/// first-time collect hint is cleared.
		/// </summary>
		private void collectPressed() {
			if(AppEnvironment.instance.canCollect()) {
				int collectAmount = AppEnvironment.instance.Collect();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
				if(GameConfig.data.HAS_COLLECT_COMPONENT_BONUS && AppEnvironment.instance.isProgressiveCollectCompleted() == true)
				{
					int win_index = AppEnvironment.instance.getProgressiveCollectWinIndex();
					AppEnvironment.instance.resetProgressiveCollect();
					addPauseLauncherWithPrefab(ResourceManager.sharedManager.LoadPrefab("ProgressiveCollectBonus", lobbyStageSettings.lobbyTag),
						(Screen screen) => {
							screen.gameObject.GetComponent<VegasSlotsCollectBonus>().runCollectBonusScreen(collectAmount, player.getLevel());
							screen.gameObject.GetComponent<VegasSlotsCollectBonus>().onScreenClose += () => {
								lobbyGUI.setBalance(player.getBalance(), 3);
							};
						});
				}
				else
				{
					lobbyGUI.setBalance(player.getBalance(),2);
					lobbyGUI.shootCoinsAnimation();
					if (lobbyStageSettings.hasBonusCollectIndication) {
						if(player.seenCollectIndic == false) {
							lobbyGUI.destroyBonusCollectIndiciation();
							player.seenCollectIndic = true;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Reached through the collect component's event wired in tryOpenCoinStore; coins animate
		/// from the position captured there.
		/// </summary>
		private void onCoinstoreCollectPress() {
			if(AppEnvironment.instance.canCollectCoinStoreBonus()) {
				lobbyGUI.disableCoinStoreCollectIndication();
				AppEnvironment.instance.CollectCoinStoreBonus();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
				lobbyGUI.setBalance(player.getBalance(), 2);
				lobbyGUI.shootCoinsAnimationFromPosition(coinStoreCollectButtonPosition);
			}
		}

		/// <summary>
		/// Requests the store for a currency. Wiring runs only if the callback delivers a store; a
		/// null store does nothing. onGotCoinStore runs last, after the store is tracked as open.
		/// </summary>
		private void tryOpenCoinStore(StoreCurrencyType currencyType, Action<ICoinStoreScreen> onGotCoinStore = null) {
			CoinStoreManager.instance.getCoinStore(lobbyStageSettings.lobbyTag, this.gameObject, currencyType, (ICoinStoreScreen coinStore) => {
				if(coinStore != null) {
					// Stores the collect component so later collect state changes and the collect
					// animation position can reach it.
					CoinStoreCollectComponent collect = coinStore.getCoinstoreScreenObject().GetComponent<CoinStoreCollectComponent>();
					if( collect != null) {
							this.coinStoreCollectComponentObject = collect.gameObject;
							collect.setCollectState(AppEnvironment.instance.canCollectCoinStoreBonus(),player.hasTakenCoinStoreBonus);
							collect.setCollectAmount(AppEnvironment.instance.getCollectCoinStoreAmount());
							collect.onCollect += onCoinstoreCollectPress;
							this.coinStoreCollectButtonPosition = collect.collectButton.transform.position;
					}
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN");
					openWindows.Add(COIN_STORE_OPEN_STRING);
					// The balance is credited at once, but the display waits for the optional
					// success message. Coin animation depends on pack.coins being positive, while
					// the credited amount is pack.totalCoins.
					coinStore.onStorePurchase = (CoinPackData pack, string reciept) => {					
						player.addBalance(pack.totalCoins);
						
						if (0 < pack.premiumCoins) {
							lobbyGUI.shootPremiumCoinsAnimationFromPosition(coinStore.PurchasedItemPosition);
						}
						
						if (0 < pack.coins) {
							if (GameConfig.data.HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN) {
								lobbyGUI.displayPurchaseSuccessfulMessage(pack.totalCoins, () => {
										lobbyGUI.shootCoinsAnimationFromPosition(coinStore.PurchasedItemPosition);
										lobbyGUI.setBalance(player.getBalance());
									});
							} else {
								lobbyGUI.shootCoinsAnimationFromPosition(coinStore.PurchasedItemPosition);
								lobbyGUI.setBalance(player.getBalance());
							}
						}
						
						// Premium coins are added even when zero. Their display updates right
						// away, separate from the coin display path.
						player.addPremiumBalance(pack.premiumCoins);
						lobbyGUI.setPremiumBalance(player.getPremiumBalance());
						
						CoinStoreManager.ReportPurchase(player, pack, reciept, coinStore.type.ToString(), "COIN_STORE", CoinStoreManager.instance.coinStoreSaleId);
					};
					// Subscribed with += so handlers added by callers, like the sale promo's, are
					// kept.
					coinStore.onCoinStoreClosed += () => openWindows.Remove(COIN_STORE_OPEN_STRING);
					if (onGotCoinStore != null) {
						onGotCoinStore(coinStore);
					}
				}
			});
		}

		private void onOpenCoinStore() {
			tryOpenCoinStore(StoreCurrencyType.COINS);
		}

		private void OnOpenPremiumStore() {
			tryOpenCoinStore(StoreCurrencyType.PREMIUM_COINS);
		}

		/// <summary>
		/// Binds the player and fills the GUI with balances, level and stage requirements. The
		/// extension, if present, is created last with the same player.
		/// </summary>
		public override void setPlayer(Player player) {
			this.player = player;
			lobbyGUI.setStagesRequirements(GameConfig.data.STAGES_REQUIREMENTS);
			lobbyGUI.setBalanceImmediate(player.getBalance());
			lobbyGUI.setPremiumBalanceImmediate(player.getPremiumBalance());
			lobbyGUI.setLevelProgress(player.getLevel(), player.getScore());
			lobbyGUI.setLevel(player.getLevel());

			if(m_LobbyExtension != null) {
				m_LobbyExtension.Create(player, lobbyStageSettings);
			}
		}
		
		public override string getStageName() {
			return lobbyStageSettings.lobbyTag;
		}

		public override void setOpenTriggerType(StageOpenTriggerType openTriggerType) {
			lobbyGUI.setStageOpenTriggerType(openTriggerType);
		}

		public override IStageData getStageData() {
			return stageData;
		}
		
		/// <summary>
		/// Linear search by name. Returns null and logs an error when no requirement matches.
		/// </summary>
		private StageRequirements getRequirementsForStage(string stageName) {
			foreach (StageRequirements req in GameConfig.data.STAGES_REQUIREMENTS) {
				if (req.stageName.Equals(stageName))
					return req;
			}
			LogManager.instance.LogError(string.Format("Could not find {0} in transfarableStages", stageName));
			return null;
		}
		
		/// <summary>
		/// Entry point for a machine tap. Download, preview and launch all follow from the
		/// StageOpener callbacks.
		/// </summary>
		protected void onMachinePress(string machine) {
			m_stageOpener.startOpenStageRequest(machine, player);
		}

		/// <summary>
		/// Toggles the machine in the player's favorites. Nothing happens when no tab provider is
		/// attached.
		/// </summary>
		private void onMachineFavoritePress(string machine)
		{
			if(tabProvider != null)
			{
				List<string> favoriteMachines = player.lobbyPlayerPrefrenceData.getFavoriteMachines();
				if(favoriteMachines.Contains(machine))
				{
					player.lobbyPlayerPrefrenceData.removeMachineFromFavorites(machine);
				}
				else
				{
					player.lobbyPlayerPrefrenceData.addMachineToFavorites(machine);
				}
			}
		}

		
		/// <summary>
		/// Shows the more games screen once its textures arrive, outside the popup queue, tracked
		/// in openWindows until it closes.
		/// </summary>
		private void moreGamesPressed() {
			AdManager.instance.showMoreGames((Texture2D background, List<Texture2D> textures) => {
				ScreenLauncher launcher = new ScreenLauncher("MoreGamesScreen", lobbyStageSettings.lobbyTag, (Screen screen) => {
					MoreGamesScreen moreGames = screen.GetComponentInParent<MoreGamesScreen>();
					List<MoreGamesTileData> gamesList = AdManager.instance.getMoreGamesTilesList();
					moreGames.loadMoreGames(gamesList, textures, background);
					openWindows.Add(MORE_GAMES_WINDOW_OPEN_STRING);
					moreGames.OnClose = () => {
						openWindows.Remove(MORE_GAMES_WINDOW_OPEN_STRING);
					};
				});
				launcher.Launch(()=>{});
			});
		}

		/// <summary>
		/// Local downloads always open. Others open only if auto entry is enabled, no tracked popup
		/// is open, and the GUI agrees for that stage.
		/// </summary>
		private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo) {
			return downloadInfo.localDownload || 
				(shouldEnterStageAfterDownload && openWindows.Count == 0 &&
					lobbyGUI.ShouldEnterStageAfterDownload(downloadInfo.stageName));
		}

		private void onRaceEnd()
		{
		}

		/// <summary>
		/// Shows the preview screen when the player wants previews, the lobby supports them, and
		/// the stage is not excluded. Otherwise it launches directly.
		/// </summary>
		private void openStage(string stageName) {
			if (player.showMachinePreviewScreen &&
				lobbyStageSettings.hasMachinePreviewScreen &&
				!lobbyStageSettings.excludedPreviewScreenStages.Contains(stageName)) {
				openPreviewScreen (stageName);
			} else {
				startStage (stageName);
			}
		}

		/// <summary>
		/// Holds the stage bundle while the preview is up. Both confirm and cancel release it; only
		/// confirm goes on to startStage. A missing prefab logs and launches directly.
		/// </summary>
		private void openPreviewScreen(string stageName) {
			GameObject previewScreenPrefab = ResourceManager.sharedManager.LoadPrefab ("MachineDescription", stageName);
			
			if (previewScreenPrefab != null) {
				AssetBundleManager.instance.HoldLoadedBundle(stageName, PREVIEW_SCREEN_HOLDER_KEY);				
				MachineSettings machineSettings = ResourceManager.sharedManager.LoadPrefab("machineSettingsPrefab", stageName).GetComponent<MachineSettings>();
				AbstractPreviewScreen previewScreen = AbstractPreviewScreen.Create(this.gameObject, lobbyStageSettings.lobbyTag, player, () => {
						AssetBundleManager.instance.ReleaseLoadedBundle(stageName, PREVIEW_SCREEN_HOLDER_KEY);
						startStage(stageName);
					}, previewScreenPrefab, machineSettings, () => AssetBundleManager.instance.ReleaseLoadedBundle(stageName, PREVIEW_SCREEN_HOLDER_KEY));
			} else {
				LogManager.sharedManager.LogError("Requested to open machine preview screen but didn't find machine preview prefab for stage: " + stageName);
				startStage (stageName);
			}
		}

		/// <summary>
		/// Reports the entry and runs the launch animation. The stage opens only when the animation
		/// completes, which also sets enteredStage.
		/// </summary>
		private void startStage(string stageName) {
			if (!enteredStage) {
				Dictionary<string, string> eventArgs = new Dictionary<string, string>();
				eventArgs.Add("stage_entered", stageName);
				if(tabProvider != null)
				{
					player.lobbyPlayerPrefrenceData.addMachineToRecent(stageName);
					// List.IndexOf gives -1 when the stage is not in the current tab, and -1 is
					// what gets reported.
					int stagePositionOnTab = tabProvider.getMachinesListForTab(lobbyGUI.CurrentTabType).IndexOf(stageName);
					eventArgs.Add("lobby_tab", lobbyGUI.CurrentTabType.ToString());
					eventArgs.Add("stage_position_on_page", stagePositionOnTab.ToString());
				}
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("STAGE_ENTER_FROM_LOBBY", eventArgs);
				m_CurrentLoadingStage = stageName;
				AdManager.instance.startTransition();
				lobbyGUI.SetUIStatus(false);
				lobbyGUI.runStageLaunchAnimationSequence(stageName, () => {
					if(LobbyMusic != null && LobbyMusic != null) {
						SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
						LobbyMusic = null;
					}

					// Hands the race data to the next stage, so race play is tracked there.
					if (raceStageData != null) {
						AppEnvironment.instance.setPendingStageData(stageName,raceStageData);
					}
					m_stageOpener.openStage(stageName);
					enteredStage = true;
				});
			}
		}

		/// <summary>
		/// Each download callback goes first to the GUI and then to the trail manager, if any.
		/// </summary>
		private void onStageDownloadStarted(string stageName) {
			AdManager.instance.showPromotion(AdManager.STARTED_DOWNLOADING_MACHINE_PLACEMENT);
			lobbyGUI.onStageDownloadStarted(stageName);
			if (m_trailManager != null) {
				m_trailManager.onStageDownloadStarted(stageName);
			}
		}

		private void onDownloadProgressChange(string stageName, float progress) {
			lobbyGUI.setStageDownloadProgress(stageName, progress);
			if (m_trailManager != null) {
				m_trailManager.onDownloadProgressChange(stageName, progress);
			}
		}
		
		/// <summary>
		/// Unloads other stage bundles before updating the GUI, keeping those of this stage and of
		/// the one being launched.
		/// </summary>
		private void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo) {
			unloadOtherLoadedBundles(stageName, m_CurrentLoadingStage);
			lobbyGUI.onStageDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
			if (m_trailManager != null) {
				m_trailManager.onDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
			}
		}
		
		
		/// <summary>
		/// Unsubscribes ad, player and environment handlers and stops updating app settings.
		/// AdManager is skipped if it was already destroyed.
		/// </summary>
		private void OnDisable() {
			AppSettingsManager.Instance.ShouldUpdate = false;
			LogManager.sharedManager.Log("On Disable");
			if (!AdManager.wasDestroyed) {
				AdManager.instance.onShowNetworkInterstital -= onShowNetworkInterstital;
				AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
				AdManager.instance.onInterstitialShow -= OnInterstitalShwon;
				AdManager.instance.onInterstitialClosed -= OnInterstitialClosed;
				AdManager.instance.onShowPromotion -= onShowPromotion;
			}
			if(player != null) {
                player.onBalanceChanged -= updateLocksState;
			}
			
			AppEnvironment.instance.onCollectChange -= collectChange;
			AppEnvironment.instance.onCoinStoreCollectChange -= onCoinStoreCollectChange;
			AppEnvironment.instance.onSpecialGift -= onSpecialGift;
			AppEnvironment.instance.onSyncedFromServer -= OnSyncFromServer;
			m_stageOpener.Unsubscribe();
		}

        /// <summary>
        /// Replaces the scene right away when the chapter bundles are loaded. Otherwise it starts
        /// their download, showing the download state only when there is something to download.
        /// </summary>
        private void onChapterReplace(string nextChapterSceneName)
        {
			StageRequirements nextStageRequirements = getRequirementsForStage(nextChapterSceneName);
			bool isStageLoaded = AssetBundleManager.instance.isStagesAssetBundleLoaded(nextStageRequirements);
			if(isStageLoaded)
			{
				AppEnvironment.instance.ReplaceCurrentStageWithStageScene(nextChapterSceneName, true, null);
			}
			else
			{
				if (AssetBundleManager.instance.needToDownloadStage(nextStageRequirements)) {
					lobbyGUI.onStageDownloadStarted(nextChapterSceneName);
				}
				AssetBundleManager.instance.DownloadAssetBundlesForStage(nextStageRequirements);
			}
        }
		
		/// <summary>
		/// Removes the handlers added in Awake, Start and setupRace, using the same feature flags
		/// so only subscribed handlers are targeted.
		/// </summary>
		private void OnDestroy() {
			LoadingManager.sharedManager().onLoadingAnimationComplete -= onLobbyLoadingAnimationComplete;
			lobbyGUI.OnMachinePress-= onMachinePress;
			lobbyGUI.OnMachineFavoritePress -= onMachineFavoritePress;
			lobbyGUI.OnOpenStore -= onOpenCoinStore;
			if(lobbyStageSettings.hasFacebookConnect) {
				lobbyGUI.OnFacebookPress -= OnFacebookInsenativePress;
			}
			if (raceManager != null) {
				raceManager.onRaceStateChange -= this.onRaceStateChange;
				raceManager.onRaceInfoPollingSuccess -= onRaceInfoPollingSuccess;
				raceManager.timeUpdateEvent -= updateRaceTimer;
				raceManager.raceTimeOverEvent -= onRaceTimeOver;
				raceManager.gotNoRaceResponse -= this.onNoRaceResponse;
			}
			if(player != null){
				player.onBalanceChanged -= updateLocksState;
			}
			if (GameConfig.data.HAS_LOBBY) {
				AppEnvironment.instance.onCollectChange -= collectChange;
				AppEnvironment.instance.onCoinStoreCollectChange -= onCoinStoreCollectChange;
			}
			if (AdManager.wasDestroyed == false) {
				AdManager.instance.onInterstitialShow -= OnInterstitalShwon;
				AdManager.instance.onInterstitialClosed -= OnInterstitialClosed;
				AdManager.instance.onShowNetworkInterstital -= onShowNetworkInterstital;
				AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
				AdManager.instance.onShowPromotion -= onShowPromotion;
			}
			lobbyGUI.OnCollectPress -= collectPressed;
			lobbyGUI.OnSettingsPress -= onSettingsPress;
			lobbyGUI.OnMoreGamesPress -= moreGamesPressed;
			lobbyGUI.OnChapterReplace -= onChapterReplace;
			AppEnvironment.instance.onSpecialGift -= onSpecialGift;
			AppEnvironment.instance.onSyncedFromServer -= OnSyncFromServer;
			if(GameConfig.data.HAS_FEATURED_MACHINE_FROM_SERVER) {
				AppEnvironment.instance.featuredMachineManager.onGetFeaturedMachinesSuccess -= onFeaturedMachineUpdated;
			}
			m_stageOpener.Unsubscribe();
		}

		/// <summary>
		/// Recomputes every stage's lock with isStageLocked and pushes each result to the GUI.
		/// </summary>
		private void updateLocksState() {
            List<StageRequirements> reqList = GameConfig.data.STAGES_REQUIREMENTS;
            foreach (StageRequirements req in reqList) {
                updateLockStateMachine(req.stageName, isStageLocked(req));
            }
        }

		private void updateLockStateMachine(string machineName, bool isStageLocked) {
			lobbyGUI.setStageLockState(machineName, isStageLocked);
		}

		// Return whether of not the player can open the stage he selected
		private bool isStageLocked(StageRequirements requirements) {
			// Checks run in order, and the first match unlocks: active race machine, featured
			// machine, a preference override equal to "yes", persistent open state, then balance
			// and level. For example, with required balance 5000 and level 10, a player at 6000
			// coins and level 12 unlocks it, and the unlock is saved.
			string yes = "yes";

			// Race, if machine in race is open right away
			if (raceManager != null && raceManager.isRaceEnabled && raceManager.isRaceConnected && raceManager.raceMachines != null &&
				raceManager.raceMachines.Contains(requirements.stageName))
			{
				return false;
			}

			if(GameConfig.data.HAS_FEATURED_MACHINE_FROM_SERVER && AppEnvironment.instance.featuredMachineManager.unlockedMachines != null) {
				for(int i = 0; i < AppEnvironment.instance.featuredMachineManager.unlockedMachines.Length; i++) {
					if(AppEnvironment.instance.featuredMachineManager.unlockedMachines[i] == requirements.stageName) {
						return false;
					}
				}
			}

			if (PlayerPreferencesWriter.HasKey(STAGE_UNLOCKED_STRING + requirements.stageName)) {
				string overridePreference = PlayerPreferencesWriter.GetString(STAGE_UNLOCKED_STRING + requirements.stageName);
				if (overridePreference.Equals(yes)) {
					return false;
				}
			}

			// An already open stage is also written to preferences when it has a balance
			// requirement.
			if (LobbyPersistentData.instance.IsStageOpen(requirements.stageName)) {
				if (requirements.requiredBalance > 0) {
					StageUnlock.setStageUnlockedToPlayerPreferences(requirements.stageName);
				}
				return false;
			}

			if (player.getBalance() >= requirements.requiredBalance && player.getLevel() >= requirements.requiredLevel) {
				LobbyPersistentData.instance.SetStageUnlocked(requirements.stageName);
				if (requirements.requiredBalance > 0) {
					StageUnlock.setStageUnlockedToPlayerPreferences(requirements.stageName);
				}
				return false;
			}

			// Locked only when no rule above applied.
			return true;
		}
		
		
		/// <summary>
		/// Queues the What's New popup; it needs no setup beyond loading.
		/// </summary>
		private void displayWhatsNewScreen() {
			GameObject whatsNew = ResourceManager.sharedManager.LoadPrefab("WhatsNewScreen", lobbyStageSettings.lobbyTag);
			addPauseLauncherWithPrefab(whatsNew,
				(Screen screen) => {
					
				});
		}
		
		/// <summary>
		/// Creates the win screen directly. The reward was already credited by the caller, so every
		/// close path only refreshes the balance display.
		/// </summary>
		private void displayCompetitionWinScreen(string title, string text, string reward) {
			GameObject winCompetitionScreen = ResourceManager.sharedManager.LoadPrefab("CompetitionWinScreen");
			GameObject win = GameObject.Instantiate(winCompetitionScreen) as GameObject;
			ICompetitionWinScreen win_screen = win.GetComponent<ICompetitionWinScreen>();
			win_screen.Create(title, text, reward);
			win_screen.OnClose = () => lobbyGUI.setBalance(player.getBalance());
			win_screen.OnCollect = () => {
				lobbyGUI.shootCoinsAnimationFromPosition(win_screen.CollectButtonPosition);
				lobbyGUI.setBalance(player.getBalance());
			};
			win_screen.OnCollectShare = () => lobbyGUI.setBalance(player.getBalance());;
		}
		
		/// <summary>
		/// Unloads every loaded bundle except the lobby's own and those required by the downloaded
		/// or launching stage. A null or empty stage name keeps nothing.
		/// </summary>
		private void unloadOtherLoadedBundles(string downloadedStage, string currentLoadingStage) {
			StageRequirements downloadedReq = string.IsNullOrEmpty(downloadedStage) ? 
				null : GameConfig.data.getStageRequirements(downloadedStage);
			StageRequirements loadingReq = string.IsNullOrEmpty(currentLoadingStage) ?
				null : GameConfig.data.getStageRequirements(currentLoadingStage);
			
			// Iterates over a copy of the keys, so the dictionary may change while bundles unload.
			List<string> allLoadedBundles = new List<string>(AssetBundleManager.instance.loadedAssetBundles.Keys);
			foreach (string bundleName in allLoadedBundles) {
				if (bundleName == getStageName()) {
					continue;
				}
				
				bool isRequiredByDownloadedStage = 
					downloadedReq != null && downloadedReq.requiredAssetBundles.Contains(bundleName);
					
				bool isRequiredByLoadingStage = 
					loadingReq != null && loadingReq.requiredAssetBundles.Contains(bundleName);
				
				bool shouldKeepBundle = isRequiredByDownloadedStage || isRequiredByLoadingStage;
				
				if (!shouldKeepBundle) {
					AssetBundleManager.instance.UnloadAssetBundle(bundleName, "DEFAULT");
				}
			}
		}	
		
		
		/// <summary>
		/// Connects the optional trail manager. The connect reward is zero for a player already
		/// connected. Challenge response stage data is passed through, and trail stage requests go
		/// to the stage opener.
		/// </summary>
		private void setupTrail() {
			m_trailManager = (ITrailManager)GetComponent(typeof(ITrailManager));
			if (m_trailManager != null) {
				onLoadingAnimationComplete += m_trailManager.onLoadingaAnimationComplete;
				m_trailManager.setupTrail(lobbyGUI, this, player.trailData, player, lobbyStageSettings);
				if(player.didConnectToFB()){
					m_trailManager.onFBConnect = ()=>onFacebookConnectDone(0);
				}else{
					m_trailManager.onFBConnect = ()=>onFacebookConnectDone(GameConfig.data.getFBConnectRewardForPlayer(player));
				}
				if ((stageData != null) && (stageData.getStageDataType().Equals(eStageDataType.CHALLENGE_RESPONSE))) {
					m_trailManager.resolveStageData(stageData);
				}
				m_trailManager.setTrailChapters();
				m_trailManager.onStageOpen += m_stageOpener.startOpenStageRequest;
			}
		}
		
		/// <summary>
		/// Reuses an existing race manager object found by its clone name, or creates one. Polling
		/// is started only for a newly created manager; a found one keeps its own state.
		/// </summary>
		private void setupRace() {
			bool raceAlreadyExists = true;
			if(lobbyStageSettings.hasRace) {
				GameObject raceManagerGameObject = GameObject.Find("RaceManager(Clone)");
			
				if(raceManagerGameObject == null) {
					raceManager = RaceManager.createRace(player, lobbyStageSettings.lobbyTag);
				} else {
					raceAlreadyExists = false;
					raceManager = raceManagerGameObject.GetComponent<RaceManager>();
				}

				raceManager.onRaceInfoPollingSuccess += onRaceInfoPollingSuccess;
				raceManager.timeUpdateEvent += updateRaceTimer;
				raceManager.raceTimeOverEvent += onRaceTimeOver;
				raceManager.onRaceStateChange += this.onRaceStateChange;
				raceManager.gotNoRaceResponse += this.onNoRaceResponse;

				if(raceAlreadyExists) {
					raceManager.StartPollingInfo();
				}
				// Race data and the reward check are set up after the handlers, so a response
				// cannot arrive before them.
				raceStageData = new RaceStageData(raceManager);
				raceManager.checkForReward(onRaceRewardResponse);
			}
		}
		
		/// <summary>
		/// Ignored while waiting for the first poll after resume. Otherwise it reuses the GUI's
		/// leaderboard or instantiates one, anchors it to the main camera, parents it to the lobby
		/// and offsets it by -2 on z.
		/// </summary>
		private void onCompetitionInfoPressed() {
			if (shouldRegenerateBoardOnNextPoll) {
				return;
			}

			//code to unpause board is handled in the prefab inside the race leaderboard script
			if(raceManager != null && raceManager.isRaceEnabled && raceManager.isRaceConnected) {
				IRaceLobbyGUI lobbyGui = (IRaceLobbyGUI)this.lobbyGUI.gameObject.GetComponent(typeof(IRaceLobbyGUI));
				if (lobbyGui != null) {
					raceLeaderboard = lobbyGui.raceLeaderboard;//protect against extrenme cases of lag lobby will spawn extra boards
					if(raceLeaderboard != null) {
						raceLeaderboard.GetComponent<RaceLeaderboardScript>().setLobbyStateOpen();
						raceLeaderboard.GetComponent<RaceLeaderboardScript>().onRaceInfoPollingSuccess();
					} else {
						GameObject raceLeaderboardGameObject = ResourceManager.sharedManager.LoadPrefab("RaceLeaderboard", lobbyStageSettings.lobbyTag);
						raceLeaderboard = Instantiate(raceLeaderboardGameObject) as GameObject;
						raceLeaderboard.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
						raceLeaderboard.transform.parent = this.gameObject.transform;
						raceLeaderboard.transform.localPosition = raceLeaderboard.transform.localPosition+ new Vector3(0f,0f,-2f);
						RaceLeaderboardScript script = raceLeaderboard.GetComponent<RaceLeaderboardScript>();
						script.grayOutLeaderboardOnMachineEnter(false);
						script.setLobbyStateOpen();
						script.setRaceManager(raceManager);
						
						lobbyGui.raceLeaderboard = raceLeaderboard;
					}
				}
			} else {
				// Without an active connected race, it explains why: not active when connected, no
				// connection otherwise.
				IRaceLobbyGUI lobbyGui = (IRaceLobbyGUI)this.lobbyGUI.gameObject.GetComponent(typeof(IRaceLobbyGUI));
				if(raceManager != null) {
					if(raceManager.isRaceConnected) {
						lobbyGui.showRaceNotActive();
					} else {
						lobbyGui.showRaceNoConnection();
					}
				}
			}
		}
		
		/// <summary>
		/// Refreshes locks and the GUI machine list only when the stored list is missing, differs
		/// in length, or lacks one of the current race machines.
		/// </summary>
		private void onRaceInfoPollingSuccess() {
			if(shouldRegenerateBoardOnNextPoll) {
				shouldRegenerateBoardOnNextPoll = false;
			}

			bool arraysEqual = false;
			//update game buttons on the bottom of the screen
			if(activeLobbyRaceMachines != null && activeLobbyRaceMachines.Length == raceManager.raceMachines.Count) {
				foreach(string machine in activeLobbyRaceMachines) {
					if(!raceManager.raceMachines.Contains(machine)) {
						arraysEqual = true;
						break;
					}
				}
			} else {
				arraysEqual = true;
			}
			// The flag is true when the lists differ, despite its name.
			if(arraysEqual) {
				updateLocksState();
				activeLobbyRaceMachines = raceManager.raceMachines.ToArray();
				lobbyGUI.setCompetitionMachinesByName(raceManager.raceMachines.ToArray());
			}

			//update the board
			if (raceLeaderboard != null && raceManager.isRaceEnabled) {
				raceLeaderboard.GetComponent<RaceLeaderboardScript>().onRaceInfoPollingSuccess();
			}
		}
		
		/// <summary>
		/// Skipped while waiting for the post-resume poll. Otherwise it updates the lobby timer and
		/// any leaderboard.
		/// </summary>
		private void updateRaceTimer() {
			if (shouldRegenerateBoardOnNextPoll) {
				return;
			}

			if(raceManager.isRaceConnected && raceManager.isRaceEnabled) {
				lobbyGUI.setCompetitionTimeLeft(raceManager.formattedRaceTime);
			}
			
			if (raceLeaderboard != null && raceManager.isRaceEnabled) {
				raceLeaderboard.GetComponent<RaceLeaderboardScript>().updateRaceTimer();
			}
		}
		
		/// <summary>
		/// Credits the reward first, so the win screen's close callbacks show the new balance.
		/// </summary>
		private void onRaceRewardResponse(long reward, string text) {
			player.addBalance(reward);
			displayCompetitionWinScreen(null, text, Tools.getNumericFormatString(reward));
		}
		
		/// <summary>
		/// Shows the race machines and either the race time or the no-connection text, then
		/// refreshes locks. timerText is shown only when there is no enabled race. The Unity bool
		/// test also treats a destroyed manager as absent.
		/// </summary>
		private void setupRaceGui(string timerText = RACE_CONNECTING) {
			if(raceManager && raceManager.isRaceEnabled) {
				activeLobbyRaceMachines = raceManager.raceMachines.ToArray();
				lobbyGUI.setCompetitionMachinesByName(activeLobbyRaceMachines);
				if(raceManager.isRaceConnected) {
					lobbyGUI.setCompetitionTimeLeft(raceManager.formattedRaceTime);
					lobbyGUI.setCompetitionActive(true);
					updateLocksState();
				} else {
					lobbyGUI.setCompetitionTimeLeft(RACE_NO_CONNECTION);
					lobbyGUI.setCompetitionActive(false);
					updateLocksState();
				}
			} else {
				lobbyGUI.setCompetitionActive(false);
				updateLocksState();
				lobbyGUI.setCompetitionTimeLeft(timerText);
			}
		}
		
		/// <summary>
		/// The checks are independent, and several may run for one transition. For example, first
		/// connection to active runs the new-race block and the final block, so setupRaceGui is
		/// called twice.
		/// </summary>
		private void onRaceStateChange(e_raceStates previousState, e_raceStates currentState) {
			//reset the race info, we will need that to reguenrate the board in lobby, in other stages it dosent matter
			if (previousState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE) && 
				currentState.Equals(e_raceStates.CONNECTED_WITH_NO_RACE_STATE)) {
				// An active race just ended while connected, so the competition shows as over.
				setupRaceGui(RACE_CONNECTING);
				onRaceDisabled();
			}

			if (currentState.Equals(e_raceStates.CONNECTED_WITH_NO_RACE_STATE)) {
				lobbyGUI.setCompetitionTimeLeft(RACE_NO_ACTIVE_RACE);
			}
			
			//new race starting
			if (previousState.Equals(e_raceStates.FIRST_CONNECTION_STATE) && 
				currentState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE)) {
				// A race found on first connection: locks refresh and any open leaderboard starts
				// the race.
				setupRaceGui(RACE_CONNECTING);
				updateLocksState();
				if (raceLeaderboard != null) {
					raceLeaderboard.GetComponent<RaceLeaderboardScript>().onRaceStart();
				}
			}

			if (currentState.Equals(e_raceStates.NO_INTERNET_CONNECTION_STATE)) {
				lobbyGUI.setCompetitionTimeLeft(RACE_NO_CONNECTION);
				lobbyGUI.setCompetitionNoConnectionState();
				updateLocksState();
			}

			//mid race internet disconnect
			if (previousState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE) && 
				currentState.Equals(e_raceStates.NO_INTERNET_CONNECTION_STATE)) {
				if(raceLeaderboard != null) {
					raceLeaderboard.GetComponent<RaceLeaderboardScript>().handleMidRaceDisconnect();
				}
			}

			//reconnected mid race successfully
			if (currentState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE)) {
				setupRaceGui(RACE_CONNECTING);
			}
		}
		
		/// <summary>
		/// Shows the competition as over and recomputes locks, since race machines no longer unlock
		/// stages.
		/// </summary>
		private void onRaceDisabled() {
			lobbyGUI.setCompetitionOverState();
			updateLocksState();
			if(raceLeaderboard != null) {
				raceLeaderboard.GetComponent<RaceLeaderboardScript>().onRaceDisabled();
			}
		}
		
		/// <summary>
		/// Clears the race GUI with the no active race text, then applies the over state.
		/// </summary>
		private void onRaceTimeOver() {
			setupRaceGui(RACE_NO_ACTIVE_RACE);
			onRaceDisabled();
		}
		
		/// <summary>
		/// Pausing destroys the leaderboard. Resuming marks the board for regeneration and polls at
		/// once, and onRaceInfoPollingSuccess or onNoRaceResponse clear the mark.
		/// </summary>
		private void OnApplicationPause(bool isApplicationPaused) {
			if(isApplicationPaused) {
				if (raceLeaderboard != null) {
					Destroy(raceLeaderboard);
				}
			} else if (raceManager != null) {
				shouldRegenerateBoardOnNextPoll = true;
				lobbyGUI.setCompetitionTimeLeft(RACE_CONNECTING);
				raceManager.pollInfoManualy();
			}
		}
		
		/// <summary>
		/// Clears the resume mark, since no board will come, and shows the no active race text.
		/// </summary>
		private void onNoRaceResponse() {
			shouldRegenerateBoardOnNextPoll = false;
			setupRaceGui(RACE_NO_ACTIVE_RACE);
		}
		
	}
}
