/*
 * Drives the example machine through its GUI inside a simulated engine loop, checking bets, lines,
 * jackpots, pop-ups, the gamble screen and the lobby round trip. Most tests call Open, which
 * builds the first scene, lets the test edit the machine's settings prefab or GUI, opens the
 * machine from the lobby and then fills the gui, view and player fields that the helpers and
 * assertions share. Helpers build blank pop-up prefabs and register them under the machine's path,
 * so the machine loads them in place of real art. Labels are parsed back into numbers, so each
 * balance check is arithmetic on bet, lines, win and bonus.
 */
using System;
using System.Globalization;
using MelriRia.Example;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	/// <summary>The machine of the start (example/FirstScene), opened from the lobby and played through its GUI.</summary>
	public class MachineTests : EngineTest
	{
		/// <summary>
		/// Set by Open. It holds the opened machine's buttons, which the tests click, and its
		/// labels, which Number parses.
		/// </summary>
		MachineGUI gui;
		/// <summary>
		/// Set by Open from the scene. Tests poll IsSpinAnimationInProgress on it and subscribe to
		/// onSpinEnd to learn when a spin has finished.
		/// </summary>
		MachineView view;
		Player player;

		/// <summary>Builds the first scene, lets settings change the machine's settings prefab (and gui its GUI), then opens the machine from the lobby.</summary>
		void Open(Action<MachineSettings> settings = null, Action<MachineGUI> machineGUI = null)
		{
			// The prefab edits below happen after the scene is built but before the machine is
			// opened, so the opened machine starts with them.
			FirstScene.Build();
			// Both hooks are optional. With neither, the machine opens with the scene's default
			// settings and GUI.
			if (settings != null)
				settings(Resources.Load<GameObject>(FirstScene.MACHINE + "/" + MachineSettings.PREFAB_NAME).GetComponent<MachineSettings>());
			if (machineGUI != null)
				machineGUI(Resources.Load<GameObject>(FirstScene.MACHINE + "/" + FirstScene.MACHINE).GetComponent<Machine>().machineGUI);
			EngineLoop.RunSeconds(3f);
			FirstScene.OpenMachine();
			gui = FirstScene.MachineGUI();
			// FindObjectOfType returns one MachineView, so this relies on the opened machine being
			// the only one in the scene.
			view = UnityEngine.Object.FindObjectOfType<MachineView>();
			player = InboxPromotionTests.AppPlayer();
		}

		/// <summary>
		/// Parses a label as a whole number in the current culture. NumberStyles.Number accepts
		/// group separators, so "1,200" in an English culture gives 1200. Text that is not a number
		/// throws FormatException and fails the test.
		/// </summary>
		static long Number(tk2dTextMesh label)
		{
			return long.Parse(label.text, NumberStyles.Number, CultureInfo.CurrentCulture);
		}

		/// <summary>Clicks spin and returns the simulated seconds until the reels stopped; then lets the spin end.</summary>
		float SpinAnimationSeconds()
		{
			bool ended = false;
			// The delegate is kept in a local so the same instance can be removed at the end. A
			// second lambda would not match it and would stay subscribed.
			MachineView.spinEndCallback onEnd = () => ended = true;
			view.onSpinEnd += onEnd;
			// Timing starts before the click, so the measured time covers the wait for the reels
			// to start as well as their motion.
			float start = Time.time;
			gui.spinButton.UIButton.SimulateClick();
			// The animation must be seen to start. Otherwise the wait for its end below would
			// succeed at once and time almost nothing.
			Assert.True(EngineLoop.RunUntil(() => view.IsSpinAnimationInProgress(), 5f));
			// The result is not asserted. If the reels never stop, the 30-second cap becomes the
			// measured time.
			EngineLoop.RunUntil(() => !view.IsSpinAnimationInProgress(), 30f);
			float seconds = Time.time - start;
			// Waiting for onSpinEnd after the reels stop means the next spin starts from a fully
			// ended spin.
			EngineLoop.RunUntil(() => ended, 30f);
			view.onSpinEnd -= onEnd;
			return seconds;
		}

		[Fact]
		public void BetUpAndDownMoveAlongTheBetsTheLevelUnlocks()
		{
			Open();
			// The bet starts at the lowest unlocked value, so four clicks up go 1→5, 5→10, 10→20
			// and then stay at 20.
			Assert.Equal(new() { 1, 5, 10, 20 }, LevelComponent.getBetsUnlockedForLevel(1));
			long[] up = new long[4];
			for (int i = 0; i < up.Length; i++)
			{
				gui.betUpButton.SimulateClick();
				up[i] = Number(gui.betLabel);
			}
			// The repeated 20 shows that clicking at the level's top bet does not move past the
			// unlocked list.
			Assert.Equal(new long[] { 5, 10, 20, 20 }, up);
			Assert.False(gui.betUpButton.enabled);
			gui.betDownButton.SimulateClick();
			gui.betDownButton.SimulateClick();
			// Two clicks down from 20 go 20→10→5.
			Assert.Equal(5, Number(gui.betLabel));
			// Total bet is the bet times the 25 lines played by default: 5 × 25 = 125.
			Assert.Equal(5 * 25, Number(gui.totalBetLabel));

			gui.betDownButton.SimulateClick();
			Assert.Equal(1, Number(gui.betLabel));
			// At the lowest unlocked bet the down button is disabled, just as the up button is at
			// the top.
			Assert.False(gui.betDownButton.enabled);
		}

		[Fact]
		public void MaxBetSpinsAtTheLevelsTopBetAndTheLevelUpPaysItsBonusAndUnlocksTheNextBet()
		{
			Open();
			long before = player.getBalance();
			// Precondition: one spin at the top bet (20 × 25 = 500) must be enough for level 1's
			// level-up score. Otherwise the level checks below would fail for an unrelated reason.
			Assert.True(LevelComponent.getLevelUpNeededScore(1) <= 20 * 25);

			FirstScene.Spin(gui.maxBetButton);

			Assert.Equal(20, Number(gui.betLabel));
			Assert.Equal(2, player.getLevel());
			Assert.Equal("2", gui.levelLabel.text);
			// Worked example: a balance of 10000 and a win of 40 give 10000 − 500 + 40 = 9540,
			// plus level 1's bonus.
			long expected = before - 20 * 25 + Number(gui.winLabel) + LevelComponent.getLevelUpBonus(1);
			Assert.Equal(expected, player.getBalance());
			Assert.Equal(expected, Number(gui.balanceLabel));
			// Level 2 unlocks a further bet, so one click up from 20 now reaches 50.
			gui.betUpButton.SimulateClick();
			Assert.Equal(50, Number(gui.betLabel));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Theory]
		[InlineData(true, 20)]
		[InlineData(false, 25)]
		public void LineButtonsChangeThePlayedLinesOnlyWhereLineControlIsOn(bool lineControl, int lines)
		{
			// With line control on, one click up and five clicks down end at 20 lines. With it
			// off, both buttons leave the default 25.
			Open(settings => settings.data.enableLineControl = lineControl);
			gui.linesUp.SimulateClick();
			for (int i = 0; i < 5; i++)
				gui.linesDown.SimulateClick();
			Assert.Equal(lines, Number(gui.LineLabel));
			// The bet is still the starting 1, so the total bet equals the line count and one
			// number checks both labels.
			Assert.Equal(lines, Number(gui.totalBetLabel));

			long before = player.getBalance();
			FirstScene.Spin();
			// The spin charges lines × 1 and pays the shown win, e.g. 20 charged and 0 won leave
			// the balance 20 lower.
			Assert.Equal(before - lines + Number(gui.winLabel), player.getBalance());
		}

		[Fact]
		public void SpinWithTooFewCoinsOpensTheNoMoreCoinsAlertAndTakesNothing()
		{
			Server.QueueReply("getdailysale.php", "{\"success\":false}");   // the store did not load (a loaded one opens instead of the alert)
			Open();
			// addBalance takes a change rather than a new value, so adding 24 − balance sets the
			// balance to exactly 24 from any start. That is one below the default total bet of 1 ×
			// 25.
			player.addBalance(24 - player.getBalance());
			gui.spinButton.UIButton.SimulateClick();
			EngineLoop.RunSeconds(3f);

			Dialog alert = UnityEngine.Object.FindObjectOfType<Dialog>();
			Assert.NotNull(alert);
			Assert.Equal(DialogManager.PURCHASE_ALERT, alert.dialogName);
			// Nothing was charged and no win was shown, so the spin never started.
			Assert.Equal(24, player.getBalance());
			Assert.Equal("0", gui.winLabel.text);
			Assert.False(view.IsSpinAnimationInProgress());
			// The alert's first button dismisses it; one second later no Dialog is left.
			alert.button1.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<Dialog>());
		}

		[Fact]
		public void HoldingSpinStartsAutoSpinUntilSpinIsClickedAgain()
		{
			Open();
			int spins = 0;
			view.onSpinEnd += () => spins++;
			// The press is held for 1.5 simulated seconds before release, which is what starts
			// auto spin; a plain click spins once.
			gui.spinButton.UIButton.SimulatePress();
			EngineLoop.RunSeconds(1.5f);
			gui.spinButton.UIButton.SimulateRelease();
			// ClosePopUps runs on each polled frame so win pop-ups cannot hold up the loop. Three
			// spin ends within 60 seconds show the spins repeat on their own.
			Assert.True(EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return spins >= 3; }, 60f));

			gui.spinButton.UIButton.SimulateClick();
			// The condition always returns false, so this runs the full 10 seconds closing pop-ups
			// and lets a spin already under way finish.
			EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return false; }, 10f);
			int stopped = spins;
			EngineLoop.RunSeconds(10f);
			// No spin ends during the next 10 seconds, so auto spin stayed off after the click.
			Assert.Equal(stopped, spins);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void OnAutoSpinALongVegasBigWinCountClosesItsScreenByItselfAndTheAutoSpinGoesOn()
		{
			// Every reel draws NORMAL_4, so each spin wins big. The big-win prefab is built blank
			// and its serialized private fields are wired by name. It is told to close on auto
			// spin and registered under the machine's path.
			Open(AllReels(OddsData.SYMBOLS.NORMAL_4, settings => {
				VegasSlotsBigWinScreen screen = Screen<VegasSlotsBigWinScreen>("WinBigScreen");
				FirstScene.Serialized(screen, "amountTextMeshPro", FirstScene.Child<TMPro.TextMeshPro>(screen.gameObject, "Win"));
				FirstScene.Serialized(screen, "collectButton", FirstScene.Child<tk2dUIItem>(screen.gameObject, "Collect"));
				FirstScene.Serialized(screen, "animator", FirstScene.Child<Animator>(screen.gameObject, "Animation"));
				FirstScene.Serialized(screen, "shareToggleButton", FirstScene.Child<tk2dUIToggleButton>(screen.gameObject, "Share"));
				screen.m_ShouldCloseOnAutoSpin = true;
				EngineLoop.RegisterPrefab(FirstScene.MACHINE + "/WinBigScreen", screen.gameObject);
			}));
			int spins = 0, bigWins = 0;
			VegasSlotsBigWinScreen shown = null;
			view.onSpinEnd += () => spins++;
			gui.spinButton.UIButton.SimulatePress();
			EngineLoop.RunSeconds(1.5f);
			gui.spinButton.UIButton.SimulateRelease();
			// A distinct screen object is counted once. It is recounted on later frames only if a
			// new instance replaces it, so two spins showing two screens give two.
			Assert.True(EngineLoop.RunUntil(() => {
				FirstScene.ClosePopUps();
				VegasSlotsBigWinScreen open = UnityEngine.Object.FindObjectOfType<VegasSlotsBigWinScreen>();
				if (open != null && open != shown)
				{
					shown = open;
					bigWins++;
				}
				return spins >= 2;
			}, 90f));
			Assert.Equal(2, bigWins);
			Assert.True(Number(gui.winLabel) > 6 * 2 * Number(gui.totalBetLabel));   // the count lasts more than the 6 seconds before the auto close
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void QuickSpinStopsTheReelsSoonerThanADefaultSpin()
		{
			Open();
			// The default time is measured first; then quick spin is toggled and the same measure
			// is taken again from the ended spin.
			float normal = SpinAnimationSeconds();
			gui.spinButton.btn_quick.SimulateClick();
			float quick = SpinAnimationSeconds();

			// Worked example: a default spin of 4 seconds requires the quick spin to take under 3
			// seconds.
			Assert.True(quick < normal * 0.75f, $"quick {quick}, normal {normal}");
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void AVerticalSpinButtonWithOnlyATextComponentShowsTheTextItIsGiven()
		{
			// This test builds no scene: only a ResourceManager object and the button's own
			// objects exist.
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			GameObject root = new GameObject("VerticalSpin");
			// Components added to an inactive object get their activation callbacks only on
			// SetActive(true), so all references are assigned before the button wakes.
			root.SetActive(false);
			SpinButtonVertical vertical = root.AddComponent<SpinButtonVertical>();
			vertical.UIButton = FirstScene.Child<tk2dUIItem>(root, "Button");
			tk2dTextMesh head = FirstScene.Child<tk2dTextMesh>(root, "Head");
			vertical.headITextComponent = head.gameObject.AddComponent<LocalisedITextComponent>();
			root.SetActive(true);

			// The head's only text component is the localised one added above; the text must still
			// reach the head's text mesh.
			vertical.SetButtonText("STOP");
			Assert.Equal("STOP", head.text);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PressingSpinDuringASpinStopsTheReelsAtOnceAndPaysTheResult()
		{
			Open();
			float normal = SpinAnimationSeconds();
			long before = player.getBalance();
			float start = Time.time;
			gui.spinButton.UIButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => view.IsSpinAnimationInProgress(), 5f));
			gui.spinButton.UIButton.SimulateClick();   // at once: the reels still show the last spin's symbols
			EngineLoop.RunUntil(() => !view.IsSpinAnimationInProgress(), 30f);
			// This is the time from the first click until the reels stop, including the early
			// second click.
			float stopped = Time.time - start;
			// The condition always returns false, so the full 5 seconds pass closing pop-ups
			// before the balance is checked.
			EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return false; }, 5f);

			// Worked example: with a default spin of 4 seconds, the stopped spin must take under 2
			// seconds.
			Assert.True(stopped < normal * 0.5f, $"stopped {stopped}, normal {normal}");
			// The default total bet of 1 × 25 is charged and the shown win is paid.
			Assert.Equal(before - 25 + Number(gui.winLabel), player.getBalance());
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>A pop-up prefab under construction: an inactive Screen with the given controller.</summary>
		static T Screen<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			// The object is left inactive so the controller stays dormant while the caller wires
			// its fields before registering it.
			go.SetActive(false);
			// Each pop-up built here carries a MelriRia.Screen next to its controller.
			go.AddComponent<MelriRia.Screen>();
			return go.AddComponent<T>();
		}

		/// <summary>Every reel draws only the given symbol.</summary>
		static Action<MachineSettings> AllReels(OddsData.SYMBOLS symbol, Action<MachineSettings> more)
		{
			// The reels are set first, then the caller's further changes are applied. more is
			// always invoked, so callers with nothing to add pass an empty lambda.
			return settings => {
				// One symbol for each of the five reels.
				SlotTest.SetReels(settings.symbolOddsTable, new[] { symbol, symbol, symbol, symbol, symbol });
				more(settings);
			};
		}

		/// <summary>The jackpot win pop-up: it shows the won amount and closes by itself.</summary>
		static void JackpotWinScreenPrefab()
		{
			JackpotWinScreen screen = Screen<JackpotWinScreen>("JackpotWinScreen");
			screen.m_CloseButton = FirstScene.Child<tk2dUIItem>(screen.gameObject, "Close");
			screen.m_WinAmountLayer = FirstScene.Child<tk2dTextMesh>(screen.gameObject, "Win");
			// Registered under the machine's path, so the machine finds this blank screen when a
			// jackpot is paid.
			EngineLoop.RegisterPrefab(FirstScene.MACHINE + "/JackpotWinScreen", screen.gameObject);
		}

		/// <summary>Every reel draws one jackpot (its other rows NORMAL_1); jackpot switches the machine's jackpots on.</summary>
		static Action<MachineSettings> JackpotReels(Action<JackpotConfiguration> jackpot)
		{
			return AllReels(OddsData.SYMBOLS.JACKPOT, settings => {
				// This is switched off so that the five jackpot symbols, one per reel, can all
				// appear together.
				settings.data.limitNumberOfSpecialSymbols = false;
				// Gives JACKPOT a sprite name in the symbol list so the reels have art for it.
				settings.data.symbolSpritesDefinitions.symbolsList.Add(new SymbolSpriteNames { symbol = OddsData.SYMBOLS.JACKPOT, spriteNames = new() { "jackpot" } });
				jackpot(settings.data.jackpotConfiguration);
			});
		}

		/// <summary>Spins; the jackpot screen must show the jackpot, and the win (with the line wins of the other rows) goes to the balance.</summary>
		void SpinPaysTheJackpot(long jackpot)
		{
			long before = player.getBalance();
			long shown = 0;
			bool ended = false;
			view.onSpinEnd += () => ended = true;

			gui.spinButton.UIButton.SimulateClick();
			// Each polled frame closes other pop-ups and keeps the amount of any open jackpot
			// screen, so the last amount seen survives the screen closing. The poll stops when the
			// spin ends.
			EngineLoop.RunUntil(() => {
				FirstScene.ClosePopUps();
				JackpotWinScreen open = UnityEngine.Object.FindObjectOfType<JackpotWinScreen>();
				if (open != null)
					shown = open.WinAmount;
				return ended;
			}, 60f);
			// Two more seconds pass after the end before the labels and balance are read.
			EngineLoop.RunSeconds(2f);

			Assert.Equal(jackpot, shown);
			// The win is at least the jackpot, with up to 10000 more allowed for the line wins of
			// the other rows.
			Assert.InRange(Number(gui.winLabel), jackpot, jackpot + 10000);
			Assert.Equal(before - 25 + Number(gui.winLabel), player.getBalance());
		}

		[Fact]
		public void JackpotRisesWithTimeFiveJackpotSymbolsPayItOnItsScreenAndItStartsAgainFromItsInitialValue()
		{
			// The jackpot starts at 100000 and rises 100 each second. The GUI prefab gets a
			// jackpot label wired in so the value can be read.
			Open(JackpotReels(jackpot => {
				jackpot.hasJackpot = true;
				jackpot.initialJackpot = 100000;
				jackpot.jackpotRiseIntervalSeconds = 1f;
				jackpot.jackpotRisePerTick = 100;
			}), machineGUI => machineGUI.jackpotLabel = FirstScene.Child<tk2dTextMesh>(machineGUI.gameObject, "Jackpot"));
			JackpotWinScreenPrefab();
			// After a first second the label is read as the baseline for the rise.
			EngineLoop.RunSeconds(1f);
			long risen = Number(gui.jackpotLabel);
			EngineLoop.RunSeconds(30f);
			long jackpot = Number(gui.jackpotLabel);
			// Thirty one-second ticks of 100 add 3000, e.g. a baseline of 100100 becomes 103100.
			Assert.Equal(risen + 30 * 100, jackpot);
			SpinPaysTheJackpot(jackpot);
			// After paying, the jackpot restarts at 100000. Up to 20 ticks of 100 are allowed for
			// the time the spin and the waits after it take.
			Assert.InRange(Number(gui.jackpotLabel), 100000, 100000 + 20 * 100);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>The bar of the bronze, silver and gold jackpots, each item showing its amount.</summary>
		static void ProgressiveJackpotsPrefab()
		{
			GameObject root = new GameObject("ProgressiveJackpots");
			root.SetActive(false);
			ProgressiveJackpotsGUI bar = root.AddComponent<ProgressiveJackpotsGUI>();
			// Builds one tier's item under a child named after the tier. It wires the qualified
			// and unqualified sprites, both banners and the amount text, and creates a button
			// child.
			Func<eJackpotType, GameObject> item = type => {
				ProgressiveJackpItem it = FirstScene.Child<ProgressiveJackpItem>(root, type.ToString());
				it.m_JackpotType = type;
				it.indecation = FirstScene.Child<tk2dSprite>(it.gameObject, "Qualified").gameObject;
				it.unqualified = FirstScene.Child<tk2dSprite>(it.gameObject, "Unqualified").gameObject;
				it.qualifiedBanner = FirstScene.Child<tk2dSprite>(it.gameObject, "QualifiedBanner").gameObject;
				it.unqualifiedBanner = FirstScene.Child<tk2dSprite>(it.gameObject, "UnqualifiedBanner").gameObject;
				it.amountGameObject = FirstScene.Child<tk2dTextMesh>(it.gameObject, "Amount").gameObject;
				FirstScene.Child<tk2dUIItem>(it.gameObject, "Button");
				return it.gameObject;
			};
			bar.m_BronzeDragonGameObject = item(eJackpotType.BRONZE);
			bar.m_SilverDragonGameObject = item(eJackpotType.SILVER);
			bar.m_GoldDragonGameObject = item(eJackpotType.GOLD);
			EngineLoop.RegisterPrefab(FirstScene.MACHINE + "/ProgressiveJackpots", root);
		}

		static ProgressiveJackpotParams Tier(eJackpotType type, int matches, int initial)
		{
			// Every tier rises 40 per tick with a minimum bet of 1, so the test's bet of 1 meets
			// each tier's minimum. matches is the symbol count that pays that tier.
			return new ProgressiveJackpotParams { jackpotType = type, numOfMatches = matches, initialJackpot = initial, jackpotRisePerTick = 40, minimumBet = 1 };
		}

		[Fact]
		public void ProgressiveJackpotsRiseWithTimeFiveJackpotsPayAndResetGoldAndThePoolsAreKeptForTheMachine()
		{
			const string MACHINE = FirstScene.MACHINE;
			ProgressiveJackpotsPrefab();
			JackpotWinScreenPrefab();
			Open(JackpotReels(jackpot => {
				PlayerPreferencesWriter.SetBool(GameData.SHOW_MACHIME_PREVIEW_SCREEN_TAG, true);   // no jackpots preview screen on entering
				jackpot.hasProgressiveJackpots = true;
				// Bronze pays on 3 jackpot symbols, silver on 4 and gold on 5, from initial
				// amounts of 1000, 5000 and 20000, with one-second ticks.
				jackpot.progressiveJackpotConfig = new ProgressiveJackpotConfiguration { hasProgressiveJackpot = true, jackpotRiseIntervalSeconds = 1f,
					progressiveJackpots = new[] { Tier(eJackpotType.BRONZE, 3, 1000), Tier(eJackpotType.SILVER, 4, 5000), Tier(eJackpotType.GOLD, 5, 20000) } };
			}));
			// Pools are read per machine from the player before any time passes, as baselines for
			// the rise.
			long bronze = player.getBronzeJackpot(MACHINE), silver = player.getSilverJackpot(MACHINE), gold = player.getGoldJackpot(MACHINE);
			EngineLoop.RunSeconds(10f);
			// Each tier gains 40 a second: bronze 40 a second, silver 20 a half second, gold 10 a quarter second.
			Assert.Equal(new[] { bronze + 400, silver + 400, gold + 400 }, new[] { player.getBronzeJackpot(MACHINE), player.getSilverJackpot(MACHINE), player.getGoldJackpot(MACHINE) });
			// Bronze is re-read after the rise so the spin below can be checked not to reset it.
			bronze = player.getBronzeJackpot(MACHINE);

			// Five jackpot symbols pay the gold pool at the value it reached after ten seconds.
			SpinPaysTheJackpot(gold + 400);

			// Gold restarts at 20000; up to 20 ticks of 40 are allowed for the time since the pay.
			Assert.InRange(player.getGoldJackpot(MACHINE), 20000, 20000 + 40 * 20);
			Assert.True(player.getBronzeJackpot(MACHINE) > bronze);
			gui.moreGamesButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Lobby>() != null, 10f));
			EngineLoop.RunSeconds(3f);
			// The pool is read while in the lobby and the machine is reopened. The value must
			// carry on from there, not restart, allowing up to 5 ticks of rise.
			bronze = player.getBronzeJackpot(MACHINE);
			FirstScene.OpenMachine();
			Assert.InRange(player.getBronzeJackpot(MACHINE), bronze, bronze + 40 * 5);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void FlamingJackpotItemWithoutAnUnqualifiedBannerDropsItsQualifiedBannerOnQualifyingAfterAClick()
		{
			GameObject root = new GameObject("Gold");
			root.SetActive(false);
			// No unqualified banner is assigned, which is the case this test covers.
			FlamingProgressiveJackpotItem item = root.AddComponent<FlamingProgressiveJackpotItem>();
			item.unqualified = FirstScene.Child<tk2dSprite>(root, "Unqualified").gameObject;
			item.qualified = FirstScene.Child<tk2dSprite>(root, "Qualified").gameObject;
			item.qualifiedBanner = FirstScene.Child<tk2dSprite>(root, "QualifiedBanner").gameObject;
			item.label = FirstScene.Child<TMPro.TextMeshPro>(root, "Amount");
			tk2dUIItem button = FirstScene.Child<tk2dUIItem>(root, "Button");
			root.SetActive(true);

			button.SimulateClick();   // unqualified: no banner to show
			// Qualifying shows the qualified banner right away.
			item.SetJackpotQualifiedStatus(true);
			Assert.True(item.qualifiedBanner.activeSelf);
			// Within six simulated seconds the banner hides by itself.
			EngineLoop.RunSeconds(6f);
			Assert.False(item.qualifiedBanner.activeSelf);
			// A click while qualified shows the banner again.
			button.SimulateClick();
			Assert.True(item.qualifiedBanner.activeSelf);
		}

		[Fact]
		public void FiveOfAKindShowsItsScreenAndTheSpinEndsWhenItCloses()
		{
			// Every reel draws NORMAL_1, so the spin lands five of a kind and the settings name
			// the prefab the machine should load for it.
			Open(AllReels(OddsData.SYMBOLS.NORMAL_1, settings => {
				settings.data.hasFiveOfAKindScreen = true;
				settings.data.fiveOfAKindPrefabName = "FiveOfAKind";
			}));
			// The prefab is registered after Open and before the spin, which is when the screen is
			// first needed.
			FiveOfAKindScreenController screen = Screen<FiveOfAKindScreenController>("FiveOfAKind");
			screen.closeButton = FirstScene.Child<tk2dUIItem>(screen.gameObject, "Close").gameObject;
			screen.afterEffectsAnimationObject = FirstScene.Child<AfterEffectAnimation>(screen.gameObject, "Animation").gameObject;
			EngineLoop.RegisterPrefab(FirstScene.MACHINE + "/FiveOfAKind", screen.gameObject);
			bool shown = false, ended = false;
			view.onSpinEnd += () => ended = true;

			gui.spinButton.UIButton.SimulateClick();
			// The |= keeps shown true once the screen has been seen, and the poll stops as soon as
			// it appears.
			EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); shown |= UnityEngine.Object.FindObjectOfType<FiveOfAKindScreenController>() != null; return shown; }, 30f);
			Assert.True(shown);
			// The spin has not ended while the screen is open; it ends only once the screen is
			// closed.
			Assert.False(ended);
			UnityEngine.Object.FindObjectOfType<FiveOfAKindScreenController>().closeButton.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return ended; }, 30f));
			Assert.Null(UnityEngine.Object.FindObjectOfType<FiveOfAKindScreenController>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// The gamble screen on blank art: a wheel of four slices and a slider of three ticks (x 0, 100 and 200); at tick
		/// i, i + 1 slices are green, so the odds are (i + 1) / 4. The slider starts on the first tick.
		/// </summary>
		static void GambleScreenPrefab()
		{
			PandaGambleScreen screen = Screen<PandaGambleScreen>("GambleScreen");
			GameObject go = screen.gameObject;
			// Makes an empty child of the screen at the given local x. It serves for positions,
			// panels and the slider's ticks and bounds.
			Func<string, float, GameObject> at = (name, x) => {
				GameObject o = new GameObject(name);
				o.transform.parent = go.transform;
				o.transform.localPosition = new Vector3(x, 0f, 0f);
				return o;
			};
			// Each button also gets a tk2dSprite, which the sprite fields below take from the
			// button.
			Func<string, tk2dUIItem> button = name => {
				tk2dUIItem item = FirstScene.Child<tk2dUIItem>(go, name);
				item.gameObject.AddComponent<tk2dSprite>();
				return item;
			};
			// One anchor object serves all three anchor fields.
			screen.topLeft = screen.topRight = screen.bottomBar = FirstScene.Child<tk2dCameraAnchor>(go, "Anchor");
			screen.spinButton = button("Spin");
			screen.wheelSpinButton = button("WheelSpin");
			screen.increaseBetButton = button("BetUp");
			screen.decreaseBetButton = button("BetDown");
			screen.backButton = button("Back");
			screen.infoButton = button("Info");
			screen.collectButton = button("Collect");
			screen.infoCheckBoxButton = button("InfoCheckBox");
			screen.infoContinueButton = button("InfoContinue");
			screen.increaseBetButtonSprite = screen.increaseBetButton.GetComponent<tk2dSprite>();
			screen.decreaseBetButtonSprite = screen.decreaseBetButton.GetComponent<tk2dSprite>();
			screen.wheelSpinButtonSprite = screen.wheelSpinButton.GetComponent<tk2dSprite>();
			screen.spinButtonText = FirstScene.Child<TMPro.TextMeshPro>(go, "SpinText");
			screen.riskedAmount = FirstScene.Child<TMPro.TextMeshPro>(go, "Risked");
			screen.potentialWinAmount = FirstScene.Child<TMPro.TextMeshPro>(go, "PotentialWin");
			screen.winScreenFinalAmount = FirstScene.Child<TMPro.TextMeshPro>(go, "FinalWin");
			screen.coinPile = at("CoinPile", 0f);
			screen.lowestCoinPosition = at("LowestCoin", 0f);
			screen.highestCoinPosition = at("HighestCoin", 0f);
			screen.pandaAnimation = FirstScene.Child<SkeletonAnimation>(go, "Panda").gameObject.AddComponent<PandaAnimationController>();
			screen.dragon = FirstScene.Child<PandaGambleDragonController>(go, "Dragon");
			screen.wheel = at("Wheel", 0f);
			screen.slices = new();
			// Four slices, each a sprite under a child named Slice0 to Slice3 of the wheel.
			for (int i = 0; i < 4; i++)
				screen.slices.Add(FirstScene.Child<tk2dSprite>(FirstScene.Child<tk2dSprite>(screen.wheel, "Slice" + i).gameObject, "Sprite"));
			screen.spinSparkles = FirstScene.Child<ParticleSystem>(go, "Sparkles");
			screen.coinWinParticle = FirstScene.Child<ParticleSystem>(go, "CoinWin");
			screen.winScreen = at("WinScreen", 0f);
			screen.infoScreen = at("InfoScreen", 0f);
			// The win and info panels start hidden.
			screen.winScreen.SetActive(false);
			screen.infoScreen.SetActive(false);
			screen.infoCheck = FirstScene.Child<tk2dSprite>(go, "InfoCheck");
			screen.darkBG = FirstScene.Child<SpriteRenderer>(go, "DarkBG");
			// One click sound for each of the three ticks, all null.
			screen.sliderClickSounds = new() { null, null, null };

			SliderController slider = FirstScene.Child<SliderController>(go, "Slider");
			// The collider gives the mouse a 40 by 40 area on which to grab the slider.
			slider.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
			slider.greenProgress = FirstScene.Child<tk2dClippedSprite>(go, "Green");
			slider.arrowsLeft = FirstScene.Child<ParticleSystem>(go, "ArrowsLeft");
			slider.arrowsRight = FirstScene.Child<ParticleSystem>(go, "ArrowsRight");
			// The bounds at x −50 and 250 sit outside the ticks at 0, 100 and 200.
			slider.leftBoundryForButton = at("Left", -50f);
			slider.rightBoundryForButton = at("Right", 250f);
			slider.tickPointsForSlider = new() { at("Tick0", 0f), at("Tick1", 100f), at("Tick2", 200f) };
			screen.slider = slider;
			EngineLoop.RegisterPrefab(FirstScene.MACHINE + "/GambleScreen", go);
		}

		/// <summary>
		/// The machine opened with the gamble on (payout 2) and every reel NORMAL_1, its GUI given the gamble button, the
		/// gamble screen's prefab, and the scene's main camera (returned) that the slider is dragged through.
		/// </summary>
		Camera OpenGambleMachine()
		{
			// The gamble screen prefab is registered before the machine opens.
			GambleScreenPrefab();
			Open(AllReels(OddsData.SYMBOLS.NORMAL_1, settings => {
				settings.data.enable_gamble = true;
				settings.data.constant_gamble_payout = 2f;
			}), machineGUI => {
				machineGUI.gambleButton = FirstScene.Child<GambleButton>(machineGUI.gameObject, "Gamble");
				machineGUI.gambleButton.UIButton = FirstScene.Child<tk2dUIItem>(machineGUI.gambleButton.gameObject, "Button");
			});
			// The tag makes this the camera Camera.main returns; the drags below convert world
			// points to screen points through it.
			Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.orthographicSize = 360f;
			return camera;
		}

		/// <summary>
		/// After a win the gamble button opens the gamble screen, which stakes the whole win. Dragging the slider to the
		/// second tick (it snaps there on release) halves the potential win (payout 2 over odds 1/4, then 2/4); the gamble
		/// at those odds takes the bet and pays bet x 2 / (2/4).
		/// </summary>
		[Fact]
		public void GambleTakesTheBetAndAWinPaysBetTimesPayoutOverOdds()
		{
			Camera camera = OpenGambleMachine();
			FirstScene.Spin();
			long win = Number(gui.winLabel), balance = player.getBalance();
			gui.gambleButton.UIButton.SimulateClick();
			EngineLoop.RunSeconds(2f);
			PandaGambleScreen screen = UnityEngine.Object.FindObjectOfType<PandaGambleScreen>();
			// At the first tick the odds are 1/4, so the potential win is win × 2 / (1/4) = 8 ×
			// win; for a win of 50 that is 400.
			Assert.Equal(Tools.getNumericFormatString(8 * win), screen.potentialWinAmount.text);

			Transform slider = screen.slider.transform, tick = screen.slider.tickPointsForSlider[1].transform;
			// Press on the slider, drag to 10 units short of the second tick, then release. Each
			// Step runs one frame, so the press, move and release are seen in that order.
			Input.SetMouse(camera.WorldToScreenPoint(slider.position), true);
			EngineLoop.Step();
			Input.SetMouse(camera.WorldToScreenPoint(tick.position - new Vector3(10f, 0f, 0f)), true);
			EngineLoop.Step();
			Input.SetMouse(Input.mousePosition, false);
			EngineLoop.Step();
			// The slider was released short of the tick, yet its x now equals the tick's x
			// exactly.
			Assert.Equal(tick.position.x, slider.position.x);
			// At odds 2/4 the potential win is 2 / (2/4) = 4 × win.
			Assert.Equal(Tools.getNumericFormatString(4 * win), screen.potentialWinAmount.text);

			UnityEngine.Random.InitState(5);   // the gamble draws 0.34: a loss at the first tick's odds, a win at the second's
			screen.spinButton.SimulateClick();
			// Fifteen seconds let the wheel spin, stop and show its result before collecting.
			EngineLoop.RunSeconds(15f);
			screen.collectButton.SimulateClick();
			EngineLoop.RunSeconds(3f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PandaGambleScreen>());
			// The staked win is taken and 4 × win is paid: a balance of 1000 with a win of 50 ends
			// at 1150.
			Assert.Equal(balance - win + 4 * win, player.getBalance());
			Assert.Equal(4 * win, Number(gui.winLabel));
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// Stopping the wheel early still lands it on a slice of the result's colour: every slice of the blank wheel sits
		/// at 0 degrees, so the wheel stops 1 to 12 degrees past 0 (the nudge off the slice edge), wherever it was stopped.
		/// </summary>
		[Fact]
		public void StoppingTheGambleWheelEarlyLandsItOnTheResultsSlice()
		{
			Camera camera = OpenGambleMachine();
			FirstScene.Spin();
			gui.gambleButton.UIButton.SimulateClick();
			EngineLoop.RunSeconds(2f);
			PandaGambleScreen screen = UnityEngine.Object.FindObjectOfType<PandaGambleScreen>();
			Transform slider = screen.slider.transform, tick = screen.slider.tickPointsForSlider[1].transform;   // odds 2/4, as the player sets them
			Input.SetMouse(camera.WorldToScreenPoint(slider.position), true);
			EngineLoop.Step();
			// This time the drag goes straight to the tick, so no snapping is needed.
			Input.SetMouse(camera.WorldToScreenPoint(tick.position), true);
			EngineLoop.Step();
			Input.SetMouse(Input.mousePosition, false);
			EngineLoop.Step();

			screen.spinButton.SimulateClick();
			EngineLoop.RunSeconds(2f);
			// Two seconds into the spin, the button offers to stop it.
			Assert.Equal("STOP", screen.spinButtonText.text);
			screen.spinButton.SimulateClick();
			EngineLoop.RunSeconds(5f);
			// The range allows 0.01 degrees of rounding at each end of 1 to 12.
			Assert.InRange(screen.wheel.transform.localRotation.eulerAngles.z, 1f - 0.01f, 12f + 0.01f);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PayTableButtonShowsEachSymbolsPays()
		{
			Open();
			gui.payTableButton.SimulateClick();
			BonanzaSlotsInfoScreen info = UnityEngine.Object.FindObjectOfType<BonanzaSlotsInfoScreen>();
			Func<int, string> pays = item => info.itemsArray[item].GetComponentInChildren<TMPro.TextMeshPro>().text;
			// The expected strings hold a literal backslash followed by n, not a line break. Item
			// 0 lists four pays and item 3 lists three.
			Assert.Equal("1200\\n200\\n50\\n7", pays(0));
			Assert.Equal("200\\n80\\n20", pays(3));
		}

		/// <summary>Clicks spin, collects its big win as the player would and runs until the rate window shows or the spin has ended.</summary>
		RateWindow SpinBigWinUntilTheRateWindow()
		{
			bool ended = false, bigWin = false;
			MachineView.spinEndCallback onEnd = () => ended = true;
			view.onSpinEnd += onEnd;
			gui.spinButton.UIButton.SimulateClick();
			EngineLoop.RunUntil(() => {
				// On every polled frame any big-win screen is collected by clicking the first
				// tk2dUIItem under it.
				RetroBigWinScreen shown = UnityEngine.Object.FindObjectOfType<RetroBigWinScreen>();
				if (shown != null)
					shown.GetComponentInChildren<tk2dUIItem>().SimulateClick();
				bigWin |= shown != null;
				// Stops on whichever comes first: the rate window opening, or the spin ending
				// without it.
				return UnityEngine.Object.FindObjectOfType<RateWindow>() != null || ended;
			}, 60f);
			view.onSpinEnd -= onEnd;
			// Each call requires a big win, so the second call in the test still checks that the
			// win happened while no rate window showed.
			Assert.True(bigWin);
			return UnityEngine.Object.FindObjectOfType<RateWindow>();
		}

		[Fact]
		public void AfterABigWinTheRateWindowAsksAndNoThanksStopsLaterPrompts()
		{
			// Every reel draws NORMAL_4, so every spin is a big win; no further settings are
			// needed.
			Open(AllReels(OddsData.SYMBOLS.NORMAL_4, settings => { }));

			RateWindow rate = SpinBigWinUntilTheRateWindow();
			Assert.NotNull(rate);
			Assert.Null(UnityEngine.Object.FindObjectOfType<RetroBigWinScreen>());
			// The title and cancel label are read from UniRate's instance, not from the window.
			Assert.Equal("Rate MelriRia", UniRate.Instance.messageTitle);
			Assert.Equal("No, Thanks", UniRate.Instance.cancelButtonLabel);
			EngineLoop.RunSeconds(1f);
			// The close button serves as the "No, Thanks" choice.
			rate.closeBtn.SimulateClick();
			EngineLoop.RunSeconds(2f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<RateWindow>());

			// A second big win now ends its spin with no rate window shown.
			Assert.Null(SpinBigWinUntilTheRateWindow());
			EngineLoop.RunSeconds(2f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<RateWindow>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void BackButtonLeavesTheMachineForTheLobby()
		{
			Open();
			gui.moreGamesButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Lobby>() != null, 10f));
			EngineLoop.RunSeconds(1f);
			// Leaving destroys the machine, and the stage name becomes the lobby's.
			Assert.Null(UnityEngine.Object.FindObjectOfType<Machine>());
			Assert.Equal(FirstScene.LOBBY, AppEnvironment.instance.getStageName());
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
