/*
 * Tests of the solitaire stage. CardHost builds the first scene's managers and shares one new
 * Player with them. Open then builds the stage's GameObject tree while it is inactive, activates
 * it and runs two frames so the deal happens. Each test acts through the displayer's buttons or
 * through simulated clicks and drags on card GUIs, and lets engine time run after each so moves
 * can finish. It then checks pile membership, shown faces, the score label and
 * EngineLoop.Exceptions. The first test checks the pile and foundation rules directly, with no
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	/// <summary>The managers of the first scene that the card games and bonuses call: GameConfig (empty lists, as the inspector leaves them), ResourceManager, SoundManager; the player handed to the managers as AppEnvironment hands it.</summary>
	static class CardHost
	{
		public static Player Managers()
		{
			GameObject go = new GameObject("GameConfig");
			// While the object is inactive, Unity holds back GameConfig's Awake, so the four lists
			// are in place before it runs.
			go.SetActive(false);
			GameConfig config = go.AddComponent<GameConfig>();
			config.android_admob_configuration = new List<AdMobPlacementConfiguration>();
			config.FBAudience_configuartion = new List<FBAudiencePlacementConfiguration>();
			config.AssetBundles = new List<AssetBundleConfiguration>();
			config.stageRequirements = new List<StageRequirements>();
			go.SetActive(true);
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			Sound();
			AppSettingsManager.Init();
			Player player = new Player();
			// The same Player instance goes to analytics, ads and the coin store, and Open hands
			// it to the game as well.
			AnalyticsManager.sharedManager().setPlayer(player);
			AdManager.instance.setPlayer(player);
			CoinStoreManager.instance.setPlayer(player);
			return player;
		}

		/// <summary>The SoundManager with its background and secondary sources.</summary>
		public static void Sound()
		{
			GameObject sound = new GameObject("SoundManager");
			// Kept inactive so that secondarySource is assigned before SoundManager wakes.
			sound.SetActive(false);
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>().secondarySource = Child<AudioSource>(sound, "secondary");
			sound.SetActive(true);
		}
	}

	public class SolitaireTests : EngineTest
	{
		/// <summary>
		/// Open sets game and view. A test that skips Open, like the first one, leaves them null.
		/// </summary>
		Solitaire game;
		SolitaireDisplayer view;

		/// <summary>The solitaire stage as its scene holds it (blank art), with the given number of tableau piles; spread > 0 lays the piles out that far apart (from x = spread) with cards of 60 x 90 colliders, so that drops find them.</summary>
		void Open(int piles = 7, float spread = 0)
		{
			Player player = CardHost.Managers();

			GameObject card = Prefab("solitaire/card", typeof(tk2dSprite), typeof(tk2dUIDragItem), typeof(BoxCollider), typeof(SolitaireCardGUI));
			if (spread > 0)
				card.GetComponent<BoxCollider>().size = new Vector3(60, 90, 1);
			// Registered so that a win can instantiate the popup. The last test finds it through
			// FindObjectOfType.
			GameObject popup = Prefab("SolitaireWinPopup", typeof(BoxCollider), typeof(Screen), typeof(SolitaireWinPopUp));
			SolitaireWinPopUp win = popup.GetComponent<SolitaireWinPopUp>();
			win.m_ScoreGameObject = Child<tk2dTextMesh>(popup, "score").gameObject;
			win.m_NewGameButton = Child<tk2dUIItem>(popup, "newGame");
			win.m_fireworkLeft = Child<ParticleSystem>(popup, "left");
			win.m_fireworkRight = Child<ParticleSystem>(popup, "right");

			GameObject root = new GameObject("solitaire");
			root.SetActive(false);
			view = root.AddComponent<SolitaireDisplayer>();
			game = root.AddComponent<Solitaire>();
			root.AddComponent<SolitaireStageSettings>().Tag = "solitaire";
			view.m_MoreGamesButton = Child<tk2dUIItem>(root, "more");
			view.m_NewGameButton = Child<tk2dUIItem>(root, "new");
			view.m_HintButton = Child<tk2dUIItem>(root, "hint");
			view.m_UndoButton = Child<tk2dUIItem>(root, "undo");
			view.m_DeckButton = Child<tk2dUIItem>(root, "deck");
			view.m_Footer = new GameObject("footer");
			view.m_Table = new GameObject("table");
			view.m_ScoreGameObject = Child<tk2dTextMesh>(root, "score").gameObject;
			view.m_hintAnimation = Child<tk2dSprite>(root, "hintAnim");
			view.m_SolitaireCard = card;
			view.m_FoundationPilesGameObject = new GameObject("foundations");
			view.m_FoundationPilesGameObject.transform.parent = root.transform;
			// There is one foundation per suit, named after that suit.
			foreach (eCardsSuit suit in new[] { eCardsSuit.HEARTS, eCardsSuit.DIAMONDS, eCardsSuit.CLUBS, eCardsSuit.SPADES })
				Child<FoundationGUI>(view.m_FoundationPilesGameObject, suit.ToString()).m_eCardsSuit = suit;
			view.m_SolitaireCardPileGUI = Enumerable.Range(0, piles).Select(i => Child<SolitaireCardPileGUI>(root, "pile" + i)).ToArray();
			// Pile i is placed at x = (i + 1) * spread. With 7 piles and spread 100 they sit at
			// 100, 200, …, 700. With spread 0 they all sit at the origin.
			for (int i = 0; i < piles; i++)
				view.m_SolitaireCardPileGUI[i].transform.position = new Vector3((i + 1) * spread, 0, 0);
			view.m_StockGUI = Child<StockGUI>(root, "stock");
			game.setPlayer(player);
			root.SetActive(true);
			// Two frames let the deal run before any test inspects the piles.
			EngineLoop.RunFrames(2);
		}

		SolitaireCardGUI Gui(SolitaireCard card)
		{
			// The search includes inactive objects. First throws if no GUI holds the card.
			return view.GetComponentsInChildren<SolitaireCardGUI>(true).First(g => g.SolitaireCard == card);
		}

		/// <summary>
		/// The score is read as label text, so the tests compare strings such as "0" and "1".
		/// </summary>
		string Score { get { return ((tk2dTextMesh)view.m_ScoreGameObject.GetComponent(typeof(ITextComponent))).text; } }

		void Click(SolitaireCard card)
		{
			Gui(card).GetComponent<tk2dUIDragItem>().SimulateClick();
			// One second of engine time lets the move finish before the asserts.
			EngineLoop.RunSeconds(1f);
		}

		void Drag(SolitaireCard card, SolitaireCard onto)
		{
			// The card is released at the world position of the target card's GUI.
			Gui(card).GetComponent<tk2dUIDragItem>().SimulateDrag(Gui(onto).transform.position);
			EngineLoop.RunSeconds(1f);
		}

		static SolitaireCard C(eCardsSuit suit, eCardValue value)
		{
			// Hearts and diamonds are red, clubs and spades black. So C(SPADES, KING) is a black
			// king.
			eCardsColor colour = suit == eCardsSuit.HEARTS || suit == eCardsSuit.DIAMONDS ? eCardsColor.RED : eCardsColor.BLACK;
			return new SolitaireCard(colour, suit, value);
		}

		[Fact]
		public void PilesAndFoundationsAcceptOnlyTheirCards()
		{
			// An empty pile takes only a king. On the black king it then takes the red queen, but
			// not the black queen (same colour) and not the jack (rank not one below).
			var pile = new SolitaireCardPile();
			Assert.False(pile.IsLegalMove(C(eCardsSuit.SPADES, eCardValue.QUEEN)));
			Assert.True(pile.IsLegalMove(C(eCardsSuit.SPADES, eCardValue.KING)));
			pile.AttachCardToPile(C(eCardsSuit.SPADES, eCardValue.KING));
			Assert.True(pile.IsLegalMove(C(eCardsSuit.HEARTS, eCardValue.QUEEN)));
			Assert.False(pile.IsLegalMove(C(eCardsSuit.CLUBS, eCardValue.QUEEN)));
			Assert.False(pile.IsLegalMove(C(eCardsSuit.HEARTS, eCardValue.JACK)));

			// A hearts foundation starts only with the hearts ace and then climbs one rank at a
			// time: two is legal, three is not.
			var foundation = new Foundation(eCardsSuit.HEARTS);
			Assert.False(foundation.IsLegalMove(C(eCardsSuit.HEARTS, eCardValue.TWO)));
			Assert.False(foundation.IsLegalMove(C(eCardsSuit.DIAMONDS, eCardValue.ACE)));
			Assert.True(foundation.IsLegalMove(C(eCardsSuit.HEARTS, eCardValue.ACE)));
			foundation.AttachCardToPile(C(eCardsSuit.HEARTS, eCardValue.ACE));
			Assert.True(foundation.IsLegalMove(C(eCardsSuit.HEARTS, eCardValue.TWO)));
			Assert.False(foundation.IsLegalMove(C(eCardsSuit.HEARTS, eCardValue.THREE)));
		}

		[Fact]
		public void DealThenClickMovesOnlyLegallyAndUndoTakesOneMoveBack()
		{
			Open();
			// Pile i holds i + 1 cards, 28 in all. With 52 card GUIs, that leaves 24 for the
			// stock.
			for (int i = 0; i < 7; i++)
				Assert.Equal(i + 1, view.m_SolitaireCardPileGUI[i].numOfCardsInPile);
			Assert.Equal(52, view.GetComponentsInChildren<SolitaireCardGUI>(true).Length);
			Assert.All(view.m_SolitaireCardPileGUI, p => Assert.True(p.GetTopCard().IsCardShown));

			var tops = view.m_SolitaireCardPileGUI.Select(p => p.GetTopCard()).ToList();
			// The stuck card is a top card with no legal move. Clicking it must leave it in place
			// and score nothing. First throws if every top card can move under the seed set by
			// EngineTest.
			SolitaireCard stuck = tops.First(c => game.FindNextMove(c) == null);
			ICardPile stuckPile = stuck.CardPile;
			Click(stuck);
			Assert.Same(stuckPile, stuck.CardPile);
			Assert.Equal(stuck, stuckPile.GetTopCard());
			Assert.Equal("0", Score);

			SolitaireCard mover = tops.First(c => game.FindNextMove(c) != null && c.CardPile != view.m_SolitaireCardPileGUI[0]);
			SolitaireCardPileGUI from = (SolitaireCardPileGUI)mover.CardPile;
			ICardPile to = game.FindNextMove(mover);
			Click(mover);
			Assert.Same(to, mover.CardPile);
			Assert.Equal(mover, to.GetTopCard());
			SolitaireCard uncovered = from.GetTopCard();
			Assert.True(uncovered.IsCardShown);
			Assert.Equal("1", Score);

			// Undo returns the mover to its pile and turns the uncovered card face down again.
			view.m_UndoButton.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.Same(from, mover.CardPile);
			Assert.Equal(mover, from.GetTopCard());
			Assert.False(uncovered.IsCardShown);

			// Only one move has been made, so a second undo must leave the card where it is and
			// raise nothing.
			view.m_UndoButton.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.Same(from, mover.CardPile);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void DragMovesACardOnlyOntoAPileWhoseMoveIsLegal()
		{
			Open(7, 100);
			SolitaireCardPileGUI[] piles = view.m_SolitaireCardPileGUI;
			// In pile order, this takes the first top card that some other pile accepts, together
			// with that pile.
			var (mover, to) = (from p in piles from c in new[] { p.GetTopCard() } from q in piles where q != p && q.IsLegalMove(c) select (c, q)).First();
			SolitaireCardPileGUI from = (SolitaireCardPileGUI)mover.CardPile;
			// The wrong pile is another pile that refuses the mover. First throws if every pile
			// takes it.
			SolitaireCardPileGUI wrong = piles.First(p => p != from && !p.IsLegalMove(mover));
			Vector3 start = Gui(mover).transform.position;
			int[] counts = piles.Select(p => p.numOfCardsInPile).ToArray();

			// A refused drop sends the card back to its start position and leaves every pile count
			// and the score unchanged.
			Drag(mover, wrong.GetTopCard());
			Assert.Same(from, mover.CardPile);
			Assert.Equal(start, Gui(mover).transform.position);
			Assert.Equal(counts, piles.Select(p => p.numOfCardsInPile));
			Assert.Equal("0", Score);

			SolitaireCard under = to.GetTopCard();
			Drag(mover, under);
			Assert.Same(to, mover.CardPile);
			Assert.Equal(mover, to.GetTopCard());
			// The accepted card lies lower in y than the card it covers.
			Assert.True(Gui(mover).transform.position.y < Gui(under).transform.position.y);
			Assert.True(from.GetTopCard().IsCardShown);
			Assert.Equal("1", Score);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>A card released across two piles that both take it (the left corners over one, the right corners over the
		/// other) moves once, onto one of them, and one undo brings it back.</summary>
		[Fact]
		public void DropAcrossTwoPilesThatBothTakeTheCardMovesItOnce()
		{
			UnityEngine.Random.InitState(10);   // two neighbouring piles show a king of one colour, a third pile a queen
			Open(7, 100);
			SolitaireCardPileGUI[] piles = view.m_SolitaireCardPileGUI;
			// Looks for a top card and a pair of neighbouring piles, n and n + 1, that both accept
			// it and that are not the card's own pile.
			var (mover, i) = (from p in piles from n in Enumerable.Range(0, piles.Length - 1) let c = p.GetTopCard()
				where p != piles[n] && p != piles[n + 1] && piles[n].IsLegalMove(c) && piles[n + 1].IsLegalMove(c) select (c, n)).First();
			SolitaireCardPileGUI from = (SolitaireCardPileGUI)mover.CardPile;

			// The card is released at the midpoint of the two top cards. With piles at x = 100 and
			// 200, the release point is x = 150. A 60-wide card then spans 120–180, overlapping
			// the left card (70–130) and the right card (170–230).
			Gui(mover).GetComponent<tk2dUIDragItem>().SimulateDrag((Gui(piles[i].GetTopCard()).transform.position + Gui(piles[i + 1].GetTopCard()).transform.position) / 2);
			EngineLoop.RunSeconds(1f);
			// Either pile is accepted, and the score of "1" shows that only one move was counted.
			Assert.Contains(mover.CardPile, new ICardPile[] { piles[i], piles[i + 1] });
			Assert.Equal("1", Score);

			view.m_UndoButton.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.Same(from, mover.CardPile);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void StockTurnsCardsToTheWasteAndRewindsWhenEmpty()
		{
			Open();
			StockGUI stock = view.m_StockGUI;
			// Before any deck click, the stock shows no card.
			Assert.Null(stock.GetTopCard());

			// The asserts follow each deck click without running engine time.
			view.m_DeckButton.SimulateClick();
			SolitaireCard first = stock.GetTopCard();
			Assert.True(first.IsCardShown);
			view.m_UndoButton.SimulateClick();
			Assert.Null(stock.GetTopCard());
			Assert.False(first.IsCardShown);

			// Twenty-four clicks turn the 24 stock cards left after the 28-card deal.
			for (int i = 0; i < 24; i++)
				view.m_DeckButton.SimulateClick();
			Assert.Equal(24, view.GetComponentsInChildren<SolitaireCardGUI>(true).Count(g => (object)g.CardPile == stock && g.SolitaireCard.IsCardShown));
			// The next click rewinds the stock, so no stock card is shown.
			view.m_DeckButton.SimulateClick();
			Assert.Null(stock.GetTopCard());
			Assert.DoesNotContain(view.GetComponentsInChildren<SolitaireCardGUI>(true), g => (object)g.CardPile == stock && g.SolitaireCard.IsCardShown);
			// Turning again shows the same first card, so the order survives the rewind.
			view.m_DeckButton.SimulateClick();
			Assert.Equal(first, stock.GetTopCard());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ClearingTheStockToTheFoundationsWinsShowsThePopUpAndDealsAgain()
		{
			// With no tableau piles, the win has to come from the stock alone.
			Open(0);
			StockGUI stock = view.m_StockGUI;
			FoundationGUI[] foundations = view.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>();
			// The 2000-click cap stops a hang. The loop ends as soon as the win popup exists.
			for (int click = 0; click < 2000 && Object.FindObjectOfType<SolitaireWinPopUp>() == null; click++)
			{
				SolitaireCard top = stock.GetTopCard();
				// Clicks the top card when some foundation takes it, and otherwise turns the deck.
				if (top != null && foundations.Any(f => f.IsLegalMove(top)))
					Click(top);
				else
					view.m_DeckButton.SimulateClick();
				EngineLoop.Step();
			}
			// Three seconds let the win popup appear before it is checked.
			EngineLoop.RunSeconds(3f);

			SolitaireWinPopUp popup = Object.FindObjectOfType<SolitaireWinPopUp>();
			Assert.NotNull(popup);
			Assert.All(foundations, f => Assert.True(f.IsFoundationComplete()));
			Assert.Equal(Score, popup.displayedScoreProp.ToString());

			// A new game resets the score and empties the foundations. It also leaves exactly 52
			// card GUIs, not old ones alongside new ones.
			popup.m_NewGameButton.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.Equal("0", Score);
			Assert.All(foundations, f => Assert.Null(f.GetTopCard()));
			Assert.Equal(52, view.GetComponentsInChildren<SolitaireCardGUI>(true).Length);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
