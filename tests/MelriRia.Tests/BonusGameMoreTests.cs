using System.Linq;
using MelriRia.Bonuses;
using TMPro;
using UnityEngine;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	/// <summary>The other bonus games played to their end by clicks or taps, started and paid as in BonusGameTests (some pay a total of their own).</summary>
	public partial class BonusGameTests
	{
		/// <summary>No script threw during the bonus, and Machine.onBonusEnded pays the score the bonus ended with as score x multiplier x bet.</summary>
		void AssertPaidOwn(ISpinResult spin, long balanceBefore, int total)
		{
			Assert.Empty(EngineLoop.Exceptions);
			Assert.Equal(total, endedWith);
			long win = (long)total * spin.bonusResult.bonusMultiplier * Bet;
			Assert.Equal(win, service.addBonusToSpinResult(total).bonusResult.bonusWin);
			Assert.Equal(balanceBefore + win, player.getBalance());
		}

		/// <summary>
		/// High voltage: Go starts the lightning; each stop click stops it one step on. A stop on an active slice wins the
		/// level (running totals 100, 300, 600, 1000), a stop past the slices costs a life; four levels or four lives end it,
		/// and it pays its own total, or the consolation amount when nothing was won.
		/// </summary>
		[Theory]
		[InlineData(true, 1000)]
		[InlineData(false, 250)]
		public void HighVoltagePaysItsOwnLevelTotalByStopClicks(bool stopOnSlices, int total)
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(HighVoltageBonus));
			var game = prefab.GetComponent<HighVoltageBonus>();
			game.instructionScreen = Node(prefab, "instructions");
			game.goButton = Child<tk2dUIItem>(prefab, "go");
			game.stopButton = Child<tk2dUIItem>(prefab, "stop");
			game.stopButton.gameObject.AddComponent<tk2dSprite>();
			GameObject[] Row(string name, int n, System.Type component) =>
				Enumerable.Range(0, n).Select(i => Node(prefab, name + i)).Select(g => { if (component != null) g.AddComponent(component); return g; }).ToArray();
			Serialized(game, "scoreTextObject", Child<tk2dTextMesh>(prefab, "score").gameObject);
			Serialized(game, "livesObjects", Row("life", 4, typeof(tk2dSprite)));
			Serialized(game, "sliceIndicators", Row("indicator", 6, typeof(tk2dSprite)));
			Serialized(game, "slices", Row("slice", 4, null));
			Serialized(game, "levelScoresIndicators", Row("level", 4, null));
			Serialized(game, "levelScoresTextGameObjects", Row("levelText", 4, typeof(tk2dTextMesh)));
			Serialized(game, "levelScores", new[] { 100, 200, 300, 400 });
			Serialized(game, "scoreSystemOne", Child<ParticleSystem>(prefab, "sparks1"));
			Serialized(game, "scoreSystemTwo", Child<ParticleSystem>(prefab, "sparks2"));
			GameObject end = Prefab(Tag + "/end", typeof(BoxCollider), typeof(Screen), typeof(HighVoltageEndScreen));
			Child<tk2dTextMesh>(end, "total");
			Serialized(end.GetComponent<HighVoltageEndScreen>(), "collectButton", Child<tk2dUIItem>(end, "collect"));
			game.endScreen = end;
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (HighVoltageBonus)Display(spin);
			EngineLoop.RunFrames(1);
			Assert.Equal("1000", bonus.GetComponentsInChildren<tk2dTextMesh>().Single(t => t.name == "levelText3").text);
			bonus.goButton.SimulateClick();
			// One lost turn first (the slices are 0-3, the indicators 0-5), then a stop on the slice of each level in turn.
			int[] targets = stopOnSlices ? new[] { 5, 0, 1, 2, 3 } : new[] { 5, 4, 5, 4 };
			foreach (int target in targets)
			{
				Assert.True(EngineLoop.RunUntil(() => bonus.stopButton.enabled, 10));
				Assert.True(EngineLoop.RunUntil(() => bonus.transform.Find("indicator" + target).GetComponent<tk2dSprite>().color.a > 0, 10));
				bonus.stopButton.SimulateClick();
			}
			HighVoltageEndScreen shown = null;
			Assert.True(EngineLoop.RunUntil(() => (shown = UnityEngine.Object.FindObjectOfType<HighVoltageEndScreen>()) != null, 10));
			Assert.Equal("high-voltage_battery-empty", bonus.GetComponentsInChildren<tk2dSprite>().Single(s => s.name == "life0").CurrentSprite.name);
			EngineLoop.RunSeconds(3f);
			Assert.Equal(total.ToString(), shown.GetComponentInChildren<tk2dTextMesh>().text);
			Assert.Null(endedWith);
			shown.GetComponentInChildren<tk2dUIItem>().SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaidOwn(spin, balance, total);
		}

		/// <summary>Money count: Go counts a random win into the first row; Try again strikes it and counts the next; Take win pays the last count.</summary>
		[Fact]
		public void MoneyCountPaysTheCountTakenAfterARetry()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(MoneyCountBonusController));
			var game = prefab.GetComponent<MoneyCountBonusController>();
			game.m_TakeWinButton = Child<tk2dUIItem>(prefab, "take");
			game.m_TryAgainButton = Child<tk2dUIItem>(prefab, "again");
			game.m_GoButton = Child<tk2dUIItem>(prefab, "go");
			game.m_TakeWinDisableState = Node(prefab, "takeOff");
			game.m_TryAgainDisableState = Node(prefab, "againOff");
			game.m_Instructions = Node(prefab, "instructions");
			game.m_ScoreAmountTextObject = Child<tk2dTextMesh>(prefab, "amount").gameObject;
			game.m_DarkenPanel = Node(prefab, "darken");
			game.m_Machine = Node(prefab, "machine");
			game.m_countAnimation = Child<tk2dSpriteAnimator>(game.m_Machine, "counter");
			game.m_moneyPileSprite = Child<tk2dSprite>(game.m_Machine, "pile");
			game.BILLS_PILE_SPRITE_NAMES = Enumerable.Range(0, 6).Select(i => "pile" + i).ToArray();
			game.m_moneyCountBoardCountItems = Enumerable.Range(0, 3).Select(i =>
			{
				var row = Child<MoneyCountBoardCountItem>(prefab, "row" + i);
				row.m_amountTextObject = Child<tk2dTextMesh>(row.gameObject, "text").gameObject;
				row.m_redLine = Node(row.gameObject, "line");
				return row;
			}).ToArray();
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (MoneyCountBonusController)Display(spin);
			EngineLoop.RunFrames(1);
			Assert.False(bonus.m_TakeWinButton.enabled);
			bonus.m_GoButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => bonus.m_TakeWinButton.enabled, 10));
			string RowText(int i) => bonus.m_moneyCountBoardCountItems[i].m_amountTextObject.GetComponent<tk2dTextMesh>().text;
			Assert.InRange(int.Parse(RowText(0)), 250, 599);
			bonus.m_TryAgainButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => bonus.m_TakeWinButton.enabled, 10));
			Assert.True(bonus.m_moneyCountBoardCountItems[0].m_redLine.activeSelf);
			int counted = int.Parse(RowText(1));
			Assert.InRange(counted, 250, 599);
			Assert.Equal(counted.ToString(), bonus.m_ScoreAmountTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.Equal("", RowText(2));
			bonus.m_TakeWinButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaidOwn(spin, balance, counted);
		}

		/// <summary>Bubbles: Play starts the 30 s round and the waves of bubbles; each tap on a one-tap bubble pops it for its size's points and a new one replaces it; the round's end pays the points collected.</summary>
		[Fact]
		public void BubblesPayThePointsOfTheBubblesPoppedInTheRound()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(BubbleBonusController));
			var game = prefab.GetComponent<BubbleBonusController>();
			game.playButton = Child<tk2dUIItem>(prefab, "play");
			game.autoplayButton = Child<tk2dUIItem>(prefab, "autoplay");
			game.winText = Child<TextMeshPro>(prefab, "win").gameObject;
			game.timeText = Child<TextMeshPro>(prefab, "time").gameObject;
			game.startLayer = Node(prefab, "start");
			game.coinFountainParticle = Child<ParticleSystem>(prefab, "fountain");
			game.bubblePopParticle = Prefab(Tag + "/pop", typeof(ParticleSystem));
			var spawner = Child<BubbleSpawner>(prefab, "spawner");
			game.bubbleSpawner = spawner.gameObject;
			spawner.boundLeft = Node(prefab, "left");
			spawner.boundRight = Node(prefab, "right");
			spawner.boundRight.transform.position = new Vector3(1000, 0, 0);
			spawner.spawnPoint = Node(prefab, "spawnPoint");
			GameObject rising = Prefab(Tag + "/rising", typeof(TextMeshPro));
			// The spawner's list: large (0-3), medium, small, gem, hourglass, bomb; here all one-tap bubbles, the specials as large ones.
			spawner.prefList = new[] { 1, 2, 3, 3, 2, 1, 3, 3, 3 }.Select((size, i) =>
			{
				GameObject bubble = Prefab(Tag + "/bubble" + i, typeof(tk2dSprite), typeof(tk2dUIItem), typeof(BubbleHandler));
				var handler = bubble.GetComponent<BubbleHandler>();
				handler.bubbleType = (BUBBLE_TYPE)size;
				handler.bubbleLife = 1;
				handler.prefRisingScore = rising;
				return bubble;
			}).ToList();
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (BubbleBonusController)Display(spin);
			EngineLoop.RunFrames(1);
			bonus.playButton.SimulateClick();
			EngineLoop.RunSeconds(1f);
			int popped = 0;
			for (int i = 0; i < 12; i++)
			{
				BubbleHandler bubble = bonus.bubbleList[i * 3];
				popped += (int)bubble.bubbleType;
				int count = bonus.bubbleList.Count;
				bubble.GetComponentInChildren<tk2dUIItem>().SimulateClick();
				Assert.Equal(count, bonus.bubbleList.Count);
				Assert.DoesNotContain(bubble, bonus.bubbleList);
				EngineLoop.RunFrames(10);
			}
			Assert.Equal(popped.ToString(), bonus.winText.GetComponent<TextMeshPro>().text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 35));
			AssertPaidOwn(spin, balance, popped);
		}

		/// <summary>
		/// Discus: the game is drawn by its own camera onto a screen mesh, so a tap goes through the main camera and then
		/// the bonus camera to a raycast. A tap on Go opens the head's mouth, which starts the discs; a disc missed flies into
		/// a catch barrier, which removes it and shakes the head; each disc tapped pays the next part of the spin's score
		/// (14 to 20 parts), and the last one ends the bonus with the spin's score.
		/// </summary>
		[Fact]
		public void DiscusPaysTheSpinsScoreOverTheDiscsHitByTaps()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(DiscusBonus));
			var game = prefab.GetComponent<DiscusBonus>();
			game.bonusCamera = Child<Camera>(prefab, "bonusCamera");
			// The bonus camera looks at the game's own world, away from the screen's collider that catches taps.
			game.bonusCamera.transform.position = new Vector3(100, 0, -10000);
			var screenMesh = Child<MeshRenderer>(prefab, "screenMesh");
			screenMesh.sharedMaterial = new Material(Shader.Find("Sprite"));
			Serialized(game, "m_RenderScreen", screenMesh);
			game.background = Node(prefab, "background");
			GameObject disc = Prefab(Tag + "/disc", typeof(BoxCollider), typeof(Rigidbody), typeof(Discus));
			Node(disc, "body");
			game.discPrefabs = new System.Collections.Generic.List<GameObject> { disc };
			var spawner = Child<DiscSpawner>(prefab, "spawner");
			spawner.cameraObject = game.bonusCamera.gameObject;
			spawner.transform.position = new Vector3(100, 0, 0);
			spawner.projectileSpeed = 6;
			foreach (int x in new[] { -5, 5 })  // the catch barriers left and right of the discs' flight, clear of the Go button
			{
				var barrier = Child<BoxCollider>(spawner.gameObject, "barrier");
				(barrier.tag, barrier.isTrigger, barrier.size, barrier.transform.localPosition) = ("catchall", true, new Vector3(2, 10, 1000), new Vector3(x, 0, 0));
			}
			game.discSpawnerprefab = spawner.gameObject;
			game.maxDiscsToExplode = 20;
			game.lightningPrefab = Prefab(Tag + "/lightning");
			var head = Child<HeadController>(prefab, "head");
			head.mouthPeice = Node(head.gameObject, "mouth");
			head.mouthOpenOffset = 1;
			head.mouthOpenMoveTime = 0.5f;
			game.headObject = head.gameObject;
			(game.mouthLeft, game.mouthRight, game.mouthTop, game.mouthBottom) = (Node(prefab, "left"), Node(prefab, "right"), Node(prefab, "top"), Node(prefab, "bottom"));
			(game.mouthLeft.transform.localPosition, game.mouthRight.transform.localPosition) = (new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
			(game.mouthTop.transform.localPosition, game.mouthBottom.transform.localPosition) = (new Vector3(0, 1, 0), new Vector3(0, -1, 0));
			game.powerBar = Child<PowerBarController>(prefab, "powerBar");
			game.powerBar.powerBarFill = Child<tk2dClippedSprite>(game.powerBar.gameObject, "fill");
			game.instructionScreen = Node(prefab, "popup");
			game.instructions = Node(game.instructionScreen, "instructions");
			game.goButton = Child<ClickButton>(game.instructionScreen, "go");
			game.goButton.gameObject.AddComponent<BoxCollider>();
			game.goButton.transform.position = new Vector3(103, -3, -1);
			game.darkenLayer = Node(prefab, "darken");
			game.scoreTextObject = Child<TextMeshPro>(prefab, "score");
			game.finalScore = Node(game.instructionScreen, "final");
			game.finalScoreTextObject = Child<TextMeshPro>(game.finalScore, "amount");
			game.finalScoreAmount = game.finalScoreTextObject.gameObject;
			game.finalScore.SetActive(false);
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (DiscusBonus)Display(spin);
			EngineLoop.RunFrames(1);
			void BonusTap(Vector3 world)
			{
				Vector3 onTexture = bonus.bonusCamera.WorldToScreenPoint(world);
				Tap(new Vector3(onTexture.x, onTexture.y, 0));
			}
			BonusTap(new Vector3(100, 0, -1));
			EngineLoop.RunSeconds(3f);
			Assert.Empty(bonus.GetComponentsInChildren<Discus>());
			BonusTap(bonus.goButton.transform.position);
			Assert.True(EngineLoop.RunUntil(() => bonus.GetComponentsInChildren<Discus>().Length > 0, 5));
			Discus missed = bonus.GetComponentsInChildren<Discus>().Single();
			Vector3 headAt = bonus.headObject.transform.position;
			Assert.True(EngineLoop.RunUntil(() => missed == null, 20));
			Assert.NotEqual(headAt, bonus.headObject.transform.position);
			Assert.Equal("0", bonus.scoreTextObject.text);
			int hits = 0;
			string score = spin.bonusResult.bonusScore.ToString();
			while (bonus.scoreTextObject.text != score && hits < 30)
			{
				Assert.True(EngineLoop.RunUntil(() => bonus.GetComponentsInChildren<Discus>().Length > 0, 5));
				EngineLoop.RunFrames(10);
				Discus target = bonus.GetComponentsInChildren<Discus>().OrderBy(d => d.transform.position.z).First();  // the nearest to the camera
				BonusTap(target.transform.position);
				Assert.True(target == null);
				hits++;
			}
			Assert.InRange(hits, 14, 20);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 15));
			Assert.Equal(Tools.getNumericFormatString(spin.bonusResult.bonusScore), bonus.finalScoreTextObject.text);
			AssertPaid(spin, balance);
		}

		/// <summary>The two-buttons bonus with the fire-starting logic: bow, stick, particle groups, instructions.</summary>
		static GameObject TwoButtonsBuilding()
		{
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(TwoButtonsBonus), typeof(RobinsonCrusoeBonusLogics));
			var game = prefab.GetComponent<TwoButtonsBonus>();
			game.leftButton = Child<tk2dUIItem>(prefab, "left");
			game.rightButton = Child<tk2dUIItem>(prefab, "right");
			game.leftButton.gameObject.AddComponent<tk2dSprite>();
			game.rightButton.gameObject.AddComponent<tk2dSprite>();
			var fire = prefab.GetComponent<RobinsonCrusoeBonusLogics>();
			GameObject Particles(string name) { GameObject group = Node(prefab, name); Child<ParticleSystem>(group, "particles"); return group; }
			(fire.playRandomOnPressParticleGroup, fire.changeStartSizeByScoreParticleGroup) = (Particles("onPress"), Particles("bySize"));
			(fire.changeStartLifetimeByScoreParticleGroup, fire.winnigParticlesGroup) = (Particles("byLifetime"), Particles("win"));
			fire.bow = Node(prefab, "bow");
			fire.stick = Child<tk2dSprite>(prefab, "stick");
			fire.scoreTextObject = Child<TextMeshPro>(Node(prefab, "scorePanel"), "score").gameObject;
			fire.instructions = Node(prefab, "instructions");
			fire.instructionsGraphics = Node(fire.instructions, "graphics");
			fire.instructionsButton = Child<tk2dUIItem>(fire.instructions, "ok");
			fire.sparksSounds = new System.Collections.Generic.List<AudioClip> { null };
			fire.stickSounds = new System.Collections.Generic.List<AudioClip> { null };
			return prefab;
		}

		/// <summary>
		/// Two buttons (the fire-starting logic): after the instructions, right and left presses alternate, each adding the
		/// next part of the spin's score; the last part ends it and it pays the spin's score. It is shown directly, or
		/// started with the spin's score by a selection bonus that then leaves: the emperor's picker (one of its two
		/// bonuses, here both this game) or the panda's reel (spun by its button to a bonus whose bundle needs no download).
		/// </summary>
		[Theory]
		[InlineData("direct")]
		[InlineData("emperor")]
		[InlineData("panda")]
		public void TwoButtonsPaysTheSpinsScoreOverAlternatePresses(string start)
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = TwoButtonsBuilding();
			if (start == "emperor")
			{
				EngineLoop.RegisterPrefab(Tag + "/bonus_gameshow", prefab);
				EngineLoop.RegisterPrefab(Tag + "/bonus_fishing", prefab);
				GameObject picker = Building(typeof(EmperorBonusPicker));
				picker.GetComponent<EmperorBonusPicker>().resourceRequestTag = Tag;
				EngineLoop.RegisterPrefab(Tag + "/bonus", picker);
			}
			else if (start == "panda")
			{
				foreach (string name in new[] { "GAME_SHOW_BONUS", "FISHING_BONUS", "VOLTAGE_BONUS", "3D_MAZE_BONUS", "BIRDS_BONUS", "TRUCK_BONUS", "PINATA_BONUS", "DISCUS_BONUS", "SKELETON_SMASH_BONUS" })
				{
					((GameConfig)GameConfig.data).AssetBundles.Add(new AssetBundleConfiguration { name = name, assetBundleType = AssetBundleType.Machine });
					EngineLoop.RegisterPrefab(name + "/bonus", prefab);
				}
				GameObject reel = Building(typeof(BoxCollider), typeof(Screen), typeof(PandaBonusSelectionBonus));
				var panda = reel.GetComponent<PandaBonusSelectionBonus>();
				Serialized(panda, "m_Reel", Node(reel, "reel").transform);
				Serialized(panda, "m_SpinBtn", Child<tk2dUIItem>(reel, "spin"));
				Serialized(panda, "m_ReelItem", Child<tk2dSprite>(reel, "item"));
				Serialized(panda, "m_SpinCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
				Serialized(panda, "m_Sounds", new AudioClip[3]);
				EngineLoop.RegisterPrefab(Tag + "/bonus", reel);
			}
			else
				EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			AbstractBonus shown = Display(spin);
			EngineLoop.RunFrames(1);
			if (start == "panda")
			{
				Assert.Null(UnityEngine.Object.FindObjectOfType<RobinsonCrusoeBonusLogics>());
				shown.GetComponentsInChildren<tk2dUIItem>().Single(b => b.name == "spin").SimulateClick();
				Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<RobinsonCrusoeBonusLogics>() != null, 10));
				EngineLoop.RunFrames(1);
			}
			var bonus = UnityEngine.Object.FindObjectOfType<RobinsonCrusoeBonusLogics>();
			Assert.Equal(start != "direct", shown == null);
			Assert.False(bonus.GetComponent<TwoButtonsBonus>().rightButton.enabled);
			bonus.instructionsButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => !bonus.instructions.activeSelf, 2));
			tk2dUIItem left = bonus.GetComponent<TwoButtonsBonus>().leftButton, right = bonus.GetComponent<TwoButtonsBonus>().rightButton;
			int presses = 0;
			while (left.enabled || right.enabled)
			{
				Assert.NotEqual(left.enabled, right.enabled);
				(presses % 2 == 0 ? right : left).SimulateClick();
				presses++;
				EngineLoop.RunFrames(2);
			}
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), bonus.scoreTextObject.GetComponent<TextMeshPro>().text);
			Assert.True(presses >= spin.bonusResult.bonusScore / 25);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>Cats: each cat clicked while yarns remain shows the next part of the spin's score (at most five parts); the first cat after them shows an empty cat and ends the bonus, which pays the spin's score.</summary>
		[Fact]
		public void CatsRevealTheSpinsScoreInYarnsUntilAnEmptyCatAndPayIt()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(CatBonus));
			var game = prefab.GetComponent<CatBonus>();
			game.scoreText = Child<tk2dTextMesh>(prefab, "score");
			for (int i = 0; i < 6; i++)
			{
				var cat = Child<Cat>(prefab, "cat" + i);
				cat.catItem = cat.gameObject.AddComponent<tk2dUIItem>();
				cat.catSprite = cat.gameObject.AddComponent<tk2dSprite>();
				cat.yarn = Node(cat.gameObject, "yarn");
				cat.scoreText = Child<tk2dTextMesh>(cat.gameObject, "won");
			}
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (CatBonus)Display(spin);
			EngineLoop.RunFrames(1);
			Cat[] cats = bonus.GetComponentsInChildren<Cat>();
			int clicks = 0, won = 0;
			bool yarn = true;
			while (yarn)
			{
				Cat cat = cats[clicks++];
				cat.catItem.SimulateClick();
				if (yarn = !cat.yarn.activeSelf)
					won += int.Parse(cat.scoreText.text.TrimStart('+'));
				EngineLoop.RunFrames(1);
			}
			Assert.InRange(clicks, 2, 6);
			Assert.Equal(spin.bonusResult.bonusScore, won);
			Assert.Equal("cat", cats[clicks - 1].catSprite.CurrentSprite.name);
			cats[0].catItem.SimulateClick();
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal(Tools.getNumericFormatString(won), bonus.scoreText.text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>Fortune cookies: each cookie clicked cracks open the next part of the score; a VIP cookie closes the others and opens them again as VIP cookies; the end cookie ends the bonus, which pays the spin's score.</summary>
		[Fact]
		public void FortuneCookiesCrackOpenByClicksUntilTheEndCookieAndPayTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(FortuneCookies));
			var game = prefab.GetComponent<FortuneCookies>();
			game.scoreText = Child<tk2dTextMesh>(prefab, "score");
			game.cookieCrunchSound = new AudioClip[] { null };
			game.background = Child<SpriteRenderer>(prefab, "background").gameObject;
			game.vipBackground = Node(prefab, "vipBackground");
			for (int i = 0; i < 6; i++)
			{
				var cookie = Child<Cookie>(prefab, "cookie" + i);
				cookie.isLeft = i % 2 == 0;
				cookie.cookieButton = cookie.gameObject.AddComponent<tk2dUIItem>();
				cookie.cookieText = Child<tk2dTextMesh>(cookie.gameObject, "text");
				cookie.ribbonSprite = Child<MeshRenderer>(cookie.gameObject, "ribbon").gameObject;
				cookie.ribbonSprite.AddComponent<tk2dSprite>();
				cookie.cookieButtonImage = Child<tk2dSprite>(cookie.gameObject, "image").gameObject;
			}
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (FortuneCookies)Display(spin);
			EngineLoop.RunFrames(1);
			Cookie[] cookies = bonus.GetComponentsInChildren<Cookie>();
			int won = 0, clicks = 0;
			Cookie last = null;
			string Ribbon(Cookie c) => c.ribbonSprite.GetComponent<tk2dSprite>().CurrentSprite?.name ?? "";
			while (last == null || !Ribbon(last).StartsWith("ribbon-better-luck"))
			{
				Assert.True(EngineLoop.RunUntil(() => cookies.Any(c => c.cookieButton.enabled), 10));
				Assert.True(clicks++ < 30);
				last = cookies.First(c => c.cookieButton.enabled);
				last.cookieButton.SimulateClick();
				Assert.False(last.cookieButton.enabled);
				won += last.cookieText.text == "" ? 0 : int.Parse(last.cookieText.text);
				EngineLoop.RunFrames(1);
			}
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal("ribbon-better-luck-next-time" + (last.isLeft ? "" : "-1"), last.ribbonSprite.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.True(won >= spin.bonusResult.bonusScore);
			Assert.Equal(Tools.getNumericFormatString(won), bonus.scoreText.text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>Treasure hunt: each lever card clicked spins to the next planned result; AGAIN flies all cards off and back for a new round; END ends the bonus, which pays the spin's score.</summary>
		[Fact]
		public void TreasureHuntRevealsCardsByClicksUntilTheEndCardAndPaysTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(TreasureHunt));
			var game = prefab.GetComponent<TreasureHunt>();
			game.scoreText = Child<tk2dTextMesh>(prefab, "score");
			game.background = Node(prefab, "background");
			// again, end, 25, 50, 75, 125
			game.cardSprites = Enumerable.Range(0, 6).Select(i => { Sprite sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero); sprite.name = "result" + i; return sprite; }).ToList();
			for (int i = 0; i < 5; i++)
			{
				var card = Child<Card>(prefab, "card" + i);
				card.cardButton = Child<tk2dUIItem>(card.gameObject, "lever");
				card.cardButton.gameObject.AddComponent<tk2dSprite>();
				card.cardText = Child<tk2dTextMesh>(card.gameObject, "text");
				card.spriteRenderer = Child<SpriteRenderer>(card.gameObject, "picture");
				card.ElectricParticleSystem = Child<ParticleSystem>(card.gameObject, "sparks").gameObject;
			}
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (TreasureHunt)Display(spin);
			EngineLoop.RunSeconds(1f);  // the cards fly in
			Card[] cards = bonus.GetComponentsInChildren<Card>();
			int won = 0, clicks = 0;
			Card last = null;
			while (last == null || last.spriteRenderer.sprite != bonus.cardSprites[1])
			{
				Assert.True(EngineLoop.RunUntil(() => cards.Any(c => c.cardButton.enabled), 10));
				Assert.True(clicks++ < 40);
				last = cards.First(c => c.cardButton.enabled);
				last.cardButton.SimulateClick();
				Assert.False(cards.Any(c => c.cardButton.enabled));
				EngineLoop.RunSeconds(2.2f);
				won += last.cardText.text == "" ? 0 : int.Parse(last.cardText.text);
			}
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal(spin.bonusResult.bonusScore, won);
			Assert.Equal(Tools.getNumericFormatString(won), bonus.scoreText.text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>Multi selection: each item clicked takes the next planned result (a prize, a shuffle that brings all items back, an x2 that turns them gold); the end item ends the bonus, which pays the spin's score.</summary>
		[Fact]
		public void MultiSelectionPaysTheSpinsScoreOverTheItemsClickedUntilTheEnd()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(MultiSelectionItemBonus));
			var game = prefab.GetComponent<MultiSelectionItemBonus>();
			game.scoreTextObject = Child<tk2dTextMesh>(prefab, "score").gameObject;
			game.o_possibleWinAmounts = new System.Collections.Generic.List<int> { 25, 50, 75, 125 };
			for (int i = 0; i < 9; i++)
			{
				var item = Child<CommonMultiSelectionBonusItem>(prefab, "item" + i);
				item.s_staticSprite = Child<tk2dSprite>(item.gameObject, "static");
				item.s_pressedSprite = Child<tk2dSprite>(item.gameObject, "pressed");
				item.btn_activate = item.gameObject.AddComponent<tk2dUIItem>();
				item.scoreTextObject = Child<tk2dTextMesh>(item.gameObject, "won").gameObject;
				item.o_animatorGameObject = Child<tk2dSpriteAnimator>(item.gameObject, "shuffle").gameObject;
			}
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (MultiSelectionItemBonus)Display(spin);
			EngineLoop.RunFrames(1);
			CommonMultiSelectionBonusItem[] items = bonus.GetComponentsInChildren<CommonMultiSelectionBonusItem>();
			int won = 0, clicks = 0;
			while (true)
			{
				Assert.True(clicks++ < 40);
				CommonMultiSelectionBonusItem item = items.First(i => !i.isSelected());
				item.btn_activate.SimulateClick();
				Assert.True(item.isSelected());
				if (item.s_pressedSprite.CurrentSprite.name.EndsWith("end_selected"))
					break;
				if (item.s_pressedSprite.CurrentSprite.name.EndsWith("normal_selected"))
					won += item.GetScore();
				EngineLoop.RunSeconds(2.5f);
			}
			Assert.Equal(spin.bonusResult.bonusScore, won);
			Assert.Equal(Tools.getNumericFormatString(won), bonus.scoreTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>
		/// Mythology: after Zeus's intro, one cloud is picked in each row that comes down; while parts of the spin's score
		/// remain a pick shows the next part, then a pick is struck by lightning and ends it; four winning rows end with
		/// Zeus adding the completion reward. It pays the spin's score.
		/// </summary>
		[Fact]
		public void MythologyPaysTheSpinsScoreOverACloudPickedInEachRow()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(MythologyBonus));
			var game = prefab.GetComponent<MythologyBonus>();
			game.scoreText = Child<tk2dTextMesh>(prefab, "score");
			GameObject[] rows = Enumerable.Range(1, 4).Select(r =>
			{
				GameObject row = Child<CloudRow>(prefab, "row" + r).gameObject;
				row.transform.position = new Vector3(0, 100 * r, 0);
				for (int c = 0; c < 3; c++)
				{
					var cloud = Child<Cloud>(row, "cloud" + c);
					cloud.cloudItem = cloud.gameObject.AddComponent<tk2dUIItem>();
					cloud.cloudSprite = cloud.gameObject.AddComponent<tk2dSprite>();
					cloud.cloudSprite.SetSprite("cloud");
					cloud.scoreText = Child<tk2dTextMesh>(cloud.gameObject, "won");
				}
				return row;
			}).ToArray();
			(game.cloudRow1, game.cloudRow2, game.cloudRow3, game.cloudRow4) = (rows[0], rows[1], rows[2], rows[3]);
			var zeus = Child<Zeus>(prefab, "zeus");
			tk2dSprite Drawn(string name) => Child<MeshRenderer>(zeus.gameObject, name).gameObject.AddComponent<tk2dSprite>();
			(zeus.lightning1, zeus.lightning2, zeus.lightning3, zeus.zeusSprite) = (Drawn("l1"), Drawn("l2"), Drawn("l3"), Drawn("zeus"));
			game.zeusObject = zeus.gameObject;
			game.scoreBar = Node(prefab, "scoreBar");
			game.textBar = Node(prefab, "textBar");
			game.m_lightiningSprite = Child<tk2dSprite>(prefab, "lightning");
			game.lightRayprefab = Prefab(Tag + "/lightRay");
			game.electricityprefab = Prefab(Tag + "/electricity", typeof(ParticleSystem));
			game.sparksprefab = Prefab(Tag + "/sparks", typeof(ParticleSystem));
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (MythologyBonus)Display(spin);
			EngineLoop.RunSeconds(6f);  // Zeus's intro, then the first row flashes
			int won = 0, picks = 0;
			string shown = null;
			while (endedWith == null && picks < 4)
			{
				Cloud cloud = bonus.cloudRow1.transform.parent.Find("row" + (picks + 1)).GetComponentsInChildren<Cloud>()[picks % 3];
				cloud.cloudItem.SimulateClick();
				picks++;
				Assert.Equal("cloud_selected", cloud.cloudSprite.CurrentSprite.name);
				if (!cloud.scoreText.gameObject.activeSelf)
					break;  // struck by lightning
				won += int.Parse(cloud.scoreText.text.TrimStart('+'));
				EngineLoop.RunSeconds(3.5f);
			}
			Assert.True(EngineLoop.RunUntil(() => { if (bonus != null) shown = bonus.scoreText.text; return endedWith != null; }, 25));
			Assert.True(picks == 4 || won == spin.bonusResult.bonusScore);
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), shown);
			AssertPaid(spin, balance);
		}

		/// <summary>
		/// Panda game show: Play opens the first door on a reward of its own drawing (100 to 610); Take win ends on it,
		/// Next door closes it and opens the next; the last door's reward is taken as it comes. Collect pays the reward
		/// ended on (the game's own amount, not the spin's score).
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void PandaGameShowPaysTheRewardOfTheDoorTakenByClicks(bool toTheLastDoor)
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(PandaGameShowBonus));
			var game = prefab.GetComponent<PandaGameShowBonus>();
			Serialized(game, "m_TakeWinBtn", Child<tk2dUIItem>(prefab, "take"));
			Serialized(game, "m_NextDoorBtn", Child<tk2dUIItem>(prefab, "next"));
			Serialized(game, "m_WelcomePlayBtn", Child<tk2dUIItem>(prefab, "play"));
			Serialized(game, "m_EndRewardCollectBtn", Child<tk2dUIItem>(prefab, "collect"));
			Serialized(game, "m_PandaAnimator", Child<Animator>(prefab, "panda"));
			Serialized(game, "m_GuiAnimation", Child<Animation>(prefab, "gui"));
			Serialized(game, "m_SectionAnimations", Enumerable.Range(0, 3).Select(i => Child<Animation>(prefab, "door" + i)).ToArray());
			Serialized(game, "m_MovingContentObject", Node(prefab, "content"));
			Serialized(game, "m_PreviousRewardsHolder", Node(prefab, "previous"));
			Serialized(game, "m_DoorsLeftTextObject", Child<tk2dTextMesh>(prefab, "doorsLeft").gameObject);
			Serialized(game, "m_BigRewardTextObject", Child<tk2dTextMesh>(prefab, "reward").gameObject);
			Serialized(game, "m_EndRewardTextObject", Child<tk2dTextMesh>(prefab, "endReward").gameObject);
			System.Type prizes = typeof(PandaGameShowBonus).GetNestedType("RewardPrefabs", System.Reflection.BindingFlags.NonPublic);
			System.Array rewards = System.Array.CreateInstance(prizes, 4);
			for (int i = 0; i < 4; i++)
			{
				object prize = System.Activator.CreateInstance(prizes);
				prizes.GetField("big").SetValue(prize, Prefab(Tag + "/big" + i, typeof(tk2dSprite)).GetComponent<tk2dSprite>());
				GameObject small = Prefab(Tag + "/small" + i, typeof(tk2dSprite));
				Child<tk2dTextMesh>(small, "text");
				prizes.GetField("small").SetValue(prize, small.GetComponent<tk2dSprite>());
				rewards.SetValue(prize, i);
			}
			Serialized(game, "m_Rewards", rewards);
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (PandaGameShowBonus)Display(spin);
			tk2dUIItem Button(string name) => bonus.GetComponentsInChildren<tk2dUIItem>().Single(b => b.name == name);
			string Text(string name) => bonus.GetComponentsInChildren<tk2dTextMesh>().Single(t => t.name == name).text;
			EngineLoop.RunSeconds(3f);
			Button("take").SimulateClick();
			Assert.True(string.IsNullOrEmpty(Text("reward")));
			Button("play").SimulateClick();
			EngineLoop.RunSeconds(3f);
			int doors = 1;
			while (toTheLastDoor && doors < 3)
			{
				Assert.InRange(int.Parse(Text("reward")), 100, 610);
				Button("next").SimulateClick();
				EngineLoop.RunSeconds(3f);
				doors++;
			}
			string ended = Text("reward");
			Assert.InRange(int.Parse(ended), 100, 610);
			if (!toTheLastDoor)
				Button("take").SimulateClick();
			EngineLoop.RunSeconds(2f);
			Assert.Equal(ended, Text("endReward"));
			Assert.Equal(toTheLastDoor ? "1" : "3", Text("doorsLeft"));
			Assert.Null(endedWith);
			Button("collect").SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaidOwn(spin, balance, int.Parse(ended));
		}
	}
}
