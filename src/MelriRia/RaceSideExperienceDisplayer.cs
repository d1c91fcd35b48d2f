/*
 * Attaches a race leaderboard to a slot machine and keeps it in step with a race manager's
 * polling, state and timer events. Create adds the component and stores its dependencies.
 * DisplayInitialState then starts a per-frame loop that builds the leaderboard once the race is
 * enabled, connected and lists this machine's tag. Spin start and end toggle hasSpinEnded, and the
 * update and disable coroutines wait on it, so leaderboard refreshes land after a spin finishes.
 * Bet changes switch the leaderboard between in-range and out-of-range looks only when eligibility
 * flips. Pausing destroys the leaderboard, and resuming makes the next successful poll rebuild it.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MelriRia
{
    public class RaceSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        //requered members, DO NOT CHANGE!
        private MachineSettings _machineSettings;
        private GameObject _background;
        private GameObject _symbolsCollection;
        /// <summary>
        /// Instantiated leaderboard, null until tryToGenerateRace succeeds; a pause destroys it,
        /// and the handlers check it before touching leaderboardScript.
        /// </summary>
        private GameObject leaderboard;
        private GameObject machine;
        private RaceManager raceManager;
        private RaceLeaderboardScript leaderboardScript;
        private Vector3 betLabelPosition;
        /// <summary>
        /// Last bet read on bet up or down; onMaxBetPressed compares against it, and it starts at
        /// 0.
        /// </summary>
        private long currentBet;
        /* Debounce variables which cover setting up the race on Bet Up/Max bet.*/
        private bool wasPreviousBetEligible = true;
        /// <summary>
        /// Set on resume so the next successful poll rebuilds the destroyed leaderboard instead of
        /// updating it.
        /// </summary>
        private bool shouldRegenerateBoardOnNextPoll = false;
        /// <summary>
        /// Reset to true each time a leaderboard is built, so the first spin afterwards rechecks
        /// the bet range once.
        /// </summary>
        private bool isFirstSpinWithLeaderboard = true;
        /// <summary>
        /// Keeps the manager events from being subscribed again when the leaderboard is rebuilt
        /// after a pause.
        /// </summary>
        private bool subscribedToCallbacks = false;
        /// <summary>
        /// False between spin start and spin end; the polling and disable coroutines spin on it
        /// before touching the leaderboard.
        /// </summary>
        private bool hasSpinEnded = true;
        private DateTime lastPauseTime = DateTime.MinValue;
        /// <summary>
        /// Handle to the running build loop, so a rebuild can stop a pending one instead of running
        /// two that each instantiate a leaderboard.
        /// </summary>
        private Coroutine generateRaceRoutine;

        private Player player;
        //Factory method
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings, RaceManager raceManager, Player player)
        {
            // Construct runs right after AddComponent, before Unity calls Start, so the fields are
            // set before any interface method uses them.
            RaceSideExperienceDisplayer raceSideExperienceDisplayer = parent.AddComponent<RaceSideExperienceDisplayer>();
            raceSideExperienceDisplayer.Construct(machineSettings, parent, raceManager, player);
            return raceSideExperienceDisplayer;
        }

        //Simulated constructor method called in copmpanent existing state. replace this to Awake if neccessary (it is called only once)
        private void Construct(MachineSettings machineSettings, GameObject parent, RaceManager raceManager, Player player)
        {
            this.player = player;
            this.raceManager = raceManager;
            this.machine = parent;
            _machineSettings = machineSettings;
            // Needs the parent to carry a Machine whose bet label has a parent transform; a
            // missing link throws here.
            betLabelPosition = machine.GetComponent<Machine>().machineGUI.betLabelObject.transform.parent.transform.position;
        }

        // Use this for initialization
        void Start()
        {
            SetupPandaRaceExperience();
        }

        private void SetupPandaRaceExperience()
        {

        }

        //check if there is a side experience for a win (e.g. free spins)
        public bool hasSideExperienceToDisplay(IWin win)
        {

            return false;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // Reports a win of zero at once, so the caller's win flow continues without a side
            // experience.
            onWinEnd(0);
        }
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            // Marks the spin as running, so coroutines started by events from now on wait for its
            // end.
            hasSpinEnded = false;
            if (leaderboard != null)
            {
                if (isFirstSpinWithLeaderboard)
                {
                    isFirstSpinWithLeaderboard = false;
                    // This local shadows the currentBet field, which stays unchanged. With a range
                    // of 100 to 1000 and a bet of 50, the out-of-range look is shown.
                    var currentBet = machine.GetComponent<Machine>().getBet();

                    if (currentBet < raceManager.minimalRaceBet || currentBet > raceManager.maximalRaceBet)
                    {
                        leaderboardScript.showPlayerOutOfBetRange();
                    }
                }
                // Runs on every spin start while a leaderboard exists, not only the first.
                leaderboardScript.onSpinPressed();
            }
        }
        public void DisplaySideExperienceOnSpinEnd()
        {
            hasSpinEnded = true;
            // The wait loop passes at once because hasSpinEnded was just set, so the leaderboard
            // refreshes immediately after each spin.
            StartCoroutine(racePollingSuccessRoutine());
        }

        /// <summary>
        /// Waits frame by frame until the spin ends, then rechecks leaderboard, because a pause may
        /// have destroyed it during the wait.
        /// </summary>
        private IEnumerator raceDisableRoutine()
        {
            while (!hasSpinEnded)
                yield return new WaitForEndOfFrame();
            if (leaderboard != null)
            {
                // With no queue callback set, the race-ended screen is skipped but the leaderboard
                // is still disabled.
                if (addScreenToScreenLaunchingQueue != null)
                {
                    addScreenToScreenLaunchingQueue(leaderboardScript.raceEndedPrefab, (screen)=> { } );
                }
                leaderboardScript.onRaceDisabled();
            }
        }

        /// <summary>
        /// Maps manager state transitions onto leaderboard calls; the checks are independent, so
        /// one transition can fire several. For example, NO_INTERNET to ACTIVE calls onRaceStart
        /// and runConnectedBack, and shows the joined popup when the last successful poll saw no
        /// race.
        /// </summary>
        private void onRaceStateChange(e_raceStates previousState, e_raceStates currentState)
        {
            if (leaderboard != null)
            {
                if (currentState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE))
                {
                    leaderboardScript.onRaceStart();
                }
                // A race that ends is disabled only while the manager still reports races enabled,
                // and only after the current spin finishes.
                if (currentState.Equals(e_raceStates.CONNECTED_WITH_NO_RACE_STATE) && raceManager.isRaceEnabled)
                {
                    StartCoroutine(raceDisableRoutine());
                }
                if (previousState.Equals(e_raceStates.NO_INTERNET_CONNECTION_STATE))
                {
                    if (currentState.Equals(e_raceStates.CONNECTED_WITH_NO_RACE_STATE) || currentState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE))
                    {
                        leaderboardScript.runConnectedBack();
                    }
                }
                // Losing connection mid-race queues the no-connection screen unless the
                // leaderboard is minimized, and always tells the leaderboard.
                if (previousState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE) && currentState.Equals(e_raceStates.NO_INTERNET_CONNECTION_STATE))
                {
                    if (!leaderboardScript.isCurrentStateMinimized())
                    {
                        if (addScreenToScreenLaunchingQueue != null)
                        {
                            addScreenToScreenLaunchingQueue(leaderboardScript.noConnectionPrefab, (screen)=> { } );
                        }
                    }

                    leaderboardScript.handleMidRaceDisconnect();
                }
                if (previousState.Equals(e_raceStates.CONNECTED_WITH_NO_RACE_STATE) && currentState.Equals(e_raceStates.NO_INTERNET_CONNECTION_STATE))
                {
                    leaderboardScript.handleMidRaceDisconnect();
                }
                if (previousState.Equals(e_raceStates.CONNECTED_WITH_NO_RACE_STATE) && currentState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE))
                {
                    showJoinedRacePopup();
                }
                // Reconnecting into an active race shows the popup only when the last good poll
                // saw no race, so returning to the same race stays silent.
                if (previousState.Equals(e_raceStates.NO_INTERNET_CONNECTION_STATE) && currentState.Equals(e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE) && !raceManager.wasThereARaceOnLastSuccessfulPoll)
                {
                    showJoinedRacePopup();
                }
            }
        }

        private void onRaceTimeOver()
        {
            StartCoroutine(raceDisableRoutine());
        }

        private void onRacePollingSuccess()
        {

            // After a resume, this poll rebuilds the leaderboard; any pending build loop is
            // stopped first.
            if (shouldRegenerateBoardOnNextPoll)
            {
                shouldRegenerateBoardOnNextPoll = false;
                if (generateRaceRoutine != null)
                    StopCoroutine(generateRaceRoutine);
                generateRaceRoutine = StartCoroutine(tryToGenerateRace());
            }
            else
            {
                // Deferred until the current spin ends, through the wait in the coroutine.
                StartCoroutine(racePollingSuccessRoutine());
            }
        }

        private void onRaceTimerUpdate()
        {
            if (leaderboard != null && raceManager.isRaceEnabled)
            {
                leaderboardScript.updateRaceTimer();
            }
        }

        private IEnumerator racePollingSuccessRoutine()
        {
            while (!hasSpinEnded)
                yield return new WaitForEndOfFrame();

            if (leaderboard != null && raceManager.isRaceEnabled)
            {
                leaderboardScript.onRaceInfoPollingSuccess();
            }
        }
        //called at start of game (on machine enter)
        public void DisplayInitialState(ResultSet spinResult)
        {
            // Starts the build loop only when no leaderboard exists, keeping the handle so a later
            // rebuild can stop it.
            if(leaderboard == null)
                generateRaceRoutine = StartCoroutine(tryToGenerateRace());
        }

        public void onBetDownPressed()
        {
            currentBet = machine.GetComponent<Machine>().getBet();
            onBetChange();
        }

        public void onBetUpPressed()
        {
            currentBet = machine.GetComponent<Machine>().getBet();
            onBetChange();
        }

        /// <summary>
        /// Max bet counts as a bet up only when the bet rose above the stored one. With 200 stored
        /// and max 500, onBetUpPressed runs; with 500 already stored, nothing happens.
        /// </summary>
        public void onMaxBetPressed()
        {
            long newBet = machine.GetComponent<Machine>().getBet();
            if (newBet > currentBet)
            {
                onBetUpPressed();
            }
        }

        /// <summary>
        /// Acts only on eligibility changes. With a range of 100 to 1000: 500 to 2000 shows out of
        /// range, 2000 to 3000 does nothing, and 3000 to 800 shows in range.
        /// </summary>
        private void onBetChange()
        {
            var newBet = machine.GetComponent<Machine>().getBet();
            if (raceManager != null && leaderboard != null && raceManager.isRaceEnabled)
            {
                if (newBet > raceManager.maximalRaceBet || newBet < raceManager.minimalRaceBet)
                {
                    if (wasPreviousBetEligible)
                    {
                        leaderboardScript.showPlayerOutOfBetRange();
                        wasPreviousBetEligible = false;
                    }
                }
                else
                {
                    if (!wasPreviousBetEligible)
                    {
                        leaderboardScript.showPlayerInBetRange();
                        wasPreviousBetEligible = true;
                    }
                }
            }
        }
        /// <summary>
        /// Checks once per frame end until the race conditions hold, builds the leaderboard, and
        /// exits on the next pass. It then shows the race-started popup at most once per session,
        /// through the manager's flag.
        /// </summary>
        private IEnumerator tryToGenerateRace()
        {
            var wasLeaderboardCreated = false;
            long currentBet = 0;
            while (wasLeaderboardCreated == false)
            {
                // raceMachines is null-checked first, so Contains is never called on null.
                if (raceManager.raceMachines != null && raceManager.isRaceEnabled && raceManager.isRaceConnected && raceManager.raceMachines.Contains(_machineSettings.MACHINE_TAG))
                {
                    isFirstSpinWithLeaderboard = true;
                    wasLeaderboardCreated = true;
                    GameObject leaderboardPrefab = ResourceManager.sharedManager.LoadPrefab("RaceLeaderboard", _machineSettings.MACHINE_TAG);
                    leaderboard = Instantiate(leaderboardPrefab);
                    leaderboardScript = leaderboard.GetComponent<RaceLeaderboardScript>();
                    leaderboardScript.setRaceManager(raceManager);
                    leaderboardScript.bettingRangeObject.transform.parent.gameObject.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
                    leaderboard.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
                    // Parented under the machine, so it is destroyed along with it.
                    leaderboard.transform.parent = machine.transform;
                    leaderboardScript.setLeaderboardInitialState();

                    // Subscribed once across rebuilds; OnDestroy removes these handlers.
                    if (!subscribedToCallbacks)
                    {
                        raceManager.onRaceInfoPollingSuccess += onRacePollingSuccess;
                        raceManager.onRaceStateChange += onRaceStateChange;
                        raceManager.timeUpdateEvent += onRaceTimerUpdate;
                        raceManager.raceTimeOverEvent += onRaceTimeOver;
                        subscribedToCallbacks = true;
                    }
                    currentBet = machine.GetComponent<Machine>().getBet();
                    // Both bounds are inclusive, matching onBetChange: a bet equal to the minimum
                    // or maximum is eligible.
                    if (currentBet >= raceManager.minimalRaceBet && currentBet <= raceManager.maximalRaceBet)
                    {
                        wasPreviousBetEligible = true;
                        leaderboardScript.grayOutLeaderboardOnMachineEnter(false);
                    }
                    else
                    {
                        wasPreviousBetEligible = false;
                        leaderboardScript.grayOutLeaderboardOnMachineEnter(true);
                    }
                    currentBet = machine.GetComponent<Machine>().getBet();
                }
                yield return new WaitForEndOfFrame();
            }
            if (!raceManager.wasRaceStartedShownThisSession)
            {
                raceManager.wasRaceStartedShownThisSession = true;
                showJoinedRacePopup();
            }
        }


        /// <summary>
        /// Pausing destroys the leaderboard. Resuming flags a rebuild and asks the manager to poll
        /// now, and onRacePollingSuccess then rebuilds it.
        /// </summary>
        void OnApplicationPause(bool isApplicationPaused)
        {
            if (isApplicationPaused)
            {
                if (leaderboard != null)
                {
                    Destroy(leaderboard);
                }
            }
            else
            {
                shouldRegenerateBoardOnNextPoll = true;
                raceManager.pollInfoManualy();
            }
        }

        /// <summary>
        /// Stops pending waits and build loops before removing the handlers; raceManager must be
        /// set, which Construct does.
        /// </summary>
        void OnDestroy()
        {
            this.StopAllCoroutines();
            raceManager.onRaceInfoPollingSuccess -= onRacePollingSuccess;
            raceManager.timeUpdateEvent -= onRaceTimerUpdate;
            raceManager.raceTimeOverEvent -= onRaceTimeOver;
            raceManager.onRaceStateChange -= onRaceStateChange;
        }

        /// <summary>
        /// Needs leaderboardScript, since the popup prefab comes from it; it is reached only after
        /// a leaderboard was built.
        /// </summary>
        private void showJoinedRacePopup()
        {
            var popup = Instantiate(leaderboardScript.raceStartPrefab);
            popup.GetComponent<RaceStartedPopupScript>().setPlayer(player);
            popup.GetComponent<RaceStartedPopupScript>().setDescriptionText(raceManager.raceDescription);
        }

        public bool shouldDisableQuickSpin { get; set; }

        public bool shouldDisableStopSpin { get; set; }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {

        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {

        }

        public void OnMachineExit()
        {

        }

        /// <summary>
        /// Leaving the machine never prompts about lost progress.
        /// </summary>
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {

        }
        /// <summary>
        /// Set by the owner; when null, the race-ended and no-connection screens are skipped. The
        /// completion callbacks passed to it are empty.
        /// </summary>
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
    }
}
