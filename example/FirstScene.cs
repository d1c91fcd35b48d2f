// The host's part of the start: the first scene's objects and the prefabs the code loads by name, built in code with blank art.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace MelriRia.Example
{
	public static class FirstScene
	{
		public const string LOBBY = "Lobby";
		public const string MACHINE = "Classic5";

		static string machineTag, settingsFolder;

		/// <summary>
		/// Registers the stage prefabs and builds the first scene: GameConfig (lobby first, then the
		/// machine), ResourceManager, SoundManager, AppEnvironment and OneSignalHelper. The first
		/// frame's Start of AppEnvironment then opens the lobby. machineData, a folder holding a
		/// MachineSettings.xml (a test's data), gives the machine instead of Resources/MACHINE; its
		/// name is the machine's tag.
		/// </summary>
		public static void Build(string machineData = null)
		{
			machineTag = machineData == null ? MACHINE : Path.GetFileName(machineData);
			settingsFolder = machineData == null ? null : Path.GetDirectoryName(machineData);
			EngineLoop.RegisterPrefab(LOBBY + "/" + LOBBY, LobbyPrefab());

			GameObject config = Inactive("GameConfig");
			GameConfig gameConfig = config.AddComponent<GameConfig>();
			gameConfig.app_id = "melriria";
			gameConfig.app_name = "MelriRia";
			gameConfig.hasLobby = true;
			gameConfig.AssetBundles = new List<AssetBundleConfiguration> {
				new AssetBundleConfiguration { name = LOBBY, assetBundleType = AssetBundleType.Lobby },
				new AssetBundleConfiguration { name = machineTag, assetBundleType = AssetBundleType.Machine },
			};
			gameConfig.stageRequirements = new List<StageRequirements> { new StageRequirements { stageName = machineTag } };
			gameConfig.android_admob_configuration = new List<AdMobPlacementConfiguration>();
			gameConfig.ios_admob_configuration = new List<AdMobPlacementConfiguration>();
			gameConfig.FBAudience_configuartion = new List<FBAudiencePlacementConfiguration>();

			GameObject resources = Inactive("ResourceManager");
			resources.AddComponent<ResourceManager>();
			GameObject sound = Inactive("SoundManager");
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>().secondarySource = Child<AudioSource>(sound, "Secondary");
			GameObject app = Inactive("AppEnvironment");
			app.AddComponent<AppEnvironment>();
			GameObject oneSignal = Inactive("OneSignalHelper");
			oneSignal.AddComponent<OneSignalHelper>();

			foreach (GameObject go in new[] { config, resources, sound, app, oneSignal })
				go.SetActive(true);

			EngineLoop.RegisterPrefab(machineTag + "/" + machineTag, MachinePrefab());
			EngineLoop.RegisterPrefab(machineTag + "/" + MachineSettings.PREFAB_NAME, MachineSettingsPrefab());
			EngineLoop.RegisterPrefab(machineTag + "/Symbol", SymbolPrefab());
			EngineLoop.RegisterPrefab(machineTag + "/WinBigScreen", BigWinScreenPrefab());
			EngineLoop.RegisterPrefab(machineTag + "/LevelUpScreen", LevelUpScreenPrefab());
			EngineLoop.RegisterPrefab(machineTag + "/RateWindow", RateWindowPrefab());
			EngineLoop.RegisterPrefab(machineTag + "/Alert", AlertPrefab());
			EngineLoop.RegisterPrefab(machineTag + "/InfoScreen", InfoScreenPrefab());
			EngineLoop.RegisterPrefab("Effect_LineDraw_trail", LineTrailPrefab());
			foreach (string clip in new[] { "spin_sound", "reelstopsound1", "win_sound_1", "win_sound_2" })
				EngineLoop.RegisterPrefab(machineTag + "/" + clip, new AudioClip { name = clip });
			GameObject sparkles = Inactive("SparkelsOnBetUp");
			sparkles.AddComponent<ParticleSystem>();
			EngineLoop.RegisterPrefab("Prefabs/Effect/SparkelsOnBetUp", sparkles);
		}

		/// <summary>The machine's GUI once the machine stage is open.</summary>
		public static MachineGUI MachineGUI()
		{
			return UnityEngine.Object.FindObjectOfType<MachineGUI>();
		}

		/// <summary>Clicks the lobby's button of the machine and runs frames until the machine has started.</summary>
		public static void OpenMachine()
		{
			UnityEngine.Object.FindObjectOfType<TurboSlotsLobbyMachineButton>().button.SimulateClick();
			EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<MachineView>() != null, 10f);
			EngineLoop.RunSeconds(1f);
		}

		/// <summary>
		/// Clicks the machine's spin button (or the given one, such as max bet) and runs frames until
		/// the spin has ended, closing the pop-ups it shows (big win, level up) as the player would,
		/// then lets the balance count up.
		/// </summary>
		public static void Spin(tk2dUIItem button = null)
		{
			bool ended = false;
			MachineView view = UnityEngine.Object.FindObjectOfType<MachineView>();
			MachineView.spinEndCallback onEnd = () => ended = true;
			view.onSpinEnd += onEnd;
			(button ?? MachineGUI().spinButton.UIButton).SimulateClick();
			EngineLoop.RunUntil(() => {
				ClosePopUps();
				return ended;
			}, 60f);
			view.onSpinEnd -= onEnd;
			EngineLoop.RunSeconds(2f);
		}

		/// <summary>Closes the big win, level-up and rate pop-ups that are open, as the player would (no rating, thanks).</summary>
		public static void ClosePopUps()
		{
			RetroBigWinScreen bigWin = UnityEngine.Object.FindObjectOfType<RetroBigWinScreen>();
			if (bigWin != null)
				bigWin.GetComponentInChildren<tk2dUIItem>().SimulateClick();
			LevelUpScreen levelUp = UnityEngine.Object.FindObjectOfType<LevelUpScreen>();
			if (levelUp != null)
				levelUp.closeButton.SimulateClick();
			RateWindow rate = UnityEngine.Object.FindObjectOfType<RateWindow>();
			if (rate != null)
				rate.closeBtn.SimulateClick();
		}

		/// <summary>The big, mega and ultra win pop-up: the player collects the win with its button.</summary>
		static GameObject BigWinScreenPrefab()
		{
			GameObject root = Inactive("WinBigScreen");
			root.AddComponent<MelriRia.Screen>();
			RetroBigWinScreen screen = root.AddComponent<RetroBigWinScreen>();
			Serialized(screen, "m_CollectBtn", Child<tk2dUIItem>(root, "Collect"));
			Serialized(screen, "m_WinTextObject", Child<tk2dTextMesh>(root, "Win").gameObject);
			return root;
		}

		/// <summary>The level-up pop-up: it counts the bonus up, then the player closes it.</summary>
		static GameObject LevelUpScreenPrefab()
		{
			GameObject root = Inactive("LevelUpScreen");
			root.AddComponent<MelriRia.Screen>();
			LevelUpScreen screen = root.AddComponent<LevelUpScreen>();
			screen.screenButton = Child<tk2dUIItem>(root, "Screen");
			screen.closeButton = Child<tk2dUIItem>(root, "Close");
			screen.levelText = Child<tk2dTextMesh>(root, "Level");
			screen.bonusText = Child<tk2dTextMesh>(root, "Bonus");
			screen.betUnlockedText = Child<tk2dTextMesh>(root, "BetUnlocked");
			screen.betUnlockedText.gameObject.AddComponent<MeshRenderer>();
			return root;
		}

		/// <summary>The rate prompt shown after a big win: rate, remind me later, or no thanks (close).</summary>
		static GameObject RateWindowPrefab()
		{
			GameObject root = Inactive("RateWindow");
			root.AddComponent<MelriRia.Screen>();
			RateWindow window = root.AddComponent<RateWindow>();
			window.rateBtn = Child<tk2dUIItem>(root, "Rate");
			window.remindBtn = Child<tk2dUIItem>(root, "Remind");
			window.closeBtn = Child<tk2dUIItem>(root, "NoThanks");
			return root;
		}

		/// <summary>The trail that draws a line across the reels (shown when the played lines change).</summary>
		static GameObject LineTrailPrefab()
		{
			GameObject root = Inactive("Effect_LineDraw_trail");
			root.AddComponent<AnimatedLineDrawer>().builtInParticleSystem = root.AddComponent<ParticleSystem>();
			return root;
		}

		/// <summary>The one-button alert (no more coins): its button closes it.</summary>
		static GameObject AlertPrefab()
		{
			GameObject root = Inactive("Alert");
			root.AddComponent<MelriRia.Screen>();
			Dialog dialog = root.AddComponent<Dialog>();
			dialog.button1 = Child<tk2dUIItem>(root, "Button1");
			dialog.button2 = Child<tk2dUIItem>(root, "Button2");
			dialog.button1TextObject = Child<tk2dTextMesh>(root, "Button1Text").gameObject;
			dialog.button2TextObject = Child<tk2dTextMesh>(root, "Button2Text").gameObject;
			dialog.messageTextObject = Child<tk2dTextMesh>(root, "Message").gameObject;
			return root;
		}

		/// <summary>The pay table: a row for each of the eight normal symbols, filled with a three- or four-line description of its pays.</summary>
		static GameObject InfoScreenPrefab()
		{
			GameObject root = Inactive("InfoScreen");
			root.AddComponent<MelriRia.Screen>();
			BonanzaSlotsInfoScreen screen = root.AddComponent<BonanzaSlotsInfoScreen>();
			screen.wild = Empty(root, "wild");
			screen.tall_wild = Empty(root, "tall_wild");
			screen.itemsArray = new GameObject[8];
			for (int i = 0; i < 8; i++)
				screen.itemsArray[i] = Empty(root, "item" + (i + 1));
			screen.descriptionThreeLinesPrefab = DescriptionPrefab("ThreeLines");
			screen.descriptionFourLinesPrefab = DescriptionPrefab("FourLines");
			return root;
		}

		/// <summary>A pay-table row's description: its "values" text lists the pays.</summary>
		static GameObject DescriptionPrefab(string name)
		{
			GameObject root = Inactive(name);
			Child<TMPro.TextMeshPro>(root, "values");
			EngineLoop.RegisterPrefab(machineTag + "/InfoScreen/" + name, root);
			return root;
		}

		static GameObject MachineSettingsPrefab()
		{
			GameObject root = Inactive(MachineSettings.PREFAB_NAME);
			Settings(root);
			return root;
		}

		/// <summary>The machine's settings, as its prefabs hold them: Resources/MACHINE/MachineSettings.xml (or Build's machineData).</summary>
		static void Settings(GameObject go)
		{
			MachineSettings settings = go.AddComponent<MachineSettings>();
			settings.MACHINE_TAG = machineTag;
			string resources = EngineLoop.ResourcesFolder;
			EngineLoop.ResourcesFolder = settingsFolder ?? resources;
			try { settings.Deserialize(); }
			finally { EngineLoop.ResourcesFolder = resources; }
		}

		static GameObject SymbolPrefab()
		{
			GameObject root = Inactive("Symbol");
			root.AddComponent<MeshRenderer>();
			root.AddComponent<Symbol>().sprite = root.AddComponent<tk2dSprite>();
			return root;
		}

		/// <summary>
		/// The machine stage: Machine with its MachineGUI and five reels of three symbols (100 x 100
		/// blank sprites, tagged as the reel's result symbols that stay out of the symbol pool).
		/// </summary>
		static GameObject MachinePrefab()
		{
			GameObject root = Inactive(machineTag);
			Settings(root);
			root.AddComponent<MachineStageSettings>();
			Machine machine = root.AddComponent<Machine>();
			machine.machineGUI = MachineGUIPrefab(root);

			for (int reelNumber = 1; reelNumber <= 5; reelNumber++)
			{
				Reel reel = Child<Reel>(root, "Reel" + reelNumber);
				reel.reelNumber = reelNumber;
				reel.transform.localPosition = new Vector3(100f * reelNumber, 0f, 0f);
				for (int row = 0; row < 3; row++)
				{
					Symbol symbol = Child<Symbol>(reel.gameObject, "Symbol" + row);
					symbol.tag = "resultSymbol";
					symbol.gameObject.AddComponent<MeshRenderer>();
					symbol.sprite = symbol.gameObject.AddComponent<tk2dSprite>();
					symbol.transform.localPosition = new Vector3(0f, -100f * row, 0f);
					reel.symbolList.Add(symbol);
				}
			}
			return root;
		}

		static MachineGUI MachineGUIPrefab(GameObject machine)
		{
			MachineGUI gui = Child<MachineGUI>(machine, "MachineGUI");
			GameObject go = gui.gameObject;
			gui.hasWinLabelSparkle = false;
			gui.moreGamesButton = Child<tk2dUIItem>(go, "MoreGames");
			gui.jackpotBar = Empty(go, "JackpotBar");
			gui.winLabel = Child<tk2dTextMesh>(go, "Win");
			gui.balanceLabel = Child<tk2dTextMesh>(go, "Balance");
			gui.levelLabel = Child<tk2dTextMesh>(go, "Level");
			gui.scoreProgressBar = Child<tk2dUIProgressBar>(go, "ScoreProgress");
			gui.betLabel = Child<tk2dTextMesh>(go, "Bet");
			gui.totalBetLabel = Child<tk2dTextMesh>(go, "TotalBet");
			gui.LineLabel = Child<tk2dTextMesh>(go, "Lines");
			gui.openStoreButton = Child<tk2dUIItem>(go, "Store");
			Child<tk2dSprite>(gui.openStoreButton.gameObject, "Graphic");
			gui.coinStoreCollectIndication = Empty(go, "CoinStoreCollectIndication");
			gui.freeSpinsContainer = Empty(go, "FreeSpins");
			gui.SparkelsOnFreeSpinsContainer = Empty(gui.freeSpinsContainer, "Sparkles");
			gui.freeSpinsAmount = Child<tk2dTextMesh>(gui.freeSpinsContainer, "Amount");
			gui.reelsSpinButton = Child<tk2dUIItem>(go, "ReelsSpin");
			gui.betUpButton = Child<tk2dUIItem>(go, "BetUp");
			gui.betUpButtonSprite = Child<tk2dSprite>(gui.betUpButton.gameObject, "Graphic");
			gui.betUpButtonSprite.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
			gui.SparkelsOnBetUpObject = Empty(gui.betUpButton.gameObject, "Sparkles");
			gui.betDownButton = Child<tk2dUIItem>(go, "BetDown");
			gui.maxBetButton = Child<tk2dUIItem>(go, "MaxBet");
			gui.linesUp = Child<tk2dUIItem>(go, "LinesUp");
			gui.linesDown = Child<tk2dUIItem>(go, "LinesDown");
			gui.payTableButton = Child<tk2dUIItem>(go, "PayTable");

			SpinButton spin = Child<SpinButton>(go, "Spin");
			spin.UIButton = Child<tk2dUIItem>(spin.gameObject, "Button");
			spin.headText = Text(spin.gameObject, "Head");
			spin.autoSpinText = Text(spin.gameObject, "AutoSpin");
			spin.AutoSpinParticles = Child<ParticleSystem>(spin.gameObject, "AutoSpinParticles");
			spin.btn_quick = Child<tk2dUIToggleButton>(spin.gameObject, "Quick");
			gui.spinButton = spin;
			return gui;
		}

		/// <summary>The lobby: Lobby with a TurboSlotsLobbyGUI holding one button for the machine.</summary>
		static GameObject LobbyPrefab()
		{
			GameObject root = Inactive(LOBBY);
			root.AddComponent<LobbyStageSettings>().lobbyTag = LOBBY;
			Lobby lobby = root.AddComponent<Lobby>();
			TurboSlotsLobbyGUI gui = Child<TurboSlotsLobbyGUI>(root, "LobbyGUI");
			lobby.lobbyGUI = gui;
			gui.openStoreButton = Child<tk2dUIItem>(gui.gameObject, "Store");
			gui.balanceText = Child<tk2dTextMesh>(gui.gameObject, "Balance");
			gui.levelLabel = Child<tk2dTextMesh>(gui.gameObject, "Level");
			gui.levelProgress = Child<tk2dUIProgressBar>(gui.gameObject, "LevelProgress");
			gui.levelProgressLabel = Child<tk2dTextMesh>(gui.gameObject, "LevelProgressLabel");
			gui.settingsButton = Child<tk2dUIItem>(gui.gameObject, "Settings");
			gui.comingsoonButton = Child<tk2dUIItem>(gui.gameObject, "ComingSoon");
			gui.scrollableArea = Child<tk2dUIScrollableArea>(gui.gameObject, "Scroll");
			gui.leftArrow = Child<ParticleSystem>(gui.gameObject, "LeftArrow").gameObject;
			gui.rightArrow = Child<ParticleSystem>(gui.gameObject, "RightArrow").gameObject;

			TurboSlotsLobbyCollectButton collect = Child<TurboSlotsLobbyCollectButton>(gui.gameObject, "Collect");
			collect.button = Child<tk2dUIItem>(collect.gameObject, "Button");
			collect.textMesh = Child<tk2dTextMesh>(collect.gameObject, "Text");
			collect.buttonGraphic = Child<tk2dSprite>(collect.gameObject, "Graphic");
			MeshRenderer collectSprite = Child<MeshRenderer>(collect.gameObject, "CollectSprite");
			collectSprite.sharedMaterial = new Material(Shader.Find("Sprite"));
			collect.collectSprite = collectSprite.gameObject;
			gui.collectButton = collect;

			gui.TurboSlotsLobbyMachineButtonsHost = Empty(gui.gameObject, "Machines");
			TurboSlotsLobbyMachineButton machine = Child<TurboSlotsLobbyMachineButton>(gui.TurboSlotsLobbyMachineButtonsHost, machineTag);
			machine.machineName = machineTag;
			machine.button = Child<tk2dUIItem>(machine.gameObject, "Button");
			machine.enabledState = Empty(machine.gameObject, "Enabled");
			machine.disabledState = Empty(machine.gameObject, "Disabled");
			return root;
		}

		static LocalisedText Text(GameObject parent, string name)
		{
			tk2dTextMesh mesh = Child<tk2dTextMesh>(parent, name);
			LocalisedText text = mesh.gameObject.AddComponent<LocalisedText>();
			text.localisedMesh = mesh;
			return text;
		}

		/// <summary>Sets a [SerializeField] field, as Unity does when it loads the prefab.</summary>
		public static void Serialized(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		static GameObject Inactive(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		static GameObject Empty(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>A child GameObject of parent holding a new T.</summary>
		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}
	}
}
