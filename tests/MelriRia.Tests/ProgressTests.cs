/*
 * Runs the app's start-up and lobby end to end on the simulated engine loop and checks what a
 * player keeps between runs. This covers the daily bonus streak, the hourly collect, machine locks
 * by level and balance, the level-up screen, the what's-new screen, the machine preview, and the
 * Panda and Cleopatra lobbies. LobbyApp builds a GameConfig and a lobby prefab in code. Start then
 * creates the first scene's objects and runs frames until the Lobby exists. Restart resets the
 * engine but keeps the persistent data folder, so saved preferences reach the next run. Other
 * tests build the example FirstScene and patch its loaded prefabs before the frames that
 * instantiate them.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using MelriRia.Example;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	/// <summary>The plain lobby GUI, noting the lock state the lobby gives each machine.</summary>
	public class LockNotingLobbyGUI : LobbyGUI
	{
		/// <summary>
		/// Last lock state reported for each stage name; indexing a stage the lobby never reported
		/// throws.
		/// </summary>
		public readonly Dictionary<string, bool> locked = new Dictionary<string, bool>();

		public override void setStageLockState(string stageName, bool isLocked)
		{
			// The base method is not called, so the plain GUI shows no lock; only the state is
			// recorded.
			locked[stageName] = isLocked;
		}
	}

	/// <summary>The first scene (GameConfig, ResourceManager, AppEnvironment) and a code-built lobby stage, as the program joins them.</summary>
	static class LobbyApp
	{
		public const string LOBBY = "Lobby";

		public static GameConfig Config(params StageRequirements[] machines)
		{
			GameObject go = new GameObject("GameConfig");
			// Kept inactive until Start activates it, so it wakes only after its fields are filled
			// in.
			go.SetActive(false);
			GameConfig config = go.AddComponent<GameConfig>();
			config.app_id = "test";
			config.app_name = "Test";
			config.hasLobby = true;
			config.android_admob_configuration = new List<AdMobPlacementConfiguration>();
			config.ios_admob_configuration = new List<AdMobPlacementConfiguration>();
			config.FBAudience_configuartion = new List<FBAudiencePlacementConfiguration>();
			// One Lobby bundle, then one Machine bundle for each stage requirement.
			config.AssetBundles = new List<AssetBundleConfiguration> { new AssetBundleConfiguration { name = LOBBY, assetBundleType = AssetBundleType.Lobby } };
			config.stageRequirements = new List<StageRequirements>(machines);
			foreach (StageRequirements m in machines)
				config.AssetBundles.Add(new AssetBundleConfiguration { name = m.stageName, assetBundleType = AssetBundleType.Machine });
			// Set as the shared config, which Start reads back.
			GameConfig.data = config;
			return config;
		}


		/// <summary>The lobby stage's root, inactive, with its LobbyStageSettings (this lobby's tag, no stage excluded from the preview screen).</summary>
		public static GameObject Root()
		{
			GameObject root = new GameObject(LOBBY);
			// Inactive, like every prefab here, so its components do not run while it is built.
			root.SetActive(false);
			LobbyStageSettings s = root.AddComponent<LobbyStageSettings>();
			s.lobbyTag = LOBBY;
			s.excludedPreviewScreenStages = new List<string>();
			return root;
		}

		/// <summary>The lobby stage prefab: LobbyStageSettings, Lobby and the plain LobbyGUI with its collect button.</summary>
		public static GameObject LobbyPrefab(Action<LobbyStageSettings> settings = null)
		{
			GameObject root = Root();
			// The caller's settings hook runs before the Lobby and GUI are added, so it can add
			// screens the lobby will look for.
			if (settings != null) settings(root.GetComponent<LobbyStageSettings>());
			Lobby lobby = root.AddComponent<Lobby>();
			LobbyGUI gui = Child<LockNotingLobbyGUI>(root, "GUI");
			lobby.lobbyGUI = (AbstractLobbyGUI)System.Linq.Enumerable.FirstOrDefault(root.GetComponentsInChildren<PandaTrailGUI>(true)) ?? gui;   // a trail lobby brings its own GUI
			gui.openStoreButton = Child<tk2dUIItem>(gui.gameObject, "Store");
			gui.settingsButton = Child<tk2dUIItem>(gui.gameObject, "Settings");
			gui.balanceText = Child<tk2dTextMesh>(gui.gameObject, "Balance");
			gui.levelLabel = Child<tk2dTextMesh>(gui.gameObject, "Level");
			gui.levelProgressLabel = Child<tk2dTextMesh>(gui.gameObject, "LevelProgress");
			gui.levelProgress = Child<tk2dUIProgressBar>(gui.gameObject, "LevelBar");
			GameObject collect = new GameObject("Collect");
			collect.transform.parent = gui.transform;
			// The collect button gets its click item, timer text and ready sprite, which the
			// collect tests read.
			CollectButton button = collect.AddComponent<CollectButton>();
			button.button = Child<tk2dUIItem>(collect, "Button");
			button.timeText = Child<tk2dTextMesh>(collect, "Time");
			button.collectSprite = new GameObject("Sprite");
			button.collectSprite.transform.parent = collect.transform;
			gui.collectButton = button;
			// Registered under "Lobby", the name the app loads the lobby stage from.
			EngineLoop.RegisterPrefab(LOBBY, root);
			return root;
		}

		public static Player PlayerOf(Lobby lobby)
		{
			// Lobby's player field is private, so reflection reads it; the tests check balance,
			// level and score on it.
			return (Player)typeof(Lobby).GetField("player", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(lobby);
		}

		/// <summary>Ends the run and starts the program again on the same data folder, as a restart of the app does.</summary>
		public static Lobby Restart(GameConfig config, Action<LobbyStageSettings> settings = null)
		{
			// EngineLoop.Reset would drop the data path, so it is saved and set back; the next run
			// then loads the saved player.
			string dataPath = EngineLoop.PersistentDataPath;
			EngineLoop.Reset();
			EngineLoop.PersistentDataPath = dataPath;
			// A fresh config with the same machines for the new run.
			GameConfig again = Config(config.stageRequirements.ToArray());
			LobbyPrefab(settings);
			return Start();
		}

		/// <summary>Creates the first scene's objects and runs frames until the lobby has started.</summary>
		public static Lobby Start()
		{
			EngineLoop.FrameSleepMilliseconds = 1;
			GameConfig config = GameConfig.data as GameConfig;
			config.gameObject.SetActive(true);
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			GameObject sound = new GameObject("SoundManager");
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>().secondarySource = Child<AudioSource>(sound, "Secondary");
			// Both coin prefabs, under the names Tools uses for coins shot at the balance, are
			// registered inactive.
			foreach (string coin in new[] { Tools.k_coinToShootAtBalanceName, Tools.k_premiumCoinToShootAtBalanceName })
			{
				GameObject c = new GameObject("coin");
				c.SetActive(false);
				EngineLoop.RegisterPrefab(coin, c);
			}
			new GameObject("AppEnvironment").AddComponent<AppEnvironment>();
			// Three frames bring the lobby up; null is returned if it has not appeared.
			EngineLoop.RunFrames(3);
			return UnityEngine.Object.FindObjectOfType<Lobby>();
		}
	}

	public class ProgressTests : EngineTest
	{
		/// <summary>
		/// The balance as written to the player preferences, not the live Player value.
		/// </summary>
		static long SavedBalance { get { return PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG); } }


		/// <summary>The lobby's daily bonus (prefab "DailyBonusScreen"): the wheel with one slice, its spin/skip buttons and the reward screen.</summary>
		static void DailyBonus(LobbyStageSettings settings)
		{
			// Enables the daily bonus and registers its two prefabs; it is passed as the lobby
			// settings hook, so it runs on every start and restart.
			settings.hasDailyBonus = true;
			GameObject reward = new GameObject("DailyBonusReward");
			reward.SetActive(false);
			reward.AddComponent<Screen>();
			PandaDailyBonusRewardScreen rewardScreen = reward.AddComponent<PandaDailyBonusRewardScreen>();
			foreach (string text in new[] { "m_FriendsBonusGameObject", "m_DaysBonusGameObject", "m_SpinBonusGameObject", "m_TotalRewardGameOject" })
				Serialized(rewardScreen, text, FirstScene.Child<tk2dTextMesh>(reward, text).gameObject);
			Serialized(rewardScreen, "m_CollectButton", FirstScene.Child<tk2dUIItem>(reward, "Collect"));
			Serialized(rewardScreen, "m_CloseButton", FirstScene.Child<tk2dUIItem>(reward, "Close"));
			EngineLoop.RegisterPrefab("DailyBonusReward", reward);

			GameObject root = new GameObject("DailyBonusScreen");
			root.SetActive(false);
			root.AddComponent<Screen>();
			PandaDailyBonusWheel wheel = root.AddComponent<PandaDailyBonusWheel>();
			PandaDailyBonusGUI gui = root.AddComponent<PandaDailyBonusGUI>();
			Serialized(wheel, "m_PandaDailyBonusGUI", gui);
			// A single slice, so every spin lands on the same prize.
			Serialized(wheel, "m_DailyBonusPrizes", new[] { new DailyBonusItem() });
			Screen wheelScreen = FirstScene.Child<Screen>(root, "Wheel");
			PandaDailyBonusWheelDisplayer displayer = wheelScreen.gameObject.AddComponent<PandaDailyBonusWheelDisplayer>();
			Serialized(displayer, "m_WheelGameObject", wheelScreen.gameObject);
			// One prize text for the one slice.
			displayer.m_prizesTextGameObject = new[] { FirstScene.Child<TMPro.TextMeshPro>(root, "Prize").gameObject };
			Serialized(gui, "m_PandaDailyBonusWheelDisplayer", displayer);
			Serialized(gui, "m_SpinWheelScreen", wheelScreen);
			Serialized(gui, "m_DaysDisplay", new PandaDailyBonusDayDisplay[0]);
			Serialized(gui, "m_FacebookFriends", new PandaDailyBonusFBPlayer[0]);
			foreach (string node in new[] { "m_NoInternetConnection", "m_InviteFriends", "m_NoFBConnection" })
				Serialized(gui, node, FirstScene.Child<Transform>(root, node).gameObject);
			foreach (string button in new[] { "m_SkipButton", "m_SpinButton", "m_InviteButton", "m_ConnectButton" })
				Serialized(gui, button, FirstScene.Child<tk2dUIItem>(root, button));
			// The wheel's GUI opens this reward screen after the spin.
			Serialized(gui, "m_RewardScreen", reward);
			EngineLoop.RegisterPrefab("DailyBonusScreen", root);
		}

		/// <summary>Spins the daily bonus wheel and collects on its reward screen once the counting has run.</summary>
		static void SpinAndCollectDailyBonus()
		{
			PandaDailyBonusGUI gui = UnityEngine.Object.FindObjectOfType<PandaDailyBonusGUI>();
			Assert.NotNull(gui);
			((tk2dUIItem)typeof(PandaDailyBonusGUI).GetField("m_SpinButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(gui)).SimulateClick();
			// Eight simulated seconds let the wheel stop and the reward screen open; five more let
			// its counting run.
			EngineLoop.RunSeconds(8f);
			PandaDailyBonusRewardScreen reward = UnityEngine.Object.FindObjectOfType<PandaDailyBonusRewardScreen>();
			EngineLoop.RunSeconds(5f);
			((tk2dUIItem)typeof(PandaDailyBonusRewardScreen).GetField("m_CollectButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(reward)).SimulateClick();
			EngineLoop.RunSeconds(2f);
			// After the collect, both screens are gone.
			Assert.Null(UnityEngine.Object.FindObjectOfType<PandaDailyBonusGUI>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<PandaDailyBonusRewardScreen>());
		}

		[Fact]
		public void DailyBonusWheelPaysOnceADayWithAStreakOfDays()
		{
			GameConfig config = LobbyApp.Config();
			LobbyApp.LobbyPrefab(DailyBonus);
			Player player = LobbyApp.PlayerOf(LobbyApp.Start());
			// Level 1: collect bonus 520, average prize 4 * 520 = 2080; the slice pays ceil(2080 * 0.7) = 1456,
			// the streak adds 2080 * days/7 * 0.2 (59 on day 1, 118 on day 2).
			SpinAndCollectDailyBonus();
			// 1000 start + 1456 slice + 59 streak, where 2080 × 1/7 × 0.2 = 59.4 is kept as 59.
			Assert.Equal(1000 + 1456 + 59, player.getBalance());
			Assert.Equal(1, player.getConcurrentDaysPlayed());

			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, DailyBonus));   // the same day: no bonus
			EngineLoop.RunSeconds(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PandaDailyBonusGUI>());
			// 1000 + 1456 + 59 = 2515, unchanged on the same day.
			Assert.Equal(2515, player.getBalance());

			// The date is saved with the player, so the restarted run reads it as yesterday.
			player.setLastPlayedDate(DateTime.Now.AddDays(-1));   // the next day
			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, DailyBonus));
			SpinAndCollectDailyBonus();
			// Day 2: 2080 × 2/7 × 0.2 = 118.9, kept as 118.
			Assert.Equal(2515 + 1456 + 118, player.getBalance());
			Assert.Equal(2, player.getConcurrentDaysPlayed());

			player.setLastPlayedDate(DateTime.Now.AddDays(-2));   // a day missed: the streak starts again
			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, DailyBonus));
			// A gap of two days resets the streak to one, and the wheel is offered again.
			Assert.Equal(1, player.getConcurrentDaysPlayed());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PandaDailyBonusGUI>());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void HourlyCollectPaysTheLevelAmountThenWaitsForTheInterval()
		{
			GameConfig config = LobbyApp.Config();
			config.collectHourDuration = 1f / 3600f;   // a one-second wait, so that it can run out
			// Level 5 is saved before the player loads on the first frame.
			PlayerPreferencesWriter.SetInt(GameData.LEVEL_ENTRY_TAG, 5);
			LobbyApp.LobbyPrefab();
			LobbyApp.Start();
			CollectButton collect = UnityEngine.Object.FindObjectOfType<LobbyGUI>().collectButton;
			// The ready sprite shows because nothing has been collected yet.
			Assert.True(collect.collectSprite.activeSelf);

			collect.button.SimulateClick();
			// 1000 start + 500 + 20 per level × 5 = 1600.
			Assert.Equal(1000 + 500 + 20 * 5, SavedBalance);
			Assert.False(AppEnvironment.instance.canCollect());
			Assert.False(collect.collectSprite.activeSelf);
			// A second click during the wait pays nothing.
			collect.button.SimulateClick();
			Assert.Equal(1600, SavedBalance);

			// Both real time and simulated frames pass the one-second wait before the sprite is
			// checked again.
			System.Threading.Thread.Sleep(1100);
			EngineLoop.RunSeconds(1.1f);
			Assert.True(collect.collectSprite.activeSelf);
			collect.button.SimulateClick();
			// The second collect pays the same 600.
			Assert.Equal(1600 + 600, SavedBalance);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void PressingALockedMachineShowsItsRequirementAndDoesNotOpenIt()
		{
			MelriRia.Example.FirstScene.Build();
			// The first machine needs level 3, so a new level 1 player finds it locked.
			GameConfig.data.STAGES_REQUIREMENTS[0].requiredLevel = 3;
			// The lobby prefab loaded by Build is patched before the frames that instantiate it.
			TurboSlotsLobbyGUI lobbyPrefab = Resources.Load<GameObject>(MelriRia.Example.FirstScene.LOBBY + "/" + MelriRia.Example.FirstScene.LOBBY).GetComponentsInChildren<TurboSlotsLobbyGUI>(true)[0];
			GameObject popupPrefab = new GameObject("MachineLockedPopup");
			popupPrefab.SetActive(false);
			popupPrefab.AddComponent<Animator>();
			popupPrefab.AddComponent<TurboSlotsLobbyMachineLockedPopup>()._textMesh = FirstScene.Child<tk2dTextMesh>(popupPrefab, "Text");
			EngineLoop.RegisterPrefab("MachineLockedPopup", popupPrefab);
			// The locked popup is given to the lobby GUI, which opens it on a click on a locked
			// machine.
			lobbyPrefab._machineLockedPopupPrefab = popupPrefab;
			TurboSlotsLobbyMachineButton buttonPrefab = lobbyPrefab.GetComponentsInChildren<TurboSlotsLobbyMachineButton>(true)[0];
			buttonPrefab.buttonCenterPlaceholder = FirstScene.Child<Transform>(buttonPrefab.gameObject, "Center").gameObject;
			EngineLoop.RunSeconds(3f);

			TurboSlotsLobbyMachineButton button = UnityEngine.Object.FindObjectOfType<TurboSlotsLobbyMachineButton>();
			button.button.SimulateClick();
			EngineLoop.RunSeconds(3f);
			TurboSlotsLobbyMachineLockedPopup popup = UnityEngine.Object.FindObjectOfType<TurboSlotsLobbyMachineLockedPopup>();
			Assert.NotNull(popup);
			// The popup's text names the required level, 3.
			Assert.Contains("3", popup._textMesh.text);
			// The machine button stays disabled while the popup is open and is enabled again once
			// it closes.
			Assert.False(button.button.enabled);
			Assert.Null(UnityEngine.Object.FindObjectOfType<MachineView>());
			// The app stays on the lobby stage.
			Assert.Equal(MelriRia.Example.FirstScene.LOBBY, AppEnvironment.instance.getStageName());

			popup.PopInAnimationCompletedEvent();   // the pop-in animation's end event closes it
			EngineLoop.RunFrames(2);
			Assert.Null(UnityEngine.Object.FindObjectOfType<TurboSlotsLobbyMachineLockedPopup>());
			Assert.True(button.button.enabled);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void MachineLevelUpShowsTheLevelUpScreenWhichPaysItsBonusOnClose()
		{
			MelriRia.Example.FirstScene.Build();
			EngineLoop.RunSeconds(3f);
			// Opens the example machine; the spin below runs in it.
			MelriRia.Example.FirstScene.OpenMachine();
			Player player = InboxPromotionTests.AppPlayer();
			MachineGUI gui = MelriRia.Example.FirstScene.MachineGUI();
			// One point short of level 2, so the next spin's score crosses it.
			player.addScore((long)LevelComponent.getLevelUpNeededScore(1) - 1);
			long bonus = LevelComponent.getLevelUpBonus(1);

			gui.spinButton.UIButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<LevelUpScreen>() != null, 30f));
			LevelUpScreen screen = UnityEngine.Object.FindObjectOfType<LevelUpScreen>();
			long balance = player.getBalance();
			Assert.Equal("2", screen.levelText.text);
			// The screen already shows level 2 while the player is still at level 1; the level
			// rises on close.
			Assert.Equal(1, player.getLevel());
			EngineLoop.RunSeconds(4f);   // the bonus has counted up
			Assert.Equal(Tools.getNumericFormatString(bonus), screen.bonusText.text);
			screen.closeButton.SimulateClick();
			EngineLoop.RunSeconds(2f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUpScreen>());
			Assert.Equal(2, player.getLevel());
			// The level-up bonus is added to the balance only when the screen closes.
			Assert.Equal(balance + bonus, player.getBalance());
			Assert.Equal("2", gui.levelLabel.text);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void WhatsNewShowsOnceForANewVersionAndServerFeaturedMachinesAreUnlocked()
		{
			// Both machines need level 10, which a new player lacks, so only the server can unlock
			// one.
			StageRequirements featured = new StageRequirements { stageName = "FeaturedMachine", requiredLevel = 10 };
			GameConfig config = LobbyApp.Config(featured, new StageRequirements { stageName = "OtherMachine", requiredLevel = 10 });
			config.hasFeaturedMachineFromServer = true;
			// Settings hook that turns the what's-new screen on and registers a blank Screen
			// prefab for it; it runs again on restart.
			Action<LobbyStageSettings> whatsNew = s => {
				s.hasWhatsNewScreen = true;
				Prefab("WhatsNewScreen", typeof(Screen));
			};
			PlayerPreferencesWriter.SetString(GameData.LAST_PLAYED_APP_VERSION, "0.1");   // the player last played an older version
			// The reply the featured-machine request will get.
			Server.QueueReply("getfeaturedmachine.php", "{\"machines\":[\"FeaturedMachine\"]}");
			LobbyApp.LobbyPrefab(whatsNew);
			Player player = LobbyApp.PlayerOf(LobbyApp.Start());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<Screen>());
			LockNotingLobbyGUI gui = UnityEngine.Object.FindObjectOfType<LockNotingLobbyGUI>();
			// Only the machine the server named is unlocked, once its reply has been handled.
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => !gui.locked["FeaturedMachine"]));
			Assert.True(gui.locked["OtherMachine"]);
			// The current version is saved as the last played one, so the next start does not show
			// the screen.
			Assert.Equal(GameConfig.data.APP_VERSION, player.getLastPlayedVersion());

			LobbyApp.Restart(config, whatsNew);   // the same version: no what's-new
			Assert.Null(UnityEngine.Object.FindObjectOfType<Screen>());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void LobbyLocksMachinesByLevelAndBalanceAndKeepsBoughtUnlocks()
		{
			StageRequirements free = new StageRequirements { stageName = "FreeMachine" };
			StageRequirements byLevel = new StageRequirements { stageName = "LevelMachine", requiredLevel = 3 };
			StageRequirements byBalance = new StageRequirements { stageName = "RichMachine", requiredBalance = 5000 };
			GameConfig config = LobbyApp.Config(free, byLevel, byBalance);
			// 4900 coins and level 2 are saved before the player loads.
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 4900);
			PlayerPreferencesWriter.SetInt(GameData.LEVEL_ENTRY_TAG, 2);
			LobbyApp.LobbyPrefab();
			Lobby lobby = LobbyApp.Start();
			LockNotingLobbyGUI gui = UnityEngine.Object.FindObjectOfType<LockNotingLobbyGUI>();
			Player player = LobbyApp.PlayerOf(lobby);
			Assert.False(gui.locked["FreeMachine"]);
			Assert.True(gui.locked["LevelMachine"]);
			Assert.True(gui.locked["RichMachine"]);
			// StageUnlock agrees with the GUI: 4900 is short of the 5000 needed.
			Assert.True(StageUnlock.isStageLocked(byBalance, player));

			gui.collectButton.button.SimulateClick();   // 4900 + 540: enough for the rich machine
			Assert.False(gui.locked["RichMachine"]);
			Assert.True(gui.locked["LevelMachine"]);
			Assert.False(StageUnlock.isStageLocked(byBalance, player));
			// StageOpener gives the same answer as StageUnlock.
			Assert.False(StageOpener.isStageLocked(byBalance, player));

			// Exactly enough score for level 3, which unlocks LevelMachine and nothing else.
			player.addScore((long)LevelComponent.getLevelUpNeededScore(2));
			player.levelUp();
			Assert.Equal(new List<string> { "LevelMachine" }, StageUnlock.getNewMachinesUnlockedForPlayer(player));
			player.addBalance(-5000);   // the balance unlock stays once reached, after a restart too
			Assert.False(gui.locked["LevelMachine"]);

			// After the restart, both unlocks are read back from the saved data.
			lobby = LobbyApp.Restart(config);
			gui = UnityEngine.Object.FindObjectOfType<LockNotingLobbyGUI>();
			Assert.False(gui.locked["RichMachine"]);
			Assert.False(gui.locked["LevelMachine"]);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// The lobby's machine preview (prefab "PreviewScreen"): a popup with the holder of the machine's "MachineDescription"
		/// and its bet list of four bets and the last bet (built as its own prefab, as Unity nests them).
		/// </summary>
		static void PreviewScreen()
		{
			GameObject list = new GameObject("DefaultBets");
			list.SetActive(false);
			PandaPreviewScreenButtonList bets = list.AddComponent<PandaPreviewScreenButtonList>();
			// Four regular slots; the fifth button built below becomes the last bet.
			bets.buttonList = new PandaPreviewScreenButton[4];
			for (int i = 0; i <= 4; i++)
			{
				PandaPreviewScreenButton button = FirstScene.Child<PandaPreviewScreenButton>(list, "Bet" + i);
				button.buttonSprite = button.gameObject.AddComponent<tk2dSprite>();
				button.coinSprite = FirstScene.Child<tk2dSprite>(button.gameObject, "Coin");
				button.m_UiItem = button.gameObject.AddComponent<tk2dUIItem>();
				Serialized(button, "m_TextObject", FirstScene.Child<tk2dTextMesh>(button.gameObject, "Text").gameObject);
				Serialized(button, "m_BetTextObject", FirstScene.Child<tk2dTextMesh>(button.gameObject, "BetText").gameObject);
				// Buttons 0–3 fill the list and button 4 is the last bet.
				if (i < 4) bets.buttonList[i] = button; else bets.lastBetButton = button;
			}
			// The bet list is its own prefab, which the preview screen instantiates from the field
			// set below.
			EngineLoop.RegisterPrefab("PreviewScreenBets", list);

			GameObject root = new GameObject("PreviewScreen");
			root.SetActive(false);
			root.AddComponent<Screen>();
			root.AddComponent<Popup>().closeButton = FirstScene.Child<tk2dUIItem>(root, "Close");
			PandaPreviewScreen preview = root.AddComponent<PandaPreviewScreen>();
			Serialized(preview, "m_ButtonsHolder", FirstScene.Child<Transform>(root, "Buttons").gameObject);
			Serialized(preview, "m_MachineDescriptionHolder", FirstScene.Child<Transform>(root, "Description").gameObject);
			Serialized(preview, "m_DefaultButtonListPrefab", bets);
			// Registered under the lobby path, where the lobby looks for its preview screen.
			EngineLoop.RegisterPrefab(MelriRia.Example.FirstScene.LOBBY + "/PreviewScreen", root);

			GameObject description = new GameObject("MachineDescription");
			description.SetActive(false);
			description.AddComponent<tk2dTextMesh>().text = "Classic five reels";
			// The machine's description, registered under the machine's path.
			EngineLoop.RegisterPrefab(MelriRia.Example.FirstScene.MACHINE + "/MachineDescription", description);
		}

		/// <summary>
		/// From the start, with the lobby's machine preview: opening the machine shows its preview with the machine's
		/// description and the bets of the player's level (level 1: 5, 10, 20, and 50 locked); picking a bet opens the machine
		/// at that bet. A player who turned the preview off goes straight into the machine, and the setting is kept.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void OpeningAMachineShowsItsPreviewUnlessThePlayerTurnedItOff(bool showPreview)
		{
			MelriRia.Example.FirstScene.Build();
			PlayerPreferencesWriter.SetBool(GameData.SHOW_MACHIME_PREVIEW_SCREEN_TAG, showPreview);   // before the player loads on the first frame
			LobbyStageSettings lobby = Resources.Load<GameObject>(MelriRia.Example.FirstScene.LOBBY + "/" + MelriRia.Example.FirstScene.LOBBY).GetComponent<LobbyStageSettings>();
			// Turns the preview on in the loaded lobby prefab, with no machine excluded from it.
			lobby.hasMachinePreviewScreen = true;
			lobby.excludedPreviewScreenStages = new List<string>();
			PreviewScreen();
			EngineLoop.RunSeconds(3f);

			UnityEngine.Object.FindObjectOfType<TurboSlotsLobbyMachineButton>().button.SimulateClick();
			EngineLoop.RunSeconds(2f);
			PandaPreviewScreen preview = UnityEngine.Object.FindObjectOfType<PandaPreviewScreen>();
			if (showPreview)
			{
				Assert.Null(UnityEngine.Object.FindObjectOfType<MachineView>());
				GameObject description = ((GameObject)typeof(PandaPreviewScreen).GetField("m_MachineDescriptionHolder", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(preview));
				Assert.Equal("Classic five reels", description.GetComponentInChildren<tk2dTextMesh>().text);
				PandaPreviewScreenButton[] bets = preview.GetComponentInChildren<PandaPreviewScreenButtonList>().buttonList;
				// At level 1 the fourth bet is locked until level 2.
				Assert.Equal("UNLOCKS AT LV.2", bets[3].transform.Find("Text").GetComponent<tk2dTextMesh>().text);
				Assert.Equal("10", bets[1].transform.Find("BetText").GetComponent<tk2dTextMesh>().text);
				// Picking the 10 bet opens the machine at that bet.
				bets[1].m_UiItem.SimulateClick();
				EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<MachineView>() != null, 10f);
				EngineLoop.RunSeconds(1f);
				Assert.Equal("10", MelriRia.Example.FirstScene.MachineGUI().betLabel.text);
			}
			else
				Assert.Null(preview);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<MachineView>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<PandaPreviewScreen>());
			// The saved setting keeps the value it had before the run.
			Assert.Equal(showPreview, PlayerPreferencesWriter.GetBool(GameData.SHOW_MACHIME_PREVIEW_SCREEN_TAG));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// The Panda lobby stage: Lobby, PandaSlotsLobbyGUI (blank art) with its PandaSlotsLobbyInOutAnimationController,
		/// and its tabs holding a button for each machine and the more games button.
		/// </summary>
		static void PandaLobbyPrefab(params string[] machines)
		{
			GameObject root = LobbyApp.Root();
			PandaSlotsLobbyTabProvider tabs = root.AddComponent<PandaSlotsLobbyTabProvider>();
			foreach (string machine in machines)
			{
				// Each machine button is its own prefab, named after the machine, and the tab
				// provider lists it.
				GameObject button = Prefab(machine, typeof(PandaSlotsLobbyMachineButton), typeof(BlockSize), typeof(BoxCollider));
				PandaSlotsLobbyMachineButton machineButton = button.GetComponent<PandaSlotsLobbyMachineButton>();
				machineButton.machineName = machine;
				machineButton.button = FirstScene.Child<tk2dUIItem>(button, "Button");
				FirstScene.Child<tk2dSprite>(button, "Theme");
				machineButton.machineLockLayer = FirstScene.Child<PandaSlotsLobbyMachineLockLayer>(button, "Lock");
				tabs.machineButtons.Add(button);
			}
			// The more games button is also a prefab of its own.
			tabs.moreGamesButton = Prefab("moregames", typeof(tk2dUIItem), typeof(BlockSize));

			PandaSlotsLobbyGUI gui = root.AddComponent<PandaSlotsLobbyGUI>();   // started before Lobby, which reads what the GUI's Start sets
			PandaSlotsLobbyInOutAnimationController animation = root.AddComponent<PandaSlotsLobbyInOutAnimationController>();
			root.AddComponent<Lobby>().lobbyGUI = gui;
			foreach (string text in new[] { "balanceTextObject", "premiumBalanceTextObject", "levelLabelObject", "levelProgressLabelObject" })
				Serialized(gui, text, FirstScene.Child<tk2dTextMesh>(root, text).gameObject);
			foreach (string item in new[] { "openStoreButton", "openPremiumStoreButton", "settingsButton", "m_VideoPromotionBtn", "homeAllButton",
				"popularTabButton", "allTabButton", "recentTabButton", "raceTabButton", "favoritesTabButton" })
			{
				tk2dUIItem uiItem = FirstScene.Child<tk2dUIItem>(root, item);
				// Each button gets a collider and a sprite child as well as its click item.
				uiItem.gameObject.AddComponent<BoxCollider>();
				FirstScene.Child<tk2dSprite>(uiItem.gameObject, "Sprite");
				Serialized(gui, item, uiItem);
			}
			gui.levelProgress = FirstScene.Child<tk2dUIProgressBar>(root, "LevelBar");
			gui.scrollArea = FirstScene.Child<tk2dUIScrollableArea>(root, "Scroll");
			gui.machineInstantiationPoint = FirstScene.Child<Transform>(root, "Point").gameObject;
			gui.machineButtonsContainer = FirstScene.Child<Transform>(root, "Machines").gameObject;
			Serialized(gui, "raceTabDisableLayer", FirstScene.Child<Transform>(root, "RaceOff").gameObject);
			gui.competitionInfoButtonObject = FirstScene.Child<tk2dTextMesh>(root, "Competition").gameObject;
			gui.competitionInfoButtonObject.AddComponent<tk2dUIItem>();
			gui.coinStoreCollectIndication = FirstScene.Child<SpriteRenderer>(root, "StoreCollect").gameObject;
			gui.coinStoreCollectIndication.GetComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));   // its shine
			gui.coinStoreCollectIndication.AddComponent<CoinStoreCollectIndicationAnimation>().indication = gui.coinStoreCollectIndication;
			// The collect button's private and public parts are all filled in, including both
			// particle systems.
			PandaSlotsLobbyCollectButton collect = gui.collectButton = FirstScene.Child<PandaSlotsLobbyCollectButton>(root, "Collect");
			collect.button = FirstScene.Child<tk2dUIItem>(collect.gameObject, "Button");
			collect.timeText = FirstScene.Child<TMPro.TextMeshPro>(collect.gameObject, "Time");
			collect.collectSprite = FirstScene.Child<tk2dSprite>(collect.gameObject, "Sprite").gameObject;
			collect.collectTextObject = FirstScene.Child<Transform>(collect.gameObject, "Text").gameObject;
			collect.timerObject = FirstScene.Child<Transform>(collect.gameObject, "Timer").gameObject;
			collect.onCollectSystem = FirstScene.Child<ParticleSystem>(collect.gameObject, "Collected");
			collect.onCollectReadySystem = FirstScene.Child<ParticleSystem>(collect.gameObject, "Ready");

			animation._backgroundObj = FirstScene.Child<Transform>(root, "Background").gameObject;
			animation._backgroundTopImageObj = FirstScene.Child<SpriteRenderer>(root, "Top");
			animation._backgroundBottomImageObj = FirstScene.Child<SpriteRenderer>(root, "Bottom");
			animation._moreGamesLanternObj = FirstScene.Child<AfterEffectAnimation>(root, "Lantern");
			animation._pandaObj = FirstScene.Child<AfterEffectAnimation>(root, "Panda");
			animation._medal1Obj = FirstScene.Child<AfterEffectAnimation>(root, "Medal1");
			animation._medal2Obj = FirstScene.Child<AfterEffectAnimation>(root, "Medal2");
			animation._lanternSmoke = FirstScene.Child<ParticleSystem>(root, "Smoke");
			animation._fortuneCookieParticles = FirstScene.Child<ParticleSystem>(root, "CookieParticles");
			animation._fortuneCookieObj = FirstScene.Child<SpriteRenderer>(root, "Cookie");
			animation._moreGamesText = FirstScene.Child<TMPro.TextMeshPro>(root, "MoreGames");
			animation._moreGamesMirroredText = FirstScene.Child<TMPro.TextMeshPro>(root, "MoreGamesMirrored");
			animation._nextChapterSignText = FirstScene.Child<TMPro.TextMeshPro>(root, "SignText");
			animation._nextChapterSignSprite = FirstScene.Child<tk2dSprite>(root, "Sign");
			animation._butterfly1Obj = FirstScene.Child<tk2dSprite>(root, "Butterfly1");
			animation._butterfly2Obj = FirstScene.Child<tk2dSprite>(root, "Butterfly2");
			animation._leftBambooObj = FirstScene.Child<tk2dCameraAnchor>(root, "LeftBamboo").gameObject;
			animation._rightBambooObj = FirstScene.Child<tk2dCameraAnchor>(root, "RightBamboo").gameObject;
			animation._leftBambooObj.AddComponent<SpriteRenderer>();
			animation._rightBambooObj.AddComponent<SpriteRenderer>();
			animation._menu = FirstScene.Child<Transform>(root, "Menu").gameObject;
			// Registered under "Lobby", in place of the plain lobby prefab.
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY, root);
		}

		[Fact]
		public void PandaLobbyOpensAndLeavesThroughItsAnimationShowingItsMachineButtons()
		{
			LobbyApp.Config(new StageRequirements { stageName = "PandaMachine" });
			PandaLobbyPrefab("PandaMachine");
			Server.QueueReply("getpopularmachines.php", "{\"machines\":[\"PandaMachine\"]}");   // the popular tab, shown first
			Lobby lobby = LobbyApp.Start();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<PandaSlotsLobbyMachineButton>() != null));   // once fetched
			EngineLoop.RunSeconds(2f);
			PandaSlotsLobbyMachineButton button = UnityEngine.Object.FindObjectOfType<PandaSlotsLobbyMachineButton>();
			Assert.True(button.gameObject.activeInHierarchy);
			// Full scale means the enter animation has popped the button out.
			Assert.Equal(Vector3.one, button.transform.localScale);   // popped out

			bool left = false;
			// close runs the leave animation and calls back when it ends.
			lobby.close(() => left = true);
			EngineLoop.RunSeconds(1f);
			Assert.True(left);
			Assert.Equal(Vector3.zero, button.transform.localScale);   // popped in
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>The Cleopatra lobby stage in place of the first scene's: Lobby and CleopatraSlotsLobbyGUI (blank art) with a button for the machine.</summary>
		static void CleopatraLobbyPrefab()
		{
			GameObject root = LobbyApp.Root();
			// The GUI is a child object; the Lobby on the root holds it as its lobby GUI.
			CleopatraSlotsLobbyGUI gui = FirstScene.Child<CleopatraSlotsLobbyGUI>(root, "GUI");
			root.AddComponent<Lobby>().lobbyGUI = gui;
			foreach (string text in new[] { "balanceTextObject", "premiumBalanceTextObject", "levelLabelObject" })
				Serialized(gui, text, FirstScene.Child<tk2dTextMesh>(root, text).gameObject);
			foreach (string item in new[] { "coinsStoreButton", "settingsButton", "moreGamesButton", "m_VideoPromotionBtn" })
				Serialized(gui, item, FirstScene.Child<tk2dUIItem>(root, item));
			gui.levelProgress = FirstScene.Child<tk2dUIProgressBar>(root, "LevelBar");
			gui.CleopatraSlotsLobbyMachineButtonsHost = FirstScene.Child<Transform>(root, "Machines").gameObject;
			// The same host object also fills the GUI's private machine container.
			Serialized(gui, "m_MachineButtonsContainer", gui.CleopatraSlotsLobbyMachineButtonsHost);
			CleopatraSlotsLobbyCollectButton collect = gui.collectButton = FirstScene.Child<CleopatraSlotsLobbyCollectButton>(root, "Collect");
			collect.button = FirstScene.Child<tk2dUIItem>(collect.gameObject, "Button");
			Serialized(collect, "m_Animator", collect.gameObject.AddComponent<Animator>());
			collect.enableCollectObject = FirstScene.Child<Transform>(collect.gameObject, "On").gameObject;
			collect.disableCollectObject = FirstScene.Child<Transform>(collect.gameObject, "Off").gameObject;
			// One button, for the example machine, named as that machine.
			CleopatraSlotsLobbyMachineButton machine = FirstScene.Child<CleopatraSlotsLobbyMachineButton>(gui.CleopatraSlotsLobbyMachineButtonsHost, FirstScene.MACHINE);
			machine.machineName = FirstScene.MACHINE;
			machine.button = FirstScene.Child<tk2dUIItem>(machine.gameObject, "Button");
			FirstScene.Child<tk2dSprite>(machine.gameObject, "Theme");
			machine.machineLockLayer = FirstScene.Child<CleopatraSlotsLobbyMachineLockLayer>(machine.gameObject, "Lock");
			Serialized(machine.machineLockLayer, "m_lockedToolTipText", FirstScene.Child<TMPro.TextMeshPro>(machine.gameObject, "ToolTip"));
			// Registered at the path the first scene loads its lobby from, so this lobby replaces
			// the example's own.
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY + "/" + LobbyApp.LOBBY, root);
		}

		/// <summary>From the start with the Cleopatra lobby, which has no enter animation: a click on its machine button enters the machine.</summary>
		[Fact]
		public void CleopatraLobbyOpensAndEntersTheMachineClicked()
		{
			FirstScene.Build();
			CleopatraLobbyPrefab();
			EngineLoop.RunSeconds(3f);
			UnityEngine.Object.FindObjectOfType<CleopatraSlotsLobbyMachineButton>().button.SimulateClick();
			// Runs frames for up to 10 s until the machine view exists.
			EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<MachineView>() != null, 10f);
			Assert.Equal(FirstScene.MACHINE, AppEnvironment.instance.getStageName());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// The Panda lobby's tabs: the popular tab shows the machines the server names; a machine the player marks on the
		/// all tab (a long press opens the favourites pop-up) shows on the favourites tab, and the recent tab shows the
		/// machines played, the last first.
		/// </summary>
		[Fact]
		public void PandaLobbyTabsShowThePopularFavouriteAndRecentMachines()
		{
			// Two machines, A and B, both free.
			LobbyApp.Config(new StageRequirements { stageName = "A" }, new StageRequirements { stageName = "B" });
			PandaLobbyPrefab("A", "B");
			GameObject popup = new GameObject("AddToFavorite");   // the favourites pop-up
			popup.SetActive(false);
			popup.AddComponent<Screen>();
			PandaSlotsLobbyFavoritesScreen favourites = popup.AddComponent<PandaSlotsLobbyFavoritesScreen>();
			foreach (string button in new[] { "m_CloseButton", "m_OkButton", "m_AddButton", "m_RemoveButton" })
				Serialized(favourites, button, FirstScene.Child<tk2dUIItem>(popup, button));
			foreach (string node in new[] { "m_AddDialogGameObject", "m_RemoveDialogGameObject" })
				Serialized(favourites, node, FirstScene.Child<Transform>(popup, node).gameObject);
			Serialized(favourites, "m_BannerSprite", FirstScene.Child<tk2dSprite>(popup, "Banner"));
			Serialized(favourites, "m_TextGameObject", FirstScene.Child<tk2dTextMesh>(popup, "Text").gameObject);
			// Registered under the lobby path, where the lobby looks for its favourites pop-up.
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY + "/AddToFavorite", popup);
			Server.QueueReply("getpopularmachines.php", "{\"machines\":[\"B\"]}");
			new LobbyPlayerPreferencesData().addMachineToRecent("A");   // played in an earlier run: A, then B
			new LobbyPlayerPreferencesData().addMachineToRecent("B");
			LobbyApp.Start();
			// Clicks a tab, runs one second, and returns the machine buttons now in the GUI's
			// container.
			Func<string, PandaSlotsLobbyMachineButton[]> tab = (string tabButton) => {
				GameObject.Find(tabButton).GetComponent<tk2dUIItem>().SimulateClick();
				EngineLoop.RunSeconds(1f);
				return UnityEngine.Object.FindObjectOfType<PandaSlotsLobbyGUI>().machineButtonsContainer.GetComponentsInChildren<PandaSlotsLobbyMachineButton>();
			};
			// The same as tab, but returns the machine names.
			Func<string, string[]> machines = (string tabButton) => Array.ConvertAll(tab(tabButton), b => b.machineName);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => string.Join(",", machines("popularTabButton")) == "B"));   // once the server answered

			tk2dUIItem a = tab("allTabButton")[0].button;   // A, B
			a.SimulatePress();
			EngineLoop.RunSeconds(1f);
			a.Exit();   // the pop-up is under the finger
			a.SimulateRelease();
			// Adds A to favourites and confirms.
			foreach (string button in new[] { "m_AddButton", "m_OkButton" })
				GameObject.Find(button).GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal(new[] { "A" }, machines("favoritesTabButton"));
			// The recent tab lists the last played machine first.
			Assert.Equal(new[] { "B", "A" }, machines("recentTabButton"));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void BalanceLevelAndScoreAreSavedAndLoadedOnTheNextStart()
		{
			GameConfig config = LobbyApp.Config();
			Lobby lobby;
			LobbyApp.LobbyPrefab();
			lobby = LobbyApp.Start();
			Player player = LobbyApp.PlayerOf(lobby);
			Assert.Equal(1000, player.getBalance());
			Assert.Equal(1, player.getLevel());
			UnityEngine.Object.FindObjectOfType<LobbyGUI>().collectButton.button.SimulateClick();
			// Exactly enough score for level 2, then 77 more that stay as score.
			player.addScore((long)LevelComponent.getLevelUpNeededScore(1));
			player.levelUp();
			player.addScore(77);

			lobby = LobbyApp.Restart(config);
			player = LobbyApp.PlayerOf(lobby);
			// The level 1 collect pays 500 + 20 = 520.
			Assert.Equal(1000 + 520, player.getBalance());
			Assert.Equal(2, player.getLevel());
			Assert.Equal(77, player.getScore());
			LobbyGUI gui = UnityEngine.Object.FindObjectOfType<LobbyGUI>();
			Assert.Equal("2", gui.levelLabel.text);
			// The collect wait is kept across the restart too.
			Assert.False(AppEnvironment.instance.canCollect());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
