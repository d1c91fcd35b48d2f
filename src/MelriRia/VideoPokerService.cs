/*
 * Runs a five-card video poker round with a double-up side game as a Unity stage component. Awake
 * picks the theme and deck from the stage name and wires the button and card callbacks, and Start
 * loads the bet options, balance and level from the player. The draw button is a state machine
 * over m_drawButtonState: DEAL charges the bet and flips five cards, and DRAW replaces the unheld
 * cards and evaluates the hand after a one-second pause. That result leads either to onWin (a win
 * layer, TAKE WIN and a double-up offer) or to onNoWin (the cards stay on the table until the next
 * deal). Every balance change goes through updateBalance, which refuses a debit larger than the
 * balance and tweens the displayed number up; level-up bonuses, coin store purchases and
 * no-more-coins offers credit coins through it too.
 */
using System;
using TMPro;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia{
	public class VideoPokerService : AbstractStage{
		
		/// <summary>
		/// Several loops use the literal 5 instead of this constant, so the two have to stay equal.
		/// </summary>
		private const int HAND_SIZE = 5;
		/// <summary>
		/// Selects the pay table in Awake and the deuces-wild special cases where hands are
		/// evaluated and results are classified.
		/// </summary>
		private eVideoPokerThemes m_theme;
		public string m_stageName;
		private IVideoPokerDeck m_deck;
		private IVideoPokerDeck m_doubleUpDeck;
		private VideoPokerHand m_hand;
		/// <summary>
		/// Per-card hold flags, indexed like m_cards; toggled by onCardHold and reassigned each
		/// time a hand is evaluated.
		/// </summary>
		private bool[] m_holds;
		public GameObject[] m_cards;
		private VideoPokerCardController[] m_cardsControllers;
		private bool m_isFinishedRound;
		public GameObject m_doubleUpButton;
    
		public GameObject drawButton;
		private tk2dUIItem m_drawButton;
		/// <summary>
		/// Drives onDrawPressed: DEAL goes to DRAW, and DRAW ends in TAKE_WIN after a win or
		/// DEAL_CARDS_VISIBLE after a loss.
		/// </summary>
		private eStatesDrawButton m_drawButtonState;
		private TextMeshPro drawButtonText;
		private VideoPokerButtonController m_drawController;
		private VideoPokerButtonController m_doubleUpController;
		private bool m_isDrawDisabled;
		private bool m_isDoubleUpDisabled;
		private bool m_isFirstDraw = true;

		/// <summary>
		/// Keyed by hand result; each entry supplies the log Message and the BetMultiplayer used in
		/// onWin.
		/// </summary>
		private Dictionary<ePokerResult, VideoPokerPayTableAttributeData> m_payTableDictionary;
		public GameObject m_userLog;
		private TextMeshPro m_userLogText;
		private VideoPokerCard m_dealerCard;

		public GameObject m_payTableButon;
		public GameObject m_payTable;

		private Player m_player;
		private int m_maxBet;
		/// <summary>
		/// Index into m_betOptions, persisted on the player through setLastBetIndex.
		/// </summary>
		private int m_betIndex;

		public TextMeshPro m_betText;
		public GameObject m_betPlusButton;
		private VideoPokerButtonController m_betPlusButtonController;
		public GameObject m_betMinusButton;
		private VideoPokerButtonController m_betMinusButtonController;
		/// <summary>
		/// Base bets unlocked for the player's level; every displayed or charged bet is the entry
		/// times m_betFactor.
		/// </summary>
		private List<int> m_betOptions;
		/// <summary>
		/// Mirror the bet buttons' disabled state so the click handlers can ignore presses without
		/// asking the controllers.
		/// </summary>
		private bool m_plusDisabled;
		private bool m_MinusDisabled;

		/// <summary>
		/// Pending win for the round: set in onWin, doubled or zeroed by double-up, and credited by
		/// onTakeWin.
		/// </summary>
		private int m_win;
		public GameObject m_winAmountLabel;
		public TextMeshPro m_winLabelText;
		public TextMeshPro m_winAmountText;
		public TextMeshPro m_balanceText;
		private bool isBalanceChangeRunning;
		public int m_betFactor;
		public tk2dUIProgressBar m_scoreProgressBar;
		public GameObject m_levelLabel;
		public GameObject m_scoreLabel;
		public MelriRia.GUI.GUILevelComponent m_guiLevelComponent;
		public GameObject m_moreCoinsButton;
		private VideoPokerButtonController m_moreCoinsButtonController;
		private DynamicNoMoreCoins dynamicNoMoreCoins;

		
		public GameObject m_homeButton;
		private tk2dUIItem m_homeButtonUIItem;
		private VideoPokerButtonController m_homeButtonController;

		/// <summary>
		/// Shown by openNoMoreCoins when neither the dynamic offer nor the coin store can be
		/// displayed.
		/// </summary>
		public static readonly string NO_MORE_COINS_TEXT = "Oops... Not enough coins for this bet. Connect to the" +
		                                                   " internet to shop in the coin store or wait for your FREE " +
		                                                   "BONUS to recharge.";

		public GameObject m_levelUpPopup;

		/// <summary>
		/// Value currently drawn in the balance label; it can lag behind the player's real balance
		/// while a tween runs.
		/// </summary>
		private long m_displayedBalance;

		/// <summary>
		/// setBalance tweens this property by the name "balance", so the property name and that
		/// string have to match.
		/// </summary>
		public long balance {
			set {
				m_displayedBalance = value;
				m_balanceText.text = Tools.getNumericFormatString (value);
			}

			get { return m_displayedBalance;}
		}
		private GoTween m_balanceTween;
		public GameObject m_winLayer;
		private GameObject winLayerObject;
		private bool m_isOnWinExperiance;
		public GameObject m_specialWinPrefab;

		public GameObject m_dealer;
		/// <summary>
		/// Captured in Awake so that resetHand can slide each card back to its starting place.
		/// </summary>
		private Vector3[] m_originalCardsPosition;
		public AudioClip m_doubleUpWinSound;
		public AudioClip m_doubleUpLoseSound;
		public AudioClip m_cardSlideSound;

		/// <summary>
		/// A fresh GUID for each deal, set as a shared analytics parameter so later events belong
		/// to that spin.
		/// </summary>
		private string m_spinId;
		private bool m_DebugRoyalFlush;
		public GameObject m_debugMenu;
		public GameObject m_DebugRoyalFlushButton;

		/// <summary>
		/// Start reads m_player immediately, so this must be called before Start runs.
		/// </summary>
		public override void setPlayer(Player player){
			m_player = player;
		}

		public override string getStageName(){ return m_stageName; }

		void Awake(){

			if (m_stageName == "jacksorbetter") {
				m_theme = eVideoPokerThemes.JACKS_OR_BETTER;
				m_deck = new JacksOrBetterDeck ();
			} else if (m_stageName == "duceswild") {
				m_theme = eVideoPokerThemes.DUCES_WILD;
				m_deck = new DucesWildDeck ();

			}

			// The double-up game always uses a Jacks or Better deck, whatever the stage theme is.
			m_doubleUpDeck = new JacksOrBetterDeck ();

			m_cardsControllers = new VideoPokerCardController[HAND_SIZE];
			for(int i = 0; i < HAND_SIZE; i++){
				m_cardsControllers [i] = m_cards [i].GetComponent<VideoPokerCardController> ();
				// Each card controller reports hold taps through onCardHold with its own index.
				m_cardsControllers [i].registerToNotifyHold (onCardHold);
				m_cardsControllers [i].setDoubleUp (false);
			}
			m_drawButton = drawButton.GetComponent<tk2dUIItem> ();
			m_drawButton.OnClick += onDrawPressed;
			drawButtonText = drawButton.GetComponentInChildren<TextMeshPro> ();
			drawButtonText.text = "DEAL";
			
			m_payTableDictionary = VideoPokerPayTableData.getPayTableData (m_theme);
			m_userLogText = m_userLog.GetComponentInChildren<TextMeshPro> ();
			m_userLogText.text = "TAP DEAL TO PLAY";
			m_doubleUpButton.SetActive (false);
			m_doubleUpButton.GetComponent<tk2dUIItem>().OnClick += onDoubleUp;
			m_drawController = drawButton.GetComponent<VideoPokerButtonController> ();
			m_doubleUpController = m_doubleUpButton.GetComponent<VideoPokerButtonController> ();



			
			m_betPlusButtonController = m_betPlusButton.GetComponent<VideoPokerButtonController> ();
			m_betMinusButtonController = m_betMinusButton.GetComponent<VideoPokerButtonController> ();


			m_winAmountLabel.SetActive (false);
			m_winLabelText.text = String.Empty;
			m_winAmountText.text = String.Empty;


			
			m_guiLevelComponent = new MelriRia.GUI.GUILevelComponent(m_scoreProgressBar,
				m_levelLabel.GetComponent<ITextComponent>(), m_scoreLabel.GetComponent<ITextComponent>());

			m_payTableButon.GetComponent<tk2dUIItem> ().OnClick += onPayTableClick;


			m_moreCoinsButton.GetComponent<tk2dUIItem>().OnClick += pressCoinStore;
			m_moreCoinsButtonController = m_moreCoinsButton.GetComponent<VideoPokerButtonController> ();

			m_homeButtonUIItem = m_homeButton.GetComponent<tk2dUIItem>();
			m_homeButtonController = m_homeButton.GetComponent<VideoPokerButtonController>();
			m_homeButtonUIItem.OnClick += ExitStage;

			m_drawButtonState = eStatesDrawButton.DEAL;

			// Copied into new vectors so later moves of the transforms do not change the stored
			// home positions.
			m_originalCardsPosition = new Vector3[5];
			for (int i = 0; i < 5; i++) {
				m_originalCardsPosition [i] = new Vector3  (m_cards [i].transform.position.x,
					m_cards [i].transform.position.y,
					m_cards [i].transform.position.z);
			}

			m_DebugRoyalFlush = false;
			
			m_DebugRoyalFlushButton.GetComponent<tk2dUIItem> ().OnClick += onDebugRoyalFlush;

			m_betPlusButton.GetComponent<tk2dUIItem> ().OnClick += onPlusButtonClick;
			m_betMinusButton.GetComponent<tk2dUIItem> ().OnClick += onMinusButtonClick;

			// Creates a spin id before the first deal so events reported before it still carry
			// one.
			m_spinId = Guid.NewGuid ().ToString ();
			AnalyticsManager.sharedManager ().setSharedParameter ("spin_id", m_spinId);
			SoundManager.sharedManager ().LoadSpinSound (m_stageName, "spin_sound");
			SoundManager.sharedManager ().playSpinSound ();


		}

		void Start(){
			// m_betIndex is used directly as an index, so the stored last bet index must be within
			// the unlocked options; for example, options [1, 5, 10] with factor 10 and index 1
			// show 50.
			m_betOptions = LevelComponent.getBetsUnlockedForLevel (m_player.getLevel ());
			m_betIndex = (int)m_player.getLastBetIndex();
			m_betText.text = Tools.getNumericFormatString (m_betOptions [m_betIndex] * m_betFactor);
			checkBetState ();
			m_balanceText.text = Tools.getNumericFormatString (m_player.getBalance ());
			m_guiLevelComponent.setLevel(m_player.getLevel());
			m_guiLevelComponent.setScore(m_player.getScore(),m_player.getLevel());
			dynamicNoMoreCoins = new DynamicNoMoreCoins ();
			dynamicNoMoreCoins.pollServer (m_player);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("NO_MORE_COINS");
		}

		private void onPayTableClick(){
			Instantiate (m_payTable);
		}

		#region Bet events
		/// <summary>
		/// For example, with 4 options, index 2 becomes 3, and then the plus button is disabled
		/// because 3 equals Count - 1; minus is re-enabled if it was off.
		/// </summary>
		private void onPlusButtonClick(){
			if (m_betIndex == m_betOptions.Count - 1 || m_plusDisabled) {
				return;
			}

			m_betIndex++;
			m_player.setLastBetIndex (m_betIndex);
			changeBetColor ();
			m_betText.text = Tools.getNumericFormatString (m_betOptions [m_betIndex] * m_betFactor);
			if(m_betMinusButtonController.isDisabled()){
				disableMinusButton (false);
			}

			if (m_betIndex == m_betOptions.Count - 1) {
				disablePlusButton (true);
			}
		}

		/// <summary>
		/// Mirror of onPlusButtonClick: moves one option down, re-enables plus and disables minus
		/// on reaching index 0.
		/// </summary>
		private void onMinusButtonClick(){
			if (m_betIndex == 0 || m_MinusDisabled) {
				return;
			}

			m_betIndex--;
			m_player.setLastBetIndex (m_betIndex);
			changeBetColor ();
			m_betText.text = Tools.getNumericFormatString (m_betOptions [m_betIndex] * m_betFactor);
			if(m_betPlusButtonController.isDisabled()){
				disablePlusButton (false);
			}

			if(m_betIndex == 0){
				disableMinusButton (true);
			}
		}

		/// <summary>
		/// Red marks a bet the balance cannot cover; the deal is still attempted, and updateBalance
		/// rejects it.
		/// </summary>
		private void changeBetColor(){
			if(m_betOptions[m_betIndex] * m_betFactor > m_player.getBalance()){
				m_betText.color = Color.red;
			}else{
				m_betText.color = Color.white;
			}
		}

		private void disablePlusButton(bool toDisable){
			m_plusDisabled = toDisable;
			m_betPlusButtonController.setDisabled (toDisable);
		}

		private void disableMinusButton(bool toDisable){
			m_MinusDisabled = toDisable;
			m_betMinusButtonController.setDisabled (toDisable);
		}
		#endregion

		private void onCardHold(int index){
			// m_holds is first assigned when a deal's flip chain completes.
			m_holds [index] = !m_holds [index];
		}

		private void printHand(){
			for(int i=0; i< HAND_SIZE; i++){
				string holdString = m_holds [i].ToString ();
				Debug.Log ("card: " + i + " ,value: " + ((int)m_hand.Hand [i].Value) + 
					" ,suit: " + m_hand.Hand [i].Suit + " ,isWining: " + holdString);
			}
		}

		private void onDrawPressed(){
			// DEAL_CARDS_VISIBLE means a losing hand is still shown, so the cards are animated
			// away first and the new deal starts in the flow's completion handler, with draw and
			// home disabled in between.
			if(m_drawButtonState == eStatesDrawButton.DEAL){
				onDeal ();
			}else if(m_drawButtonState == eStatesDrawButton.DEAL_CARDS_VISIBLE){
				disableDrawButton(true);
				disableHomeButton(true);
				GoTweenFlow resetHandFlow = resetHand();

				resetHandFlow.setOnCompleteHandler((AbstractGoTween tween) => {		
					onDeal();
				});
				resetHandFlow.play ();	

			}else if(m_drawButtonState == eStatesDrawButton.TAKE_WIN){
				onTakeWin ();
			} else if (m_drawButtonState == eStatesDrawButton.DRAW) {
				onDraw ();
			}
		}

		/// <summary>
		/// The win is base bet × factor × pay multiplier; for example, bet 5, factor 10 and
		/// multiplier 3 give 150.
		/// </summary>
		private void onWin(ePokerResult result){
			m_userLogText.text = m_payTableDictionary [result].Message;
			m_win = m_betOptions [m_betIndex] * m_betFactor * m_payTableDictionary [result].BetMultiplayer;
			m_winAmountLabel.SetActive (true);
			m_winLabelText.text = "WIN:";
			m_winAmountText.text = Tools.getNumericFormatString(m_win);
			drawButtonText.text = "TAKE WIN";
			reportSpinEvent ();

			// Top results get the special-win prefab, and every other win gets the generic layer
			// showing m_win; both branches set TAKE_WIN and switch the cards into double-up mode.
			if (result == ePokerResult.POKER_RESULT_ROYALFLUSH ||
				(m_theme == eVideoPokerThemes.JACKS_OR_BETTER &&
				(result == ePokerResult.POKER_RESULT_STRAIGHTFLUSH ||
				result == ePokerResult.POKER_RESULT_FOUROFAKIND)) ||
				(m_theme == eVideoPokerThemes.DUCES_WILD &&
				(result == ePokerResult.POKER_RESULT_WILDROYALFLUSH || 
				result == ePokerResult.POKER_RESULT_FOURDUCES))) {
				SoundManager.sharedManager().stopSpinSound (0.5f);
				winLayerObject = Instantiate (m_specialWinPrefab);
				winLayerObject.transform.SetParent (gameObject.transform);
				winLayerObject.transform.position = tk2dCamera.Instance.ScreenCamera.transform.position;
				VideoPokerSpecialWinXP layerController = winLayerObject.GetComponent<VideoPokerSpecialWinXP> ();
				layerController.registerToOnClose (onCloseWinLayer);
				layerController.shootWin (result);
				m_doubleUpButton.SetActive (true);
				for (int i = 0; i < 5; i++) {
					m_cardsControllers [i].setDoubleUp (true);
				}
				m_drawButtonState = eStatesDrawButton.TAKE_WIN;
			} else {
				SoundManager.sharedManager ().stopSpinSound (0.5f);

				winLayerObject = Instantiate (m_winLayer);
				winLayerObject.transform.SetParent (gameObject.transform);
				winLayerObject.transform.position = tk2dCamera.Instance.ScreenCamera.transform.position;

				VideoPokerWinLayer layerController = winLayerObject.GetComponent<VideoPokerWinLayer> ();
				layerController.setWin (m_win);
				layerController.registerToOnClose (onCloseWinLayer);
				m_drawButtonState = eStatesDrawButton.TAKE_WIN;
				m_doubleUpButton.SetActive (true);
				for (int i = 0; i < 5; i++) {
					m_cardsControllers [i].setDoubleUp (true);
				}
			}
		}

		/// <summary>
		/// Leaves the faded cards on the table and sets DEAL_CARDS_VISIBLE so the next press clears
		/// them before dealing.
		/// </summary>
		private void onNoWin(){
			disableHomeButton(false);
			m_win = 0;
			foreach (VideoPokerCardController card in m_cardsControllers) {
				card.Fade (0.4f, 0.4f);
			}
			drawButtonText.text = "DEAL";
			m_userLog.SetActive (true);
			m_userLogText.text = "TAP DEAL TO PLAY AGAIN";
			if(LevelComponent.shouldLevelUp(m_player)){
				onLevelUp();
			}
			checkBetState();
			m_isFinishedRound = true;

			m_drawButtonState = eStatesDrawButton.DEAL_CARDS_VISIBLE;
			reportSpinEvent ();
		}

		/// <summary>
		/// Charges the bet first; if updateBalance refuses it, the buttons return to the DEAL state
		/// and the no-more-coins flow opens instead of a deal.
		/// </summary>
		private void onDeal(){
			m_doubleUpButton.SetActive (false);
			if (!updateBalance (-m_betOptions[m_betIndex] * m_betFactor)) {
				disableDrawButton (false);
				disableHomeButton(false);
				m_drawButtonState = eStatesDrawButton.DEAL;
				openNoMoreCoins ();
            			return;
            		}
			m_spinId = Guid.NewGuid ().ToString ();
			AnalyticsManager.sharedManager ().setSharedParameter ("spin_id", m_spinId);
			changeBetColor ();
			// The score increases by the amount bet, which is what LevelComponent.shouldLevelUp
			// later checks against.
			m_player.addScore (m_betOptions[m_betIndex] * m_betFactor);
			m_guiLevelComponent.setScore (m_player.getScore (), m_player.getLevel ());
			// The bet cannot change between the deal and the end of the round; checkBetState
			// re-enables the buttons later.
			disablePlusButton (true);
			disableMinusButton (true);
			drawButtonText.text = "DRAW";
			m_winLabelText.text = string.Empty;
			m_winAmountText.text = string.Empty;
			m_winAmountLabel.SetActive (false);
			m_isFirstDraw = false;
			m_deck.Shuffle ();
			m_userLogText.text = "CHOOSE THE CARDS YOU WISH TO HOLD";

			// Filled by the loop below before the chain plays; the completion closure reads this
			// same array.
			VideoPokerCard[] hand = new VideoPokerCard[HAND_SIZE];
			GoTweenChain cardFlipChain = new GoTweenChain ();

			// Draw and home stay disabled while the flips run, even though the state below already
			// says DRAW.
			cardFlipChain.setOnInitHandler ((AbstractGoTween tween) => {
				disableHomeButton(true);
				disableDrawButton(true);
			});

			cardFlipChain.setOnCompleteHandler ((AbstractGoTween tween) => {
				disableDrawButton(false);
				for(int i = 0; i < 5; i++){
					m_cardsControllers[i].setCanHold(true);
				}
				m_hand = new VideoPokerHand (hand);
				ePokerResult result = m_hand.findPokerMatches ();

				// In deuces wild, two pair and jacks-or-better do not pay (onCompleteFlipCards
				// treats them as losses), so no cards are pre-held; otherwise the hand's winning
				// cards are held automatically.
				if (m_theme == eVideoPokerThemes.DUCES_WILD &&
					(result == ePokerResult.POKER_RESULT_TWOPAIR ||
					result == ePokerResult.POKER_RESULT_JACKORHIGHER)) {
					m_holds = new bool[5];
				} else {
					m_holds = m_hand.WininngCards;
					for (int i = 0; i < 5; i++) {
						if (m_holds [i] == true) {
							m_cardsControllers [i].setHold (true);
						}
					}
				}

				disableDrawButton(false);
			});

			// Each card's flip chain is appended, so the five cards flip one after another and not
			// together.
			for(int i=0; i < HAND_SIZE; i++){
				hand[i] = m_deck.Top();
				m_cardsControllers[i].setDoubleUp (false);
				GoTweenChain flipOneCardChain = m_cardsControllers[i].flipCard (hand[i]);
				cardFlipChain.append (flipOneCardChain);
			}

			cardFlipChain.play ();
			m_drawButtonState = eStatesDrawButton.DRAW;
		}

		/// <summary>
		/// Coins fly only when there is something to collect; the balance is credited at once while
		/// the cards animate away, and draw and home come back when that reset completes.
		/// </summary>
		private void onTakeWin(){
			if (m_win > 0) {
				Tools.ShootCoinsAt (m_winLabelText.transform.position,
					m_balanceText.gameObject.transform.position, 1.3f, 10, this);
			}
			disableDrawButton(true);
			GoTweenFlow resetHandFlow = resetHand ();
			resetHandFlow.setOnCompleteHandler ((AbstractGoTween tween) => {
				disableHomeButton(false);
				disableDrawButton(false);
				m_winLabelText.text = string.Empty;
				m_winAmountText.text = string.Empty;
				m_winAmountLabel.SetActive (false);
			});
			resetHandFlow.play ();
			updateBalance (m_win);
			changeBetColor ();
			drawButtonText.text = "DEAL";
			m_userLog.SetActive (true);
			m_userLogText.text = "TAP DEAL TO PLAY AGAIN";
			m_doubleUpButton.SetActive (false);
			// Back to DEAL and not DEAL_CARDS_VISIBLE, because resetHand has already cleared the
			// table.
			m_drawButtonState = eStatesDrawButton.DEAL;
			checkBetState ();
		}

		private void onDraw () {
			// The hand's own card array is overwritten in place with the replacements.
			VideoPokerCard[] hand = m_hand.Hand;
			GoTweenFlow cardDrawFlow = new GoTweenFlow ();

			bool noChosenCards = false;
			// First pass: takes a replacement from the deck for every unheld slot and flips that
			// card face down at time 0; noChosenCards becomes true as soon as any card is held.
			for (int i = 0; i < hand.Length; i++) {
				if (!m_holds [i]) {
					hand [i] = m_deck.Top ();
					cardDrawFlow.insert (0f, m_cardsControllers [i].flipCard (new VideoPokerCard (eCardsSuit.NONE, 
						eCardValue.NONE)));
				}else{
					m_cardsControllers [i].setHold (false);
					noChosenCards = true;
				}
				m_cardsControllers [i].setCanHold (false);
			}

			// When the debug toggle is on and no card was held, all five cards become a hearts
			// royal flush.
			if (m_DebugRoyalFlush && !noChosenCards) {
				hand[0] = new VideoPokerCard (eCardsSuit.HEARTS, eCardValue.TEN);
				hand[1] = new VideoPokerCard (eCardsSuit.HEARTS, eCardValue.JACK); 
				hand[2] = new VideoPokerCard (eCardsSuit.HEARTS, eCardValue.QUEEN);
				hand[3] = new VideoPokerCard (eCardsSuit.HEARTS, eCardValue.KING);
				hand[4] = new VideoPokerCard (eCardsSuit.HEARTS, eCardValue.ACE);
			}

			// Second pass staggers the face-up flips by 0.2 s from 0.05 s in slot order; for
			// example, holding slots 0 and 2 reveals slot 1 at 0.05, slot 3 at 0.25 and slot 4 at
			// 0.45.
			int retainedCardsNum = 0;
			int posibleState = 0;
			for (int i = 0; i < hand.Length; i++) {
				if (!m_holds [i]) {
					cardDrawFlow.insert (0.05f + 0.2f * posibleState, m_cardsControllers [i].flipCard (hand[i]));
					posibleState++;
				}else{
					retainedCardsNum++;
				}
			}

			// With all five cards held there is nothing to animate, so the hand is evaluated right
			// away.
			if (retainedCardsNum != 5) {
				cardDrawFlow.setOnInitHandler ((AbstractGoTween tween) => {
					disableDrawButton (true);
				});

				cardDrawFlow.setOnCompleteHandler ((AbstractGoTween tween) => {
					onCompleteFlipCards (hand);
				});

				cardDrawFlow.play ();
			} else {
				disableDrawButton (true);
				onCompleteFlipCards (hand);
			}
		}

		/// <summary>
		/// Re-evaluates the final hand, highlights the winning cards, fades the rest, and waits one
		/// second before choosing between onWin and onNoWin.
		/// </summary>
		private void onCompleteFlipCards(VideoPokerCard[] hand){
			m_hand = new VideoPokerHand(hand);
			ePokerResult result = m_hand.findPokerMatches ();

			// Same deuces-wild rule as the deal: these results highlight no cards.
			if (m_theme == eVideoPokerThemes.DUCES_WILD &&
				(result == ePokerResult.POKER_RESULT_TWOPAIR ||
				result == ePokerResult.POKER_RESULT_JACKORHIGHER)) {
				m_holds = new bool[5];
			} else {
				m_holds = m_hand.WininngCards;
			}

			for (int i = 0; i < HAND_SIZE; i++) {
				if (m_holds [i] == true) {
					m_cardsControllers [i].setWin (true);
				} else {
					m_cardsControllers [i].Fade (0.4f, 0.4f);
				}
			}

			GoTweenChain checkResultChain = new GoTweenChain ();
			checkResultChain.appendDelay (1f);
			checkResultChain.setOnCompleteHandler((AbstractGoTween chainTween)=>{
				disableDrawButton(false);
				reportPokerResultEvent(result);
				if(result == ePokerResult.POKER_RESULT_LOSER ||
					(m_theme == eVideoPokerThemes.DUCES_WILD &&
					(result == ePokerResult.POKER_RESULT_TWOPAIR ||
					result == ePokerResult.POKER_RESULT_JACKORHIGHER))){
					changeBetColor();
					onNoWin();
				}else{
					onWin (result);
				}
			});
			checkResultChain.play ();
		}

		#region Level Up
		/// <summary>
		/// Called by the win layer when it closes; the state stays TAKE_WIN so the next draw press
		/// collects through onTakeWin.
		/// </summary>
		private void onCloseWinLayer () {
			if(LevelComponent.shouldLevelUp(m_player)){
				onLevelUp();
			}
			SoundManager.sharedManager ().crossInSpinSound ();
			m_drawButtonState = eStatesDrawButton.TAKE_WIN;
			checkBetState ();
		}

		/// <summary>
		/// Refreshes the bet list for the new level; the buttons are updated now only after a
		/// losing round, while after a win the checkBetState in onTakeWin picks them up.
		/// </summary>
		private void onCloseLevelUp(){
			m_betOptions = LevelComponent.getBetsUnlockedForLevel (m_player.getLevel());
			if (m_drawButtonState == eStatesDrawButton.DEAL_CARDS_VISIBLE) {
				checkBetState ();
			}
		}

		/// <summary>
		/// Credits the bonus for the player's current level, which has already been raised by
		/// onLevelUp.
		/// </summary>
		private void onCollectLevelUp(float duration){
			changeBetColor ();
			Tools.ShootCoinsAt (tk2dCamera.Instance.ScreenCamera.transform.position,
				m_balanceText.transform.position, duration, 15, this);
			updateBalance (LevelComponent.getLevelUpBonus (m_player.getLevel ()));
			SoundManager.sharedManager ().crossInSpinSound ();
			m_guiLevelComponent.setLevel (m_player.getLevel());
		}

		private void onLevelUp(){
			
			SoundManager.sharedManager ().stopSpinSound (0.5f);
			// The level rises before the popup is built, so the popup and its bonus both use the
			// new level.
			m_player.levelUp ();
			m_guiLevelComponent.setScore(m_player.getScore(), m_player.getLevel());

			var levelUpController = Instantiate (m_levelUpPopup).GetComponent<VideoPokerLevelUpController> ();
			levelUpController.Construct(m_player.getLevel(),
				LevelComponent.getLevelUpBonus(m_player.getLevel()),
				onCloseLevelUp);
			levelUpController.registerGiveBonus (onCollectLevelUp);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("LEVEL_UP");
		}
		#endregion

		/// <summary>
		/// A single option disables both buttons, and otherwise each end of the range disables its
		/// own direction.
		/// </summary>
		private void checkBetState(){
			if (m_betOptions.Count == 1) {
				disablePlusButton (true);
				disableMinusButton (true);
			} else if (m_betIndex == 0) {
				disablePlusButton (false);
				disableMinusButton (true);
			} else if (m_betIndex == m_betOptions.Count - 1) {
				disablePlusButton (true);
				disableMinusButton (false);
			} else {
				disablePlusButton (false);
				disableMinusButton (false);
			}
			changeBetColor ();
		}

		/// <summary>
		/// Returns the flow without playing it: each card flies to the dealer with a 0.17 s
		/// stagger, jumps to -2 × dealer x, shows its back turned 180°, then slides home while
		/// rotating back to 0.
		/// </summary>
		private GoTweenFlow resetHand(){
			for(int i=0; i<HAND_SIZE; i++){
				// Stops any running fade so that the reset starts from full alpha.
				m_cardsControllers[i].cancelAlpha();
			}
			GoTweenFlow cardsFlyOffFlow = new GoTweenFlow ();
			for(int i=0; i < HAND_SIZE; i++){
				m_cardsControllers[i].setWin (false);
				m_cardsControllers[i].setHold (false);
				m_cardsControllers[i].setGlow (false);
				m_cardsControllers [i].setLose (false);
				m_cardsControllers[i].cancelAlpha();
				GoTween flyOffTween = m_cards [i].transform.positionTo (0.4f, m_dealer.transform.position, false);
				flyOffTween.setOnInitHandler ((AbstractGoTween Tween) => {
					if (m_cardSlideSound != null){
						SoundManager.sharedManager().playEffectAndDestroy(m_cardSlideSound);
					}
				});
				// The completion closure reads the index from the tween id, because a captured
				// for-loop variable would hold its final value by the time the handler runs.
				flyOffTween.id = i;
				flyOffTween.setOnCompleteHandler ((AbstractGoTween moveTween) => {
					int cardIndex = moveTween.id;
					m_cards[cardIndex].transform.position = new Vector3 (-2 * m_dealer.transform.position.x,
						m_dealer.transform.position.y, m_dealer.transform.position.z);

					m_cardsControllers [cardIndex].flipCardNoAnimation (new VideoPokerCard (eCardsSuit.NONE, 
						eCardValue.NONE));

					m_cards [cardIndex].transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 180));

					GoTween positionTween = m_cards [cardIndex].transform.positionTo (0.4f, m_originalCardsPosition[cardIndex], false);
					positionTween.setOnInitHandler ((AbstractGoTween Tween) => {
						if (m_cardSlideSound != null){
							SoundManager.sharedManager().playEffectAndDestroy(m_cardSlideSound);
						}
					});
					GoTween rotateTween = m_cards[cardIndex].transform.rotationTo (0.4f, 
						Quaternion.Euler(new Vector3(0,0,0)), false);
					// These return tweens are added outside the flow, so the flow's completion
					// handler can fire while the cards are still sliding back.
					Go.addTween (positionTween);
					Go.addTween (rotateTween);


				});

				cardsFlyOffFlow.insert (0.17f * i, flyOffTween);
			}

			return cardsFlyOffFlow;
		}

		/// <summary>
		/// Uses its own flag to ignore repeated presses while a double-up pick is in progress.
		/// </summary>
		private void onDoubleUp(){
			if (m_isDoubleUpDisabled) {
				return;
			}

			m_doubleUpController.setDisabled (true);
			m_isDrawDisabled = true;
			m_isDoubleUpDisabled = true;
			// Only cards 1 to 4 can be picked; card 0 holds the dealer card.
			for (int i = 1; i < HAND_SIZE; i++) {
				m_cardsControllers [i].registerToNotifyDoubleUp (onCardDoubleUp);
			}

			for (int i = 0; i < 5; i++) {
				m_cardsControllers [i].setWin(false);
				m_cardsControllers[i].setHold (false);
				m_cardsControllers[i].setGlow (false);
				m_cardsControllers [i].setLose (false);
			}

			// Shuffles the double-up deck on every round, so the dealer card and the later draws
			// come from a fresh order.
			m_doubleUpDeck.Shuffle ();
			m_userLogText.text = "CHOOSE A HIGHER CARD";
			m_dealerCard = m_doubleUpDeck.Top ();
			m_cardsControllers [0].flipCard (m_dealerCard).play();
			disableDrawButton (true);
			m_drawController.setDisabled (true);

			for (int i = 1; i < 5; i++) {
				m_cardsControllers [i].setDoubleUp (true);
				m_cardsControllers [i].flipCard (new VideoPokerCard (eCardsSuit.NONE, eCardValue.NONE)).play ();
			}
		}

		/// <summary>
		/// Taps on card 0 are ignored, and all four registrations are removed at once so only one
		/// pick counts.
		/// </summary>
		private void onCardDoubleUp(int index){
			if (index > 0) {
				for (int i = 1; i < 5; i++) {
					m_cardsControllers [i].unregisterToNotifyDoubleUp (onCardDoubleUp);
				}

				VideoPokerCard neighborCard = m_doubleUpDeck.Top ();
				GoTweenChain flipUserCardChain = m_cardsControllers [index].flipCard (neighborCard);

				// An ace counts as 14 and every other card uses its enum value.
				int userValue = (neighborCard.Value) == eCardValue.ACE ? 14 : (int)neighborCard.Value;
				int dealerValue = (m_dealerCard.Value) == eCardValue.ACE ? 14 : (int)(m_dealerCard.Value);

				disableDrawButton (true);

				flipUserCardChain.setOnCompleteHandler ((AbstractGoTween Tween) => {

					// A tie counts as a win; a win of 150 becomes 300, and a loss sets it to 0,
					// shows the dealer card glowing and hides the double-up button.
					if (userValue >= dealerValue) {
						// Called before m_win is doubled, so the event's "bet" is the amount that
						// was risked.
						reportDoubleUpEvent(m_win * 2);
						m_cardsControllers [index].setWin (true);
						m_cardsControllers [index].setGlow (true);
						m_win *= 2;
						if(m_doubleUpWinSound != null){
							SoundManager.sharedManager().playEffectAndDestroy(m_doubleUpWinSound);
						}
					} else {
						reportDoubleUpEvent(0);
						m_cardsControllers [index].setLose (true);
						m_cardsControllers [0].setGlow (true);
						m_doubleUpButton.SetActive (false);
						drawButtonText.text = "DEAL";
						m_win = 0;
						if(m_doubleUpLoseSound != null){
							SoundManager.sharedManager().playEffectAndDestroy(m_doubleUpLoseSound);
						}
						disableHomeButton(false);
					}

					// Fills the other three slots: after a win one batch of three is drawn, and
					// after a loss batches are redrawn until at least one card would have tied or
					// beaten the dealer.
					bool hasWon = (m_win != 0) ? true : false;
					Stack<VideoPokerCard> upcomingCards = new Stack<VideoPokerCard> ();
					do {
						upcomingCards.Clear ();
						for (int i = 0; i < 3; i++) {
							VideoPokerCard card = m_doubleUpDeck.Top ();
							int cardValue = (card.Value == eCardValue.ACE) ? 14 : (int)card.Value;

							if (dealerValue <= cardValue) {
								hasWon = true;
							}

							upcomingCards.Push (card);
						}
					} while (!hasWon);

					// Reveals the three cards into the slots the player did not pick, then fades
					// them.
					for (int i = 1; i < 5; i++) {
						if (i != index) {
							GoTweenChain cardChain = m_cardsControllers [i].flipCard (upcomingCards.Pop ());
							cardChain.id = i;
							cardChain.setOnCompleteHandler ((AbstractGoTween tween) => {
								m_cardsControllers [tween.id].Fade (0.4f, 0.4f);
							});
							cardChain.play ();
						}
					}

					m_winAmountText.text = Tools.getNumericFormatString(m_win);
					m_winAmountLabel.SetActive (true);
					m_winLabelText.text = "WIN:";

					// The state is still TAKE_WIN, so the player can double again or press draw to
					// collect; after a loss onTakeWin sees m_win 0, skips the coin effect and
					// clears the table.
					disableDrawButton (false);
					m_doubleUpController.setDisabled (false);
					m_isDrawDisabled = false;
					m_isDoubleUpDisabled = false;

				});
				flipUserCardChain.play ();
			}
		}

		/// <summary>
		/// A debit is allowed only if the balance covers it; for example, balance 40 and change -50
		/// return false and change nothing, while credits always go through.
		/// </summary>
		private bool updateBalance(long balanceChange){
			long oldBalance = m_player.getBalance();
			if (balanceChange < 0 && oldBalance < Mathf.Abs (balanceChange)) {
				return false;
			}
			m_player.addBalance (balanceChange);
			this.setBalance (m_player.getBalance(), 1.5f);

			changeBetColor ();
			return true;
		}

		/// <summary>
		/// Kills earlier balance tweens, shows decreases at once, and counts increases up with
		/// QuadOut over the duration; the completion handler sets the exact final value.
		/// </summary>
		public void setBalance(long balance, float duration) {
			Go.killAllTweensWithTarget (this);
			if (balance <= m_displayedBalance) {
				this.balance = balance;
			} else {
				GoTweenConfig config = new GoTweenConfig();
			
				var tweenBalanceProperty = new LongTweenProperty( "balance", balance);
				config.addTweenProperty( tweenBalanceProperty);

				config.setEaseType( GoEaseType.QuadOut );

				this.m_balanceTween = new GoTween(this,duration,config,(AbstractGoTween tween) => {
					this.balance = balance;
				});

				Go.addTween(m_balanceTween);
			}
		}

		private void tryOpenCoinStore(StoreCurrencyType storeCurrencyType, Action<ICoinStoreScreen> onGotCoinStore = null) {
			// The callback may receive a null store, and onGotCoinStore is still called with it.
			CoinStoreManager.instance.getCoinStore(m_stageName, gameObject, storeCurrencyType, (ICoinStoreScreen coinStore) => {
				var analyticsParams = new Dictionary<string, string> { { "source", "more coins button" } };
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN", analyticsParams);

				if (coinStore != null) {
					coinStore.onStorePurchase = (CoinPackData pack, string reciept) => {

						// Both coin points share one z value, offset from the purchased item's
						// position.
						Vector3 tempPurchasedItemPosition = (coinStore.PurchasedItemPosition) - new Vector3 (0f, 0f, 1f);
						Vector3 tempBalancePosition = new Vector3 (m_balanceText.transform.position.x,
							m_balanceText.transform.position.y, tempPurchasedItemPosition.z);
						Tools.ShootCoinsAt (tempPurchasedItemPosition, tempBalancePosition, 1f, 7, this);

						// Purchases credit through updateBalance, so the label tween and the bet
						// colour update in the same way as for a win.
						updateBalance (pack.totalCoins);
						CoinStoreManager.ReportPurchase(m_player, pack,
							reciept, coinStore.type.ToString(), "COIN_STORE",
							CoinStoreManager.instance.coinStoreSaleId);
					};
					coinStore.onCoinStoreClosed += delegate {};
				}

				if (onGotCoinStore != null) {
					onGotCoinStore(coinStore);
				}
			});
		}

		private void pressCoinStore() {
			tryOpenCoinStore(StoreCurrencyType.COINS);
		}

		/// <summary>
		/// Shows the ad and promotion, then offers the dynamic coin packs if loaded, otherwise the
		/// coin store, otherwise a plain alert.
		/// </summary>
		private void openNoMoreCoins () {
			AdManager.instance.ShowInterstitial ("NoMoreCoins", true);
			AdManager.instance.showPromotion ("NoMoreCoins");

			if (dynamicNoMoreCoins.isReadyToDisplay) {
				List<CoinPackData> packs = dynamicNoMoreCoins.getCoinPacks ();
				DynamicNoMoreCoinsScreen manager = DynamicNoMoreCoinsScreen.Create (packs, transform, m_stageName);
				dynamicNoMoreCoins.loadDynamicNoMoreCoinsTexture (manager.Construct, manager.Close);
				manager.onOpenCoinStore = () => tryOpenCoinStore (StoreCurrencyType.COINS);
				manager.onPurchase = (pack, receipt, saleId) => {
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", m_stageName));
					updateBalance (pack.totalCoins);
					CoinStoreManager.ReportPurchase (m_player, pack, receipt,CoinStoreManager.DYNAMIC_NO_MORE_COINS_SOURCE, 
						"NoMoreCoins", saleId);
				};
			} else if (CoinStoreManager.instance.canStoreBeDsiplayed) {
				tryOpenCoinStore(StoreCurrencyType.COINS);
			} else {
				DialogManager.sharedManager ().displayAlert (DialogManager.PURCHASE_ALERT, NO_MORE_COINS_TEXT, "OK", m_stageName);
			}
		}
		
		void ExitStage () {
			SoundManager.sharedManager().StopSecondryBackgroundMusic ();
			AdManager.instance.showPromotion(AdManager.EXIT_MACHINE_PLACEMENT);
			SoundManager.sharedManager ().stopSpinSound ();
			// With a stage loader, the previous stage name is passed on only when it is a lobby
			// bundle, and FIRST_STAGE replaces it otherwise.
			if (GameConfig.data.HAS_STAGE_LOADER){
				string previousStageName = AppEnvironment.instance.PreviousStageName;
				if (GameConfig.data.getStageConfiguration (previousStageName).assetBundleType != 
					AssetBundleType.Lobby)
				{
					previousStageName = GameConfig.data.FIRST_STAGE;
				}
				LoadingManager.instance.LoadStage (GameConfig.data.FIRST_STAGE ,previousStageName, 
					StageOpenTriggerType.OpenedFromAnotherStage);

			}
			else {
				AppEnvironment.instance.ReplaceStage (GameConfig.data.FIRST_STAGE, 
					StageOpenTriggerType.OpenedFromAnotherStage);
			}
		}

		/// <summary>
		/// Turns off both the click input and the button's disabled look, so the two stay in step.
		/// </summary>
		private void disableDrawButton(bool toDisable){
			m_drawButton.enabled = !toDisable;
			m_drawController.setDisabled (toDisable);
		}

		private void disableHomeButton(bool toDisable){
			m_homeButtonUIItem.enabled = !toDisable;
			m_homeButtonController.setDisabled (toDisable);
		}

		private void onDebugRoyalFlush(){
			m_DebugRoyalFlush = !m_DebugRoyalFlush;
		}

		/// <summary>
		/// Removes the click handlers that Awake added to the buttons.
		/// </summary>
		void OnDestroy(){
			m_drawButton.OnClick -= onDrawPressed;
			m_doubleUpButton.GetComponent<tk2dUIItem>().OnClick -= onDoubleUp;
			m_payTableButon.GetComponent<tk2dUIItem> ().OnClick -= onPayTableClick;
			m_moreCoinsButton.GetComponent<tk2dUIItem>().OnClick -= pressCoinStore;
			m_homeButtonUIItem.OnClick -= ExitStage;
			m_DebugRoyalFlushButton.GetComponent<tk2dUIItem> ().OnClick -= onDebugRoyalFlush;
			m_betPlusButton.GetComponent<tk2dUIItem> ().OnClick -= onPlusButtonClick;
			m_betMinusButton.GetComponent<tk2dUIItem> ().OnClick -= onMinusButtonClick;
		}


		/// <summary>
		/// Reports m_win as it stands: the base win when called from onWin, 0 from onNoWin.
		/// </summary>
		void reportSpinEvent(){
			int spinBet = m_betOptions [m_betIndex] * m_betFactor;
			AnalyticsManager.sharedManager().ReportSpin(m_win, 1,
				spinBet, "VIDEO_POKER_ODDS", "VIDEO_POKER", 
				"N/A" ,0);
		}

		void reportPokerResultEvent(ePokerResult result){
			Dictionary<string,string> analyticsParams = new Dictionary<string, string>();
			analyticsParams["result"] = result.ToString();
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("POKER_RESULT",analyticsParams);
		}

		/// <summary>
		/// "bet" is m_win before the double-up changes it; "win" is the amount after it.
		/// </summary>
		void reportDoubleUpEvent(long doubleUpWin){
			Dictionary<string,string> analyticsParams = new Dictionary<string, string>();
			analyticsParams["bet"] = m_win.ToString();
			analyticsParams["win"] = doubleUpWin.ToString();
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("DOUBLE_UP",analyticsParams);
		}
	}
}
