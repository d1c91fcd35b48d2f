/*
 * Drives a race leaderboard panel that slides between three states (minimized, semi-minimized,
 * fully opened), plus a lobby mode where only the fully opened panel slides in and out. Button
 * handlers wired in Awake change currentActiveStateObject, refresh texts through
 * updateVisualsOnCurrentState, rebuild the rows from raceManager's descending leaderboard in
 * generateScrollableArea, and slide the panels with relative GoKit tweens in
 * leaderboardLayersExpand. Outgoing rows are parked in destroyList and destroyed once a slide
 * completes or a rebuild finishes, so a panel keeps its rows while it moves. Shared flags such as
 * isSlidingAnimationRunning and wasLobbyTweenFinished make coroutines wait and block repeated
 * taps, and setRaceManager must run before any handler that reads raceManager.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;

namespace MelriRia{
	public class RaceLeaderboardScript : MonoBehaviour {
		/// <summary>
		/// generateScrollableArea sets ContentLength to |(rows - 2.38) * row offset|; with 10 rows
		/// in the semi panel that is |7.62 * -115| = 876.3.
		/// </summary>
		private const float SEMI_STATE_SPACING_REQUIRED_FACTOR = 2.38f;
		/// <summary>
		/// Shift applied to the profile picture of every row ranked 4 or lower, whose frame differs
		/// from the three medal frames.
		/// </summary>
		private const float NORMAL_FRAME_SPACING_FACTOR_X = 4f;
		private const float NORMAL_FRAME_SPACING_FACTOR_Y = 0.5f;
		/// <summary>
		/// Placeholder name for podium and row slots that have no player yet.
		/// </summary>
		private const string SEARCHING_FOR_PLAYER = "Searching";
		private const string NO_SCORE_STRING = "-----";
		private const string ME_TEXT = "Me";
		private const string MINIMIZED_NO_CONNECTION_SPRITE_NAME = "minimized_no_connection";
		private const string MINIMIZED_AVAILABLE_CONNECTION_SPRITE_NAME = "minimized_yes_connection";
		private const string ME_BACKGROUND_FULL_STATE = "background_me_strip";
		private const string ME_BACKGROUND_SEMI_STATE = "background_me";

		public GameObject raceEndedPrefab;
		public GameObject raceStartPrefab;
		public GameObject noConnectionPrefab;

		public GameObject minimizedState;
		public GameObject semiMinimizedState;
		public GameObject fullyOpenedState;

		public TextMeshPro semiTimerObjectText;
		public TextMeshPro semiMinimizedPrizePoolText;

		public TextMeshPro fullPrizePoolText;
		public TextMeshPro fullTimerObjectText;

		public GameObject leaderboardPlayerPrefabSemi;
		public GameObject leaderboardPlayerPrefabFull;

		public GameObject semiStateScrollableContent;
		public GameObject fullStateScrollableContent;

		public GameObject infoScreen;
		public GameObject bettingRangeObject;
		public GameObject[] topThreePlayers;
		public GameObject topThreeArea;
		public TextMeshPro[] prizeAreaRankings;
		public GameObject prizeArea;

		public tk2dUIScrollableArea semiStateScrollableArea;
		public tk2dUIScrollableArea fullStateScrollableArea;

		public TextMeshPro fullDynamicTitle;
		public TextMeshPro fullDescription;

		public TextMeshPro semiDynamicTitle;
		public TextMeshPro minBetText;
		public TextMeshPro maxBetText;

		public tk2dUIItem minimizedStateExpandButton;
		public tk2dUIItem semiMinimizedStateExpandButton;
		public tk2dUIItem semiMinimizedStateCollapseButton;
		public tk2dUIItem fullyOpenedStateCollapseButton;
		public tk2dUIItem fullyCloseButton;
		public tk2dUIItem minimizedStateRaceEndedButton;
		public tk2dUIItem disconnectedButton;

		public tk2dUIItem rankButton;
		public tk2dUIItem topThreeButton;
		public tk2dUIItem prizesButton;
		public tk2dUIItem infoButton;
		public tk2dUIItem infoCloseButton;
		public tk2dUIItem screenButton;


		public Sprite searchingForPlayerSprite;
		public AudioClip bettingInRangeSound;
		public AudioClip bettingOutRangeSound;

        /// <summary>
        /// The state object treated as shown, compared with Equals against the three state objects
        /// to choose prefabs, texts, refocus rules and whether indicator tweens run.
        /// </summary>
        private GameObject currentActiveStateObject;
        private RaceManager raceManager;

		private Vector3 betLabelPosition;

		/// <summary>
		/// Rows waiting to be destroyed; generateScrollableArea appends the old rows here, and
		/// destroyPreviousList destroys and clears them.
		/// </summary>
		private List<GameObject> destroyList = new List<GameObject> ();
		/// <summary>
		/// Row spacing; negative so that row i sits at y = i * offset, below the row before it.
		/// </summary>
		private float semiStateYOffsetScrollable = -115f;
		private float fullStateYOffsetScrollable = -80f;


		/// <summary>
		/// Rows built for the panel that is currently shown.
		/// </summary>
		private List<GameObject> leaderboardPlayersObjects = new List<GameObject>();

		/// <summary>
		/// False while a lobby slide in or out is running; both lobby entry points ignore calls
		/// until the tween's completion handler sets it back.
		/// </summary>
		private bool wasLobbyTweenFinished = true;
		private bool isRaceLeaderboardVisibleOnLobby = false;
		private bool isRaceRunning = true;
		private bool isToolTipRunnig = false;
		private bool isSlidingAnimationRunning = false;
		/// <summary>
		/// Set by setLobbyStateOpen; makes race end and disconnect close the board rather than
		/// collapse it to the minimized state.
		/// </summary>
		private bool isOpenedFromLobby = false;
		/// <summary>
		/// Makes the next non-refocusing rebuild jump once to the player's row;
		/// generateScrollableArea clears it afterwards.
		/// </summary>
		private bool wasManuallyOpenedFromLobby = false;
		/// <summary>
		/// True for five seconds after the user scrolls, so poll refreshes keep the current scroll
		/// position.
		/// </summary>
		private bool blockUserFocusOnBoard = false;

		private Coroutine blockingCoroutine;

		/// <summary>
		/// Materials whose _GrayScale float is set to 1 or 0 to gray the board out or restore it.
		/// </summary>
		[SerializeField]
		private Material darkeningMaterial;
		[SerializeField]
		private Material[] textsMaterialsToDarken;
		[SerializeField]
		private Material rendererMat;

		/// <summary>
		/// The board starts minimized. screenButton shares the lobby close handler and stays hidden
		/// until setLobbyStateOpen shows it.
		/// </summary>
		private void Awake() {
			currentActiveStateObject = minimizedState;

			minimizedStateExpandButton.OnClick += onMinimizedStateExpandClick;
			semiMinimizedStateExpandButton.OnClick += onSemiStateExpandClick;
			semiMinimizedStateCollapseButton.OnClick += onSemiStateCollapseClick;
			fullyOpenedStateCollapseButton.OnClick += onFullyOpenedStateCollapseClick;
			rankButton.OnClick += onRankClick;
			prizesButton.OnClick += onPrizesClick;
			topThreeButton.OnClick += onTopThreeClick;
			infoButton.OnClick += onInfoClick;
			infoCloseButton.OnClick += onCloseInfoClick;
			fullyCloseButton.OnClick += onFullyCloseLobbyButton;
			minimizedStateRaceEndedButton.OnClick += onRaceEnded;
			disconnectedButton.OnClick += onDisconnectedClick;

			screenButton.OnClick += onFullyCloseLobbyButton;

			screenButton.gameObject.SetActive (false);
		}


		/// <summary>
		/// Pushes the minimized panel right by its width plus 15 and then runs the
		/// minimized-to-semi expand, which tweens it back left by that same amount while sliding
		/// the semi panel right by its own width plus 15.
		/// </summary>
		public void setLeaderboardInitialState(){
			Vector3 minimizedStateInitialPosition = minimizedState.transform.localPosition;
			minimizedState.transform.localPosition = minimizedStateInitialPosition + new Vector3 (minimizedState.GetComponent<tk2dSprite> ().GetBounds ().extents.x * 2 + 15f, 0, 0);
			onMinimizedStateExpandClick ();
		}

		#region ui interaction methods
		/// <summary>
		/// Rows are rebuilt before the slide, so the incoming panel already shows its rows while it
		/// moves in.
		/// </summary>
		private void onMinimizedStateExpandClick() {
            currentActiveStateObject = semiMinimizedState;
            updateVisualsOnCurrentState();
            generateScrollableArea (true);
            leaderboardLayersExpand (semiMinimizedState, minimizedState, false);
        }

		private void onSemiStateExpandClick() {
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() {{ "INTERACTION", "CLICK MORE" }});

			currentActiveStateObject = fullyOpenedState;
			updateVisualsOnCurrentState ();
			generateScrollableArea (true);
			leaderboardLayersExpand (fullyOpenedState, semiMinimizedState, false);
		}

		/// <summary>
		/// Hands the current row list object itself to destroyList, so the destroyPreviousList run
		/// in the slide completion handler destroys these rows and clears the list both fields now
		/// share. Nothing is rebuilt because the minimized panel shows no rows.
		/// </summary>
		private void onSemiStateCollapseClick() {
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() {{ "INTERACTION", "MINIMISE RACE" }});

			destroyList = leaderboardPlayersObjects;

			currentActiveStateObject = minimizedState;
			leaderboardLayersExpand (minimizedState, semiMinimizedState, true);
		}

		private void onFullyOpenedStateCollapseClick() {
			currentActiveStateObject = semiMinimizedState;
			updateVisualsOnCurrentState ();
			generateScrollableArea (true);
			leaderboardLayersExpand (semiMinimizedState, fullyOpenedState, true);
		}


		/// <summary>
		/// Slides the fully opened panel left by its width plus 15 over 0.25 s. On completion it
		/// destroys the parked rows, hides the info screen and unlocks the lobby. Calls made while
		/// a lobby tween is running are dropped.
		/// </summary>
		private void onFullyCloseLobbyButton(){
			if (wasLobbyTweenFinished == false)
				return;
			
			screenButton.gameObject.SetActive (false);
			isSlidingAnimationRunning = true;
			wasLobbyTweenFinished = false;
			isRaceLeaderboardVisibleOnLobby = false;
			GoTween leaderboardLeftAction = fullyOpenedState.transform.localPositionTo (.25f, new Vector3(- (fullyOpenedState.GetComponent<tk2dSprite>().GetBounds().extents.x * 2) - 15, 0f, 0f), true);

			leaderboardLeftAction.setOnCompleteHandler( (tweenRef ) => { destroyPreviousList (); onCloseInfoClick(); wasLobbyTweenFinished = true; isSlidingAnimationRunning = false;} );

			Go.addTween( leaderboardLeftAction );
		}

		/// <summary>
		/// Both tweens are relative: the incoming layer moves right by its width plus 15, and the
		/// outgoing layer moves left by its own width plus 15, each over 0.25 s. A collapse chains
		/// them so the outgoing layer leaves before the incoming one arrives, taking 0.5 s in
		/// total. An expand plays both at once.
		/// </summary>
		private void leaderboardLayersExpand(GameObject layerToSWitchTo, GameObject layerToSwitchFrom, bool shouldCollapse){
			isSlidingAnimationRunning = true;
			GoTween layerToSwitchToAction = layerToSWitchTo.transform.localPositionTo (.25f, new Vector3 (layerToSWitchTo.GetComponent<tk2dSprite> ().GetBounds ().extents.x * 2 + 15, 0, 0), true);
			GoTween layerToSwitchFromAction = layerToSwitchFrom.transform.localPositionTo (.25f, new Vector3 (- (layerToSwitchFrom.GetComponent<tk2dSprite>().GetBounds().extents.x * 2) - 15, 0f, 0f), true);

			// Runs when the outgoing tween finishes, so in a chained collapse the sliding flag
			// clears while the incoming layer is still moving. Parked rows are destroyed for every
			// listed pair; the minimized-to-semi expand is not listed.
			layerToSwitchFromAction.setOnCompleteHandler ((tweenRef) => { if (layerToSWitchTo.Equals (semiMinimizedState) && layerToSwitchFrom.Equals (fullyOpenedState) || layerToSWitchTo.Equals (fullyOpenedState) && layerToSwitchFrom.Equals (semiMinimizedState) ||
				layerToSWitchTo.Equals (minimizedState) && layerToSwitchFrom.Equals (semiMinimizedState) || layerToSWitchTo.Equals (minimizedState) && layerToSwitchFrom.Equals (fullyOpenedState)) {
					destroyPreviousList ();
				}
				onCloseInfoClick (); isSlidingAnimationRunning = false; });

			if(shouldCollapse){
				GoTweenChain leaderboardChain = new GoTweenChain ();
				leaderboardChain.append (layerToSwitchFromAction);
				leaderboardChain.append (layerToSwitchToAction);
				leaderboardChain.play ();
			} else {
				Go.addTween (layerToSwitchFromAction);
				Go.addTween (layerToSwitchToAction);
			}
		}

		/// <summary>
		/// The three tab buttons act as a group: the clicked one is disabled and the other two
		/// re-enabled, and only the matching area stays active.
		/// </summary>
		private void onRankClick(){
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() {{ "INTERACTION", "CLICK RANKS" }});

			Tools.disableButton (rankButton, "bt_rank_disable");
			Tools.enableButton (prizesButton, "bt_prizes_enable");
			Tools.enableButton (topThreeButton, "bt_topThree_enable");

			topThreeArea.SetActive (false);
			prizeArea.SetActive (false);
			fullStateScrollableArea.gameObject.SetActive (true);
		}

		private void onPrizesClick(){
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() {{ "INTERACTION", "CLICK PRIZES" }});

			Tools.disableButton (prizesButton, "bt_prizes_disable");
			Tools.enableButton (rankButton, "bt_rank_enable");
			Tools.enableButton (topThreeButton, "bt_topThree_enable");

			fullStateScrollableArea.gameObject.SetActive (false);
			topThreeArea.SetActive (false);

			setPrizeArea ();

			prizeArea.SetActive (true);
		}

		private void onTopThreeClick(){
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() {{ "INTERACTION", "CLICK TOP THREE" }});

			Tools.disableButton (topThreeButton, "bt_topThree_disable");
			Tools.enableButton (rankButton, "bt_rank_enable");
			Tools.enableButton (prizesButton, "bt_prizes_enable");

			setTopThreeMenu ();

			fullStateScrollableArea.gameObject.SetActive (false);
			prizeArea.SetActive (false);
			topThreeArea.SetActive (true);
		}

		/// <summary>
		/// Fills the three fixed podium slots from the top of the descending list. A slot past the
		/// list's end gets placeholders. A missing sprite entry or picture falls back to
		/// searchingForPlayerSprite. The flag is only replaced when a flag sprite exists and the
		/// slot has a flag renderer.
		/// </summary>
		private void setTopThreeMenu(){
			List<RaceManager.PlayerInLeaderBoard> sortedList = raceManager.getSortedLeaderBoardDesc ();

			for(int i = 0; i < 3; i++)
			{
				LeaderboardPlayerScript playerScript = topThreePlayers [i].GetComponent<LeaderboardPlayerScript> ();
				if(sortedList.Count > i){
					if (sortedList [i].isThisTheActualPlayer)
						playerScript.name.text = ME_TEXT;
					else
						playerScript.name.text = sortedList [i].playerName;

					playerScript.score.text = getStringForNumber(sortedList [i].playerScore);

					if(raceManager.IDToSpriteDict.ContainsKey(sortedList[i].playerID)){
						Sprite playerProfileSprite = raceManager.IDToSpriteDict[sortedList[i].playerID].currentSprite;
						Sprite countryFlagSprite = raceManager.IDToSpriteDict[sortedList[i].playerID].countrySprite;

						if (playerProfileSprite != null)
							playerScript.playerPicture.sprite = playerProfileSprite;
						else
							playerScript.playerPicture.sprite = searchingForPlayerSprite;

						if(countryFlagSprite != null && playerScript.countryFlag != null)
							playerScript.countryFlag.sprite = countryFlagSprite;
					} else {
						playerScript.playerPicture.sprite = searchingForPlayerSprite;
					}
				} else {
					playerScript.name.text = SEARCHING_FOR_PLAYER;
					playerScript.score.text = NO_SCORE_STRING;
					playerScript.playerPicture.sprite = searchingForPlayerSprite;
				}
			}
		}

		/// <summary>
		/// Writes the prize at each index into the ranking text at the same index, so
		/// prizeAreaRankings needs at least as many entries as prizesArray.
		/// </summary>
		private void setPrizeArea(){
			for(int i = 0; i < raceManager.prizesArray.Length; i++)
			{
				prizeAreaRankings [i].text = getStringForNumber(raceManager.prizesArray [i]);
			}
		}

		private void onInfoClick(){
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACE_DISPLAY_INTERACTION", new Dictionary<string, string>() {{ "INTERACTION", "INFO SCREEN PRESS" }});
			infoScreen.SetActive (true);
		}

		private void onCloseInfoClick(){
			infoScreen.SetActive (false);
		}

		/// <summary>
		/// Runs as a coroutine so that a spin during a slide waits for the slide to finish, then
		/// collapses a fully opened board to semi.
		/// </summary>
		public void onSpinPressed(){
			StartCoroutine (spinPressedRoutine ());
		}

		IEnumerator spinPressedRoutine(){
			while (isSlidingAnimationRunning == true) {
				yield return new WaitForEndOfFrame();
			}

			if (currentActiveStateObject.Equals (fullyOpenedState)) {
				onFullyOpenedStateCollapseClick ();
			}
		}

		/// <summary>
		/// Stores the manager and refreshes at once; the refresh does nothing unless the semi or
		/// full panel is showing.
		/// </summary>
		public void setRaceManager(RaceManager raceManager){
			this.raceManager = raceManager;
			onRaceInfoPollingSuccess ();
		}

		public void updateRaceTimer(){
			semiTimerObjectText.text = raceManager.formattedRaceTime;
			fullTimerObjectText.text = raceManager.formattedRaceTime;
		}


		/// <summary>
		/// In game, marks the race as stopped, which disables the bet-range indicators, and swaps
		/// the expand button for the race-ended button. In the lobby, it shows the race-ended
		/// notice and slides the board out. In both cases the end routine runs next.
		/// </summary>
		public void onRaceDisabled(){
			if (isOpenedFromLobby == false) {
				isRaceRunning = false;
				minimizedStateExpandButton.gameObject.SetActive (false);
				minimizedStateRaceEndedButton.gameObject.SetActive (true);
			} else {
				GameObject raceEndedLobbyNotification = Instantiate (raceEndedPrefab);
				onFullyCloseLobbyButton ();
			}

			StartCoroutine (runOnRaceEndRoutine ());
		}

		private void onRaceEnded(){
			GameObject raceEndedNotification = (GameObject)Instantiate (raceEndedPrefab);
		}

		/// <summary>
		/// Waits for any slide to finish. In game it then collapses to minimized with a chained
		/// slide. In the lobby it destroys the whole board object, which happens after the close
		/// tween started in onRaceDisabled has completed.
		/// </summary>
		IEnumerator runOnRaceEndRoutine(){
			while (isSlidingAnimationRunning == true || isToolTipRunnig == true) {
				yield return new WaitForEndOfFrame();
			}
			if (isOpenedFromLobby == false) {
				if (currentActiveStateObject.Equals (minimizedState) == false) {
					leaderboardLayersExpand (minimizedState, currentActiveStateObject, true);
					currentActiveStateObject = minimizedState;
				}
			} else {
				DestroyImmediate (gameObject);
			}
		}

		public void onRaceStart(){
			isRaceRunning = true;
			minimizedStateExpandButton.gameObject.SetActive (true);
			minimizedStateRaceEndedButton.gameObject.SetActive (false);
		}


		/// <summary>
		/// Chooses how rows are rebuilt, checked in this order: a recent user scroll keeps the
		/// position, a lobby open jumps once to the player, and a rank change refocuses with a 0.2
		/// s tween and destroys the old rows at once. ResetRankForNetPoll is called so the same
		/// rank change does not tween again on the next poll.
		/// </summary>
		public void onRaceInfoPollingSuccess(){
			if (currentActiveStateObject.Equals (semiMinimizedState) || currentActiveStateObject.Equals (fullyOpenedState)) {

				if (blockUserFocusOnBoard == true) {
					generateScrollableArea(false);
				} else if (wasManuallyOpenedFromLobby == true) {
					generateScrollableArea(false);
				} else if (raceManager.playerRankWasUpdated) {
					raceManager.ResetRankForNetPoll ();
					generateScrollableArea (true, true, true);
				} else {
					generateScrollableArea (false);
				}

				updateVisualsOnCurrentState ();
				setTopThreeMenu ();
				setPrizeArea ();
			}
		}

		/// <summary>
		/// Numbers with 7 or more digits are cut to their first three digits plus a suffix chosen
		/// by digit count (M at 7+, B at 10+, T at 13+, Q at 16+). Shorter numbers go through
		/// Tools.getNumericFormatString. For 1234567, length 7 and modulu 1 give "1" + "." + "23" +
		/// "M" = "1.23M". For 123456789, modulu 0 gives "123M". For 98765432101, modulu 2 gives
		/// "98.7B".
		/// </summary>
		private string getStringForNumber(long numberToStringify){
			string rawString = numberToStringify.ToString ();
			int modulu = rawString.Length % 3;

			string stringToReturn;

			if(rawString.Length >= 7){
				if (modulu == 0) {
					stringToReturn = rawString.Substring (0, 3);
				} else {
					stringToReturn = rawString.Substring (0, modulu) + "." + rawString.Substring (modulu, 3 - modulu);
				}

				if(rawString.Length >= 16){
					stringToReturn = stringToReturn + "Q";
				} else if(rawString.Length >= 13){
					stringToReturn = stringToReturn + "T";
				} else if(rawString.Length >= 10){
					stringToReturn = stringToReturn + "B";
				} else if(rawString.Length >= 7){
					stringToReturn = stringToReturn + "M";

				}

			} else {
				stringToReturn = Tools.getNumericFormatString((float) numberToStringify);
			}


			return stringToReturn;

		}


		/// <summary>
		/// Unsubscribes the handlers and kills tweens on both scroll contents so that no tween
		/// keeps driving a destroyed transform.
		/// </summary>
		private void OnDestroy(){
			minimizedStateExpandButton.OnClick -= onMinimizedStateExpandClick;
			semiMinimizedStateExpandButton.OnClick -= onSemiStateExpandClick;
			semiMinimizedStateCollapseButton.OnClick -= onSemiStateCollapseClick;
			fullyOpenedStateCollapseButton.OnClick -= onFullyOpenedStateCollapseClick;
			rankButton.OnClick -= onRankClick;
			prizesButton.OnClick -= onPrizesClick;
			topThreeButton.OnClick -= onTopThreeClick;
			infoButton.OnClick -= onInfoClick;
			infoCloseButton.OnClick -= onCloseInfoClick;
			fullyCloseButton.OnClick -= onFullyCloseLobbyButton;
			minimizedStateRaceEndedButton.OnClick -= onRaceDisabled;

			Go.killAllTweensWithTarget (fullStateScrollableContent.transform);
			Go.killAllTweensWithTarget (semiStateScrollableContent.transform);
		}

		#endregion


		#region scrolllable board generation methods
		/// <summary>
		/// Parks the old rows, then builds one row per sorted player under the active panel's
		/// content, using the semi or full prefab and spacing. It pads the list to three rows, sets
		/// the scroll length, and then either refocuses on the player or keeps or restores the
		/// scroll position.
		/// </summary>
		private void generateScrollableArea(bool shouldRefocusBoardOnPlayer, bool shouldDestroyList = false, bool shouldTweenFocus = false){
			destroyList.AddRange (leaderboardPlayersObjects);
			leaderboardPlayersObjects = new List<GameObject> ();
			List<RaceManager.PlayerInLeaderBoard> sortedList = raceManager.getSortedLeaderBoardDesc ();
			int userPosition = 0;


			GameObject playerPrefabtoUse;
			GameObject contentForScrollableToUse;
			float yOffsetScrollable;
            tk2dUIScrollableArea scrollableAreaToUse;
			if (currentActiveStateObject.Equals (semiMinimizedState)) {
				playerPrefabtoUse = leaderboardPlayerPrefabSemi;
				contentForScrollableToUse = semiStateScrollableContent;
                yOffsetScrollable = semiStateYOffsetScrollable;
				scrollableAreaToUse = semiStateScrollableArea;
			} else {
				playerPrefabtoUse = leaderboardPlayerPrefabFull;
				contentForScrollableToUse = fullStateScrollableContent;
				yOffsetScrollable = fullStateYOffsetScrollable;
				scrollableAreaToUse = fullStateScrollableArea;
			}

			Vector3 contentCurrentPosition = contentForScrollableToUse.transform.localPosition;

			// userPosition is the player's 1-based rank, and stays 0 if the player is not in the
			// list.
			for(int i = 0; i < sortedList.Count; i++){
				if (sortedList [i].isThisTheActualPlayer) {
					userPosition = i + 1;
				}
				GameObject leaderboardPlayer = (GameObject)Instantiate (playerPrefabtoUse);
				leaderboardPlayersObjects.Add (leaderboardPlayer);
				leaderboardPlayer.transform.parent = contentForScrollableToUse.transform;
				leaderboardPlayer.transform.localPosition = new Vector3 (0, (i) * yOffsetScrollable, 0);

				LeaderboardPlayerScript leaderboardPlayerScript = leaderboardPlayer.GetComponent<LeaderboardPlayerScript>();
				// Ranks 1 to 3 get the medal frames frame_1 to frame_3. The player's own row gets
				// frame_player only when it is outside the top three.
				if(i < 3){
					leaderboardPlayerScript.frame.SetSprite("frame_" + (i + 1));
				}else if(sortedList[i].isThisTheActualPlayer){
					leaderboardPlayerScript.frame.SetSprite("frame_player");
				}
				leaderboardPlayerScript.rank.text = (i + 1).ToString();
				leaderboardPlayerScript.score.text = getStringForNumber(sortedList[i].playerScore);
				// Names and the "me" strip background appear only in the full panel. The semi
				// panel marks the player with its own background only.
				if (currentActiveStateObject.Equals (fullyOpenedState)) {
					if (sortedList [i].isThisTheActualPlayer) {
						leaderboardPlayerScript.name.text = ME_TEXT;
						leaderboardPlayerScript.background.SetSprite (ME_BACKGROUND_FULL_STATE);
					} else {
						leaderboardPlayerScript.name.text = sortedList [i].playerName;
					}
				} else if (currentActiveStateObject.Equals (semiMinimizedState) && sortedList [i].isThisTheActualPlayer) {
					leaderboardPlayerScript.background.SetSprite (ME_BACKGROUND_SEMI_STATE);
				}

				if (raceManager.IDToSpriteDict.ContainsKey (sortedList [i].playerID)) {
					Sprite playerProfileSprite = raceManager.IDToSpriteDict [sortedList [i].playerID].currentSprite;
					Sprite countryFlagSprite = raceManager.IDToSpriteDict [sortedList [i].playerID].countrySprite;
					if (playerProfileSprite != null) {
						leaderboardPlayerScript.playerPicture.sprite = playerProfileSprite;
					} else {
						leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
					}
					if (countryFlagSprite != null && leaderboardPlayerScript.countryFlag != null) {
						leaderboardPlayerScript.countryFlag.sprite = countryFlagSprite;
					}
				} else {
					leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;
				}

				if(i >= 3){
					Vector3 currentPlayerPosition = leaderboardPlayerScript.playerPicture.transform.localPosition;
					leaderboardPlayerScript.playerPicture.transform.localPosition = new Vector3( currentPlayerPosition.x - NORMAL_FRAME_SPACING_FACTOR_X, currentPlayerPosition.y - NORMAL_FRAME_SPACING_FACTOR_Y, currentPlayerPosition.z); 
				}
			}

			// Placeholder rows are added until three exist, so the medal frames always show.
			if(sortedList.Count < 3){
				for(int i = sortedList.Count; i < 3; i++){
					GameObject leaderboardPlayer = (GameObject)Instantiate (playerPrefabtoUse);
					leaderboardPlayersObjects.Add (leaderboardPlayer);
					leaderboardPlayer.transform.parent = contentForScrollableToUse.transform;
					leaderboardPlayer.transform.localPosition = new Vector3 (0, (i) * yOffsetScrollable, 0);
					LeaderboardPlayerScript leaderboardPlayerScript = leaderboardPlayer.GetComponent<LeaderboardPlayerScript>();
					leaderboardPlayerScript.frame.SetSprite("frame_" + (i + 1));
					leaderboardPlayerScript.rank.text = (i+1).ToString();
					leaderboardPlayerScript.score.text = NO_SCORE_STRING;
					if (currentActiveStateObject.Equals (fullyOpenedState)) {
						leaderboardPlayerScript.name.text = SEARCHING_FOR_PLAYER;
					}

					leaderboardPlayerScript.playerPicture.sprite = searchingForPlayerSprite;


				}
			}

			// The count used for length never goes below 2. With 5 players in the full panel the
			// length is |(5 - 2.38) * -80| = 209.6.
			int scrollableSize;
			if (sortedList.Count <= 1)
				scrollableSize = 2;
			else
				scrollableSize = sortedList.Count;

			scrollableAreaToUse.ContentLength = Math.Abs ((scrollableSize - SEMI_STATE_SPACING_REQUIRED_FACTOR) * yOffsetScrollable);

			// With 1 to 3 players the content goes to the top. Otherwise, if the player is ranked
			// above 2 and is not last, the content moves up by (rank - 2) rows so the player is
			// the second visible row; rank 6 in the semi panel gives (6 - 2) * 115 = 460. If the
			// player is last, it moves by (rank - 3) rows. Any other case goes to the top. When
			// tweening, the content is first put back at its position from before the rebuild.
			if(shouldRefocusBoardOnPlayer){
				if (shouldTweenFocus)
					contentForScrollableToUse.transform.localPosition = contentCurrentPosition;
				GoTween boardRefocusAction = null;

				if(sortedList.Count <= 3 && sortedList.Count >= 1){
					if (shouldTweenFocus)
						boardRefocusAction = contentForScrollableToUse.transform.localPositionTo (.2f, Vector3.zero);
					else
						contentForScrollableToUse.transform.localPosition = Vector3.zero;
				} else {
					if(userPosition > 2 && userPosition != sortedList.Count){
						if (shouldTweenFocus)
							boardRefocusAction = contentForScrollableToUse.transform.localPositionTo (.2f, new Vector3 (0,(userPosition - 2) * - yOffsetScrollable,0));
						else
							contentForScrollableToUse.transform.localPosition = new Vector3 (0,(userPosition - 2) * - yOffsetScrollable,0);
					} else if(userPosition == sortedList.Count && sortedList.Count >= 2){
						if (shouldTweenFocus)
							boardRefocusAction = contentForScrollableToUse.transform.localPositionTo (.2f, new Vector3 (0,(userPosition - 3) * - yOffsetScrollable,0));
						else
							contentForScrollableToUse.transform.localPosition = new Vector3 (0,(userPosition - 3) * - yOffsetScrollable,0);
					} else if (shouldTweenFocus) {
						boardRefocusAction = contentForScrollableToUse.transform.localPositionTo (.2f, Vector3.zero);
					} else {
						contentForScrollableToUse.transform.localPosition = Vector3.zero;
					}

					if (shouldTweenFocus && boardRefocusAction != null)
						Go.addTween (boardRefocusAction);
				}

				// Without this flag the parked rows wait for a slide completion handler to destroy
				// them.
				if (shouldDestroyList == true)
					destroyPreviousList ();
			} else {
				// Same focus rules as above, applied once for a lobby open, without a tween and
				// without the reset to the top.
				if(wasManuallyOpenedFromLobby){
					if(sortedList.Count <= 3 && sortedList.Count >= 1){
						contentForScrollableToUse.transform.localPosition = Vector3.zero;
					} else {
						if(userPosition > 2 && userPosition != sortedList.Count)
							contentForScrollableToUse.transform.localPosition = new Vector3 (0,(userPosition - 2) * - yOffsetScrollable,0);
						else if(userPosition == sortedList.Count && sortedList.Count >= 2)
							contentForScrollableToUse.transform.localPosition = new Vector3 (0,(userPosition - 3) * - yOffsetScrollable,0);
					}
					wasManuallyOpenedFromLobby = false;
				} else {
					contentForScrollableToUse.transform.localPosition = contentCurrentPosition;
				}
				// No slide follows this path, so the parked rows are destroyed right away.
				destroyPreviousList ();
			}

		}



		/// <summary>
		/// The semi panel shows the abbreviated prize pool and the title. Any other state fills the
		/// full panel's bet range, description, title and prize pool with the full numeric format.
		/// </summary>
		private void updateVisualsOnCurrentState(){
			if (currentActiveStateObject.Equals (semiMinimizedState)) {
				semiMinimizedPrizePoolText.text = getStringForNumber(raceManager.prizePool);
				semiDynamicTitle.text = raceManager.raceTitle;
			} else {
				minBetText.text = Tools.getNumericFormatString (raceManager.minimalRaceBet);
				maxBetText.text = Tools.getNumericFormatString (raceManager.maximalRaceBet);
				fullDescription.text = raceManager.raceDescription;
				fullDynamicTitle.text = raceManager.raceTitle;
				fullPrizePoolText.text = Tools.getNumericFormatString (raceManager.prizePool);
			}
		}

		private void destroyPreviousList(){
			foreach (GameObject go in destroyList) {
				Destroy (go);
			}
			destroyList.Clear ();
		}
		#endregion

		#region slot machine bet indicator methods

		/// <summary>
		/// Only while the race runs: grays every listed material, shows the out-of-range sprite,
		/// flashes it and plays the sound if one is assigned.
		/// </summary>
		public void showPlayerOutOfBetRange(){
			if (isRaceRunning == true) {
				darkeningMaterial.SetFloat ("_GrayScale", 1f);
				rendererMat.SetFloat ("_GrayScale", 1f);
				for (int i = 0; i < textsMaterialsToDarken.Length; i++) {
					textsMaterialsToDarken [i].SetFloat ("_GrayScale", 1f);
				}

				bettingRangeObject.GetComponent<tk2dSprite> ().SetSprite ("bet_out_of_range");

				runBetEligibilityTween ();

				if (bettingOutRangeSound != null) {
					SoundManager.sharedManager ().playEffect (bettingOutRangeSound, null);
				}
			}
		}

		/// <summary>
		/// Mirror of showPlayerOutOfBetRange: sets _GrayScale back to 0 and shows the in-range
		/// sprite.
		/// </summary>
		public void showPlayerInBetRange(){

			if (isRaceRunning == true) {
				darkeningMaterial.SetFloat ("_GrayScale", 0f);
				rendererMat.SetFloat ("_GrayScale", 0f);
				for (int i = 0; i < textsMaterialsToDarken.Length; i++) {
					textsMaterialsToDarken [i].SetFloat ("_GrayScale", 0f);
				}

				bettingRangeObject.GetComponent<tk2dSprite> ().SetSprite ("bet_in_range");

				runBetEligibilityTween ();

				if (bettingInRangeSound != null) {
					SoundManager.sharedManager ().playEffect (bettingInRangeSound, null);
				}
			}
		}

		/// <summary>
		/// Sets the same materials as the bet-range methods, without the indicator sprite or sound,
		/// and does nothing once the race has stopped.
		/// </summary>
		public void grayOutLeaderboardOnMachineEnter(bool shouldGrayOut){
			if (isRaceRunning == true) {
				if (shouldGrayOut) {
					darkeningMaterial.SetFloat ("_GrayScale", 1);
					rendererMat.SetFloat ("_GrayScale", 1f);
					for (int i = 0; i < textsMaterialsToDarken.Length; i++) {
						textsMaterialsToDarken [i].SetFloat ("_GrayScale", 1f);
					}
				} else {
					darkeningMaterial.SetFloat ("_GrayScale", 0);
					rendererMat.SetFloat ("_GrayScale", 0f);
					for (int i = 0; i < textsMaterialsToDarken.Length; i++) {
						textsMaterialsToDarken [i].SetFloat ("_GrayScale", 0f);
					}
				}
			}
		}


		/// <summary>
		/// Skipped while minimized. Earlier fades on the indicator are killed, so a new call
		/// restarts the sequence: Fade to 1 over 0.3 s, a 3 s hold, then Fade to 0 over 0.3 s.
		/// </summary>
		private void runBetEligibilityTween(){
			if (currentActiveStateObject.Equals (minimizedState) == true) {
				return;
			}

			tk2dSprite sprite = bettingRangeObject.GetComponent<tk2dSprite> ();

			Go.killAllTweensWithTarget (sprite);

			GoTweenChain goTweenChain = new GoTweenChain ();

			GoTween fadeOut = sprite.Fade (.3f, 1);
			GoTween fadeIn = sprite.Fade (.3f, 0);

			goTweenChain.append (fadeOut)
				.appendDelay (3)
				.append(fadeIn);
			goTweenChain.play ();
				
		}

		/// <summary>
		/// Puts the indicator 20 units above the given world point, at z 0.
		/// </summary>
		public void setBetLabelPositionForBetEligibilityTooltip(Vector3 betLabelPosition){
			bettingRangeObject.transform.position = new Vector3 (betLabelPosition.x, betLabelPosition.y + 20, 0);
		}
		#endregion


		#region lobby race sliding methods
		/// <summary>
		/// Acts as a toggle: the first call slides the full panel in, and a second call after the
		/// tween has finished closes it. The close button replaces the collapse button. Rows are
		/// not built here; the next poll refresh, now seeing the full state, rebuilds them and uses
		/// wasManuallyOpenedFromLobby to jump to the player.
		/// </summary>
		public void setLobbyStateOpen(){
			isOpenedFromLobby = true;

			if(fullyCloseButton.gameObject.activeSelf == false){
				fullyCloseButton.gameObject.SetActive (true);
				fullyOpenedStateCollapseButton.gameObject.SetActive (false);
			}

			if (wasLobbyTweenFinished == true) {
				if (isRaceLeaderboardVisibleOnLobby == false) {
					isRaceLeaderboardVisibleOnLobby = true;
					screenButton.gameObject.SetActive (true);
                    wasManuallyOpenedFromLobby = true;
				} else {
					isRaceLeaderboardVisibleOnLobby = false;
					onFullyCloseLobbyButton ();
					return;
				}

				isSlidingAnimationRunning = true;
				wasLobbyTweenFinished = false;
				currentActiveStateObject = fullyOpenedState;
				fullyOpenedStateCollapseButton.gameObject.SetActive (false);
				fullyCloseButton.gameObject.SetActive (true);
				// Relative slide to the right by the panel's width plus 15, over 0.5 s, twice as
				// long as the close slide.
				GoTween leaderboardRightAction = fullyOpenedState.transform.localPositionTo (.5f, new Vector3(fullyOpenedState.GetComponent<tk2dSprite>().GetBounds().extents.x * 2 + 15, 0f, 0f), true);
				leaderboardRightAction.setOnCompleteHandler( (tweenRef ) => {wasLobbyTweenFinished = true; isSlidingAnimationRunning = false;} );

				Go.addTween (leaderboardRightAction);
			}
		}

		/// <summary>
		/// In the lobby, this only acts if the board is visible: it shows the no-connection notice
		/// and slides the board out. In game, it collapses an open board and replaces both
		/// minimized buttons with the disconnected button and sprite.
		/// </summary>
		public void handleMidRaceDisconnect(){

			if (isOpenedFromLobby == true) {
				if (isRaceLeaderboardVisibleOnLobby == true) {
					isRaceLeaderboardVisibleOnLobby = false;
					Instantiate (noConnectionPrefab);
					onFullyCloseLobbyButton ();
				}
			} else {
				if (currentActiveStateObject.Equals (minimizedState) == false) {
					StartCoroutine (disconnectRoutine ());
				}

				minimizedStateExpandButton.gameObject.SetActive (false);
				minimizedStateRaceEndedButton.gameObject.SetActive (false);
				minimizedState.GetComponent<tk2dSprite> ().SetSprite (MINIMIZED_NO_CONNECTION_SPRITE_NAME);
				disconnectedButton.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Waits like the race end routine, then collapses with a chained slide from whichever
		/// panel is showing.
		/// </summary>
		IEnumerator disconnectRoutine(){
			while (isSlidingAnimationRunning == true || isToolTipRunnig == true) {
				yield return new WaitForEndOfFrame();
			}

			leaderboardLayersExpand(minimizedState, currentActiveStateObject, true);
			currentActiveStateObject = minimizedState;
		}

		private void onDisconnectedClick(){
			Instantiate (noConnectionPrefab);
		}

		/// <summary>
		/// Restores the connected sprite and shows the expand or race-ended button depending on
		/// raceManager.isRaceEnabled.
		/// </summary>
		public void runConnectedBack(){
			disconnectedButton.gameObject.SetActive (false);
			minimizedState.GetComponent<tk2dSprite> ().SetSprite (MINIMIZED_AVAILABLE_CONNECTION_SPRITE_NAME);
			if (raceManager.isRaceEnabled) {
				minimizedStateExpandButton.gameObject.SetActive (true);
			} else {
				minimizedStateRaceEndedButton.gameObject.SetActive (true);
			}
		}

		public bool isCurrentStateMinimized(){
			if (currentActiveStateObject.Equals (minimizedState))
				return true;

			return false;
		}
		#endregion

		/// <summary>
		/// Each scroll restarts the five-second window, so blockUserFocusOnBoard stays true until
		/// five seconds after the last scroll.
		/// </summary>
		public void onScrollableAreaScroll(){
			if (blockingCoroutine != null)
				StopCoroutine (blockingCoroutine);
			blockingCoroutine = StartCoroutine(countScrollDelay());
		}

		IEnumerator countScrollDelay (){
			blockUserFocusOnBoard = true;
			yield return new WaitForSeconds (5f);
			blockUserFocusOnBoard = false;
		}
	}

}
