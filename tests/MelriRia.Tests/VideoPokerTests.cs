/*
 * Tests the video poker stages (jacks or better and deuces wild) built as code-made scenes, and
 * the ranking of hands. Table assembles an inactive stage root with a VideoPokerService, five card
 * controllers, buttons, labels and the prefabs the service loads. Open gives the stage its player,
 * activates it and presses the debug button. From then on, a draw with no card held yields a royal
 * flush. Game tests read cards back from their sprite names, check holds through the hold labels,
 * and step the engine loop by seconds after each click. The theory at the end ranks hands parsed
 * from short strings.
 */
using System;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	public class VideoPokerTests : EngineTest
	{
		/// <summary>
		/// Set on the service as m_betFactor. Bet multiplies the level's unlocked bet by it.
		/// </summary>
		const int BetFactor = 10;
		Player player;
		VideoPokerService service;
		VideoPokerCardController[] cards;

		/// <summary>
		/// A clickable child with a sprite. The VideoPokerButtonController is left off for cards,
		/// the pay table and debug buttons, which the calls pass as false.
		/// </summary>
		static GameObject Button(GameObject parent, string name, bool controller = true)
		{
			tk2dUIItem item = Child<tk2dUIItem>(parent, name);
			item.gameObject.AddComponent<tk2dSprite>();
			if (controller)
				item.gameObject.AddComponent<VideoPokerButtonController>();
			return item.gameObject;
		}

		/// <summary>The video poker stage opened for the player; its debug button set so that a draw with no card held gives a royal flush.</summary>
		void Open(string stageName)
		{
			// The player comes from CardHost.Managers. The stage root stays inactive until
			// setPlayer has run, so the service already has its player when it becomes active.
			player = CardHost.Managers();
			GameObject root = Table(stageName);
			service.setPlayer(player);
			root.SetActive(true);
			// Two frames let the stage finish starting before the debug button is pressed. The
			// click itself runs no further time.
			EngineLoop.RunFrames(2);
			Click(service.m_DebugRoyalFlushButton, 0f);
		}

		/// <summary>The video poker stage as its scene holds it (blank art), inactive, with the prefabs it loads.</summary>
		GameObject Table(string stageName)
		{
			// The stage expects a camera carrying a tk2dCamera.
			new GameObject("camera").AddComponent<Camera>().gameObject.AddComponent<tk2dCamera>();
			Prefab(Tools.k_coinToShootAtBalanceName);
			GameObject alert = Prefab("Alert", typeof(BoxCollider), typeof(Screen), typeof(Dialog));
			Dialog dialog = alert.GetComponent<Dialog>();
			dialog.button1 = Child<tk2dUIItem>(alert, "ok");
			dialog.button2 = Child<tk2dUIItem>(alert, "cancel");
			dialog.button1TextObject = Child<tk2dTextMesh>(alert, "okText").gameObject;
			dialog.button2TextObject = Child<tk2dTextMesh>(alert, "cancelText").gameObject;
			dialog.messageTextObject = Child<tk2dTextMesh>(alert, "message").gameObject;
			GameObject special = Prefab("poker/special", typeof(BoxCollider), typeof(Screen), typeof(VideoPokerSpecialWinXP));
			VideoPokerSpecialWinXP xp = special.GetComponent<VideoPokerSpecialWinXP>();
			xp.m_closeButton = Child<tk2dUIItem>(special, "close");
			// All five special hands share one child with one sparks controller, so whichever
			// special hand wins shows that object.
			xp.m_royalFlush = xp.m_straightFlush = xp.m_fourOfAKind = xp.m_wildRoyalFlush = xp.m_fourDueces =
				Child<VideoPokerSpecialXPSparksController>(special, "hand").gameObject;
			// No sparks by default. The special-win test replaces them with five children.
			xp.m_royalFlush.GetComponent<VideoPokerSpecialXPSparksController>().m_sparks = new GameObject[0];

			GameObject root = new GameObject(stageName);
			root.SetActive(false);
			service = root.AddComponent<VideoPokerService>();
			service.m_stageName = stageName;
			service.m_betFactor = BetFactor;
			service.m_specialWinPrefab = special;
			// The test keeps its own array of the five controllers, index i matching
			// service.m_cards[i] and m_index, so Shown and Held can read a slot directly.
			cards = new VideoPokerCardController[5];
			service.m_cards = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				GameObject card = Button(root, "card" + i, false);
				cards[i] = card.AddComponent<VideoPokerCardController>();
				cards[i].m_index = i;
				cards[i].m_holdLabel = new GameObject("hold");
				cards[i].m_winLabel = new GameObject("win");
				cards[i].m_loseLabel = new GameObject("lose");
				cards[i].m_glow = new GameObject("glow");
				service.m_cards[i] = card;
			}
			service.drawButton = Button(root, "draw");
			// The draw button and the user log each get a TextMeshPro child. The game test reads
			// the log's text through GetComponentInChildren.
			Child<TMPro.TextMeshPro>(service.drawButton, "label");
			service.m_userLog = new GameObject("log");
			Child<TMPro.TextMeshPro>(service.m_userLog, "label");
			service.m_doubleUpButton = Button(root, "doubleUp");
			service.m_betPlusButton = Button(root, "plus");
			service.m_betMinusButton = Button(root, "minus");
			service.m_moreCoinsButton = Button(root, "more");
			service.m_homeButton = Button(root, "home");
			service.m_payTableButon = Button(root, "payTable", false);
			service.m_payTable = PayTablePrefab(stageName);
			service.m_DebugRoyalFlushButton = Button(root, "debugRoyal", false);
			service.m_betText = Child<TMPro.TextMeshPro>(root, "bet");
			service.m_winAmountLabel = new GameObject("winAmount");
			service.m_winLabelText = Child<TMPro.TextMeshPro>(root, "winLabel");
			service.m_winAmountText = Child<TMPro.TextMeshPro>(root, "winText");
			service.m_balanceText = Child<TMPro.TextMeshPro>(root, "balance");
			service.m_scoreProgressBar = Child<tk2dUIProgressBar>(root, "progress");
			service.m_levelLabel = Child<tk2dTextMesh>(root, "level").gameObject;
			service.m_scoreLabel = Child<tk2dTextMesh>(root, "score").gameObject;
			service.m_dealer = new GameObject("dealer");
			return root;
		}

		/// <summary>The video poker lobby stage: Lobby, VideoPokerLobbyGUI with one table's button (blank art) and the lobby's InstantLobbyInOutAnimationController.</summary>
		static void PokerLobbyPrefab(string stageName)
		{
			GameObject root = LobbyApp.Root();
			VideoPokerLobbyGUI gui = root.AddComponent<VideoPokerLobbyGUI>();
			root.AddComponent<InstantLobbyInOutAnimationController>();
			// Lobby's lobbyGUI is set to the same VideoPokerLobbyGUI the root carries.
			root.AddComponent<Lobby>().lobbyGUI = gui;
			gui.balanceTextObject = Child<TMPro.TextMeshPro>(root, "balance").gameObject;
			gui.levelLabelObject = Child<tk2dTextMesh>(root, "level").gameObject;
			gui.levelProgressLabelObject = Child<tk2dTextMesh>(root, "levelProgress").gameObject;
			gui.levelProgress = Child<tk2dUIProgressBar>(root, "levelBar");
			gui.openStoreButtonLobby = Child<tk2dUIItem>(root, "store");
			gui.openStoreButtonTopBar = Child<tk2dUIItem>(root, "topStore");
			gui.settingsButton = Child<tk2dUIItem>(root, "settings");
			gui.moreGamesButton = Child<tk2dUIItem>(root, "moreGames");
			VideoPokerLobbyCollectButton collect = gui.collectButton = Child<VideoPokerLobbyCollectButton>(root, "collect");
			collect.button = Child<tk2dUIItem>(collect.gameObject, "button");
			collect.timeText = Child<TMPro.TextMeshPro>(collect.gameObject, "time");
			collect.collectSprite = Child<tk2dSprite>(collect.gameObject, "sprite").gameObject;
			collect.collectTextObject = Child<Transform>(collect.gameObject, "text").gameObject;
			collect.timerObject = Child<Transform>(collect.gameObject, "timer").gameObject;
			collect.m_coin = Child<Transform>(collect.gameObject, "coin").gameObject;
			gui.VideoPokerLobbyMachineButtonsHost = Child<Transform>(root, "tables").gameObject;
			// A single table button whose machineName is the stage name, which is the button the
			// lobby test clicks to open that table.
			VideoPokerLobbyMachineButton table = Child<VideoPokerLobbyMachineButton>(gui.VideoPokerLobbyMachineButtonsHost, stageName);
			table.machineName = stageName;
			table.button = Button(table.gameObject, "button", false).GetComponent<tk2dUIItem>();
			// Registered under LobbyApp.LOBBY so the app's start opens this lobby.
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY, root);
		}

		/// <summary>The stage's pay table: a button for each hand it pays (tk2dUIItem before its controller, as in the prefab) and a close button.</summary>
		static GameObject PayTablePrefab(string stageName)
		{
			// The stage name alone picks the table kind: "duceswild" gets DeucesWildPayTable with
			// 10 rows, any other name JacksOrBetterPayTable with 9.
			bool wild = stageName == "duceswild";
			GameObject payTable = new GameObject("payTable");
			payTable.SetActive(false);
			Component table = payTable.AddComponent(wild ? typeof(DeucesWildPayTable) : typeof(JacksOrBetterPayTable));
			var rows = new VideoPokerPayTableAttributeButtonController[wild ? 10 : 9];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = Button(payTable, "row" + i, false).AddComponent<VideoPokerPayTableAttributeButtonController>();
				rows[i].m_buttonText = Child<TMPro.TextMeshPro>(rows[i].gameObject, "text");
				rows[i].m_buttonMultiplayer = Child<TMPro.TextMeshPro>(rows[i].gameObject, "multiplier");
			}
			// The row controllers are written into the table component's payTableButtons field
			// through Serialized, in row order.
			Serialized(table, "payTableButtons", rows);
			// The close controller is given the pay table object it closes. The game test clicks
			// it and then expects no row controller left in the scene.
			Button(payTable, "close", false).AddComponent<videoPokerPayTableCloseButtonController>().m_payTable = payTable;
			EngineLoop.RegisterPrefab("poker/payTable", payTable);
			return payTable;
		}

		/// <summary>
		/// The current bet in coins: the level's unlocked bet at the player's last bet index, times
		/// BetFactor. For example, an unlocked bet of 5 gives 50.
		/// </summary>
		long Bet { get { return LevelComponent.getBetsUnlockedForLevel(player.getLevel())[player.getLastBetIndex()] * BetFactor; } }

		static void Click(GameObject button, float seconds = 3f)
		{
			button.GetComponent<tk2dUIItem>().SimulateClick();
			// Lets the stage's animations and timers run after the click. A duration of 0 sends
			// only the click.
			EngineLoop.RunSeconds(seconds);
		}

		/// <summary>The card a slot shows, read back from its sprite name ("10_hearts", "ace_spades", "2_clubs_wild").</summary>
		VideoPokerCard Shown(int slot)
		{
			// The sprite name's second part is the suit, parsed ignoring case. A third part marks
			// the wild two. A numeric first part is cast to eCardValue, and a named one ("ace") is
			// parsed. So "10_hearts" gives the value (eCardValue)10.
			string[] parts = cards[slot].GetComponent<tk2dSprite>().CurrentSprite.name.Split('_');
			eCardsSuit suit = (eCardsSuit)Enum.Parse(typeof(eCardsSuit), parts[1], true);
			int n;
			eCardValue value = parts.Length == 3 ? eCardValue.TWO_WILD
				: int.TryParse(parts[0], out n) ? (eCardValue)n : (eCardValue)Enum.Parse(typeof(eCardValue), parts[0], true);
			return new VideoPokerCard(suit, value);
		}

		bool Held(int slot) { return cards[slot].m_holdLabel.activeSelf; }

		/// <summary>After a deal: the winning cards are held; releases every hold by clicking and draws the debug royal flush.</summary>
		void DealReleaseAndDrawRoyalFlush(string stageName)
		{
			// Ranks the dealt hand with VideoPokerHand itself, to know which cards the stage
			// should have held automatically.
			VideoPokerHand hand = new VideoPokerHand(Enumerable.Range(0, 5).Select(Shown).ToArray());
			ePokerResult dealt = hand.findPokerMatches();
			// On deuces wild, two pair and jacks or higher pay nothing, so there the stage must
			// hold no card for them.
			bool paysNothing = stageName == "duceswild" && (dealt == ePokerResult.POKER_RESULT_TWOPAIR || dealt == ePokerResult.POKER_RESULT_JACKORHIGHER);
			for (int i = 0; i < 5; i++)
				Assert.Equal(!paysNothing && hand.WininngCards[i], Held(i));

			bool before = Held(0);
			cards[0].GetComponent<tk2dUIItem>().SimulateClick();
			// One click on card 0 must flip its hold either way. The loop that follows clicks
			// every held card once more, so no hold is left.
			Assert.NotEqual(before, Held(0));
			for (int i = 0; i < 5; i++)
				if (Held(i))
					cards[i].GetComponent<tk2dUIItem>().SimulateClick();
			Assert.DoesNotContain(Enumerable.Range(0, 5), Held);

			// Drawing with nothing held gives the debug royal flush. Four seconds cover the draw
			// animation.
			Click(service.drawButton, 4f);
		}

		[Theory]
		[InlineData("jacksorbetter")]
		[InlineData("duceswild")]
		public void DealTakesTheBetDrawReplacesAndTakeWinPaysBetTimesMultiplier(string stageName)
		{
			Open(stageName);
			long bet = Bet;
			// One coin short of the bet: the deal must take nothing and show the no-more-coins
			// alert instead.
			player.addBalance(bet - 1 - player.getBalance());
			Click(service.drawButton);
			Assert.Equal(bet - 1, player.getBalance());
			Dialog alert = UnityEngine.Object.FindObjectOfType<Dialog>();
			Assert.Equal(VideoPokerService.NO_MORE_COINS_TEXT, ((tk2dTextMesh)alert.messageTextObject.GetComponent(typeof(ITextComponent))).text);
			alert.button1.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.False(DialogManager.sharedManager().isDialogDisplayed(DialogManager.PURCHASE_ALERT));
			// After the alert's button closes it, the stage is back at its idle prompt.
			Assert.Equal("TAP DEAL TO PLAY", service.m_userLog.GetComponentInChildren<TMPro.TextMeshPro>().text);

			player.addBalance(1000 * bet);
			long start = player.getBalance();
			Click(service.drawButton);
			// The deal takes the bet at once.
			Assert.Equal(start - bet, player.getBalance());
			DealReleaseAndDrawRoyalFlush(stageName);
			// The royal flush pays 250 times the bet. With a bet of 50, the win shown is 12500,
			// but it is not yet in the balance.
			Assert.Equal(Tools.getNumericFormatString(bet * 250), service.m_winAmountText.text);
			Assert.Equal(start - bet, player.getBalance());

			Click(service.drawButton);
			// Pressing draw again takes the win into the balance: start - bet + 250 * bet.
			Assert.Equal(start - bet + bet * 250, player.getBalance());

			Click(service.m_payTableButon);
			Click(UnityEngine.Object.FindObjectOfType<videoPokerPayTableCloseButtonController>().gameObject);
			// Closing the pay table removes its row buttons from the scene.
			Assert.Null(UnityEngine.Object.FindObjectOfType<VideoPokerPayTableAttributeButtonController>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheSpecialWinClosedBetweenTwoSparksCyclesClosesItsScreen()
		{
			Open("jacksorbetter");
			player.addBalance(1000 * Bet - player.getBalance());
			// The five sparks are put on the prefab before the draw, so the special-win screen
			// created from it carries them, each starting at scale zero.
			VideoPokerSpecialXPSparksController prefabSparks = service.m_specialWinPrefab.GetComponentsInChildren<VideoPokerSpecialXPSparksController>(true)[0];
			prefabSparks.m_sparks = Enumerable.Range(0, 5).Select(i => Child<Transform>(prefabSparks.gameObject, "spark" + i).gameObject).ToArray();
			foreach (GameObject spark in prefabSparks.m_sparks)
				spark.transform.localScale = Vector3.zero;
			Click(service.drawButton);
			DealReleaseAndDrawRoyalFlush("jacksorbetter");
			VideoPokerSpecialWinXP special = UnityEngine.Object.FindObjectOfType<VideoPokerSpecialWinXP>();
			Transform lastSpark = special.m_royalFlush.GetComponent<VideoPokerSpecialXPSparksController>().m_sparks[4].transform;
			// The last spark growing past 0.1 shows a sparks cycle has run up to it. Its return to
			// zero marks the end of that cycle, and the close click falls before the next cycle.
			Assert.True(EngineLoop.RunUntil(() => lastSpark.localScale.x > 0.1f, 15f));
			Assert.True(EngineLoop.RunUntil(() => lastSpark.localScale.x == 0f, 3f));   // the cycle has ended, the next starts within the second

			special.m_closeButton.SimulateClick();
			EngineLoop.RunSeconds(10f);
			// Unity's equality makes a destroyed object compare equal to null, so this checks the
			// screen was destroyed.
			Assert.True(special == null);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void DoubleUpDoublesOnAnEqualOrHigherCardAceHighAndLosesTheWinOtherwise()
		{
			Open("jacksorbetter");
			long bet = Bet;
			player.addBalance(1000 * bet - player.getBalance());
			// Ace ranks highest (14) in the double-up. Other values keep their enum number.
			Func<VideoPokerCard, int> high = c => c.Value == eCardValue.ACE ? 14 : (int)c.Value;
			int doubled = 0, userAces = 0, dealerAces = 0;
			// Games are replayed, at most 60, until the run has seen at least one doubled win, one
			// ace on the player's side only and one on the dealer's side only.
			for (int game = 0; game < 60 && (doubled == 0 || userAces == 0 || dealerAces == 0); game++)
			{
				Click(service.drawButton);
				DealReleaseAndDrawRoyalFlush("jacksorbetter");
				long win = bet * 250;
				// The pick cycles through slots 1, 2, 3, 4, 1... One double-up follows another
				// until a loss sets the win to 0.
				for (int pick = 1; win > 0; pick = pick % 4 + 1)
				{
					Click(service.m_doubleUpButton);
					// After double-up, the picked slot must show a covered card. Slot 0 holds the
					// dealer's card that the pick is compared with.
					Assert.Equal("Card_cover", cards[pick].GetComponent<tk2dSprite>().CurrentSprite.name);
					Click(cards[pick].gameObject);
					// The pick wins on an equal or higher card. For example, a king (13) against a
					// dealer ace (14) loses and the win drops to 0.
					bool won = high(Shown(pick)) >= high(Shown(0));
					win = won ? win * 2 : 0;
					doubled += won ? 1 : 0;
					bool userAce = Shown(pick).Value == eCardValue.ACE, dealerAce = Shown(0).Value == eCardValue.ACE;
					userAces += userAce && !dealerAce ? 1 : 0;
					dealerAces += dealerAce && !userAce ? 1 : 0;
					Assert.Equal(Tools.getNumericFormatString(win), service.m_winAmountText.text);
				}
				long balance = player.getBalance();
				Click(service.drawButton);
				// With the win lost, pressing draw must leave the balance unchanged.
				Assert.Equal(balance, player.getBalance());
			}
			Assert.True(doubled > 0 && userAces > 0 && dealerAces > 0);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void DrawPressedWhileTheDoubleUpCardTurnsTakesNoWinBeforeTheCardDecides()
		{
			Open("jacksorbetter");
			player.addBalance(1000 * Bet - player.getBalance());
			Click(service.drawButton);
			DealReleaseAndDrawRoyalFlush("jacksorbetter");
			long balance = player.getBalance();
			Click(service.m_doubleUpButton);
			// The card is clicked without running any time, so draw is pressed while the card is
			// still turning. The win must not be taken into the balance before the card decides.
			Click(cards[1].gameObject, 0f);
			Click(service.drawButton);
			Assert.Equal(balance, player.getBalance());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheLobbyOpensAtStartAndAgainFromATablesHomeButton()
		{
			// The app is configured with one stage requirement, and the table prefab is registered
			// under "jacksorbetter/jacksorbetter" to be loaded when its lobby button is clicked.
			LobbyApp.Config(new StageRequirements { stageName = "jacksorbetter" });
			EngineLoop.RegisterPrefab("jacksorbetter/jacksorbetter", Table("jacksorbetter"));
			PokerLobbyPrefab("jacksorbetter");
			LobbyApp.Start();
			Assert.Empty(EngineLoop.Exceptions);

			UnityEngine.Object.FindObjectOfType<VideoPokerLobbyMachineButton>().button.SimulateClick();
			EngineLoop.RunSeconds(2f);
			Click(UnityEngine.Object.FindObjectOfType<VideoPokerService>().m_homeButton);
			// The home button removes the table's stage and brings back the lobby's GUI.
			Assert.Null(UnityEngine.Object.FindObjectOfType<VideoPokerService>());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<VideoPokerLobbyGUI>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>"10H", "KS", "AD"; a trailing w makes the deuces-wild two ("2Hw").</summary>
		static VideoPokerCard Card(string s)
		{
			bool wild = s.EndsWith("w");
			if (wild) s = s.Substring(0, s.Length - 1);
			// The suit is the index of the last letter in "HDCS", cast to eCardsSuit.
			eCardsSuit suit = "HDCS".IndexOf(s[s.Length - 1]) is int i ? (eCardsSuit)i : eCardsSuit.NONE;
			string v = s.Substring(0, s.Length - 1);
			// "10H" gives the value (eCardValue)10 with suit index 0. With the trailing w, the
			// value is TWO_WILD whatever the digits.
			eCardValue value = wild ? eCardValue.TWO_WILD : v == "A" ? eCardValue.ACE : v == "J" ? eCardValue.JACK
				: v == "Q" ? eCardValue.QUEEN : v == "K" ? eCardValue.KING : (eCardValue)int.Parse(v);
			return new VideoPokerCard(suit, value);
		}

		[Theory]
		[InlineData("JH JS 3C 5D 9H", ePokerResult.POKER_RESULT_JACKORHIGHER)]
		[InlineData("10H 10S 3C 5D 9H", ePokerResult.POKER_RESULT_NONE)]
		[InlineData("JH QS KC AD 2H", ePokerResult.POKER_RESULT_NONE)]
		[InlineData("JH JS 3C 3D 9H", ePokerResult.POKER_RESULT_TWOPAIR)]
		[InlineData("7H 7S 7C 3D 9H", ePokerResult.POKER_RESULT_THREEOFAKIND)]
		[InlineData("AH 2S 3C 4D 5H", ePokerResult.POKER_RESULT_STRAIGHT)]
		[InlineData("10H JS QC KD AH", ePokerResult.POKER_RESULT_STRAIGHT)]
		[InlineData("2H 7H 9H JH KH", ePokerResult.POKER_RESULT_FLUSH)]
		[InlineData("7H 7S 7C 3D 3H", ePokerResult.POKER_RESULT_FULLHOUSE)]
		[InlineData("7H 7S 7C 7D 3H", ePokerResult.POKER_RESULT_FOUROFAKIND)]
		[InlineData("5S 6S 7S 8S 9S", ePokerResult.POKER_RESULT_STRAIGHTFLUSH)]
		[InlineData("10S JS QS KS AS", ePokerResult.POKER_RESULT_ROYALFLUSH)]
		[InlineData("2Hw 7S 7C 3D 9H", ePokerResult.POKER_RESULT_THREEOFAKIND)]
		[InlineData("2Hw 2Sw 7C 3D 9H", ePokerResult.POKER_RESULT_THREEOFAKIND)]
		[InlineData("2Hw 7S 7C 3D 3H", ePokerResult.POKER_RESULT_FULLHOUSE)]
		[InlineData("2Hw 7S 7C 7D 3H", ePokerResult.POKER_RESULT_FOUROFAKIND)]
		[InlineData("2Hw 2Sw 7C 7D 3H", ePokerResult.POKER_RESULT_FOUROFAKIND)]
		[InlineData("2Hw 2Sw 2Cw 7D 3H", ePokerResult.POKER_RESULT_FOUROFAKIND)]
		[InlineData("2Hw 7S 7C 7D 7H", ePokerResult.POKER_RESULT_FIVEOFAKIND)]
		[InlineData("2Hw 2Sw 7C 7D 7H", ePokerResult.POKER_RESULT_FIVEOFAKIND)]
		[InlineData("2Hw 2Sw 2Cw 7D 7H", ePokerResult.POKER_RESULT_FIVEOFAKIND)]
		[InlineData("2Hw 2Sw 2Cw 2Dw 7H", ePokerResult.POKER_RESULT_FOURDUCES)]
		[InlineData("2Hw 3S 4C 5D 6H", ePokerResult.POKER_RESULT_STRAIGHT)]
		[InlineData("2Hw 3S 4C 6D 7H", ePokerResult.POKER_RESULT_STRAIGHT)]
		[InlineData("2Hw 2Sw 4C 6D 7H", ePokerResult.POKER_RESULT_STRAIGHT)]
		[InlineData("2Hw 5H 8H JH KH", ePokerResult.POKER_RESULT_FLUSH)]
		[InlineData("2Hw 5H 6H 7H 8H", ePokerResult.POKER_RESULT_STRAIGHTFLUSH)]
		[InlineData("2Hw 10H JH QH KH", ePokerResult.POKER_RESULT_WILDROYALFLUSH)]
		[InlineData("2Hw 2Sw 10H QH KH", ePokerResult.POKER_RESULT_WILDROYALFLUSH)]
		public void HandRanksWithAndWithoutWildDeuces(string hand, ePokerResult expected)
		{
			// This local array of cards is separate from the slot controllers in the cards field.
			var cards = hand.Split(' ').Select(Card).ToArray();
			Assert.Equal(expected, new VideoPokerHand(cards).findPokerMatches());
		}
	}
}
