/*
 * Drives the challenge, trail, race and quick-hit features through the example app's engine loop
 * and checks balances, labels and saved progress. The Noting classes are registered in place of
 * the game's pop-ups and progress bar, and they record what the game handed them so tests can read
 * it back. Static helpers build the prefabs in code: OpenChallengeMachine, RaceLobby, TrailLobby
 * and its chapter and node builders, plus Settings for machine data. Tests then spin through
 * FirstScene or a SpinService and compare amounts against ChallengeManager.CalculateReward or
 * worked figures. Every test ends by asserting that EngineLoop.Exceptions is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MelriRia;
using UnityEngine;
using MelriRia.Example;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	/// <summary>The race win pop-up, noting the prize it shows.</summary>
	public class NotingCompetitionWinScreen : MonoBehaviour, ICompetitionWinScreen
	{
		/// <summary>
		/// The last prize string passed to Create, kept as given; the race test expects it already
		/// formatted, as "25,000".
		/// </summary>
		public string winAmount;
		/// <summary>
		/// Only the prize is kept; the title and info are dropped.
		/// </summary>
		public void Create(string title, string info, string win_amount) { winAmount = win_amount; }
		public Action OnClose { get; set; }
		public Action OnCollect { get; set; }
		public Action OnCollectShare { get; set; }
		/// <summary>
		/// No button exists, so the position reported is the origin.
		/// </summary>
		public Vector3 CollectButtonPosition { get { return Vector3.zero; } }
	}

	/// <summary>The challenge bar in the machine: follows the progress that the challenge wins report.</summary>
	public class NotingChallengeBar : MonoBehaviour, IChallengeProgressBarAnimator
	{
		/// <summary>
		/// Starts from the data's saved count in Create and then follows each win passed to
		/// AnimateProgress.
		/// </summary>
		int accumulated;
		public void Create(ChallengeConstructorData data, MachineSettings machine_settings) { accumulated = data.accumulated; }
		/// <summary>
		/// Sets the count at once and ends on its first step, so a spin never waits on this
		/// coroutine.
		/// </summary>
		public System.Collections.IEnumerator AnimateProgress(ChallengeWin win, bool stopSpinPressed) { accumulated = win.accumulated; yield break; }
		/// <summary>
		/// Read after each spin to check that the bar moved only on counted spins.
		/// </summary>
		public int currentAccumlated { get { return accumulated; } }
	}

	/// <summary>The challenge-complete pop-up, noting the win it shows; Collect closes it as its button does.</summary>
	public class NotingChallengeWinScreen : MonoBehaviour, IChallengeWinScreen
	{
		/// <summary>
		/// The win the screen was created with; tests read its getWinAmount to check the milestone
		/// payout.
		/// </summary>
		public ChallengeWin win;
		Action onClose;
		public Action onBalanceRefresh { get; set; }
		public void Create(ChallengeWin win, ChallengeConstructorData data, Action onClose, Action onCloseExit) { this.win = win; this.onClose = onClose; }
		public void lockMachinePlay() { }
		public void setupLeaderboardForWinScreen(ChallengeConstructorData data, Player player, Action onFBConnect) { }
		/// <summary>
		/// Calls the game's close callback before destroying itself, the same order a button press
		/// takes; it needs Create to have run first, since onClose is only set there.
		/// </summary>
		public void Collect() { onClose(); Destroy(gameObject); }
	}

	/// <summary>
	/// Each test builds its own scene or lobby through EngineTest's loop, and the helpers here are
	/// static so any test can combine them.
	/// </summary>
	public class ChallengeTests : EngineTest
	{
		/// <summary>A challenge of the given type and milestone targets opened on the example's machine (its reel odds changed by reels), with its in-machine prefabs.</summary>
		static void OpenChallengeMachine(eChallengeType type, int[] targets, Action<SymbolOddsTableData> reels = null)
		{
			const string MACHINE = MelriRia.Example.FirstScene.MACHINE;
			// The example scene has to exist before its machine prefab is loaded on the next line.
			MelriRia.Example.FirstScene.Build();
			// The reels callback gets the odds table of the machine's settings prefab before the
			// machine opens, so its changes hold for every spin in the test.
			reels?.Invoke(Resources.Load<GameObject>(MACHINE + "/" + MachineSettings.PREFAB_NAME).GetComponent<MachineSettings>().symbolOddsTable);
			// The progress bar and complete screen are registered under the machine's folder,
			// where the challenge looks for its prefabs.
			Prefab(MACHINE + "/ChallengeProgressBarPrefab", typeof(NotingChallengeBar));
			Prefab(MACHINE + "/ChallengeCompleteScreen", typeof(NotingChallengeWinScreen));
			// Built inactive so its text and Go button can be wired before the screen wakes; it is
			// only registered once filled.
			GameObject open = Unregistered("ChallengeOpenScreen", typeof(Screen), typeof(ChallengeOpenScreen));
			ChallengeOpenScreen openScreen = open.GetComponent<ChallengeOpenScreen>();
			openScreen.m_InstructionsTextObject = FirstScene.Child<tk2dTextMesh>(open, "Text").gameObject;
			openScreen.m_GoButton = FirstScene.Child<tk2dUIItem>(open, "Go");
			EngineLoop.RegisterPrefab(MACHINE + "/ChallengeOpenScreen", open);
			EngineLoop.RunSeconds(3f);
			// The info text's {0} is filled from the first target, which the first test expects to
			// read "Win 1 spins".
			ChallengeConstructorData data = new ChallengeConstructorData("challenge_1", type, "Wins", "Win {0} spins");
			// Each target becomes a milestone with reward 0; the tests still expect the paid
			// amount to equal ChallengeManager.CalculateReward.
			data.targetMilestones = Array.ConvertAll(targets, t => new ChallengeConstructorData.ChallengeTargetMilestone { target = t, reward = 0 });
			data.lobbyTag = "Trail";
			// Both tags point at the machine's folder, where the bar and screens were registered
			// above.
			data.prefabRequestTag = MACHINE;
			data.challengeMachineTag = MACHINE;
			data.regularStageRewardFactor = 1f;
			// The pending stage data must be set before OpenMachine, or the machine opens without
			// the challenge.
			AppEnvironment.instance.setPendingStageData(MACHINE, data);
			MelriRia.Example.FirstScene.OpenMachine();
		}

		[Fact]
		public void ChallengeInAMachineCountsWinningSpinsPaysTheMilestoneAndShowsTheCompleteScreen()
		{
			// Targets 1, 2, 3: the first winning spin reaches the bronze milestone.
			OpenChallengeMachine(eChallengeType.WINNING_SPINS_CHALLENGE, new[] { 1, 2, 3 });
			Player player = InboxPromotionTests.AppPlayer();
			ChallengeOpenScreen open = UnityEngine.Object.FindObjectOfType<ChallengeOpenScreen>();
			Assert.Equal("Win 1 spins", open.m_InstructionsTextObject.GetComponent<tk2dTextMesh>().text);
			open.m_GoButton.SimulateClick();
			EngineLoop.RunSeconds(1f);

			MachineGUI gui = MelriRia.Example.FirstScene.MachineGUI();
			// Stage 0, milestone 0, factor 1: the payout expected for the first milestone of this
			// player.
			long reward = ChallengeManager.CalculateReward(0, 0, player, 1f);
			Assert.Equal(1500, reward);   // level 1, first stage, bronze share: 500 * 1.06 * 15 * 0.2, down to hundreds
			// Set before each spin, so after the loop it holds the balance from just before the
			// spin that finished the milestone.
			long before = 0;
			// Stops at the complete screen or after 40 spins; if the screen never shows, the
			// NotNull check below fails.
			for (int spins = 0; UnityEngine.Object.FindObjectOfType<NotingChallengeWinScreen>() == null && spins < 40; spins++)
			{
				before = player.getBalance();
				MelriRia.Example.FirstScene.Spin();
			}
			NotingChallengeWinScreen screen = UnityEngine.Object.FindObjectOfType<NotingChallengeWinScreen>();
			Assert.NotNull(screen);
			Assert.Equal(reward, screen.win.getWinAmount());
			// The reward is credited together with that spin: the balance before it, less the
			// total bet, plus the win and the reward.
			Assert.Equal(before - Number(gui.totalBetLabel) + Number(gui.winLabel) + reward, player.getBalance());
			// The count is saved under the challenge id and the lobby tag "Trail".
			Assert.Equal(1, player.trailData.getTrailChallengeData("challenge_1", "Trail").accumulated);
			Assert.Equal(1, UnityEngine.Object.FindObjectOfType<NotingChallengeBar>().currentAccumlated);
			screen.Collect();
			// Four seconds lets the balance label catch up after the screen closes, so it must
			// then match the player's balance.
			EngineLoop.RunSeconds(4f);
			Assert.Equal(player.getBalance(), Number(gui.balanceLabel));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void BigWinChallengeCountsOnlyBigWinSpinsAndPaysOnceAtItsTarget()
		{
			// Reels 1-3 king, reel 4 mostly bell, reel 5 bell: 10 to 30 x the bet, a big win only below 16 x.
			OpenChallengeMachine(eChallengeType.BIG_WIN_CHALLENGE, new[] { 2, 4, 6 }, table => {
				// Each reel gets one symbol; the next two lines then weight reel 4 three to one in
				// favour of the bell.
				SlotTest.SetReels(table, new[] { OddsData.SYMBOLS.NORMAL_7, OddsData.SYMBOLS.NORMAL_7, OddsData.SYMBOLS.NORMAL_7, OddsData.SYMBOLS.NORMAL_3, OddsData.SYMBOLS.NORMAL_3 });
				table.table[(int)OddsData.SYMBOLS.NORMAL_3].odds[3] = 3;
				table.table[(int)OddsData.SYMBOLS.NORMAL_7].odds[3] = 1;
			});
			UnityEngine.Random.InitState(2);   // a mega or ultra win comes before the second big win
			Player player = InboxPromotionTests.AppPlayer();
			UnityEngine.Object.FindObjectOfType<ChallengeOpenScreen>().m_GoButton.SimulateClick();
			EngineLoop.RunSeconds(1f);

			MachineGUI gui = MelriRia.Example.FirstScene.MachineGUI();
			int bigWins = 0, others = 0;
			long before = 0;
			// Ends at the complete screen or after 40 spins of any kind.
			while (UnityEngine.Object.FindObjectOfType<NotingChallengeWinScreen>() == null && bigWins + others < 40)
			{
				before = player.getBalance();
				MelriRia.Example.FirstScene.Spin();
				// Integer division: a 1500 win on a 100 bet gives 15 and counts as big; a 1600 win
				// gives 16 and does not.
				long ratio = Number(gui.winLabel) / Number(gui.totalBetLabel);
				if (ratio < 16) bigWins++; else others++;
				// Checked after every spin, so a larger win that moved the bar would fail here at
				// once.
				Assert.Equal(bigWins, UnityEngine.Object.FindObjectOfType<NotingChallengeBar>().currentAccumlated);
			}
			Assert.Equal(2, bigWins);
			Assert.True(others > 0);   // mega and ultra wins went by uncounted
			NotingChallengeWinScreen screen = UnityEngine.Object.FindObjectOfType<NotingChallengeWinScreen>();
			// The same 1500 as the level-1, first-stage, bronze reward.
			Assert.Equal(1500, screen.win.getWinAmount());
			Assert.Equal(before - Number(gui.totalBetLabel) + Number(gui.winLabel) + 1500, player.getBalance());
			Assert.Equal(2, player.trailData.getTrailChallengeData("challenge_1", "Trail").accumulated);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// Turns the race on in the lobby settings and registers the RaceManager and the noting win
		/// screen; passed to LobbyApp.LobbyPrefab and to each Restart.
		/// </summary>
		static void RaceLobby(LobbyStageSettings settings)
		{
			settings.hasRace = true;
			Prefab("RaceManager", typeof(RaceManager));
			Prefab("CompetitionWinScreen", typeof(NotingCompetitionWinScreen));
		}

		/// <summary>An inactive GameObject with these components, to be filled and then registered as a prefab.</summary>
		static GameObject Unregistered(string name, params Type[] components)
		{
			// Left inactive so Unity holds back Awake on the added components until the filled
			// object is activated.
			GameObject go = new GameObject(name);
			go.SetActive(false);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}


		/// <summary>
		/// Reads a non-public instance field by name through reflection; a wrong name makes
		/// GetField return null and the call throw, and a wrong T fails the cast.
		/// </summary>
		static T Get<T>(object component, string field)
		{
			return (T)component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(component);
		}

		/// <summary>A trail node: its button, sprite, level text (regular nodes) and three stars.</summary>
		static PandaTrailNode TrailNode(GameObject chapter, int id, ePandaTrailNodeType type)
		{
			PandaTrailNode node = FirstScene.Child<PandaTrailNode>(chapter, "Node" + id);
			// Nodes stand 200 apart going up: id 0 at y 100, id 1 at y 300.
			node.transform.localPosition = new Vector3(0, 100 + 200 * id, 0);
			node.nodeButton = FirstScene.Child<tk2dUIItem>(node.gameObject, "Button");
			FirstScene.Child<tk2dSprite>(node.gameObject, "Sprite");
			if (type == ePandaTrailNodeType.REGULAR)
				FirstScene.Child<TMPro.TextMeshPro>(node.gameObject, "Level");
			// Three stars, all hidden at first, so Stars sees only what the trail turned on.
			node.starsArray = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				node.starsArray[i] = FirstScene.Child<Transform>(node.gameObject, "Star" + i).gameObject;
				node.starsArray[i].SetActive(false);
			}
			Serialized(node, "nodeID", id);
			Serialized(node, "nodeType", type);
			return node;
		}

		/// <summary>A chapter prefab of the trail holding the given node types, with its stage data.</summary>
		static PandaTrailChapterData TrailChapter(int id, params PandaStageInChapterData[] stages)
		{
			// Inactive until registered and instantiated, like the other built prefabs.
			GameObject root = new GameObject("Chapter" + id);
			root.SetActive(false);
			root.AddComponent<SpriteRenderer>();
			PandaTrailChapter chapter = root.AddComponent<PandaTrailChapter>();
			chapter.chapterBackgroundImage = root.GetComponent<SpriteRenderer>();
			chapter.upperAttachmentPoint = FirstScene.Child<Transform>(root, "Upper").gameObject;
			// The upper attachment point sits at y 1000, above both nodes a chapter holds.
			chapter.upperAttachmentPoint.transform.localPosition = new Vector3(0, 1000, 0);
			chapter.lowerAttachmentPoint = FirstScene.Child<Transform>(root, "Lower").gameObject;
			chapter.chapterNodes = new List<PandaTrailNode>();
			// One node per stage, carrying the stage's id and type.
			foreach (PandaStageInChapterData stage in stages)
				chapter.chapterNodes.Add(TrailNode(root, stage.nodeID, stage.nodeType));
			Serialized(chapter, "chapterID", id);
			EngineLoop.RegisterPrefab("Chapter" + id, root);
			// The returned data points at the same root that was just registered as the chapter
			// prefab.
			return new PandaTrailChapterData { chapterID = id, chapterPrefab = root, chapterStages = stages };
		}

		static PandaTrailChallengesData TrailChallenge(int id, ePandaTrailChallengeType type, params int[] targets)
		{
			// The id gets CHALLENGE_PREFIX in front; every trail challenge is a winning-spins
			// challenge on the example machine.
			PandaTrailChallengesData c = new PandaTrailChallengesData { id = PandaTrailManager.CHALLENGE_PREFIX + id, title = "Challenge " + id, info = "Win {0} spins",
				type = eChallengeType.WINNING_SPINS_CHALLENGE, machine = MelriRia.Example.FirstScene.MACHINE, dataPack = new PandaChallengeDataPack { challengeType = type } };
			// Each target gets reward factor 0; the chest test still expects the level-1 rewards
			// 1500, 2300 and 3900 for a chapter's challenges.
			c.rewardPerTarget = Array.ConvertAll(targets, t => new PandaChallengeRewardToTarget { target = t, rewardFactor = 0 });
			return c;
		}

		/// <summary>
		/// The trail lobby: PandaTrailManager with its GUI, marker, scroll and two chapters. Chapter 0 holds
		/// challenge 1 (1, 2, 3 wins) and a treasure chest (challenge 2) that it opens; chapter 1 holds challenge 3,
		/// opened by the chest.
		/// </summary>
		static void TrailLobby(LobbyStageSettings settings)
		{
			// Everything is added onto the lobby settings' own GameObject.
			GameObject root = settings.gameObject;
			PandaTrailGUI gui = FirstScene.Child<PandaTrailGUI>(root, "TrailGUI");
			gui.balanceTextObject = FirstScene.Child<tk2dTextMesh>(gui.gameObject, "Balance").gameObject;
			gui.levelLabelObject = FirstScene.Child<tk2dTextMesh>(gui.gameObject, "Level").gameObject;
			gui.premiumBalanceTextObject = FirstScene.Child<tk2dTextMesh>(gui.gameObject, "Premium").gameObject;
			gui.levelProgressLabelObject = FirstScene.Child<tk2dTextMesh>(gui.gameObject, "LevelProgress").gameObject;
			gui.levelProgress = FirstScene.Child<tk2dUIProgressBar>(gui.gameObject, "LevelBar");
			// These four buttons are set by field name through Serialized.
			foreach (string button in new[] { "homeButton", "openPremiumStoreButton", "coinsStoreButtonTop", "settingsButton" })
				Serialized(gui, button, FirstScene.Child<tk2dUIItem>(gui.gameObject, button));

			PandaTrailManager trail = root.AddComponent<PandaTrailManager>();
			trail.ActiveChaptersObject = FirstScene.Child<Transform>(root, "Chapters").gameObject;
			PandaTrailMarkerScript marker = FirstScene.Child<PandaTrailMarkerScript>(root, "Marker");
			marker.markerButton = FirstScene.Child<tk2dUIItem>(marker.gameObject, "Button");
			trail.playerMarker = marker.gameObject;
			PandaTrailDistanceMarkerScript distance = FirstScene.Child<PandaTrailDistanceMarkerScript>(root, "Distance");
			distance.distanceMarkerButton = FirstScene.Child<tk2dUIItem>(distance.gameObject, "Button");
			distance.arrowObject = FirstScene.Child<Transform>(distance.gameObject, "Arrow").gameObject;
			distance.upperDistanceMarkerPosition = FirstScene.Child<Transform>(root, "Upper").gameObject;
			distance.lowerDistanceMarkerPosition = FirstScene.Child<Transform>(root, "Lower").gameObject;
			trail.playerDistanceMarker = distance.gameObject;
			PandaTrailScrollComponent scroll = FirstScene.Child<PandaTrailScrollComponent>(root, "Scroll");
			scroll.activeChapters = trail.ActiveChaptersObject;
			scroll.anchorPoint = FirstScene.Child<Transform>(root, "Anchor").gameObject;
			scroll.trailManager = trail;
			Serialized(trail, "scrollComponent", scroll);
			// Chapter ids 0 and 1 are built below, so the last is 1.
			Serialized(trail, "lastChapterID", 1);
			// Chapter 0 node 0 needs nothing; its chest needs challenge 1 and carries challenge 2;
			// chapter 1 node 0 needs challenge 2.
			trail.trailData = new PandaTrailData {
				chapters = new[] {
					TrailChapter(0, new PandaStageInChapterData { nodeID = 0, challengeRequirementID = new int[0], associatedChallengeID = 1 },
						new PandaStageInChapterData { nodeID = 1, challengeRequirementID = new[] { 1 }, associatedChallengeID = 2, nodeType = ePandaTrailNodeType.TREASURE_CHEST }),
					TrailChapter(1, new PandaStageInChapterData { nodeID = 0, challengeRequirementID = new[] { 2 }, associatedChallengeID = 3 }) },
				challenges = new[] { TrailChallenge(1, ePandaTrailChallengeType.ACCUMULATION, 1, 2, 3), TrailChallenge(2, ePandaTrailChallengeType.COLLECT, 1),
					TrailChallenge(3, ePandaTrailChallengeType.ACCUMULATION, 5, 10, 15) } };

			// The chest screen is registered under the lobby folder with every field it shows
			// filled, and with no particle systems.
			GameObject chest = Unregistered("TreasureChestScreen", typeof(Screen), typeof(PandaTrailTreasureChestScreen));
			PandaTrailTreasureChestScreen chestScreen = chest.GetComponent<PandaTrailTreasureChestScreen>();
			Serialized(chestScreen, "collectButton", FirstScene.Child<tk2dUIItem>(chest, "Collect"));
			Serialized(chestScreen, "chestObject", FirstScene.Child<Transform>(chest, "Chest").gameObject);
			Serialized(chestScreen, "chestAnimator", FirstScene.Child<tk2dSpriteAnimator>(chest, "Animator"));
			Serialized(chestScreen, "particleSystemsArray", new ParticleSystem[0]);
			Serialized(chestScreen, "coinsBackground", FirstScene.Child<Transform>(chest, "Coins").gameObject);
			Serialized(chestScreen, "diamondsBackground", FirstScene.Child<Transform>(chest, "Diamonds").gameObject);
			Serialized(chestScreen, "textObject", FirstScene.Child<tk2dTextMesh>(chest, "Win").gameObject);
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY + "/TreasureChestScreen", chest);
			Prefab("pandatrail/NodeExplosionPrefab", typeof(tk2dSpriteAnimator));
			Prefab("Prefabs/BlankScreen", typeof(Screen));   // blocks input while the marker moves

			// The challenge screen a node opens: its play and close buttons, three hidden stars,
			// progress and title texts, and a leaderboard.
			GameObject node = Unregistered("ChallengeNodeScreen", typeof(Screen), typeof(PandaTrailMapChallengeScreen));
			PandaTrailMapChallengeScreen nodeScreen = node.GetComponent<PandaTrailMapChallengeScreen>();
			nodeScreen.playButton = FirstScene.Child<tk2dUIItem>(node, "Play");
			nodeScreen.closeButton = FirstScene.Child<tk2dUIItem>(node, "Close");
			nodeScreen.starFillingArray = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				nodeScreen.starFillingArray[i] = FirstScene.Child<Transform>(node, "Star" + i).gameObject;
				nodeScreen.starFillingArray[i].SetActive(false);
			}
			nodeScreen.scoreProgressions = FirstScene.Child<TMPro.TextMeshPro>(node, "Score");
			nodeScreen.title = FirstScene.Child<TMPro.TextMeshPro>(node, "Title");
			nodeScreen.description = FirstScene.Child<TMPro.TextMeshPro>(node, "Description");
			nodeScreen.clippedSprite = FirstScene.Child<tk2dClippedSprite>(node, "Bar");
			Serialized(nodeScreen, "grayScaleMaterial", new Material((Shader)null));
			nodeScreen.leaderBoard = FirstScene.Child<PandaTrailLeaderBoard>(node, "Board");
			PandaTrailLeaderBoardGUI board = FirstScene.Child<PandaTrailLeaderBoardGUI>(nodeScreen.leaderBoard.gameObject, "GUI");
			nodeScreen.leaderBoard.leaderBoardGUI = board;
			board.UIScrollableArea = FirstScene.Child<tk2dUIScrollableArea>(board.gameObject, "Area");
			board.UIScrollableArea.contentContainer = FirstScene.Child<Transform>(board.gameObject, "Content").gameObject;
			board.noInternetConnection = FirstScene.Child<tk2dSprite>(board.gameObject, "NoInternet");
			board.inviteButton = FirstScene.Child<tk2dUIItem>(board.gameObject, "Invite");
			board.connectButton = FirstScene.Child<tk2dUIItem>(board.gameObject, "Connect");
			FirstScene.Child<tk2dSprite>(board.connectButton.gameObject, "Sprite");
			board.loader = FirstScene.Child<Transform>(board.gameObject, "Loader").gameObject;
			board.FBCoinsAmountGameObject = FirstScene.Child<tk2dTextMesh>(board.gameObject, "FBCoins").gameObject;
			board.leaderBoardTextGameObject = FirstScene.Child<tk2dTextMesh>(board.gameObject, "Text").gameObject;
			// One leaderboard row, set both as the board's row prefab and registered under
			// "LeaderBoardPlayer".
			GameObject row = Unregistered("LeaderBoardPlayer", typeof(PandaTrailLeaderBoardPlayer));
			PandaTrailLeaderBoardPlayer player = row.GetComponent<PandaTrailLeaderBoardPlayer>();
			player.placeText = FirstScene.Child<TMPro.TextMeshPro>(row, "Place");
			player.nameText = FirstScene.Child<TMPro.TextMeshPro>(row, "Name");
			player.scoreText = FirstScene.Child<TMPro.TextMeshPro>(row, "Score");
			player.senderHighlight = FirstScene.Child<Transform>(row, "Sender").gameObject;
			player.fbFriendIndication = FirstScene.Child<Transform>(row, "Friend").gameObject;
			player.stars = new[] { FirstScene.Child<Transform>(row, "Star0").gameObject, FirstScene.Child<Transform>(row, "Star1").gameObject, FirstScene.Child<Transform>(row, "Star2").gameObject };
			board.pandaTrailLeaderBoardPlayerPrefab = row;
			EngineLoop.RegisterPrefab("LeaderBoardPlayer", row);
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY + "/ChallengeNodeScreen", node);
		}

		/// <summary>
		/// Looks only among live chapters for the given id and returns null if none has it.
		/// </summary>
		static PandaTrailNode NodeOnTrail(int chapter, int node)
		{
			foreach (PandaTrailChapter c in UnityEngine.Object.FindObjectsOfType<PandaTrailChapter>())
				if (c.getChapterID() == chapter)
					return c.getNodeFromIDInChapter(node);
			return null;
		}

		/// <summary>
		/// True only when all three stars match; shown needs three entries or the lookup throws.
		/// </summary>
		static bool Stars(PandaTrailNode node, params bool[] shown)
		{
			return Array.TrueForAll(new[] { 0, 1, 2 }, i => node.starsArray[i].activeSelf == shown[i]);
		}

		[Fact]
		public void TrailShowsSavedStarsTheChestPaysItsChapterAndOpensTheNextChapter()
		{
			// The stage name is the machine name plus "trail".
			GameConfig config = LobbyApp.Config(new StageRequirements { stageName = MelriRia.Example.FirstScene.MACHINE + "trail" });
			PlayerPreferencesWriter.SetInt(LobbyApp.LOBBY + "_challenge_1_accumulated", 2);   // two of challenge 1's three targets reached
			// The queued reply sets stage factor 1 and chest factor 2; the wait below ends once
			// the manager holds 2.
			Server.QueueReply("getpandatrailrewardsdata.php", "{\"stageFactor\":1,\"treasureChestFactor\":2}");
			LobbyApp.LobbyPrefab(TrailLobby);
			Lobby lobby = LobbyApp.Start();
			Player player = LobbyApp.PlayerOf(lobby);
			PandaTrailManager trail = UnityEngine.Object.FindObjectOfType<PandaTrailManager>();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Get<float>(trail, "treasureChestRewardFactor") == 2f));
			// With challenge 1 at 2 of 3, the first node is open with two stars, the chest is
			// reachable and the next chapter is still locked.
			PandaTrailNode first = NodeOnTrail(0, 0), chest = NodeOnTrail(0, 1), next = NodeOnTrail(1, 0);
			Assert.True(first.nodeButton.enabled);
			Assert.True(Stars(first, true, true, false));
			Assert.True(chest.nodeButton.enabled);
			Assert.False(next.nodeButton.enabled);
			// The marker waits on the chest, the first unfinished node.
			Assert.Same(chest, trail.playerMarker.GetComponent<PandaTrailMarkerScript>().currentMarkerNode);

			first.nodeButton.SimulateClick();   // the challenge's screen: progress in the current band and the server's leaderboard
			PandaTrailMapChallengeScreen challenge = UnityEngine.Object.FindObjectOfType<PandaTrailMapChallengeScreen>();
			// Progress within the current band: 2 done, between targets 2 and 3, shows (2 - 2) /
			// (3 - 2) as "0 / 1".
			Assert.Equal("0 / 1", challenge.scoreProgressions.text);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<PandaTrailLeaderBoardPlayer>() != null));
			PandaTrailLeaderBoardPlayer row = UnityEngine.Object.FindObjectOfType<PandaTrailLeaderBoardPlayer>();
			// The row shows the saved 2 and two stars lit.
			Assert.Equal("2", row.scoreText.text);
			Assert.True(row.stars[1].activeSelf && !row.stars[2].activeSelf);
			challenge.closeButton.SimulateClick();
			EngineLoop.RunSeconds(1f);

			// The chest pays 0.3 of its chapter's challenge rewards (1500 + 2300 + 3900 at level 1), times the server's factor 2.
			long balance = player.getBalance();
			chest.nodeButton.SimulateClick();
			// 0.3 * (1500 + 2300 + 3900) = 2310, times 2 gives 4620, credited at the click before
			// any animation.
			Assert.Equal(balance + 4620, player.getBalance());
			Assert.False(chest.nodeButton.enabled);
			EngineLoop.RunSeconds(6f);
			PandaTrailTreasureChestScreen chestScreen = UnityEngine.Object.FindObjectOfType<PandaTrailTreasureChestScreen>();
			// The screen shows the amount with a thousands separator.
			Assert.Equal("4,620", Get<GameObject>(chestScreen, "textObject").GetComponent<tk2dTextMesh>().text);
			Get<tk2dUIItem>(chestScreen, "collectButton").SimulateClick();
			EngineLoop.RunSeconds(6f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PandaTrailTreasureChestScreen>());
			Assert.True(next.nodeButton.enabled);   // the marker jumped on and opened the next challenge
			challenge = UnityEngine.Object.FindObjectOfType<PandaTrailMapChallengeScreen>();
			Assert.Equal("Challenge 3", challenge.title.text);
			// Challenge 3 starts at 0 with its first target 5.
			Assert.Equal("0 / 5", challenge.scoreProgressions.text);

			// A quarter of the level-1 score for the next level, shown after restart as "25%".
			player.addScore((long)LevelComponent.getLevelUpNeededScore(1) / 4);
			lobby = LobbyApp.Restart(config, TrailLobby);   // the chest stays collected and the next chapter open; the level shows a quarter done
			Assert.Equal("25%", UnityEngine.Object.FindObjectOfType<PandaTrailGUI>().levelProgressLabelObject.GetComponent<tk2dTextMesh>().text);
			trail = UnityEngine.Object.FindObjectOfType<PandaTrailManager>();
			// After restart the collected chest is hidden, and the marker starts at the next
			// chapter's node.
			Assert.False(NodeOnTrail(0, 1).gameObject.activeSelf);
			Assert.True(NodeOnTrail(1, 0).nodeButton.enabled);
			Assert.Same(NodeOnTrail(1, 0), trail.playerMarker.GetComponent<PandaTrailMarkerScript>().currentMarkerNode);
			Assert.Equal(balance + 4620, LobbyApp.PlayerOf(lobby).getBalance());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void RaceCountsEligibleSpinsOfItsMachinesKeepsProgressOnTheServerAndPaysThePrizeOnceAtTheEnd()
		{
			// A lobby started on MachineA, with a million coins saved.
			GameConfig config = LobbyApp.Config(new StageRequirements { stageName = "MachineA" });
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 1000000);
			// Of the two listed machines only MachineA exists here; the first prize, 25000, is the
			// pool, and bets must fall between 10 and 1000.
			Server.StartRace("{\"raceID\":\"race1\",\"raceType\":\"collect_coins\",\"raceMachines\":\"MachineA-NotInThisApp\",\"racePrizes\":[\"25000\",\"5000\"],"
				+ "\"timeLeftInSeconds\":3600,\"infoPollInterval\":600,\"minRaceBet\":10,\"maxRaceBet\":1000,\"raceTitle\":\"Race\",\"raceDescription\":\"Collect coins\"}");
			LobbyApp.LobbyPrefab(RaceLobby);
			Lobby lobby = LobbyApp.Start();
			RaceManager race = UnityEngine.Object.FindObjectOfType<RaceManager>();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => race.isRaceEnabled));
			Assert.Equal(new List<string> { "MachineA" }, race.raceMachines);
			Assert.Equal(25000, race.prizePool);
			// Before any spin the player already tops the board.
			Assert.True(race.getSortedLeaderBoardDesc()[0].isThisTheActualPlayer);

			Player player = LobbyApp.PlayerOf(lobby);
			// Quick-hit machine data saved under MachineA, so spins belong to a race machine.
			SpinService service = new SpinService(Settings("QUICK_HIT", "MachineA"), new MachineData("MachineA"));
			service.setPlayer(player);
			// Links the service to the race so each spin can report to it.
			service.handleRaceSideExperience(new RaceStageData(race));
			long wins = 0;
			for (int i = 0; i < 12; i++)
				wins += service.spin(100, 5, new SpinOptions()).winAmount;   // 100 a line: in the race's bet range
			// 1 a line, 5 in total: under the minimum 10 either way.
			service.spin(1, 5, new SpinOptions());       // below the range: not counted
			// 2000 a line, 10000 in total: over the maximum 1000 either way.
			service.spin(2000, 5, new SpinOptions());    // above it
			Assert.True(wins > 0);
			// A coin-collecting race scores the sum of wins from counted spins only.
			Assert.Equal(wins, race.score);
			// 12 counted spins of 100 on 5 lines: 12 * 500 = 6000.
			Assert.Equal(12 * 500, race.totalBetProperty);
			race.pollInfoManualy();   // the board shows the progress the server got
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => race.getSortedLeaderBoardDesc()[0].playerScore == wins));
			// Each row's picture and country flag must load as well.
			foreach (RaceManager.PlayerInLeaderBoard row in race.getSortedLeaderBoardDesc())   // the picture and flag each leaderboard row shows
				Assert.True(InboxPromotionTests.RunUntilAnswered(() => race.IDToSpriteDict[row.playerID].currentSprite != null && race.IDToSpriteDict[row.playerID].countrySprite != null));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));

			// After the race ends, a restart shows the prize screen and credits the first prize.
			Server.EndRace();
			long balance = player.getBalance();
			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, RaceLobby));
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<NotingCompetitionWinScreen>() != null));
			Assert.Equal(balance + 25000, player.getBalance());
			Assert.Equal("25,000", UnityEngine.Object.FindObjectOfType<NotingCompetitionWinScreen>().winAmount);
			Assert.False(UnityEngine.Object.FindObjectOfType<RaceManager>().isRaceEnabled);

			// A second restart must neither show the screen nor pay again.
			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, RaceLobby));   // paid once
			EngineLoop.RunSeconds(1f);
			System.Threading.Thread.Sleep(300);
			EngineLoop.RunSeconds(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<NotingCompetitionWinScreen>());
			Assert.Equal(balance + 25000, player.getBalance());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		static long Number(tk2dTextMesh label)
		{
			// Reads label text with the current culture's group separators, so "1,500" parses as
			// 1500 under a culture using commas; text that is not a number throws.
			return long.Parse(label.text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture);
		}

		static string DataFolder([CallerFilePath] string file = "")
		{
			// CallerFilePath fills in this source file's path at compile time, so the folder is
			// Data/jackpots beside this file whatever the working directory.
			return Path.Combine(Path.GetDirectoryName(file), "Data", "jackpots");
		}

		/// <summary>Machine settings as Machine loads them (MachineSettings.Deserialize on the settings prefab), under the given machine tag.</summary>
		static MachineSettings Settings(string dataTag, string machineTag)
		{
			string resources = EngineLoop.ResourcesFolder;
			// The resources folder points at the test data only while Deserialize reads the data
			// tag, and is put back in finally even when it throws.
			EngineLoop.ResourcesFolder = DataFolder();
			GameObject go = new GameObject(MachineSettings.PREFAB_NAME);
			go.SetActive(false);
			MachineSettings settings = go.AddComponent<MachineSettings>();
			settings.MACHINE_TAG = dataTag;
			try { settings.Deserialize(); }
			finally { EngineLoop.ResourcesFolder = resources; }
			// The machine tag is then changed, so one data set serves MachineA and MachineB while
			// their saved values stay apart.
			settings.MACHINE_TAG = machineTag;
			go.SetActive(true);
			return settings;
		}

		[Theory]
		[InlineData(1, 0, 0, 1f, 1500)]    // 500 * (ln(1.02) + 1)^3 * 15 * 0.2 = 1590.9, down to hundreds
		[InlineData(1, 0, 1, 1f, 2300)]    // silver share 0.3
		[InlineData(1, 0, 2, 1f, 3900)]    // gold share 0.5
		[InlineData(1, 0, 3, 1f, 0)]       // no fourth milestone
		[InlineData(1, 1, 0, 1f, 2500)]    // stage 1: 9 * 2 + 6 = 24 parts
		[InlineData(10, 0, 0, 1f, 2400)]   // level 10: (ln(1.2) + 1)^3 = 1.65
		[InlineData(1, 0, 0, 0.3f, 450)]   // the trail's stage factor after the rounding
		public void ChallengeRewardGrowsWithLevelStageAndMilestone(int level, int stage, int milestone, float factor, long reward)
		{
			LobbyApp.Config();
			// The level is saved before the Player is made, so the calculation uses it.
			PlayerPreferencesWriter.SetInt(GameData.LEVEL_ENTRY_TAG, level);
			Assert.Equal(reward, ChallengeManager.CalculateReward(stage, milestone, new Player(), factor));
		}

		[Fact]
		public void ChallengePaysEachMilestoneOnceFromTheSavedProgressAndKeepsCountingPastTheLast()
		{
			LobbyApp.Config();
			// The setup a SpinService needs: resources, app settings, a million coins and an
			// analytics player.
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			AppSettingsManager.Init();
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 1000000);
			Player player = new Player();
			AnalyticsManager.sharedManager().setPlayer(player);
			MachineSettings settings = Settings("QUICK_HIT", "MachineA");
			ChallengeConstructorData data = new ChallengeConstructorData("challenge_1", eChallengeType.WINNING_SPINS_CHALLENGE, "Wins", "Win {0} spins");
			data.targetMilestones = new[] {
				new ChallengeConstructorData.ChallengeTargetMilestone { target = 1, reward = 0 },
				new ChallengeConstructorData.ChallengeTargetMilestone { target = 2, reward = 0 },
				new ChallengeConstructorData.ChallengeTargetMilestone { target = 3, reward = 0 } };
			data.accumulated = 1;   // the bronze milestone was reached in an earlier session
			data.lobbyTag = "Trail";
			data.regularStageRewardFactor = 1f;
			// The challenge goes into the settings' stage data, where the service looks for it.
			settings.data.instanceStageData.stageData = data;
			SpinService service = new SpinService(settings, new MachineData("MachineA"));
			service.setPlayer(player);

			List<long> rewards = new List<long>();
			// Runs until three winning spins; losing spins are checked on the way.
			while (rewards.Count < 3)
			{
				long balance = player.getBalance();
				ISpinResult result = service.spin(100, 5, new SpinOptions());
				if (result.winAmount > 0)
					rewards.Add(player.getBalance() - balance + 500 - result.winAmount);
				else
					Assert.Equal(balance - 500, player.getBalance());   // a spin without a win pays nothing
			}
			Assert.Equal(new List<long> { 2300, 3900, 0 }, rewards);   // silver, gold, then nothing past the last target
			// The saved 1 plus three wins makes 4, counted past the last target of 3.
			Assert.Equal(4, player.trailData.getTrailChallengeData("challenge_1", "Trail").accumulated);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void QuickHitPoolsGrowWithEachSpinsBetAndAreKeptPerMachine()
		{
			LobbyApp.Config();
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			AppSettingsManager.Init();
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 1000000);
			MachineSettings a = Settings("QUICK_HIT", "MachineA");
			MachineSettings b = Settings("QUICK_HIT", "MachineB");
			Player player = new Player();
			AnalyticsManager.sharedManager().setPlayer(player);
			// Loads MachineA's saved pools, then sets the starting values from its settings.
			player.loadQuickHitData(a.MACHINE_TAG);
			player.setInitialQuickHitJackpots(a);
			SpinService service = new SpinService(a, new MachineData(a.MACHINE_TAG));
			service.setPlayer(player);

			for (int i = 0; i < 3; i++)
				service.spin(1000, 5, new SpinOptions());   // total bet 5000: 1% is 50, shared in ninths
			// floor(3.5 / 9 * 50) = floor(19.4) = 19 a spin on top of the starting 5000.
			Assert.Equal(5000 + 3 * 19, player.quickHitJackpotNine);   // floor(3.5/9 * 50)
			// floor(50 / 9) = 5 a spin on top of 1000.
			Assert.Equal(1000 + 3 * 5, player.quickHitJackpotSix);     // floor(1/9 * 50)
			// 10 a line makes 50 in total, and 1% of it is 0.5, which adds nothing.
			service.spin(10, 5, new SpinOptions());   // 1% of 50 rounds to nothing
			Assert.Equal(5057, player.quickHitJackpotNine);

			Player next = new Player();   // the next start
			next.loadQuickHitData(b.MACHINE_TAG);
			// MachineB has no saved pools, so it starts at 0.
			Assert.Equal(0, next.quickHitJackpotNine);
			next.loadQuickHitData(a.MACHINE_TAG);
			// MachineA's pool, 5000 + 57, was saved and loads again.
			Assert.Equal(5057, next.quickHitJackpotNine);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
