using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	/// <summary>The plain lobby GUI, noting the lock state the lobby gives each machine.</summary>
	public class LockNotingLobbyGUI : LobbyGUI
	{
		public readonly Dictionary<string, bool> locked = new Dictionary<string, bool>();

		public override void setStageLockState(string stageName, bool isLocked)
		{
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
			go.SetActive(false);
			GameConfig config = go.AddComponent<GameConfig>();
			config.app_id = "test";
			config.app_name = "Test";
			config.hasLobby = true;
			config.android_admob_configuration = new List<AdMobPlacementConfiguration>();
			config.ios_admob_configuration = new List<AdMobPlacementConfiguration>();
			config.FBAudience_configuartion = new List<FBAudiencePlacementConfiguration>();
			config.AssetBundles = new List<AssetBundleConfiguration> { new AssetBundleConfiguration { name = LOBBY, assetBundleType = AssetBundleType.Lobby } };
			config.stageRequirements = new List<StageRequirements>(machines);
			foreach (StageRequirements m in machines)
				config.AssetBundles.Add(new AssetBundleConfiguration { name = m.stageName, assetBundleType = AssetBundleType.Machine });
			GameConfig.data = config;
			return config;
		}

		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		/// <summary>The lobby stage prefab: LobbyStageSettings, Lobby and the plain LobbyGUI with its collect button.</summary>
		public static GameObject LobbyPrefab(Action<LobbyStageSettings> settings = null)
		{
			GameObject root = new GameObject(LOBBY);
			root.SetActive(false);
			LobbyStageSettings s = root.AddComponent<LobbyStageSettings>();
			s.lobbyTag = LOBBY;
			s.excludedPreviewScreenStages = new List<string>();
			if (settings != null) settings(s);
			Lobby lobby = root.AddComponent<Lobby>();
			LobbyGUI gui = Child<LockNotingLobbyGUI>(root, "GUI");
			lobby.lobbyGUI = gui;
			gui.openStoreButton = Child<tk2dUIItem>(gui.gameObject, "Store");
			gui.settingsButton = Child<tk2dUIItem>(gui.gameObject, "Settings");
			gui.balanceText = Child<tk2dTextMesh>(gui.gameObject, "Balance");
			gui.levelLabel = Child<tk2dTextMesh>(gui.gameObject, "Level");
			gui.levelProgressLabel = Child<tk2dTextMesh>(gui.gameObject, "LevelProgress");
			gui.levelProgress = Child<tk2dUIProgressBar>(gui.gameObject, "LevelBar");
			GameObject collect = new GameObject("Collect");
			collect.transform.parent = gui.transform;
			CollectButton button = collect.AddComponent<CollectButton>();
			button.button = Child<tk2dUIItem>(collect, "Button");
			button.timeText = Child<tk2dTextMesh>(collect, "Time");
			button.collectSprite = new GameObject("Sprite");
			button.collectSprite.transform.parent = collect.transform;
			gui.collectButton = button;
			EngineLoop.RegisterPrefab(LOBBY, root);
			return root;
		}

		public static Player PlayerOf(Lobby lobby)
		{
			return (Player)typeof(Lobby).GetField("player", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(lobby);
		}

		/// <summary>Ends the run and starts the program again on the same data folder, as a restart of the app does.</summary>
		public static Lobby Restart(GameConfig config)
		{
			string dataPath = EngineLoop.PersistentDataPath;
			EngineLoop.Reset();
			EngineLoop.PersistentDataPath = dataPath;
			GameConfig again = Config(config.stageRequirements.ToArray());
			LobbyPrefab();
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
			sound.AddComponent<SoundManager>();
			foreach (string coin in new[] { Tools.k_coinToShootAtBalanceName, Tools.k_premiumCoinToShootAtBalanceName })
			{
				GameObject c = new GameObject("coin");
				c.SetActive(false);
				EngineLoop.RegisterPrefab(coin, c);
			}
			new GameObject("AppEnvironment").AddComponent<AppEnvironment>();
			EngineLoop.RunFrames(3);
			return UnityEngine.Object.FindObjectOfType<Lobby>();
		}
	}

	public class ProgressTests : EngineTest
	{
		static long SavedBalance { get { return PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG); } }

		[Fact]
		public void HourlyCollectPaysTheLevelAmountThenWaitsForTheInterval()
		{
			GameConfig config = LobbyApp.Config();
			config.collectHourDuration = 1f / 3600f;   // a one-second wait, so that it can run out
			PlayerPreferencesWriter.SetInt(GameData.LEVEL_ENTRY_TAG, 5);
			LobbyApp.LobbyPrefab();
			LobbyApp.Start();
			CollectButton collect = UnityEngine.Object.FindObjectOfType<LobbyGUI>().collectButton;
			Assert.True(collect.collectSprite.activeSelf);

			collect.button.SimulateClick();
			Assert.Equal(1000 + 500 + 20 * 5, SavedBalance);
			Assert.False(AppEnvironment.instance.canCollect());
			Assert.False(collect.collectSprite.activeSelf);
			collect.button.SimulateClick();
			Assert.Equal(1600, SavedBalance);

			System.Threading.Thread.Sleep(1100);
			EngineLoop.RunSeconds(1.1f);
			Assert.True(collect.collectSprite.activeSelf);
			collect.button.SimulateClick();
			Assert.Equal(1600 + 600, SavedBalance);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void LobbyLocksMachinesByLevelAndBalanceAndKeepsBoughtUnlocks()
		{
			StageRequirements free = new StageRequirements { stageName = "FreeMachine" };
			StageRequirements byLevel = new StageRequirements { stageName = "LevelMachine", requiredLevel = 3 };
			StageRequirements byBalance = new StageRequirements { stageName = "RichMachine", requiredBalance = 5000 };
			GameConfig config = LobbyApp.Config(free, byLevel, byBalance);
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 4900);
			PlayerPreferencesWriter.SetInt(GameData.LEVEL_ENTRY_TAG, 2);
			LobbyApp.LobbyPrefab();
			Lobby lobby = LobbyApp.Start();
			LockNotingLobbyGUI gui = UnityEngine.Object.FindObjectOfType<LockNotingLobbyGUI>();
			Player player = LobbyApp.PlayerOf(lobby);
			Assert.False(gui.locked["FreeMachine"]);
			Assert.True(gui.locked["LevelMachine"]);
			Assert.True(gui.locked["RichMachine"]);
			Assert.True(StageUnlock.isStageLocked(byBalance, player));

			gui.collectButton.button.SimulateClick();   // 4900 + 540: enough for the rich machine
			Assert.False(gui.locked["RichMachine"]);
			Assert.True(gui.locked["LevelMachine"]);
			Assert.False(StageUnlock.isStageLocked(byBalance, player));
			Assert.False(StageOpener.isStageLocked(byBalance, player));

			player.addScore((long)LevelComponent.getLevelUpNeededScore(2));
			player.levelUp();
			Assert.Equal(new List<string> { "LevelMachine" }, StageUnlock.getNewMachinesUnlockedForPlayer(player));
			player.addBalance(-5000);   // the balance unlock stays once reached, after a restart too
			Assert.False(gui.locked["LevelMachine"]);

			lobby = LobbyApp.Restart(config);
			gui = UnityEngine.Object.FindObjectOfType<LockNotingLobbyGUI>();
			Assert.False(gui.locked["RichMachine"]);
			Assert.False(gui.locked["LevelMachine"]);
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
			player.addScore((long)LevelComponent.getLevelUpNeededScore(1));
			player.levelUp();
			player.addScore(77);

			lobby = LobbyApp.Restart(config);
			player = LobbyApp.PlayerOf(lobby);
			Assert.Equal(1000 + 520, player.getBalance());
			Assert.Equal(2, player.getLevel());
			Assert.Equal(77, player.getScore());
			LobbyGUI gui = UnityEngine.Object.FindObjectOfType<LobbyGUI>();
			Assert.Equal("2", gui.levelLabel.text);
			Assert.False(AppEnvironment.instance.canCollect());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
