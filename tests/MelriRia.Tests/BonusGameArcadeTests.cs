using System.Collections.Generic;
using System.Linq;
using MelriRia.Bonuses;
using TMPro;
using UnityEngine;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	/// <summary>The arcade bonuses that move by the physics stand-in or by the clips' events (vault, mega ball, monster truck, cauldron, space gems, pinata, lucky rainbows, skeleton smash, six cards, golden goblet), played to their end by clicks and taps, started and paid as in BonusGameTests.</summary>
	public partial class BonusGameTests
	{
		/// <summary>
		/// Vault: Go starts the clock and the falling coins and bags; the player holds the mouse to move the treasure box
		/// under them. What falls into the box scores its value, what falls past it is taken by the floor; when the clock
		/// has run out and the last coins have landed, the bonus pays the score caught.
		/// </summary>
		[Fact]
		public void VaultPaysTheCoinsCaughtInTheBoxTheMouseMoves()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.orthographicSize = 600;
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(VaultController));
			var game = prefab.GetComponent<VaultController>();
			game.winText = Child<TextMeshPro>(prefab, "win").gameObject;
			game.timeText = Child<TextMeshPro>(prefab, "time").gameObject;
			game.time = 5;
			game.goButton = Child<tk2dUIItem>(prefab, "go");
			game.goButton.gameObject.AddComponent<tk2dSprite>();
			game.startLayer = Node(prefab, "start");
			GameObject left = Node(prefab, "left"), right = Node(prefab, "right");
			(left.transform.position, right.transform.position) = (new Vector3(-300, 0, 0), new Vector3(300, 0, 0));
			var spawner = Child<VaultCoinsAndSackSpwaner>(prefab, "spawner");
			spawner.transform.position = new Vector3(0, 400, 0);
			(spawner.leftBound, spawner.rightBound, spawner.yBound) = (left, right, Node(prefab, "top"));
			spawner.yBound.transform.position = new Vector3(0, 300, 0);
			spawner.coin = Prefab(Tag + "/coin", typeof(tk2dSprite), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(VaultCoinController));
			spawner.coin.GetComponent<Rigidbody2D>().isKinematic = true;
			(spawner.coin.GetComponent<VaultCoinController>().coinRadius, spawner.coin.GetComponent<VaultCoinController>().bagRadius) = (20, 30);
			var box = Child<TreasureBoxController>(prefab, "treasureBox");
			(box.leftBound, box.rightBound) = (left, right);
			box.gameObject.AddComponent<tk2dSprite>();
			var mouth = box.gameObject.AddComponent<BoxCollider2D>();
			(mouth.isTrigger, mouth.size) = (true, new Vector2(80, 40));
			box.transform.position = new Vector3(0, -300, 0);
			var floor = Child<BoxCollider2D>(prefab, "floor");
			(floor.isTrigger, floor.size) = (true, new Vector2(2000, 100));
			floor.transform.position = new Vector3(0, -500, 0);
			floor.gameObject.AddComponent<VaultCoinDestroyer>();
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (VaultController)Display(spin);
			EngineLoop.RunSeconds(1f);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<VaultCoinController>());
			TextMeshPro time = bonus.timeText.GetComponent<TextMeshPro>(), win = bonus.winText.GetComponent<TextMeshPro>();
			Assert.Equal("00:05", time.text);
			bonus.goButton.SimulateClick();
			Assert.False(bonus.startLayer.activeSelf);

			// The box stays put for two and a half seconds, then the player keeps it under the lowest coin still above it;
			// each coin gone is counted by where it went (a miss half a second after the player started would be a fault).
			Transform boxNow = bonus.transform.Find("treasureBox");
			var falling = new Dictionary<VaultCoinController, (int value, float y)>();
			int caught = 0, missedStill = 0, missedMoving = 0, frames = 0;
			while (endedWith == null && frames++ < 20 * 60)
			{
				VaultCoinController[] coins = UnityEngine.Object.FindObjectsOfType<VaultCoinController>();
				foreach (VaultCoinController coin in coins)
					falling[coin] = (int.Parse(coin.GetComponent<tk2dSprite>().CurrentSprite.name.Split('-')[1]), coin.transform.position.y);
				VaultCoinController next = coins.Where(c => c.transform.position.y > -280).OrderBy(c => c.transform.position.y).FirstOrDefault();
				if (next != null && frames > 150)
					Input.SetMouse(camera.WorldToScreenPoint(next.transform.position), true);
				EngineLoop.Step();
				foreach (var gone in falling.Where(f => f.Key == null).ToList())
				{
					if (gone.Value.y > -400) caught += gone.Value.value; else if (frames > 180) missedMoving++; else missedStill++;
					falling.Remove(gone.Key);
				}
			}
			Input.SetMouse(Input.mousePosition, false);
			Assert.True(caught > 0 && missedStill > 0 && missedMoving == 0);
			Assert.Equal(-300f, boxNow.position.y);
			Assert.Equal("00:00", time.text);
			Assert.Equal(caught.ToString(), win.text);
			AssertPaidOwn(spin, balance, caught);
		}

		/// <summary>The mega ball's prefab: the ball and peg prefabs, the pegs' container, the cannon with its muzzle, the score and rounds texts, the click area, and three chests under the pegs (100, 250 and 50 at x -300, 0 and 300; the 100 chest adds chest100Rounds rounds, the others none).</summary>
		static GameObject MegaBallBuilding(int chest100Rounds)
		{
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(MegaBallBonus));
			var game = prefab.GetComponent<MegaBallBonus>();
			game.m_BallObject = Prefab(Tag + "/ball", typeof(CircleCollider2D), typeof(Rigidbody2D));
			game.m_BallObject.GetComponent<CircleCollider2D>().radius = 15;
			game.m_PegObject = Prefab(Tag + "/peg", typeof(CircleCollider2D), typeof(MegaBallPeg));
			game.m_PegObject.GetComponent<CircleCollider2D>().radius = 10;
			game.m_PegsContainerObject = Node(prefab, "pegs");
			game.m_PegsContainerObject.transform.position = new Vector3(0, 300, 0);
			game.m_CanonObject = Node(prefab, "cannon");
			game.m_CanonObject.transform.position = new Vector3(0, 800, 0);
			game.m_BallSpawnAnchorObject = Node(game.m_CanonObject, "muzzle");
			game.m_BallSpawnAnchorObject.transform.localPosition = new Vector3(0, -60, 0);
			game.m_ScoreTextObject = Child<tk2dTextMesh>(prefab, "score").gameObject;
			game.m_RoundsTextObject = Child<tk2dTextMesh>(prefab, "rounds").gameObject;
			game.m_UIObject = Child<tk2dUIItem>(prefab, "input").gameObject;
			foreach (var (x, score, rounds) in new[] { (-300, 100, chest100Rounds), (0, 250, 0), (300, 50, 0) })
			{
				var chest = Child<MegaBallChest>(prefab, "chest" + score);
				(chest.m_Bonus, chest.m_ScoreValue, chest.m_RoundsValue) = (game, score, rounds);
				chest.transform.position = new Vector3(x, 150, 0);
				var mouth = chest.gameObject.AddComponent<BoxCollider2D>();
				(mouth.isTrigger, mouth.size) = (true, new Vector2(150, 60));
				Child<ParticleSystem>(chest.gameObject, "coins");
			}
			return prefab;
		}

		/// <summary>The player waits until the sweeping barrel points at (x, y), then clicks to fire.</summary>
		static void ClickWhenAimedAt(MegaBallBonus bonus, float x, float y)
		{
			Vector3 pivot = bonus.m_CanonObject.transform.position;
			float Aim() { Vector3 m = bonus.m_BallSpawnAnchorObject.transform.position; return pivot.x + (m.x - pivot.x) * (pivot.y - y) / (pivot.y - m.y); }
			Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(Aim() - x) < 30, 5));
			bonus.m_UIObject.GetComponent<tk2dUIItem>().SimulateClick();
		}

		/// <summary>
		/// Mega ball: the cannon sweeps by itself; a click fires the ball along its barrel, through the pegs (which go out
		/// until the next round) into a chest. A chest adds its score and its rounds; when no rounds are left the bonus
		/// pays the score of the chests hit.
		/// </summary>
		[Fact]
		public void MegaBallPaysTheChestsTheCannonIsFiredAtByClicks()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			EngineLoop.RegisterPrefab(Tag + "/bonus", MegaBallBuilding(chest100Rounds: 1));

			var bonus = (MegaBallBonus)Display(spin);
			EngineLoop.RunFrames(1);
			MegaBallChest[] chests = bonus.GetComponentsInChildren<MegaBallChest>();
			Assert.Equal(new[] { -300f, 0f, 300f }, chests.Select(c => c.transform.position.x).OrderBy(x => x));
			MegaBallPeg[] pegs = bonus.GetComponentsInChildren<MegaBallPeg>();
			Assert.Equal(13 * 8, pegs.Length);
			string Text(GameObject o) => o.GetComponent<tk2dTextMesh>().text;
			Assert.Equal("3", Text(bonus.m_RoundsTextObject));

			// The player waits until the barrel points at the chest, then clicks; the ball lands in it.
			void FireAt(string name, string scoreAfter, string roundsAfter)
			{
				Transform chest = chests.Single(c => c.name == name).transform;
				ClickWhenAimedAt(bonus, chest.position.x, chest.position.y);
				Assert.True(EngineLoop.RunUntil(() => pegs.Any(p => !p.gameObject.activeSelf), 2));
				Assert.True(EngineLoop.RunUntil(() => Text(bonus.m_ScoreTextObject) == scoreAfter, 3));
				Assert.Equal(roundsAfter, Text(bonus.m_RoundsTextObject));
			}
			FireAt("chest100", "100", "3");
			Assert.All(pegs, p => Assert.True(p.gameObject.activeSelf));
			FireAt("chest250", "350", "2");
			FireAt("chest250", "600", "1");
			Assert.Null(endedWith);
			FireAt("chest50", "650", "0");
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 5));
			AssertPaidOwn(spin, balance, 650);
		}

		/// <summary>Mega ball: a ball that misses every chest spends its round; when the last round's ball is lost the bonus ends and pays the chests hit.</summary>
		[Fact]
		public void MegaBallEndsWhenTheLastRoundsBallMissesTheChests()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			EngineLoop.RegisterPrefab(Tag + "/bonus", MegaBallBuilding(chest100Rounds: 0));

			var bonus = (MegaBallBonus)Display(spin);
			EngineLoop.RunFrames(1);
			string Text(GameObject o) => o.GetComponent<tk2dTextMesh>().text;
			// The player clicks when the barrel points at x on the chests' line.
			void FireAt(float x) => ClickWhenAimedAt(bonus, x, 150);
			FireAt(0);
			Assert.True(EngineLoop.RunUntil(() => Text(bonus.m_ScoreTextObject) == "250", 3));
			FireAt(150);   // between the chests
			Assert.Equal("1", Text(bonus.m_RoundsTextObject));
			EngineLoop.RunSeconds(3f);
			FireAt(-150);
			Assert.Equal("0", Text(bonus.m_RoundsTextObject));
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 8));
			AssertPaidOwn(spin, balance, 250);
		}
	

		/// <summary>
		/// Monster truck: taps steer only after Go starts the waves of cars and ramps. A tap in a third of the road moves
		/// the truck to that lane; each car or ramp it runs over adds the next part of the spin's score, and the hit after
		/// the last part flips the truck and ends the bonus, which pays the spin's score.
		/// </summary>
		[Fact]
		public void MonsterTruckPaysTheSpinsScoreOverTheCarsItIsSteeredOntoByTaps()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(MonsterTruckBonusScript));
			var game = prefab.GetComponent<MonsterTruckBonusScript>();
			game.m_Screen = prefab.GetComponent<Screen>();
			game.m_MaxCarsToCollect = 10;
			game.m_Speed = 0.1f;
			game.MAX_SCALE_FOR_WIN_UI = 1.5f;
			game.DELAY_BEFORE_WIN_ANIMATION = game.DELAY_AFTER_WIN_ANIMATION = 0.5f;
			Transform Place(string name, float x, float y) { GameObject node = Node(prefab, name); node.transform.position = new Vector3(x, y, 0); return node.transform; }
			(game.m_LeftBound, game.m_RightBound) = (Place("left", -3, 0), Place("right", 3, 0));
			(game.m_LeftMostTruckPos, game.m_MiddleTruckPos, game.m_RightMostTruckPos) = (Place("lane0", -2, -3), Place("lane1", 0, -3), Place("lane2", 2, -3));
			var truck = Child<tk2dSprite>(prefab, "truck");
			truck.transform.position = game.m_MiddleTruckPos.position;
			truck.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			truck.gameObject.AddComponent<BoxCollider2D>();
			truck.gameObject.AddComponent<MonsterTruckScript>();
			game.m_Truck = truck.gameObject;
			game.m_ScoreTextGameObject = Child<TextMeshPro>(Node(prefab, "coinBottom"), "score").gameObject;
			game.m_Instructions = Node(prefab, "instructions");
			game.m_GoButton = Child<tk2dUIItem>(prefab, "go");
			GameObject points = Prefab(Tag + "/points", typeof(TextMeshPro), typeof(MonsterTruckPointsScript));
			points.GetComponent<MonsterTruckPointsScript>().m_Points = points.GetComponent<TextMeshPro>();
			game.m_Points = points;
			game.m_ParticleFX = Prefab(Tag + "/smoke", typeof(ParticleSystem));
			GameObject car = Prefab(Tag + "/car", typeof(tk2dSprite), typeof(BoxCollider2D), typeof(MonsterTruckCarScript), typeof(MonsterTruckMovingObject));
			car.GetComponent<BoxCollider2D>().isTrigger = true;
			(car.GetComponent<MonsterTruckCarScript>().m_DamagedCar, car.GetComponent<MonsterTruckCarScript>().m_BrokenCar) = ("car", "car broken");
			GameObject ramp = Prefab(Tag + "/ramp", typeof(BoxCollider2D), typeof(MonsterTruckRamp), typeof(MonsterTruckMovingObject));
			ramp.GetComponent<BoxCollider2D>().isTrigger = true;
			ramp.GetComponent<MonsterTruckRamp>().m_Arrow = Node(ramp, "arrow");
			var spawner = Child<SpawningCarsManagerScript>(prefab, "cars");
			(spawner.m_Ypos, spawner.m_TimeBetweenCars, spawner.m_TimeBetweenWaves) = (5, 0.5f, 1f);
			spawner.m_Cars = new[] { car, car, ramp };
			game.m_SpawningCarsManager = spawner.gameObject;
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (MonsterTruckBonusScript)Display(spin);
			EngineLoop.RunFrames(1);
			Transform driven = bonus.GetComponentInChildren<MonsterTruckScript>().transform;
			Tap(new Vector3(2, 0, 0));
			EngineLoop.RunSeconds(1f);
			Assert.Equal(0f, driven.position.x);
			bonus.m_GoButton.SimulateClick();
			Assert.False(bonus.m_Instructions.activeSelf);
			Tap(new Vector3(2, 0, 0));
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(2f, driven.position.x);
			// Steer onto the nearest car or ramp still ahead (its collider goes when it is hit): a tap in the third of its lane.
			var hit = new HashSet<GameObject>();
			string shown = null;
			for (int frames = 0; endedWith == null && frames < 60 * 120; frames++)
			{
				shown = bonus.m_ScoreTextGameObject.GetComponent<TextMeshPro>().text;
				hit.UnionWith(bonus.GetComponentsInChildren<MonsterTruckMovingObject>().Where(o => o.GetComponent<BoxCollider2D>() == null).Select(o => o.gameObject));
				BoxCollider2D next = bonus.GetComponentsInChildren<BoxCollider2D>().Where(c => c.transform.position.y > driven.position.y + 0.5f).OrderBy(c => c.transform.position.y).FirstOrDefault();
				if (next != null && next.transform.position.x != driven.position.x)
					Tap(new Vector3(next.transform.position.x, 0, 0));
				else
					EngineLoop.Step();
			}
			Assert.NotNull(endedWith);
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), shown);
			Assert.True(hit.Count >= 9);  // at least eight parts, then the hit that ends it
			AssertPaid(spin, balance);
		}
	

		/// <summary>
		/// Cauldron filling: Go starts the ingredients falling in four lanes; a finger held on the cauldron drags it under
		/// each one, and each catch adds the next part of the spin's score (14 to the game's maximum parts, as the win
		/// allows); the last fills the cauldron and ends the bonus, which pays the spin's score.
		/// </summary>
		[Fact]
		public void CauldronFillingCatchesTheFallingIngredientsByDraggingAndPaysTheSpinsScore()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -100);
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(CauldronFillingBonus));
			var game = prefab.GetComponent<CauldronFillingBonus>();
			game.maxIngredientsToCollect = 16;
			game.scoreTextObject = Child<TextMeshPro>(prefab, "score");
			game.goButton = Child<tk2dUIItem>(prefab, "go");
			game.instructionScreen = Node(prefab, "instructions");
			game.ingredientPrefab = Prefab(Tag + "/ingredient", typeof(tk2dSprite), typeof(CircleCollider2D), typeof(Rigidbody2D));
			GameObject[] lanes = Enumerable.Range(0, 4).Select(i => Node(prefab, "lane" + i)).ToArray();
			for (int i = 0; i < 4; i++)
				lanes[i].transform.position = new Vector3(2 * i - 3, 4, 0);
			(game.leftMostPos, game.leftPos, game.rightPos, game.rightMostPos) = (lanes[0], lanes[1], lanes[2], lanes[3]);
			// The cauldron sits between the middle lanes; its mouth catches nothing unless it is dragged under a lane.
			var cauldron = Child<Dragging>(prefab, "cauldron");
			cauldron.transform.position = new Vector3(0, -3, -1);
			cauldron.gameObject.AddComponent<BoxCollider>();
			cauldron.gameObject.AddComponent<Rigidbody>();
			var limit = cauldron.gameObject.AddComponent<DragLimit>();
			(cauldron.leftBound, cauldron.rightBound) = (limit.leftBound, limit.rightBound) = (Node(prefab, "left"), Node(prefab, "right"));
			limit.leftBound.transform.position = new Vector3(-3, -3, 0);
			limit.rightBound.transform.position = new Vector3(3, -3, 0);
			var mouth = Child<CauldronCollisionScript>(cauldron.gameObject, "mouth");
			mouth.bonusObject = prefab;
			mouth.transform.localPosition = new Vector3(0, 0.5f, 0);
			var opening = mouth.gameObject.AddComponent<BoxCollider2D>();
			(opening.isTrigger, opening.size) = (true, new Vector2(0.8f, 0.4f));
			game.cauldron = cauldron.gameObject;
			game.cauldraonSwitchingLayer = Child<tk2dSprite>(cauldron.gameObject, "fill").gameObject;
			game.cauldronGlow = Child<ParticleSystem>(cauldron.gameObject, "glow").gameObject;
			game.pointsPrefab = Prefab(Tag + "/points", typeof(TextMeshPro), typeof(CauldronFillingPointsScript));
			game.pointsPrefab.GetComponent<CauldronFillingPointsScript>().m_Points = game.pointsPrefab.GetComponent<TextMeshPro>();
			var floor = Child<destructionCollisionScript>(prefab, "floor").gameObject.AddComponent<BoxCollider2D>();
			(floor.isTrigger, floor.size, floor.transform.position) = (true, new Vector2(10, 1), new Vector3(0, -6, 0));
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (CauldronFillingBonus)Display(spin);
			tk2dSprite fill = bonus.cauldraonSwitchingLayer.GetComponent<tk2dSprite>();
			Transform pot = bonus.cauldron.transform;
			EngineLoop.RunFrames(1);
			bonus.goButton.SimulateClick();
			Input.SetTouch(camera.WorldToScreenPoint(pot.position), true);
			EngineLoop.Step();
			var caught = new HashSet<CauldronFillingPointsScript>();
			string shown = null;
			Assert.True(EngineLoop.RunUntil(() =>
			{
				if (bonus == null)
					return endedWith != null;
				// The finger follows the lowest ingredient still above the cauldron.
				Rigidbody2D next = Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.transform.position.y > pot.position.y).OrderBy(b => b.transform.position.y).FirstOrDefault();
				if (next != null)
					Input.SetTouch(camera.WorldToScreenPoint(new Vector3(next.transform.position.x, pot.position.y, 0)), true);
				caught.UnionWith(Object.FindObjectsOfType<CauldronFillingPointsScript>());
				shown = bonus.scoreTextObject.text;
				return false;
			}, 120));
			Input.SetTouch(Input.mousePosition, false);
			int score = spin.bonusResult.bonusScore, parts = score / settings.LOWEST_BONUS_DENOMINATION;
			Assert.InRange(caught.Count, System.Math.Min(14, parts), System.Math.Min(16, parts));
			Assert.Equal(score, caught.Sum(p => int.Parse(p.m_Points.text.TrimStart('+'))));
			Assert.Equal(score.ToString(), shown);
			Assert.Equal("cauldron3", fill.CurrentSprite.name);
			AssertPaid(spin, balance);
		}

		/// <summary>
		/// Space gems: Go starts the clock and the gems crossing in pairs; each tap fires a free laser cannon towards it,
		/// and a gem its beam touches is pulled in for its points. Once the time is up and every gem is pulled in or gone
		/// off the edge, the bonus pays the points collected (the game's own total, not the spin's score).
		/// </summary>
		[Fact]
		public void SpaceGemsPayThePointsOfTheGemsPulledInByTappedLaserShots()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject camera = new GameObject("camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>().orthographicSize = 384;
			camera.AddComponent<tk2dCamera>();
			camera.transform.position = new Vector3(0, 0, -10);
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(spaceGemController));
			var game = prefab.GetComponent<spaceGemController>();
			game.time = 8;
			game.winText = Child<TextMeshPro>(prefab, "win").gameObject;
			game.timeText = Child<TextMeshPro>(prefab, "time").gameObject;
			game.goButton = Child<tk2dUIItem>(prefab, "go");
			game.goButton.gameObject.AddComponent<tk2dSprite>();
			game.startLayer = Node(prefab, "start");
			game.scoreTextObject = Child<TextMeshPro>(prefab, "drop").gameObject;
			game.scoreTextObject.SetActive(false);
			game.spaceShip = Node(prefab, "ship");
			game.spaceShip.transform.position = new Vector3(0, 300, 0);
			game.spinningWheels = Child<SpinWheels>(game.spaceShip, "wheels").gameObject;
			Child<tk2dSprite>(game.spinningWheels, "wheel");
			game.FlyingSpaceship = Node(prefab, "saucer");
			game.FlyingSpaceship.SetActive(false);
			GameObject Cannon(float x)
			{
				var cannon = Child<LaserCannon>(game.spaceShip, "cannon" + x);
				cannon.transform.position = new Vector3(x, 300, 0);
				var beam = Child<LaserBeam>(cannon.gameObject, "beam");
				beam.cannon = cannon.gameObject;
				beam.gameObject.AddComponent<SpriteRenderer>();
				var tip = beam.gameObject.AddComponent<BoxCollider2D>();
				(tip.isTrigger, tip.size) = (true, new Vector2(80, 80));
				beam.draggableGem = Child<tk2dSprite>(beam.gameObject, "gem").gameObject;
				beam.draggableGem.SetActive(false);
				beam.gameObject.SetActive(false);
				cannon.laserBeam = beam.gameObject;
				return cannon.gameObject;
			}
			(game.laser1, game.laser2) = (Cannon(-50), Cannon(50));
			var spawner = Child<GemSpawner>(prefab, "spawner");
			spawner.ltrGem = spawner.rtlGem = Prefab(Tag + "/gem", typeof(tk2dSprite), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(GemObject));
			spawner.ltrGem.GetComponent<CircleCollider2D>().radius = 40;
			spawner.ltrGem.GetComponent<Rigidbody2D>().isKinematic = true;
			Transform Point(float x, float y) { GameObject p = Node(prefab, "point"); p.transform.position = new Vector3(x, y, 0); return p.transform; }
			(spawner.LTRStartPoint, spawner.LTRPointA, spawner.LTRPointB, spawner.LTRPointC) = (Point(-600, -150), Point(-200, -150), Point(200, -50), Point(700, -50));
			(spawner.RTLStartPoint, spawner.RTLPointA, spawner.RTLPointB, spawner.RTLPointC) = (Point(600, -250), Point(200, -250), Point(-200, -200), Point(-700, -200));
			foreach (int x in new[] { -700, 700 })
			{
				var edge = Child<destructionCollisionScript>(prefab, "edge").gameObject.AddComponent<BoxCollider2D>();
				(edge.isTrigger, edge.size, edge.transform.position) = (true, new Vector2(100, 1000), new Vector3(x, 0, 0));
			}
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (spaceGemController)Display(spin);
			LaserCannon[] cannons = { bonus.laser1.GetComponent<LaserCannon>(), bonus.laser2.GetComponent<LaserCannon>() };
			EngineLoop.RunFrames(1);
			Tap(new Vector3(0, -200, 0));
			Assert.All(cannons, c => Assert.False(c.laserBeam.activeSelf));
			bonus.goButton.SimulateClick();
			EngineLoop.RunFrames(1);
			var drops = new HashSet<TextMeshPro>();
			string won = null, clock = null;
			int shots = 0;
			Assert.True(EngineLoop.RunUntil(() =>
			{
				if (bonus == null)
					return endedWith != null;
				drops.UnionWith(bonus.GetComponentsInChildren<TextMeshPro>().Where(t => t.text.StartsWith("+")));
				(won, clock) = (bonus.winText.GetComponent<TextMeshPro>().text, bonus.timeText.GetComponent<TextMeshPro>().text);
				// A tap at the crossing gem nearest the middle, while a cannon is free.
				GemObject target = Object.FindObjectsOfType<GemObject>().Where(g => g.GetComponent<CircleCollider2D>().enabled).OrderBy(g => Mathf.Abs(g.transform.position.x)).FirstOrDefault();
				if (target != null && Mathf.Abs(target.transform.position.x) < 400 && cannons.Any(c => c.CanShoot()))
				{
					Tap(target.transform.position);
					shots++;
				}
				return false;
			}, 60));
			Assert.True(shots > 5);
			Assert.Empty(Object.FindObjectsOfType<GemObject>());
			Assert.Equal("00:00", clock);
			int total = drops.Sum(t => int.Parse(t.text.TrimStart('+')));
			Assert.True(total > 0);
			Assert.Equal(total.ToString(), won);
			AssertPaidOwn(spin, balance, total);
		}
	

		/// <summary>
		/// Pinata: Go closes the start dialog; each hit button swings its bat, whose collider strikes the pinata and pays the
		/// next part of the spin's score (20 to 60 parts, fewer when the score has fewer units); the last part breaks the
		/// pinata and ends the bonus, which pays the spin's score.
		/// </summary>
		[Fact]
		public void PinataPaysTheSpinsScoreOverTheBatHitsOfItsButtons()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(PinataGameController));
			var game = prefab.GetComponent<PinataGameController>();
			game._pinata = Child<PinataScript>(prefab, "pinata");
			game._pinata.gameObject.AddComponent<SpriteRenderer>();
			game._pinata.gameObject.AddComponent<BoxCollider2D>();
			game._pinata.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;  // it hangs on its rope, which isn't simulated
			game._pinata._damageSpriteObj = Child<tk2dSprite>(game._pinata.gameObject, "damage").gameObject;
			game._pinata._finalStageSprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			BatScript Bat(string name, float x)
			{
				// The collider where the swing reaches the pinata (the clip turns the bat; the stand-in doesn't).
				var bat = Child<BatScript>(prefab, name);
				bat.gameObject.AddComponent<Animator>();
				bat.gameObject.AddComponent<BoxCollider2D>();
				bat.transform.position = new Vector3(x, 0, 0);
				bat._hitDirection = new Vector2(-x, 0);
				return bat;
			}
			(game._leftBat, game._rightBat) = (Bat("leftBat", -0.5f), Bat("rightBat", 0.5f));
			game._leftHitButton = Child<HitButton>(prefab, "left");
			game._rightHitButton = Child<HitButton>(prefab, "right");
			game._leftHitButton.gameObject.AddComponent<tk2dUIItem>();
			game._rightHitButton.gameObject.AddComponent<tk2dUIItem>();
			game._startDialog = Child<StartDialog>(prefab, "start");
			game._startDialog._goButton = Child<GoButton>(game._startDialog.gameObject, "go");
			game._startDialog._goButton.gameObject.AddComponent<tk2dUIItem>();
			game._scoreBar = Child<ScoreBar>(prefab, "scoreBar");
			game._scoreBar._scoreTextMesh = Child<tk2dTextMesh>(game._scoreBar.gameObject, "score");
			game._particlesLayer = Node(prefab, "particles");
			game._coinsAndCandiesParticlesPrefab = Prefab(Tag + "/candies", typeof(ParticleSystem));
			game._gameOverParticlesPrefab = Prefab(Tag + "/confetti", typeof(ParticleSystem));
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (PinataGameController)Display(spin);
			EngineLoop.RunFrames(1);
			bonus._leftHitButton.GetComponent<tk2dUIItem>().SimulateClick();
			bonus._leftBat.SendMessage("OnBatIsAboutToHit");  // the swing clip's event
			EngineLoop.RunFrames(2);
			Assert.True(string.IsNullOrEmpty(bonus._scoreBar._scoreTextMesh.text));  // a hit before Go counts nothing
			bonus._startDialog._goButton.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(bonus._startDialog.gameObject.activeSelf);
			int hits = 0, won = 0;
			while (bonus._leftHitButton.enabled)
			{
				Assert.True(hits < 60);
				BatScript bat = hits % 2 == 0 ? bonus._leftBat : bonus._rightBat;
				(hits % 2 == 0 ? bonus._leftHitButton : bonus._rightHitButton).GetComponent<tk2dUIItem>().SimulateClick();
				bat.SendMessage("OnBatIsAboutToHit");  // the swing clip's event as the bat reaches the pinata
				Assert.True(bat.GetComponent<Collider2D>().enabled);
				EngineLoop.RunFrames(2);  // the hit, then the rest of the swing
				Assert.False(bat.GetComponent<Collider2D>().enabled);
				hits++;
				Assert.True(int.Parse(bonus._scoreBar._scoreTextMesh.text) > won);
				won = int.Parse(bonus._scoreBar._scoreTextMesh.text);
			}
			Assert.InRange(hits, System.Math.Min(20, spin.bonusResult.bonusScore / settings.LOWEST_BONUS_DENOMINATION), 60);
			Assert.Equal(spin.bonusResult.bonusScore, won);
			Assert.Same(bonus._pinata.GetComponent<SpriteRenderer>().sprite, bonus._pinata._finalStageSprite);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			AssertPaid(spin, balance);
		}

		/// <summary>
		/// Lucky rainbows: the first tap on a rainbow moves the pot under it and starts a coin down each rainbow; a tap on
		/// another rainbow moves the pot there. Each coin caught pays the next part of the spin's score (at most 20 parts);
		/// the first catch after them ends the bonus, which pays the spin's score.
		/// </summary>
		[Fact]
		public void LuckyRainbowsPaysTheSpinsScoreOverTheCoinsCaughtInThePotMovedByTaps()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(LuckyRainbowsController));
			var game = prefab.GetComponent<LuckyRainbowsController>();
			game._rainbows = new System.Collections.Generic.List<GameObject>();
			game._potsPlaceholders = new System.Collections.Generic.List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				var rainbow = Child<RainbowScript>(prefab, "rainbow" + i);
				rainbow.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 4);
				rainbow.transform.position = new Vector3(-3 + 2 * i, 0, 0);
				rainbow._rainbowIndex = i;
				rainbow._coinsSourcePosition = new Vector3(-3 + 2 * i, 3, 0);
				game._rainbows.Add(rainbow.gameObject);
				GameObject place = Node(prefab, "pot" + i);
				place.transform.position = new Vector3(-3 + 2 * i, -3, 0);
				game._potsPlaceholders.Add(place);
			}
			game._potObject = Child<PotScript>(prefab, "pot").gameObject;
			game._potObject.tag = "Pot";
			game._potObject.AddComponent<MeshRenderer>();
			game._potObject.AddComponent<BoxCollider2D>();
			game._potObject.AddComponent<tk2dSprite>();
			// The slide clip isn't written: the coin falls instead, and enters the clip's last state, Idle, as it lands.
			GameObject coin = Prefab(Tag + "/slidingCoin", typeof(Rigidbody2D));
			GameObject coinSprite = Child<CoinScript>(coin, "coinSprite").gameObject;
			coinSprite.AddComponent<Animator>();
			coinSprite.AddComponent<MeshRenderer>();
			coinSprite.AddComponent<BoxCollider2D>().isTrigger = true;
			game._slidingCoinPrefab = coin;
			game._coinScoreTextPrefab = Prefab(Tag + "/coinScore", typeof(tk2dTextMesh), typeof(CoinScoreTextScript));
			game._leprechaunPrefab = Prefab(Tag + "/leprechaun");
			game._scoreBarObject = Node(prefab, "scoreBar");
			game._scoreAmountTextObject = Child<tk2dTextMesh>(game._scoreBarObject, "amount").gameObject;
			game._scoreBarObject.SetActive(false);
			game._instructionsObject = Child<tk2dTextMesh>(prefab, "instructions").gameObject;
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (LuckyRainbowsController)Display(spin);
			EngineLoop.RunFrames(1);
			Assert.Empty(bonus.GetComponentsInChildren<CoinScript>());
			// The clip's coin lands (enters Idle) below the pots; a catch hides the coin, which goes on down.
			bool Caught()
			{
				CoinScript[] coins = bonus.GetComponentsInChildren<CoinScript>();
				foreach (CoinScript c in coins.Where(c => c.transform.position.y < -4.5f))
					c.GetComponent<Animator>().Play("Idle");
				return coins.Any(c => !c.GetComponent<Renderer>().enabled);
			}
			tk2dTextMesh score = bonus._scoreAmountTextObject.GetComponent<tk2dTextMesh>();
			int catches = 0, won = 0;
			while (true)
			{
				Assert.True(catches <= 20);
				int rainbow = catches % 4;
				Tap(new Vector3(-3 + 2 * rainbow, 1, 0));
				Assert.Equal(bonus._potsPlaceholders[rainbow].transform.position, bonus._potObject.transform.position);
				Assert.Equal(4, bonus.GetComponentsInChildren<CoinScript>().Length);
				string shown = score.text;
				Assert.True(EngineLoop.RunUntil(Caught, 3));
				if (score.text == shown)
					break;  // the catch after the last part
				catches++;
				Assert.True(int.Parse(score.text) > won);
				won = int.Parse(score.text);
				Assert.True(EngineLoop.RunUntil(() => !Caught(), 3));  // the caught coin lands and new coins start down
			}
			Assert.InRange(catches, 1, 20);
			Assert.Equal(spin.bonusResult.bonusScore, won);
			Assert.True(EngineLoop.RunUntil(() => { Caught(); return endedWith != null; }, 10));
			AssertPaid(spin, balance);
		}
	

		/// <summary>
		/// Skeleton smash: drawn by its own camera onto a screen mesh, so a tap goes through the main camera and then the bonus
		/// camera to a raycast. A tap on Go wires the holes; a tap on a hole slams the hammer there and crushes the skeleton that
		/// is up in it, which releases the next prize (25, 50 or 75) of the spin's score; the last prize ends the bonus.
		/// </summary>
		[Fact]
		public void SkeletonSmashPaysTheSpinsScoreOverTheSkeletonsCrushedByTaps()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(SkeletonSmashBonus));
			var game = prefab.GetComponent<SkeletonSmashBonus>();
			game.bonusCamera = Child<Camera>(prefab, "bonusCamera");
			game.bonusCamera.transform.position = new Vector3(100, 0, -10000);
			var screenMesh = Child<MeshRenderer>(prefab, "screenMesh");
			screenMesh.sharedMaterial = new Material(Shader.Find("Sprite"));
			Serialized(game, "m_ScreenRenderer", screenMesh);
			game.instructionScreen = Node(prefab, "popup");
			game.instructions = Node(game.instructionScreen, "instructions");
			game.goButton = Child<ClickButton>(game.instructionScreen, "go");
			game.goButton.gameObject.AddComponent<BoxCollider>();
			game.goButton.transform.position = new Vector3(103, -3, -1);
			game.darkenLayer = Node(prefab, "darken");
			game.scoreTextObject = Child<TextMeshPro>(prefab, "score");
			game.finalScore = Node(game.instructionScreen, "final");
			game.finalScoreTextObject = Child<TextMeshPro>(game.finalScore, "amount");
			game.finalScore.SetActive(false);
			game.winItemPrefabs = new[] { "coin", "chalice", "chest", "snake" }.Select(n => Prefab(Tag + "/" + n)).ToList();
			game.hammer = Child<HammerController>(prefab, "hammer");
			game.hammer.gameObject.AddComponent<Animator>();
			game.hammer.hammerStartPosition = Node(prefab, "hammerStart");
			game.hammer.hammerOutOfScreenPosition = Node(prefab, "hammerOut");
			game.skeletonSpawner = Child<SkeletonSpawner>(prefab, "spawner");
			GameObject skeleton = Prefab(Tag + "/skeleton", typeof(SpriteRenderer), typeof(SkeletonController));
			skeleton.GetComponent<SkeletonController>().hitSmoke = Prefab(Tag + "/smoke", typeof(ParticleSystem));
			game.skeletonSpawner.itemPrefabs = new List<GameObject> { skeleton };
			game.holes = Enumerable.Range(0, 3).Select(i =>
			{
				var hole = Child<HoleController>(prefab, "hole" + i);
				hole.holeIndex = i;
				hole.gameObject.AddComponent<BoxCollider>();
				hole.transform.position = new Vector3(97 + 3 * i, 1, 0);
				return hole;
			}).ToList();
			game.hammer.hammerHitPoints = game.holes.Select(h => Node(prefab, "hit" + h.holeIndex)).ToList();
			game.skeletonSpawner.spawnPoints = game.holes.Select(h => Node(prefab, "spawn" + h.holeIndex)).ToList();
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (SkeletonSmashBonus)Display(spin);
			EngineLoop.RunFrames(1);
			void BonusTap(Vector3 world)
			{
				Vector3 onTexture = bonus.bonusCamera.WorldToScreenPoint(world);
				Tap(new Vector3(onTexture.x, onTexture.y, 0));
			}
			BonusTap(bonus.holes[1].transform.position);
			EngineLoop.RunSeconds(1f);
			Assert.Empty(bonus.skeletonSpawner.GetComponentsInChildren<SkeletonController>());
			BonusTap(bonus.goButton.transform.position);
			int crushed = 0, taps = 0;
			string score = null;
			while (bonus.hammer.gameObject.activeSelf)
			{
				Assert.True(taps++ < 40);
				SkeletonController up = null;
				Assert.True(EngineLoop.RunUntil(() => (up = bonus.skeletonSpawner.GetComponentsInChildren<SkeletonController>().FirstOrDefault(s => s.transform.localScale.y == 1)) != null, 10));
				BonusTap(bonus.holes[up.holeIndex].transform.position);
				EngineLoop.RunSeconds(0.4f);
				bonus.hammer.SendMessage("endSlam");  // the slam clip's event
				EngineLoop.RunSeconds(2f);
				if (up == null)
					crushed++;
			}
			Assert.True(EngineLoop.RunUntil(() => { if (bonus != null) score = bonus.scoreTextObject.text; return endedWith != null; }, 20));
			Assert.InRange(crushed, spin.bonusResult.bonusScore / 75 + 1, spin.bonusResult.bonusScore / 25 + 1);
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), score);
			Assert.Equal(Tools.getNumericFormatString(spin.bonusResult.bonusScore), bonus.finalScoreTextObject.text);
			AssertPaid(spin, balance);
		}

		/// <summary>
		/// Six card: each card clicked flips to the next planned face; no face shows twice on a board, an AGAIN card flips the
		/// board back and reshuffles it, and the END card shows the faces left on the unrevealed cards and ends the bonus,
		/// which pays the spin's score.
		/// </summary>
		[Fact]
		public void SixCardPaysTheSpinsScoreOverTheCardsFlippedByClicksUntilTheEndCard()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(Animator), typeof(SixCardBonus));
			var game = prefab.GetComponent<SixCardBonus>();
			game.animator = prefab.GetComponent<Animator>();
			game.scoreText = Child<tk2dTextMesh>(prefab, "score");
			game.scoreBar = Node(prefab, "scoreBar");
			// again, end, 25, 50, 75, 125
			game.cardSprites = Enumerable.Range(0, 6).Select(i => { Sprite sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero); sprite.name = "face" + i; return sprite; }).ToList();
			Sprite back = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			for (int i = 0; i < 6; i++)
			{
				var card = Child<GameCard>(prefab, "card" + i);
				card.cardButton = card.gameObject.AddComponent<tk2dUIItem>();
				card.spriteRenderer = Child<SpriteRenderer>(card.gameObject, "face");
				card.startSprite = back;
				card.animator = card.gameObject.AddComponent<Animator>();
			}
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (SixCardBonus)Display(spin);
			EngineLoop.RunFrames(1);
			GameCard[] cards = bonus.GetComponentsInChildren<GameCard>();
			void Flip(GameCard card)
			{
				// The flip clip's events: the face changes half-way, the end hands back.
				card.SendMessage("endFlip");
				card.SendMessage("onFlipEnd");
			}
			var board = new List<Sprite>();
			int won = 0, boards = 1;
			while (board.LastOrDefault() != bonus.cardSprites[1])
			{
				Assert.True(board.Count < 6);
				GameCard card = cards.First(c => c.cardButton.enabled);
				card.cardButton.SimulateClick();
				Assert.DoesNotContain(cards, c => c.cardButton.enabled);
				Flip(card);
				Assert.DoesNotContain(card.spriteRenderer.sprite, board);
				board.Add(card.spriteRenderer.sprite);
				won += card.endCardData.winAmount;
				if (card.spriteRenderer.sprite == bonus.cardSprites[0])
				{
					EngineLoop.RunSeconds(1.5f);
					foreach (GameCard shown in cards.Where(c => c.spriteRenderer.sprite != back))
						Flip(shown);
					Assert.DoesNotContain(cards, c => c.cardButton.enabled);
					bonus.SendMessage("endShuffleAnimation");  // the shuffle clip's event
					Assert.All(cards, c => Assert.True(c.cardButton.enabled));
					board.Clear();
					boards++;
				}
			}
			foreach (GameCard hidden in cards.Where(c => !c.wasRevealed))
				Flip(hidden);
			Assert.Equal(6, cards.Select(c => c.spriteRenderer.sprite).Distinct().Count());
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal(spin.bonusResult.bonusScore, won);
			Assert.Equal(Tools.getNumericFormatString(won), bonus.scoreText.text);
			Assert.True(EngineLoop.RunUntil(() => endedWith != null, 10));
			Assert.True(boards > 1);
			AssertPaid(spin, balance);
		}
	

		/// <summary>
		/// Golden goblet: Go starts the turns; each turn the queen lifts a goblet (which then can't be picked) and the player
		/// taps one of the other two, a planned win (a part of the spin's score) or a lost life; the turn that takes the
		/// last of the three lives ends the bonus, which pays the spin's score.
		/// </summary>
		[Fact]
		public void GoldenGobletPaysTheSpinsScoreOverTheGobletsTappedUntilTheLivesRunOut()
		{
			ISpinResult spin = SpinABonus();
			long balance = player.getBalance();
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Building(typeof(BoxCollider), typeof(Screen), typeof(GoldenGobletBonus), typeof(GoldenGobletAnimationScript));
			var game = prefab.GetComponent<GoldenGobletBonus>();
			(game.numberOfLives, game.maxWinningChoices) = (3, 4);
			game.goButton = Child<tk2dUIItem>(prefab, "go");
			game.instructionScreen = Node(prefab, "instructions");
			var look = prefab.GetComponent<GoldenGobletAnimationScript>();
			look.skullLivesArray = Enumerable.Range(0, 3).Select(i => Node(prefab, "skull" + i)).ToArray();
			look.gobletsArray = Enumerable.Range(0, 3).Select(i =>
			{
				GameObject slot = Node(prefab, "slot" + i);
				slot.transform.position = new Vector3(3 * (i - 1), -2, 0);
				var goblet = Child<GoldenGobletsGobletScript>(slot, "goblet" + i);
				goblet.glowSprite = Child<SpriteRenderer>(goblet.gameObject, "glow");
				goblet.bonusHandlerScript = game;
				goblet.gameObject.AddComponent<tk2dSprite>();
				goblet.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
				var turning = goblet.gameObject.AddComponent<GoldenGobletRotationScript>();
				(turning.anglesToRotate, turning.durationsToRotate) = (new[] { 5f, -5f }, new[] { 0.3f, 0.3f });
				var floating = goblet.gameObject.AddComponent<GoldenGobletFloatingScript>();
				(floating.VectorsToFloatBy, floating.durationsTofloat) = (new[] { new Vector3(0, 0.1f, 0), new Vector3(0, -0.1f, 0) }, new[] { 0.5f, 0.5f });
				return goblet.gameObject;
			}).ToArray();
			look.poisonPositionsArray = Enumerable.Range(0, 3).Select(i => Node(prefab, "poison" + i)).ToArray();
			look.poisonCloudPositions = Enumerable.Range(0, 3).Select(i => Node(prefab, "cloud" + i)).ToArray();
			GameObject vial = Node(prefab, "vial");
			(look.poisonVialBody, look.poisonVialCork, look.poisonInstantiationPoint) = (Node(vial, "body"), Node(vial, "cork"), Node(vial, "spout"));
			look.poisonDropPrefab = Prefab(Tag + "/drop");
			look.poisonCloudParticle = Child<ParticleSystem>(prefab, "poisonCloud").gameObject;
			look.purpleCloudParticle = Child<ParticleSystem>(prefab, "purpleCloud").gameObject;
			var queen = Child<SpriteRenderer>(prefab, "queen");
			queen.sharedMaterial = new Material(Shader.Find("Sprite"));
			look.mirrorQueen = queen.gameObject;
			look.mirrorQueen.AddComponent<tk2dSprite>();
			look.queenBackgroundFrame = Child<SpriteRenderer>(prefab, "frame").gameObject;
			(look.mirrorQueenNatural, look.mirrorQueenPick, look.mirrorQueenHappy, look.mirrorQueenAngry) = (new Sprite(), new Sprite(), new Sprite(), new Sprite());
			look.playerTurnSprite = new Sprite();
			look.gameHandlerTextPrefab = Prefab(Tag + "/banner", typeof(SpriteRenderer));
			look.gobletContentPrefab = Prefab(Tag + "/content", typeof(tk2dSprite));
			look.pointsPrefab = Prefab(Tag + "/points", typeof(TextMeshPro));
			look.scoreTextObject = Child<TextMeshPro>(prefab, "score").gameObject;
			(look.endGamePopup, look.popupPopPosition, look.popupStayPosition) = (Node(prefab, "end"), Node(prefab, "pop"), Node(prefab, "stay"));
			EngineLoop.RegisterPrefab(Tag + "/bonus", prefab);

			var bonus = (GoldenGobletBonus)Display(spin);
			var shown = bonus.GetComponent<GoldenGobletAnimationScript>();
			(TextMeshPro score, GameObject[] skulls) = (shown.scoreTextObject.GetComponent<TextMeshPro>(), shown.skullLivesArray);
			// The "your turn" banner stays up while the bonus waits for the player's goblet.
			bool PlayersTurn() => UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Any(r => r.sprite == shown.playerTurnSprite);
			EngineLoop.RunFrames(1);
			bonus.goButton.SimulateClick();
			int turns = 0;
			while (EngineLoop.RunUntil(() => endedWith != null || PlayersTurn(), 30) && endedWith == null)
			{
				GameObject queens = shown.gobletsArray.Single(g => !g.GetComponent<BoxCollider2D>().enabled);
				Tap(queens.transform.position);
				EngineLoop.RunSeconds(1f);
				Assert.True(PlayersTurn());
				Tap(shown.gobletsArray.First(g => g != queens).transform.position);
				Assert.True(EngineLoop.RunUntil(() => !PlayersTurn(), 1));
				turns++;
			}
			Assert.InRange(turns, 4, 7);
			Assert.Equal(spin.bonusResult.bonusScore.ToString(), score.text);
			Assert.All(skulls, skull => Assert.Equal(Vector3.zero, skull.transform.localScale));
			AssertPaid(spin, balance);
		}
	
	}
}
