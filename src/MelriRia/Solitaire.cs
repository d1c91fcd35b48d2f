/*
 * Runs one solitaire game. Start deals cards into the tableau piles and the stock and hooks up the
 * buttons. Each card's GUI sends taps and drops to onCardPressed and onCardDropped, which choose a
 * target pile through IsLegalMove and pass it to MoveCardsToPile. That method moves the chosen
 * card together with every card above it, records the move for undo, and turns up the newly
 * exposed card. Once no face-down tableau card remains, it starts a timed auto-complete coroutine.
 * While that coroutine runs, the shared flag m_IsAnimated makes the input handlers return early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace MelriRia
{
	public class Solitaire : AbstractStage
	{
		public AudioClip		m_clickSound;

		private CardDeck		m_CardDeck;
		private SolitaireDisplayer m_SolitaireDisplayer;
		/// <summary>
		/// Undo history. onUndoPressed clears the whole stack after popping one move, so at most
		/// the latest move can be undone.
		/// </summary>
		private	Stack<SolitaireMove>	m_StackMoves;
		private	List<SolitaireCard>		m_CardsList;
		/// <summary>
		/// Set true by every recorded move and false after an undo or reset. Together with the
		/// cleared stack, this allows one undo per move.
		/// </summary>
		private bool			m_CanUndo = true;
		private Player player;
		/// <summary>
		/// True while auto-complete runs. Input handlers ignore events while it is set, and
		/// MoveCardsToPile skips its immediate win check.
		/// </summary>
		private bool m_IsAnimated;
		public string m_stageName;
		
		/// <summary>
		/// Shown as the score and reported to analytics on reset. Undos also increase it, both
		/// through MoveCardsToPile and explicitly for stock undos.
		/// </summary>
		private int m_GameMoves;

		void Start ()
		{
			// The displayer must be fetched before createNewSolitaireGame, which reads its piles
			// and stock.
			m_SolitaireDisplayer =  GetComponent<SolitaireDisplayer>();

			m_StackMoves = new Stack<SolitaireMove>();
			m_CardsList = new List<SolitaireCard>();
			createNewSolitaireGame();

			m_SolitaireDisplayer.m_DeckButton.OnClick += onDeckPressed;
			m_SolitaireDisplayer.m_MoreGamesButton.OnClick += onMoreGamesPressed;
			m_SolitaireDisplayer.m_UndoButton.OnClick += onUndoPressed;
			m_SolitaireDisplayer.m_NewGameButton.OnClick += onNewGamePressed;

			m_stageName = GetComponent<SolitaireStageSettings>().Tag;
		}

		/// <summary>
		/// Foundations are tried before tableau piles, and tableau piles in array order. The first
		/// pile that accepts the card wins, and null means no legal target.
		/// </summary>
		public ICardPile FindNextMove(SolitaireCard i_SolitaireCard)
		{
			FoundationGUI[] solitaireFoundationGUI = m_SolitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>();

			//Check if we can move the card to foundation pile
	     	foreach(FoundationGUI foundationList in solitaireFoundationGUI)
			{
				if(IsLegalMove(i_SolitaireCard, foundationList))
				{
					return foundationList;
				}
			}

			// Try to move it to one of the solitaire card piles
			for(int i = 0; i < m_SolitaireDisplayer.m_SolitaireCardPileGUI.Length; i++)
			{
				if(IsLegalMove(i_SolitaireCard, m_SolitaireDisplayer.m_SolitaireCardPileGUI[i]))
				{
					return m_SolitaireDisplayer.m_SolitaireCardPileGUI[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Only face-down cards in tableau (PILE) piles count, so face-down stock cards do not
		/// block this. An empty card list gives true.
		/// </summary>
		private bool isAllCardsReaveled() {
			foreach(SolitaireCard card in m_CardsList) {
				if(!card.IsCardShown && card.CardPile.GetPileType() == eCardPileType.PILE) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// From a tableau pile, only the top card may go to a foundation, while stock cards skip
		/// this check here. Every other case is left to the target pile's own rule.
		/// </summary>
		private bool IsLegalMove(SolitaireCard i_SolitaireCard, ICardPile i_ToCardPile)
		{
			ICardPile currentCardPile = i_SolitaireCard.CardPile; //Get the original Pile of the Card
			SolitaireCard topCard = currentCardPile.GetTopCard(); // get the Top Card of the Originial Pile

			//We can't move something from the middle of the solitaire deck to a foundation pile
			if(i_ToCardPile.GetPileType() == eCardPileType.FOUNDATION  &&
			   currentCardPile.GetPileType() != eCardPileType.STOCK    &&
			   !i_SolitaireCard.Equals(topCard))
			{
				return false;
			}

			return i_ToCardPile.IsLegalMove(i_SolitaireCard);
		}

		/// <summary>
		/// Makes at most one move per call and reports whether it moved. The candidates are a
		/// face-up tableau card, or the face-up top card of the stock, that some foundation
		/// accepts, searched in m_CardsList order.
		/// </summary>
		private bool AutoComplete()
		{
			foreach(SolitaireCard card in m_CardsList) {
				FoundationGUI[] solitaireFoundationGUI = m_SolitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>();
				foreach(FoundationGUI foundationList in solitaireFoundationGUI) {
					if(card.IsCardShown && 
					   card.CardPile.GetPileType() == eCardPileType.PILE &&
					   IsLegalMove(card, foundationList)) {
						MoveCardsToPile(card, foundationList, false, true);
						return true;
					} else if(card.IsCardShown &&
					          card.CardPile.GetPileType() == eCardPileType.STOCK &&
					          card.CardPile.GetTopCard().Equals(card) &&
							  IsLegalMove(card, foundationList)) {
						MoveCardsToPile(card, foundationList, false, true);
						return true;		          
					}
				}
			}
			return false;
		}

		private void startAutoComplete() {
			StartCoroutine(autoCompleteCoroutine());
		}

		/// <summary>
		/// Pauses 0.3 s, then keeps calling AutoComplete with a 0.3 s gap until no card fits. If
		/// the game is won, it waits 1 s and plays the win animation. It then re-enables the cards
		/// and clears m_IsAnimated.
		/// </summary>
		IEnumerator autoCompleteCoroutine() {
			yield return new WaitForSeconds(0.3f);
			while(AutoComplete()) {
				yield return new WaitForSeconds(0.3f);
			}
			if(IsGameWon()) {
				yield return new WaitForSeconds(1.0f);
				m_SolitaireDisplayer.WinAnimation(m_GameMoves, resetGame);
			}
			m_SolitaireDisplayer.SetAllCardActive(true);
			m_IsAnimated = false;
		}

		/// <summary>
		/// isUndo suppresses recording of the move, and isClicked is passed through to the
		/// displayer's placement. Every call counts as a game move, undos included.
		/// </summary>
		private void MoveCardsToPile(SolitaireCard i_SolitaireCard, ICardPile i_ToCardPile, bool isUndo, bool isClicked)
		{
			increaseGameMoves();

			// We need to stack all the cards until we reach the card that we started move with
			Stack<SolitaireCard> cardsList = new Stack<SolitaireCard>();

			ICardPile	i_FromCardPile = i_SolitaireCard.CardPile;
			SolitaireCard topCard	  = i_FromCardPile.GetTopCard();

			// Cards above the chosen one are detached from the top down and pushed, then the
			// chosen card is pushed last. For a pile 7,6,5 with 7 chosen, the pushes are 5,6,7 and
			// the pops are 7,6,5, so the run keeps its order on the new pile.
			while(topCard != null && !topCard.Equals(i_SolitaireCard))
			{
				i_FromCardPile.DetachCardFromPile(topCard);
				cardsList.Push(topCard);
				topCard = i_FromCardPile.GetTopCard();
			}

			//Thats the card that we want to move from one pile to another
			i_FromCardPile.DetachCardFromPile(i_SolitaireCard);
			cardsList.Push(i_SolitaireCard);

			//Move all the cards to their new pile
			while(cardsList.Count > 0)
			{
				SolitaireCard currentSolitaireCard = cardsList.Pop();
				MoveCardToPile(currentSolitaireCard, i_FromCardPile, i_ToCardPile, isClicked);
			}
			// After the removal, this is the card newly exposed on the source pile, or null if the
			// pile is empty.
			topCard = i_FromCardPile.GetTopCard();
			//Check if we need to save the moves in a Stack datastructure
			if(!isUndo)
			{
				SolitaireMove newSolitaireMove = new SolitaireMove(i_SolitaireCard, i_FromCardPile, i_ToCardPile);
				if(i_FromCardPile.GetPileType() == eCardPileType.PILE &&
				   topCard != null && !topCard.IsCardShown)
				{
					// Remembers a face-down card that is about to be turned up, so an undo can
					// turn it back down.
					newSolitaireMove.FlipedCard = topCard;
				}
				m_StackMoves.Push(newSolitaireMove);
				m_CanUndo = true;
			}
			//Check if we need to flip other card if the pile type is a Card Solitaire PIle
			if(topCard != null && i_FromCardPile.GetPileType() == eCardPileType.PILE && !topCard.IsCardShown)
			{
				m_SolitaireDisplayer.FlipCardAndSetActive(topCard, true);
			}
			
			// When the last face-down tableau card has been exposed, card input is disabled and
			// the coroutine finishes the game.
			if(isAllCardsReaveled() && !m_IsAnimated) {
				m_IsAnimated = true;
				m_SolitaireDisplayer.SetAllCardActive(false);
				startAutoComplete();
			}

			// The direct win check runs only outside auto-complete, because the coroutine does its
			// own check.
			if(IsGameWon() && !m_IsAnimated) {
				m_SolitaireDisplayer.WinAnimation(m_GameMoves, resetGame);
			}
		}

		/**
		 * function that moves the card to a given cardpile
		 * */
		private void MoveCardToPile(SolitaireCard i_SolitaireCard,ICardPile i_FromCardPile, ICardPile i_ToCardPile, bool isClicked)
		{
			// Set it on the top of the i_ToCardPile
			// Set the Top Of the i_ToCardPile as the current card

			m_SolitaireDisplayer.PlaceCardOnTopPile(i_SolitaireCard, i_ToCardPile, isClicked);
			// Attach happens after placement, and CardPile is set last so the card's pile
			// reference matches the pile that now holds it.
			i_ToCardPile.AttachCardToPile(i_SolitaireCard);
			i_SolitaireCard.CardPile = i_ToCardPile;
		}

		/// <summary>
		/// GetNextCard returns null when the stock is exhausted; the stock's deck position is then
		/// reset and no move is counted.
		/// </summary>
		private void onDeckPressed() {
			if(m_IsAnimated) {
				return;
			}

			SolitaireCard topCard = m_SolitaireDisplayer.m_StockGUI.GetNextCard();
			if(topCard != null)
			{
				increaseGameMoves();
				// From and to are both the card's current pile, so undo recognizes this as a stock
				// move by ToPile's type.
				SolitaireMove newSolitaireMove = new SolitaireMove(topCard, topCard.CardPile, topCard.CardPile);
				m_StackMoves.Push(newSolitaireMove);
				m_CanUndo = true;
				if(!topCard.IsCardShown) 
				{
					newSolitaireMove.FlipedCard = topCard;
					m_SolitaireDisplayer.FlipCard(topCard);
				}
				m_SolitaireDisplayer.SetCardWastePosition(topCard);
			}
			else
			{
				m_SolitaireDisplayer.m_StockGUI.ResetDeckPosition();
			}			
		}

		private void onMoreGamesPressed() {
			SoundManager.sharedManager().playEffect(m_clickSound);
			// Once the ad manager supplies the images, opens the more-games screen and loads its
			// tiles; the close and launch callbacks do nothing.
			AdManager.instance.showMoreGames((Texture2D background, List<Texture2D> textures) => {
				var loader = new ScreenLauncher("MoreGamesScreen", "solitaire", screen => {
					var moreGamesScreen = screen.GetComponentInParent<MoreGamesScreen>();
					var moreGamesList = AdManager.instance.getMoreGamesTilesList();
					moreGamesScreen.loadMoreGames(moreGamesList, textures, background);
					moreGamesScreen.OnClose = (() => 
					{
					});
				});
				loader.Launch(() => {
				});
			});
		}

		/// <summary>
		/// Pops the latest move and then clears the history. A second press therefore shakes the
		/// button until a new move is recorded.
		/// </summary>
		private void onUndoPressed() {
			if(m_IsAnimated) {
				return;
			}

			SoundManager.sharedManager().playEffect(m_clickSound);
			if(m_StackMoves.Count > 0 && m_CanUndo)
			{
				m_CanUndo = false;
				SolitaireMove botSolitaireMove = m_StackMoves.Pop();
				//if the card were in the Stock, flip it back
				if(botSolitaireMove.ToPile.GetPileType() == eCardPileType.STOCK)
				{
					// Stock draws are reversed by the displayer alone and still count as a move.
					m_SolitaireDisplayer.UndoStockMove();
					increaseGameMoves();
				}
				else 
				{
					if(botSolitaireMove.FlipedCard != null) 
					{
						// The exposed card is turned back down before the run returns to its
						// source pile.
						m_SolitaireDisplayer.FlipCardAndSetActive(botSolitaireMove.FlipedCard, false);
					}

					// Moving the same card back also carries every card that now sits above it.
					MoveCardsToPile(botSolitaireMove.SolitaireCard, botSolitaireMove.FromPile, true, true);
				}
				
				m_StackMoves.Clear();

			}
			else
			{
				m_SolitaireDisplayer.ShakeUndoButton();
			}
		}

		private void onNewGamePressed() {
			if(!m_IsAnimated) {
				resetGame();
			}
		}

		private void onCardPressed(SolitaireCard i_solitaireCard)
		{
			if(m_IsAnimated) {
				return;
			}

			// Tapping a face-down card only turns it over. No move is counted or recorded.
			if(!i_solitaireCard.IsCardShown)
			{
				m_SolitaireDisplayer.FlipCard(i_solitaireCard);
				return;
			}

			ICardPile nextCardPile = FindNextMove(i_solitaireCard);
			if(nextCardPile != null)
			{
				MoveCardsToPile(i_solitaireCard, nextCardPile, false, true);
			}
			else
			{
				// ShakeCard the card to illustrate it can't be moved anywhere
				m_SolitaireDisplayer.ShakeCard(i_solitaireCard);
			}
		}

		/// <summary>
		/// go is an object hit by one of the dropped card's rays. A hit card stands for the pile it
		/// sits in. If nothing matches or the move is illegal, the card stays where it was.
		/// </summary>
		private void onCardDropped(SolitaireCard i_solitaireCard, GameObject go)
		{
			if(m_IsAnimated) {
				return;
			}

			ICardPile foundCardPile = null;

			//Check the Raycast Hit
			if(go != null)
			{
				SolitaireCardGUI solitaireCardGUI = go.GetComponent<SolitaireCardGUI>();
				ICardPile cardPile = (ICardPile)go.GetComponent(typeof(ICardPile));
				if(solitaireCardGUI != null)
				{
					foundCardPile = solitaireCardGUI.CardPile;
				}
				else if(cardPile != null) 
				{
					foundCardPile = cardPile;
				}	
			}

			if(foundCardPile != null)
			{
				// Dropping on any foundation tries every foundation, so the card lands on
				// whichever one accepts it, not necessarily the one that was hit.
				if(foundCardPile.GetPileType() == eCardPileType.FOUNDATION)
				{
					FoundationGUI[] solitaireFoundationGUI = m_SolitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>();
					
					//Check if we can move the card to foundation pile
					foreach(FoundationGUI foundationList in solitaireFoundationGUI)
					{
						if(IsLegalMove(i_solitaireCard, foundationList))
						{
							MoveCardsToPile(i_solitaireCard, foundationList, false, false);
							return;
						}
					}
				}

				// Try to move it to one of the solitaire card piles
				if(IsLegalMove(i_solitaireCard, foundCardPile))
				{
					MoveCardsToPile(i_solitaireCard, foundCardPile, false, false);
					return;
				}
			}
		}

		/** IsGameWon
		 * We use this method to know if we won, that happens every time we
		 * move a card to the foundation pile so we know if it's a winning
		 * move 
		 */
		private bool IsGameWon()
		{
			bool isGameWon = true;
			FoundationGUI[] foundations = m_SolitaireDisplayer.m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>();
			
			foreach(FoundationGUI foundationPile in foundations)
			{
				// Every foundation must report complete. If no foundation is found, the result is
				// true.
				isGameWon = foundationPile.IsFoundationComplete() && isGameWon;
			}
			return isGameWon;
		}

		private void resetGame()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// Analytics are built before the counters are cleared, so they describe the finished
			// game.
			dict.Add("movesPlayed", m_GameMoves.ToString());
			dict.Add("isGameWon", IsGameWon().ToString());
	
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("SOLITAIRE_NEW_GAME", dict);
			m_CanUndo = false;
			m_GameMoves = 0;
			m_SolitaireDisplayer.resetGame();
			m_StackMoves.Clear();
			// New game stuff
			m_CardsList.Clear();
			createNewSolitaireGame();
		}

		/// <summary>
		/// Tableau pile i receives i+1 cards, so with seven piles 1+2+…+7 = 28 cards are dealt
		/// there and the rest go to the stock. m_CardsList must be empty beforehand, as resetGame
		/// ensures.
		/// </summary>
		private void createNewSolitaireGame() {
			// init card deck
			m_CardDeck = new CardDeck();

			// init card piles
			for(int i = 0; i < m_SolitaireDisplayer.m_SolitaireCardPileGUI.Length; i++)
			{
				for(int j = 0; j < i + 1; j++)
				{
					SolitaireCard cardPileCard = m_CardDeck.GetCardFromPile();
					m_CardsList.Add(cardPileCard);
					SolitaireCardGUI cardGUI = m_SolitaireDisplayer.createSolitaireGameObject(cardPileCard);
					cardGUI.OnCardPressed += onCardPressed;
					cardGUI.OnCardDropped += onCardDropped;
					m_SolitaireDisplayer.PlaceCardOnTopPile(cardPileCard, m_SolitaireDisplayer.m_SolitaireCardPileGUI[i], false);
					m_SolitaireDisplayer.m_SolitaireCardPileGUI[i].AttachCardToPile(cardPileCard);
					m_SolitaireDisplayer.FlipCardAndSetActive(cardPileCard, false);
					

					cardPileCard.CardPile = m_SolitaireDisplayer.m_SolitaireCardPileGUI[i];
				}
			}
			
			//Init stock card deck
			while(!m_CardDeck.IsDeckEmpty())
			{
				SolitaireCard stockCard = m_CardDeck.GetCardFromPile();
				m_CardsList.Add(stockCard);
				m_SolitaireDisplayer.m_StockGUI.AttachCardToPile(stockCard);
				SolitaireCardGUI cardGUI = m_SolitaireDisplayer.createSolitaireGameObject(stockCard);
				cardGUI.OnCardPressed += onCardPressed;
				cardGUI.OnCardDropped += onCardDropped;
				m_SolitaireDisplayer.FlipCardAndSetActive(stockCard, true);
				stockCard.CardPile = m_SolitaireDisplayer.m_StockGUI;
				m_SolitaireDisplayer.PlaceCardToStock(stockCard);
			}

			// Flip top cards of the pile deck
			for(int i = 0; i < m_SolitaireDisplayer.m_SolitaireCardPileGUI.Length; i++)
			{
				// Turned after the full deal, so only each pile's last card is face up.
				SolitaireCard topCard = m_SolitaireDisplayer.m_SolitaireCardPileGUI[i].GetTopCard();
				m_SolitaireDisplayer.FlipCardAndSetActive(topCard, true);
			}

			m_SolitaireDisplayer.m_StockGUI.ResetDeckPosition();
		}

		private void increaseGameMoves() {
			m_GameMoves++;
			m_SolitaireDisplayer.SetScoreText(m_GameMoves.ToString());
		}

		/// <summary>
		/// Removes the four button handlers added in Start.
		/// </summary>
		void OnDestroy() {
			m_SolitaireDisplayer.m_DeckButton.OnClick -= onDeckPressed;
			m_SolitaireDisplayer.m_MoreGamesButton.OnClick -= onMoreGamesPressed;
			m_SolitaireDisplayer.m_UndoButton.OnClick -= onUndoPressed;
			m_SolitaireDisplayer.m_NewGameButton.OnClick -= onNewGamePressed;
		}
		
		public override void setPlayer(Player player) {
			this.player = player;
		}
		
		public override string getStageName(){
			return m_stageName;
		}
	}
}
