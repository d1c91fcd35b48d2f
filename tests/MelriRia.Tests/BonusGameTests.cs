/*
 * Drives each bonus game end to end and then checks the result generators on their own. Each game
 * test first spins a forced bonus with SpinABonus and reads the balance. It then builds the game's
 * prefab by hand from components and child objects, registers it, and shows it with Display.
 * Clicks, taps or swipes are simulated through EngineLoop, and AssertPaid checks the payout. The
 * end callback's score is kept in endedWith, and EngineLoop.Exceptions is cleared after the spin,
 * so AssertPaid only sees what the bonus itself threw. The last two tests call the generator
 * factory directly and check how each family splits a win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia;
using MelriRia.Bonuses;
using TMPro;
using UnityEngine;
using Xunit;
using static MelriRia.Example.FirstScene;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	/// <summary>
	/// A bonus won on a spin, shown as Machine.DisplayBonus shows it (the machine's "bonus" prefab,
	/// request tag, lowest denomination, result data, StartBonus with the spin's score) and paid as
	/// Machine.onBonusEnded pays it (SpinService.addBonusToSpinResult).
	/// </summary>
	public partial class BonusGameTests : SlotTest
	{
		/// <summary>
		/// Request tag for the slot: the reels are loaded under it, prefabs are registered as Tag +
		/// "/bonus", and Display loads "bonus" with this tag.
		/// </summary>
		const string Tag = "SLOT_LINES";
		/// <summary>
		/// Stays null until the bonus calls the end callback given in Display; tests poll it with
		/// RunUntil, and AssertPaid requires it to equal the spin's bonus score.
		/// </summary>
		int? endedWith;

		/// <summary>
		/// Plain child object used as a container or anchor that a game's field points to; it
		/// carries no components of its own.
		/// </summary>
		static GameObject Node(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}


		/// <summary>An inactive object to build a prefab in (children added under it get no Awake); EngineLoop.RegisterPrefab makes it the prefab.</summary>
		static GameObject Building(params Type[] components)
		{
			// The root is made inactive before any component is added, so nothing added here or
			// under it gets Awake while the prefab is still being wired.
			GameObject go = new GameObject("bonus");
			go.SetActive(false);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		/// <summary>
		/// Loads reels that put BONUS on the first three reels and two normal symbols on the
		/// others, so the spin lands on a bonus.
		/// </summary>
		ISpinResult SpinABonus(FixedOptionBonusType fixedOption = FixedOptionBonusType.NONE)
		{
			Load(Tag, new[] { SYMBOLS.BONUS, SYMBOLS.BONUS, SYMBOLS.BONUS, SYMBOLS.NORMAL_1, SYMBOLS.NORMAL_2 }, s =>
			{
				// The flag follows the argument: NONE leaves fixed option bonuses off, while
				// FortuneFrenzy turns them on with that type, so the bonus data is FortuneFrenzy
				// data.
				s.BONUS_CONFIGURATION.fixedOptionBonus = fixedOption != FixedOptionBonusType.NONE;
				s.BONUS_CONFIGURATION.fixedOptionBonusType = fixedOption;
			});
			CardHost.Sound();
			AnalyticsManager.sharedManager().setPlayer(player);
			ISpinResult result = Spin();
			// A spin without a bonus leaves nothing for the bonus tests to show, so the failure
			// surfaces here rather than inside a game.
			Assert.True(result.hasBonus);
			EngineLoop.Exceptions.Clear();  // from here on a script's exception fails the bonus's test (AssertPaid)
			return result;
		}

		/// <summary>Machine.DisplayBonus's calls on the bonus the machine's prefab holds, all in one frame (so a bonus's Start runs after StartBonus).</summary>
		AbstractBonus Display(ISpinResult spin)
		{
			// Instantiate works on a copy, so the registered prefab stays as it was built; the
			// bonus's own calls act on the clone.
			GameObject bonusObject = UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("bonus", Tag));
			AbstractBonus bonus = bonusObject.GetComponent<AbstractBonus>();
			bonus.SetResourceRequestTag(Tag);
			bonus.SetBonusDenominator(settings.LOWEST_BONUS_DENOMINATION);
			// The setup calls come before StartBonus, so the result data and denomination are in
			// place when the game starts.
			bonus.SetupBonus(spin.bonusResult.bonusResultData);
			// The callback is the only writer of endedWith; its value is the score the game
			// reports at its end.
			bonus.StartBonus(spin.bonusResult.bonusScore, score => endedWith = score);
			return bonus;
		}

		/// <summary>No script threw during the bonus, and Machine.onBonusEnded pays the score the bonus ended with as score x multiplier x bet.</summary>
		void AssertPaid(ISpinResult spin, long balanceBefore)
		{
			// Checks that no script threw, that the game ended with the spin's precomputed score,
			// and that paying that score adds the expected win.
			Assert.Empty(EngineLoop.Exceptions);
			Assert.Equal(spin.bonusResult.bonusScore, endedWith);
			// The payout is computed from endedWith, the score the game reported, rather than from
			// the spin's stored score.
			ISpinResult paid = service.addBonusToSpinResult(endedWith.Value);
			// The cast applies to bonusScore, so both products are computed in long. For example,
			// a score of 300 with multiplier 2 and Bet 10 gives 6000, and the balance read just
			// after the spin must rise by exactly 6000.
			long win = (long)spin.bonusResult.bonusScore * spin.bonusResult.bonusMultiplier * Bet;
			// A zero win would make the balance check pass without any payout, so it is ruled out
			// first.
			Assert.True(win > 0);
			Assert.Equal(win, paid.bonusResult.bonusWin);
			Assert.Equal(balanceBefore + win, player.getBalance());
		}

		[Fact]
		public void PickingGameRevealsTheGeneratedPrizesByClicksAndEndsWithTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			// The picking game: the bonus, a generator of fixed-length strips, and the animator
			// that reveals each pick.
			GameObject prefab = Prefab(Tag + "/bonus", typeof(BoxCollider), typeof(Screen), typeof(ItemSelectionBonus),
				typeof(FixedLengthResultsGeneratorComponent), typeof(FixedLengthItemSelectionAnimator));
			var generator = prefab.GetComponent<FixedLengthResultsGeneratorComponent>();
			int d = settings.LOWEST_BONUS_DENOMINATION;
			// The generator's private serialized fields are set by name: a five-entry strip drawn
			// from 1, 2, 4 and 8 times the lowest denomination.
			Serialized(generator, "stripLength", 5);
			Serialized(generator, "possibleItemResults", new List<int> { d, 2 * d, 4 * d, 8 * d });
			var animator = prefab.GetComponent<FixedLengthItemSelectionAnimator>();
			// Sprite names follow the same order as possibleItemResults. An entry of 4d shows
			// "x4"; with d = 25, an entry of 100 shows "x4".
			animator.spriteNames = new List<string> { "x1", "x2", "x4", "x8" };
			// One clip per possible item value, matching the four sprite names.
			animator.soundsPerItem = new List<AudioClip> { null, null, null, null };
			animator.instructions = new GameObject("instructions");
			animator.instructions.transform.parent = prefab.transform;
			GameObject sign = new GameObject("sign");
			sign.transform.parent = prefab.transform;
			animator.scoreTextObject = Child<tk2dTextMesh>(sign, "score").gameObject;
			animator.AddedScoreTextPrefab = Prefab(Tag + "/addedScore", typeof(tk2dTextMesh));
			animator.ITEM_SCALE_TWEEN_DURATION = 0.2f;
			animator.SCORE_RAISING_DURATION = 0.5f;
			// Nine items, four more than the strip's five, so a pick after the strip is used up
			// can be tried.
			for (int i = 0; i < 9; i++)
			{
				var item = Child<ItemSelectionBonusItem>(prefab, "item" + i);
				item.button = item.gameObject.AddComponent<tk2dUIItem>();
				item.sprite = item.gameObject.AddComponent<tk2dSprite>();
			}

			ItemSelectionBonus bonus = (ItemSelectionBonus)Display(spin);
			// The text is looked up through ITextComponent and cast to tk2dTextMesh, the type the
			// animator's score object was built with.
			var scoreText = (tk2dTextMesh)bonus.GetComponent<FixedLengthItemSelectionAnimator>().scoreTextObject.GetComponent(typeof(ITextComponent));
			// The generated strip must add up exactly to the spin's score, in five entries.
			Assert.Equal(spin.bonusResult.bonusScore, bonus.resultsAsList.Sum(e => (int)e.EntryValue));
			Assert.Equal(5, bonus.resultsAsList.Count);
			ItemSelectionBonusItem[] items = bonus.GetComponentsInChildren<ItemSelectionBonusItem>();
			Assert.Equal(9, items.Length);
			// Two frames let the bonus's Start and first updates run before any item is clicked.
			EngineLoop.RunFrames(2);
			for (int i = 0; i < 5; i++)
			{
				// Each click gets a second for its reveal tween; the sprite must then show the
				// i-th result's multiple of d.
				items[i].button.SimulateClick();
				EngineLoop.RunSeconds(1f);
				Assert.Equal("x" + (int)bonus.resultsAsList[i].EntryValue / d, items[i].sprite.CurrentSprite.name);
			}
			// A sixth click, after all five results are out, leaves that item's button enabled.
			items[5].button.SimulateClick();
			Assert.True(items[5].button.enabled);
			// After three seconds the score text shows the whole score in numeric format. The
			// bonus compares equal to null through Unity's overloaded ==, which means its object
			// has been destroyed.
			EngineLoop.RunSeconds(3f);
			Assert.Equal(Tools.getNumericFormatString(spin.bonusResult.bonusScore), scoreText.text);
			Assert.True(bonus == null);
			AssertPaid(spin, balance);
		}

		[Fact]
		public void FortuneFrenzyWheelSpinsToTheDrawnPrizesByClicksAndEndsWithTheSpinsScore()
		{
			// The fixed FortuneFrenzy option makes the bonus data FortuneFrenzy data, and its
			// wheel rewards must add up to the score.
			ISpinResult spin = SpinABonus(FixedOptionBonusType.FortuneFrenzy);
			var drawn = (FortuneFrenzyBonusResultData)spin.bonusResult.bonusResultData;
			Assert.Equal(spin.bonusResult.bonusScore, drawn.WheelResultsList.Sum(r => r.Reward));
			long balance = player.getBalance();
			// Built inactive and registered only after every child and field is wired.
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(FortuneFrenzyBonusController));
			var controller = prefab.GetComponent<FortuneFrenzyBonusController>();
			controller.m_SpinButton = Child<tk2dUIItem>(prefab, "spin");
			var wheel = Child<FortuneFrenzyWheelDisplayer>(prefab, "wheel");
			// Private serialized references are set by field name; the names are used exactly as
			// the wheel and controller declare them.
			Serialized(controller, "m_WheelDisplayer", wheel);
			var slice = Child<FortuneFrenzyWheelSlice>(wheel.gameObject, "slice");
			slice.m_Text = slice.gameObject.AddComponent<TextMeshPro>();
			Serialized(wheel, "m_Slice", slice.gameObject);
			Serialized(wheel, "RewardsWheel", Node(wheel.gameObject, "rewards"));
			Serialized(wheel, "MultiplierWheel", Node(wheel.gameObject, "multipliers"));
			// Five multiplier texts, x0 to x4, under the wheel.
			Serialized(wheel, "m_MultiplierValuesText", Enumerable.Range(0, 5).Select(i => Child<TextMeshPro>(wheel.gameObject, "x" + i)).ToArray());
			var winText = Child<TextMeshPro>(wheel.gameObject, "win");
			Serialized(wheel, "m_WinText", winText);
			Serialized(wheel, "m_WinTextContainter", winText.gameObject);
			// The money catch is its own prefab: the controller holds it, and it is also
			// registered under Tag + "/catch".
			GameObject catchBonus = Building(typeof(BoxCollider), typeof(Screen), typeof(MoneyCatchController));
			var moneyCatch = catchBonus.GetComponent<MoneyCatchController>();
			Serialized(moneyCatch, "m_RemainingCatchesText", Child<TextMeshPro>(catchBonus, "catches"));
			var catchScore = Child<TextMeshPro>(catchBonus, "score");
			Serialized(moneyCatch, "m_ScoreText", catchScore);
			Serialized(moneyCatch, "m_ScoreTextCointainer", catchScore.gameObject);
			Serialized(moneyCatch, "m_BillPrefab", Prefab(Tag + "/bill", typeof(tk2dUIItem), typeof(Rigidbody)).GetComponent<tk2dUIItem>());
			Serialized(moneyCatch, "m_Particles", Prefab(Tag + "/particles"));
			GameObject points = Prefab(Tag + "/points", typeof(TextMeshPro), typeof(PointsTween));
			points.GetComponent<PointsTween>().m_Points = points.GetComponent<TextMeshPro>();
			Serialized(moneyCatch, "m_Points", points.GetComponent<PointsTween>());
			Serialized(controller, "m_CatchMoneyBonus", catchBonus);
			EngineLoop.RegisterPrefab(Tag + "/catch", catchBonus);
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (FortuneFrenzyBonusController)Display(spin);
			// One click on the spin button starts the wheel.
			bonus.m_SpinButton.SimulateClick();
			// A BONUS slice (the last result, if any) hands over to the money catch: one click a pick.
			var picks = drawn.WheelResultsList.FirstOrDefault(r => r.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS);
			// With no BONUS slice among the results, the wheel alone ends the bonus and the catch
			// part is skipped.
			if (picks != null)
			{
				// Waits, within RunUntil's limit, until a money catch has been created under the
				// bonus.
				Assert.True(EngineLoop.RunUntil(() => bonus.GetComponentInChildren<MoneyCatchController>() != null, 60));
				MoneyCatchController caught = bonus.GetComponentInChildren<MoneyCatchController>();
				for (int i = 0; i < picks.Picks; i++)
				{
					// Each pick clicks the first bill that is still enabled, with one frame in
					// between so the clicked bill is handled before the next search.
					caught.GetComponentsInChildren<tk2dUIItem>().First(b => b.enabled).SimulateClick();
					EngineLoop.RunFrames(1);
				}
				EngineLoop.RunSeconds(2f);
				// After the picks, the catch's score text must show that slice's Reward.
				Assert.Equal(picks.Reward.ToString(), caught.GetComponentsInChildren<TextMeshPro>().First(t => t.name == "score").text);
			}
			// Whether or not a catch was played, the bonus must end and report its score within
			// the limit.
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 20));
			AssertPaid(spin, balance);
		}

		[Fact]
		public void StopToMatchPaysTheSpinsScoreOverThreeRoundsOfStopClicks()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(StopToMatchBonus));
			var game = prefab.GetComponent<StopToMatchBonus>();
			// Five picture names, shared by the reels and the target panel, with one bird sound
			// per picture.
			var pictures = new List<string> { "p0", "p1", "p2", "p3", "p4" };
			game.birdsSounds = new List<AudioClip> { null, null, null, null, null };
			game._stopButtonItem = Child<tk2dUIItem>(prefab, "stop");
			game._stopButtonItem.gameObject.AddComponent<tk2dSprite>();
			game._reelsGroup = Node(prefab, "reels");
			game._reels = new List<StopToMatchReelElement>();
			GameObject picture = Prefab(Tag + "/picture", typeof(tk2dSprite));
			// Three reels, each with a content node to scroll and the same picture prefab.
			for (int i = 0; i < 3; i++)
			{
				var reel = Child<StopToMatchReelElement>(game._reelsGroup, "reel" + i);
				reel._scrollableAreaContent = Node(reel.gameObject, "content");
				reel._imagePartPrefab = picture;
				reel._spriteNames = pictures;
				game._reels.Add(reel);
			}
			game._startDialog = Child<StopToMatchStartDialog>(prefab, "start");
			game._startDialog._goButtonItem = Child<tk2dUIItem>(game._startDialog.gameObject, "go");
			game._startDialog._backgroundSprite = Child<SpriteRenderer>(game._startDialog.gameObject, "background");
			game._startDialog._popup = Node(game._startDialog.gameObject, "popup");
			game._currentImagePanel = Child<StopToMatchCurrentImagePanel>(prefab, "targets");
			game._currentImagePanel._spriteNames = pictures;
			// Three target panels, one frame and one image each, one per reel.
			game._currentImagePanel._imagePanels = Enumerable.Range(0, 3).Select(i => new StopToMatchCurrentImagePanel.ImagePanel
			{
				FrameSprite = Child<tk2dSprite>(game._currentImagePanel.gameObject, "frame" + i),
				ImageSprite = Child<tk2dSprite>(game._currentImagePanel.gameObject, "image" + i)
			}).ToList();
			game._scoreBoard = Child<StopToMatchScoreBoard>(prefab, "board");
			game._scoreBoard._scoreText = game._scoreBoard.gameObject.AddComponent<TextMeshPro>();
			game._flyingScoreTextPrefab = Prefab(Tag + "/flyingScore", typeof(TextMeshPro));
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (StopToMatchBonus)Display(spin);
			// One frame lets Start run before the go button is clicked; rounds start only after
			// that click.
			EngineLoop.RunFrames(1);
			bonus._startDialog._goButtonItem.SimulateClick();
			// Three rounds. In each one the stop button comes back on, one click per reel stops
			// the reels in turn with a frame between, and the button is off again after the third
			// reel.
			for (int round = 0; round < 3; round++)
			{
				Assert.True(EngineLoop.RunUntil(() => bonus._stopButtonItem.enabled, 10));
				foreach (StopToMatchReelElement reel in bonus._reels)
				{
					bonus._stopButtonItem.SimulateClick();
					EngineLoop.RunFrames(1);
				}
				Assert.False(bonus._stopButtonItem.enabled);
			}
			EngineLoop.RunSeconds(2f);
			// After the last round the board shows the spin's score as a plain number.
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), bonus._scoreBoard._scoreText.text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>The money jar's prefab (three jars and the mega jar, the lion that spits the coins, the question bar with its three options) and the scene's main camera that it centres on.</summary>
		static GameObject MoneyJarBuilding()
		{
			// Tagged MainCamera so Camera.main finds it.
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(MoneyJar));
			var game = prefab.GetComponent<MoneyJar>();
			game.o_jar1 = Child<Jar>(prefab, "jar1").gameObject;
			game.o_jar2 = Child<Jar>(prefab, "jar2").gameObject;
			game.o_jar3 = Child<Jar>(prefab, "jar3").gameObject;
			game.o_megaJar = Child<Jar>(prefab, "megaJar").gameObject;
			game.o_coinSpawningPoint = Node(prefab, "mouth");
			game.o_LionHead = Child<SpriteRenderer>(prefab, "lion").gameObject;
			game.o_questionBar = Child<MeshRenderer>(prefab, "question").gameObject;
			GameObject coin = Prefab(Tag + "/coin", typeof(LionCoin), typeof(Rigidbody2D), typeof(ParticleSystem));
			// One coin prefab stands for every coin and gem kind.
			game.o_BronzeCoinPref = game.o_SilverCoinPref = game.o_GoldCoinPref = coin;
			game.o_DiamondPref = game.o_RubyPref = game.o_EmeraldPref = game.o_SaphirPref = game.o_AmethystPref = coin;
			// Four backgrounds, one for each of the three jars and one for the mega jar, each with
			// a material of its own.
			GameObject[] backgrounds = Enumerable.Range(0, 4).Select(i => Child<MeshRenderer>(prefab, "bg" + i)).Select(r => { r.sharedMaterial = new Material(Shader.Find("Sprite")); return r.gameObject; }).ToArray();
			(game.o_BG_1, game.o_BG_2, game.o_BG_3, game.o_BG_MEGA) = (backgrounds[0], backgrounds[1], backgrounds[2], backgrounds[3]);
			game.o_LeftEyeParticle = Child<ParticleSystem>(prefab, "leftEye").gameObject;
			game.o_rightEyeParticle = Child<ParticleSystem>(prefab, "rightEye").gameObject;
			game.o_Vanim = Child<tk2dSpriteAnimator>(prefab, "right").gameObject;
			game.o_Xanim = Child<tk2dSpriteAnimator>(prefab, "wrong").gameObject;
			game.o_TotalScoreText = Child<tk2dTextMesh>(prefab, "total");
			game.o_RoundScoreText = Child<tk2dTextMesh>(prefab, "round");
			// Both score texts start at "0".
			game.o_TotalScoreText.text = game.o_RoundScoreText.text = "0";
			game.o_option_1_text = Child<tk2dTextMesh>(game.o_questionBar, "text1");
			game.o_option_2_text = Child<tk2dTextMesh>(game.o_questionBar, "text2");
			game.o_option_3_text = Child<tk2dTextMesh>(game.o_questionBar, "text3");
			game.o_option_1_btn = Child<tk2dButton>(game.o_questionBar, "option1");
			game.o_option_2_btn = Child<tk2dButton>(game.o_questionBar, "option2");
			game.o_option_3_btn = Child<tk2dButton>(game.o_questionBar, "option3");
			return prefab;
		}

		/// <summary>Clicks an option of each jar until the bonus ends; returns the number of jars.</summary>
		int PlayMoneyJar(MoneyJar bonus)
		{
			int jars = 0;
			// One pass per jar; the loop ends once the bonus has called its end callback.
			while (endedWith == null)
			{
				// Each jar offers three different coin counts once its coins are in; any option ends the jar.
				Assert.True(EngineLoop.RunUntil(() => bonus.o_option_2_btn.enabled, 20));
				var offered = new[] { bonus.o_option_1_text.text, bonus.o_option_2_text.text, bonus.o_option_3_text.text };
				Assert.Equal(3, offered.Distinct().Count());
				(jars++ % 2 == 0 ? bonus.o_option_2_btn : bonus.o_option_3_btn).SimulateClick();
				// Choosing an option turns the other buttons off too, option 1 included.
				Assert.False(bonus.o_option_1_btn.enabled);
				// No assert here, because either the bonus ends or the next jar's options appear.
				EngineLoop.RunUntil(() => endedWith != null || bonus.o_option_2_btn.enabled, 20);
			}
			return jars;
		}

		[Fact]
		public void MoneyJarPaysTheSpinsScoreOverItsJarsOfOptionClicks()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			EngineLoop.RegisterPrefab(Tag + "/bonus", MoneyJarBuilding());

			var bonus = (MoneyJar)Display(spin);
			tk2dTextMesh total = bonus.o_TotalScoreText;
			// Three or four jars are played (three jars, and the mega jar when it is reached), and
			// the total text must end at the spin's score.
			Assert.InRange(PlayMoneyJar(bonus), 3, 4);
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), total.text);
			AssertPaid(spin, balance);
		}

		/// <summary>The host's tap: the mouse pressed for a frame at the main camera's screen point of a world point, then released.</summary>
		static void Tap(Vector3 world)
		{
			// The press and the release fall in separate steps, so the game sees the button go
			// down in one frame and up in the next.
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			Input.SetMouse(screen, true);
			EngineLoop.Step();
			Input.SetMouse(screen, false);
			EngineLoop.Step();
		}

		/// <summary>The roulette starts only by a tap on its spin button; its rings then show the spin's score split into a score and the multiplier whose spikes open, and it pays the spin's score.</summary>
		[Fact]
		public void RoulletteStartsByATapOnItsButtonShowsTheScoreSplitAndPaysTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(Animator), typeof(RoulletteBonus));
			var game = prefab.GetComponent<RoulletteBonus>();
			game.Spikes = Node(prefab, "spikes");
			game.Numbers = Node(prefab, "numbers");
			game.OuterRing = Node(prefab, "ring");
			var ball = Child<RoulletteBall>(prefab, "ball");
			ball.ObjectBody = ball.gameObject.AddComponent<Rigidbody2D>();
			ball.ObjectCenterOfGravity = Node(prefab, "centre");
			game.BallController = ball.gameObject;
			game.MiddleProtection = Child<CircleCollider2D>(prefab, "middle").gameObject;
			game.RoullletteSpinButton = Child<CircleCollider2D>(prefab, "spin").gameObject;
			// The spin button is moved off the origin, so the first tap at the origin misses it.
			game.RoullletteSpinButton.transform.position = new Vector3(2, -3, 0);
			game.ScoreTextObject = Child<tk2dTextMesh>(prefab, "score").gameObject;
			game.NeedleEmitter = Child<ParticleSystem>(prefab, "needle").gameObject;
			// Names each spike with its multiplier digit and side, such as "3lower"; the test
			// later reads that digit back.
			GameObject Spike(int times, string side)
			{
				GameObject spike = Child<PolygonCollider2D>(game.Spikes, times + side).gameObject;
				Child<ParticleSystem>(spike, "sparks");
				return spike;
			}
			(game.SpikeX1Lower, game.SpikeX2Lower, game.SpikeX3Lower, game.SpikeX4Lower) = (Spike(1, "lower"), Spike(2, "lower"), Spike(3, "lower"), Spike(4, "lower"));
			(game.SpikeX1Upper, game.SpikeX2Upper, game.SpikeX3Upper, game.SpikeX4Upper) = (Spike(1, "upper"), Spike(2, "upper"), Spike(3, "upper"), Spike(4, "upper"));
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (RoulletteBonus)Display(spin);
			EngineLoop.RunFrames(1);
			// A tap beside the button starts nothing: 25 seconds later the bonus has not ended and
			// the ball is still inactive.
			Tap(Vector3.zero);
			EngineLoop.RunSeconds(25f);
			Assert.Null(endedWith);
			Assert.False(bonus.BallController.activeSelf);

			Tap(bonus.RoullletteSpinButton.transform.position);
			EngineLoop.RunSeconds(16f);
			// Open spikes are the ones whose collider has become a trigger.
			var open = bonus.Spikes.GetComponentsInChildren<PolygonCollider2D>().Where(c => c.isTrigger).Select(c => c.name).ToList();
			// Exactly two spikes open: the upper and lower of one multiplier.
			Assert.Equal(2, open.Count);
			// The first character is the digit, so "3lower" gives 3.
			int times = open[0][0] - '0';
			Assert.Equal(times + "upper", open.Single(n => n.EndsWith("upper")));
			int score = spin.bonusResult.bonusScore;
			// The score must divide by that multiplier, and the text shows the quotient; for
			// example, 600 with 3 shows 200.
			Assert.Equal(0, score % times);
			Assert.Equal(Tools.getNumericFormatString(score / times), bonus.ScoreTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>Cut the rope: a swipe under the chests' height or over no rope cuts nothing; a swipe across a rope above them drops that chest only, and the bonus pays the spin's score.</summary>
		[Fact]
		public void CutTheRopeOpensTheChestWhoseRopeASwipeCrossesAndPaysTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			// Swipe converts points through tk2dCamera.Instance.ScreenCamera, so the camera object
			// carries both components.
			new GameObject("camera").AddComponent<tk2dCamera>().gameObject.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(CutTheRopeBonusController));
			var game = prefab.GetComponent<CutTheRopeBonusController>();
			game.m_instructions = Child<SpriteRenderer>(prefab, "instructions");
			game.m_touchParticle = Child<ParticleSystem>(prefab, "touch").gameObject;
			game.m_cutTheRopeParticle = Child<ParticleSystem>(prefab, "cut").gameObject;
			game.m_winScreen = Node(prefab, "win");
			Child<tk2dTextMesh>(game.m_winScreen, "amount");
			game.m_bush = Node(prefab, "bush");
			// Range(-1, 3) gives -1, 0 and 1, so the boxes sit at x = -2, 0 and 2 at height 0, and
			// each rope sits at the same x at height 2.
			game.m_chests = Enumerable.Range(-1, 3).Select(x =>
			{
				var chest = Child<CutTheRopeChestItem>(prefab, "chest" + x);
				chest.m_Chest = Child<tk2dSpriteAnimator>(chest.gameObject, "box");
				chest.m_Chest.gameObject.AddComponent<Rigidbody2D>();
				chest.m_Chest.transform.position = new Vector3(2 * x, 0, 0);
				chest.m_Rope = Child<HingeJoint2D>(chest.gameObject, "rope").gameObject;
				chest.m_Rope.transform.position = new Vector3(2 * x, 2, 0);
				chest.m_coinsParticle = Child<ParticleSystem>(chest.gameObject, "coins").gameObject;
				chest.m_ropeNormalStateSpriteRenderer = Child<SpriteRenderer>(chest.m_Rope, "normal");
				chest.m_ropeGlowSpriteRenderer = Child<SpriteRenderer>(chest.m_Rope, "glow");
				return chest;
			}).ToArray();
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (CutTheRopeBonusController)Display(spin);
			EngineLoop.RunFrames(2);
			// Presses at fromX, drags to toX with the button held, releases where the mouse ended,
			// and then gives the game four seconds.
			void Swipe(float y, float fromX, float toX)
			{
				Camera camera = tk2dCamera.Instance.ScreenCamera;
				Input.SetMouse(camera.WorldToScreenPoint(new Vector3(fromX, y, 0)), true);
				EngineLoop.Step();
				Input.SetMouse(camera.WorldToScreenPoint(new Vector3(toX, y, 0)), true);
				EngineLoop.Step();
				Input.SetMouse(Input.mousePosition, false);
				EngineLoop.RunSeconds(4f);
			}
			// At height -1 the swipe crosses x = 0 below the boxes, so no rope is cut.
			Swipe(-1, -1, 1);
			// At height 1, going from 0.5 to 1.5 crosses none of the rope columns at -2, 0 and 2.
			Swipe(1, 0.5f, 1.5f);
			Assert.All(bonus.m_chests, c => Assert.True(c.m_Rope.activeSelf));
			Assert.False(bonus.m_winScreen.activeSelf);

			// From -1 to 1 at height 1 crosses only the middle rope, at x = 0.
			Swipe(1, -1, 1);
			// Only the middle chest loses its rope, and the win screen shows the score.
			Assert.Equal(new[] { true, false, true }, bonus.m_chests.Select(c => c.m_Rope.activeSelf));
			Assert.True(bonus.m_winScreen.activeSelf);
			Assert.Equal(Tools.getNumericFormatString(spin.bonusResult.bonusScore), bonus.m_winScreen.GetComponentInChildren<tk2dTextMesh>().text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>The bonanza selection screen: a box is opened and stopped by clicks, the bonus it shows is loaded from its bundle and played, and its end pays the spin's score.</summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SelectionBoxOpensARandomBonusThatPaysTheSpinsScore(bool regular)
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			LoadingManager.sharedManager();  // made at the program's start; the screen shows it while a bundle loads
			GameObject jar = MoneyJarBuilding();
			// Every regular and quick bonanza bonus gets a Machine bundle entry, and the money jar
			// is registered under name/name, so whichever game the box lands on loads a jar.
			foreach (string name in Enum.GetNames(typeof(REGULAR_BONANZA_BONUS)).Concat(Enum.GetNames(typeof(QUICK_BONANZA_BONUS))))
			{
				((GameConfig)GameConfig.data).AssetBundles.Add(new AssetBundleConfiguration { name = name, assetBundleType = AssetBundleType.Machine });
				EngineLoop.RegisterPrefab(name + "/" + name, jar);
			}
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(BonanzaBonusSelectionScreen));
			var screen = prefab.GetComponent<BonanzaBonusSelectionScreen>();
			BonusSelectionBox Box(string name)
			{
				var box = Child<BonusSelectionBox>(prefab, name);
				box.boxButton = Child<tk2dUIItem>(box.gameObject, "box");
				box.stopButton = Child<tk2dUIItem>(box.gameObject, "stop");
				box.gameIconSprite = Child<tk2dSprite>(box.gameObject, "icon");
				box.boxSprite = box.boxButton.gameObject.AddComponent<tk2dSprite>();
				return box;
			}
			screen.regularBonusBox = Box("regular");
			screen.quickBonusBox = Box("quick");
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var selection = (BonanzaBonusSelectionScreen)Display(spin);
			EngineLoop.RunFrames(1);
			BonusSelectionBox picked = regular ? selection.regularBonusBox : selection.quickBonusBox;
			BonusSelectionBox other = regular ? selection.quickBonusBox : selection.regularBonusBox;
			// Opening one box turns the other box's button off.
			picked.boxButton.SimulateClick();
			Assert.False(other.boxButton.enabled);
			EngineLoop.RunSeconds(1f);
			// The box runs for a second before it is stopped; the chosen game must then appear.
			picked.stopButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<MoneyJar>() != null, 10));
			string shown = picked.gameIconSprite.CurrentSprite.name;
			// The icon's sprite name, with "_BonusIcon" removed, must name a bonus of the chosen
			// family.
			Assert.Contains(shown.Replace("_BonusIcon", ""), Enum.GetNames(regular ? typeof(REGULAR_BONANZA_BONUS) : typeof(QUICK_BONANZA_BONUS)));
			PlayMoneyJar(UnityEngine.Object.FindObjectOfType<MoneyJar>());
			// The selection screen is gone once the jar game ends, and the jar's end pays as the
			// selection's would.
			Assert.True(selection == null);
			AssertPaid(spin, balance);
		}

		/// <summary>
		/// Keeps only the decimal entries, dropping enum markers such as LEVEL_UP and AGAIN.
		/// </summary>
		static List<int> Values(List<BonusResultEntry> entries)
		{
			return entries.Where(e => e.EntryType == BonusEntryType.DecimalValue).Select(e => (int)e.EntryValue).ToList();
		}

		[Fact]
		public void UnlimitedGeneratorsStopWhenNoItemFitsWhatIsLeftOfTheWin()
		{
			var generator = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
			var items = new List<int> { 25, 50, 75, 125 };
			// 30 is no sum of the items: each generator draws the 25 that fits and leaves the 5.
			var drawn = System.Threading.Tasks.Task.Run(() => Values(generator.GenerateBonusResult(30, items)).Concat(Values(generator.GenerateBonusResultWithRepetitions(30, items))).ToList());
			Assert.True(drawn.Wait(10000));
			// One 25 from each of the two generators, in call order.
			Assert.Equal(new[] { 25, 25 }, drawn.Result);
		}

		/// <summary>
		/// The factory's other generator families, each asked as its bonus asks it (StopToMatch, MoneyJar, FortuneCookies,
		/// treasureHunt, BucketFillingResultGeneratorComponet), over every win of the score range.
		/// </summary>
		[Fact]
		public void GeneratorFamiliesSplitEveryWinByTheirOwnRules()
		{
			// Every win from 75 to 625 in steps of 25, which is 23 wins.
			for (int win = 75; win <= 625; win += 25)
			{
				// Limited length with a minimum: the win exactly, in 3 to 9 multiples of the denominator.
				var limited = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
				limited.MinimumLengthStrip = 3;
				limited.isMinLengthStripRequest = true;
				List<int> split = Values(limited.GenerateBonusResults(win, 9, 25));
				Assert.Equal(win, split.Sum());
				Assert.InRange(split.Count, 3, 9);
				Assert.All(split, v => Assert.True(v >= 25 && v % 25 == 0));

				// With completion reward: the win exactly, ascending, never exactly the max length (completion is max + 1).
				if (win % 50 == 0)
				{
					List<int> rising = Values(BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward).GenerateBonusResults(win, 3, 50));
					Assert.Equal(win, rising.Sum());
					Assert.Equal(rising.OrderBy(v => v), rising);
					Assert.Contains(rising.Count, new[] { 1, 2, 4 });
				}

				// With levels: at least the win in at most max - 2 values, and at most one LEVEL_UP with every smaller value before it.
				List<BonusResultEntry> levels = BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels).GenerateBonusResults(win, 11, 25);
				Assert.True(Values(levels).Sum() >= win);
				Assert.InRange(Values(levels).Count, 1, 9);
				// Index of the single enum marker, or -1 when there is none.
				int marker = levels.FindIndex(e => e.EntryType == BonusEntryType.EnumValue);
				Assert.True(levels.Count(e => e.EntryType == BonusEntryType.EnumValue) <= 1);
				if (marker >= 0)
					Assert.True(Values(levels.Take(marker).ToList()).DefaultIfEmpty(0).Max() <= Values(levels.Skip(marker + 1).ToList()).DefaultIfEmpty(int.MaxValue).Min());

				// Unlimited with inventory: the win exactly, no item twice before an AGAIN refills the items.
				var items = new List<int> { 25, 50, 75, 125 };
				List<BonusResultEntry> drawn = ((UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory)).GenerateBonusResult(win, items);
				Assert.Equal(win, Values(drawn).Sum());
				// Items drawn since the last AGAIN; an item may repeat only after an AGAIN clears
				// them.
				var sinceAgain = new List<int>();
				foreach (BonusResultEntry e in drawn)
				{
					if (e.EntryType == BonusEntryType.EnumValue) { Assert.Equal(UnlimitedLengthEnum.AGAIN, e.EntryValue); sinceAgain.Clear(); continue; }
					Assert.DoesNotContain((int)e.EntryValue, sinceAgain);
					sinceAgain.Add((int)e.EntryValue);
				}

				// Bucket filling: the win's bucket (ratios 1:1:2 over the score range) fills last, the others never fill, within the max length.
				var sizes = new List<int> { 3, 3, 3 };
				List<int> buckets = Values(((LimitedLengthBucketFillingBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling)).GenerateBonusResults(win, 8, sizes, new List<int> { 1, 1, 2 }));
				// The range 75 to 625 spans 550, split 1:1:2 at 137 and 274. For example, win 200
				// gives 125, so bucket 0; win 300 gives 225, so bucket 1; win 350 gives 275, so
				// bucket 2.
				int filled = win - 75 < 137 ? 0 : win - 75 < 274 ? 1 : 2;
				Assert.Equal(filled, buckets.Last());
				Assert.InRange(buckets.Count, 3, 8);
				// The filled bucket appears exactly its size, three times, and every other bucket
				// appears fewer than three times.
				Assert.Equal(3, buckets.Count(v => v == filled));
				Assert.All(buckets.Where(v => v != filled).GroupBy(v => v), other => Assert.True(other.Count() < 3));
			}
		}
	}
}
