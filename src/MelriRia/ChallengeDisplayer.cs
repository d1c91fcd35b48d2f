/*
 * Shows a trail challenge's progress bar inside a slot machine and opens its related screens. A
 * static factory builds the bar from a prefab and gives the component its data, and Unity later
 * runs Start, which records the milestones already reached. During play, the machine calls the
 * side-experience hooks. Spin start and end toggle a flag that blocks bar clicks. Challenge wins
 * are routed into a coroutine that either animates the bar or builds the completion screen.
 * Milestones reached in this session are kept as flags and returned through getStageDataByContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ChallengeDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        /// <summary>
        /// Passed on to the map challenge screen and to the completion screen's leaderboard setup,
        /// so both share the same connect handler.
        /// </summary>
        public System.Action OnFBConnect;

        private MachineSettings m_MachineSettings;

        private IChallengeProgressBarAnimator m_BarAnimator;

        private ChallengeConstructorData m_ChallengeConstructorData;

        private Player m_player;

        private tk2dUIItem challengeDisplayerButton;

        private string m_MachineTag;

        private bool m_isChallengeComplete;

        private System.Action m_OnChallengeCompleteCallBack;

        private GameObject m_parentGameObject;

        private long m_PendingRewardSum;

        private int m_PreviousAccumulated;

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
        {
        }

        /// <summary>
        /// Fields are assigned after AddComponent, which already ran Awake on an active object.
        /// Awake must therefore rely only on components on the prefab. Start runs on a later frame,
        /// after every field here is set. The bar animator must be on the prefab root, because
        /// Create is called on it right away.
        /// </summary>
        static public ISideExperienceDisplayer Create(Player player, MachineSettings machine_settings, ChallengeConstructorData challengeConstructorData, string machineTag,
            GameObject parent, System.Action onChallengeComplete)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ChallengeProgressBarPrefab", challengeConstructorData.prefabRequestTag);
            GameObject go = (GameObject) Instantiate(prefab);
            ChallengeDisplayer displayer = go.AddComponent<ChallengeDisplayer>();
            displayer.m_MachineTag = machineTag;
            displayer.m_parentGameObject = parent;
            displayer.m_OnChallengeCompleteCallBack = onChallengeComplete;
            go.transform.parent = parent.transform;
            displayer.m_MachineSettings = machine_settings;
            displayer.m_BarAnimator = go.GetComponent<IChallengeProgressBarAnimator>();
            displayer.m_ChallengeConstructorData = challengeConstructorData;
            displayer.m_BarAnimator.Create(challengeConstructorData, machine_settings);
            displayer.m_player = player;
            return displayer;
        }

        /// <summary>
        /// Hooks the click only when the prefab carries a tk2dUIItem. Without one, the bar cannot
        /// be clicked.
        /// </summary>
        void Awake()
        {
            challengeDisplayerButton = GetComponent<tk2dUIItem>();

            if (challengeDisplayerButton != null)
            {
                challengeDisplayerButton.OnClick += ChallengeDisplayerButton_OnClick;
            }
        }

        /// <summary>
        /// Records which milestones were already reached when the bar appeared, so
        /// setCompletionStateForMilestones credits only those crossed afterwards. It reads indexes
        /// 0 to 2, so the challenge data needs at least three milestones.
        /// </summary>
        void Start()
        {
            if (m_ChallengeConstructorData.targetMilestones[2].target <= m_ChallengeConstructorData.accumulated)
            {
                didStartWithThirdMilestone = true;
            }

            if (m_ChallengeConstructorData.targetMilestones[1].target <= m_ChallengeConstructorData.accumulated)
            {
                didStartWithSecondMilestone = true;
            }

            if (m_ChallengeConstructorData.targetMilestones[0].target <= m_ChallengeConstructorData.accumulated)
            {
                didStartWithFirstMilestone = true;
            }
        }

        /// <summary>
        /// Opens the in-machine description screen for the challenge. If that prefab also has a map
        /// challenge screen, it is filled with trail data as well. Clicks are ignored while a spin
        /// is running.
        /// </summary>
        private void ChallengeDisplayerButton_OnClick()
        {
            if (isDuringSpin) return;

            challengeDisplayerButton.GetComponent<PandaChallengeProgressBarAnimator>().playClick();
            
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ChallengeInMachineDescriptionScreen", m_ChallengeConstructorData.prefabRequestTag);
            GameObject go = (GameObject)Instantiate(prefab);

            IChallengeDetailsDisplay challengeDetailsDisplay = go.GetComponent(typeof(IChallengeDetailsDisplay)) as IChallengeDetailsDisplay;
            // Copies the bar's animated value back into the shared data first, so the details
            // screen shows what the bar currently shows rather than the value it was created with.
            m_ChallengeConstructorData.accumulated = m_BarAnimator.currentAccumlated;

            challengeDetailsDisplay.Display(m_ChallengeConstructorData, m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS, m_ChallengeConstructorData.prefabRequestTag);

            PandaTrailMapChallengeScreen mapChallengeScreen = go.GetComponent<PandaTrailMapChallengeScreen>();
            if (mapChallengeScreen != null)
            {
                PandaTrailChallengesData trailChallenge = new PandaTrailChallengesData(m_ChallengeConstructorData);
                trailChallenge.machine = m_ChallengeConstructorData.challengeMachineTag;
                trailChallenge.lobbyTag = m_ChallengeConstructorData.lobbyTag;
                mapChallengeScreen.setupScreenFromChallengeDetails(trailChallenge, m_player, OnFBConnect);
                // Replaces the map screen's main button action so that it only closes the screen.
                mapChallengeScreen.onMainButtonClick = () => { mapChallengeScreen.Close(); };
            }

            AnalyticsManager.sharedManager().reportEventWithStandardParameters("TRAIL_DISPLAY_INTERACTION", new Dictionary<string, string>{{"INTERACTION", "CLICKED_SIDE_BAR"}});
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void refreshBalance()
        {
            m_parentGameObject.GetComponent<Machine>().machineGUI.setBalance(m_player.getBalance(), 3f);
        }

        /// <summary>
        /// Coroutine started for each challenge win. An end-screen win builds and wires the
        /// completion screen, and onComplete runs only when that screen calls back. Any other win
        /// animates the bar and then calls onComplete.
        /// </summary>
        IEnumerator barAnimation(ChallengeWin win, Action onComplete, bool stopSpinPressed)
        {
            // Waits one frame before doing anything.
            yield return null;
            if (win.isEndScreenWin)
            {
                GameObject challengeOpenScreenPrefab = ResourceManager.sharedManager.LoadPrefab("ChallengeCompleteScreen", m_ChallengeConstructorData.prefabRequestTag);
                GameObject challengeOpenScreenObject = (GameObject)Instantiate(challengeOpenScreenPrefab);
                IChallengeWinScreen screen = challengeOpenScreenObject.GetComponent<IChallengeWinScreen>();
                screen.setupLeaderboardForWinScreen(m_ChallengeConstructorData, m_player, OnFBConnect);
                SoundManager.sharedManager().stopSpinSound();

                // Runs before the details are refreshed, so the milestone flags reflect the bar's
                // value at the moment the challenge ends.
                setCompletionStateForMilestones();

                screen.onBalanceRefresh += refreshBalance;

                m_ChallengeConstructorData.accumulated = m_BarAnimator.currentAccumlated;

                var detailsDisplay = challengeOpenScreenObject.GetComponentInChildren(typeof(IChallengeDetailsDisplay)) as IChallengeDetailsDisplay;
                var machineLockComponent = challengeOpenScreenObject.GetComponentInChildren(typeof(ITrailMachineLockComponent)) as ITrailMachineLockComponent;
                // Both components must exist to choose between the lock view and the details view.
                // Otherwise neither is touched.
                if (machineLockComponent != null && detailsDisplay != null)
                {
                    machineLockComponent.setPlayerDetails(m_player.getLevel(), m_player.getBalance());
                    PandaTrailChallengesData data = new PandaTrailChallengesData(m_ChallengeConstructorData);
                    data.machine = m_ChallengeConstructorData.challengeMachineTag;

                    machineLockComponent.setMachineComponent(data);

                    // When play must be disabled, the lock view is kept and the details view is
                    // hidden. Otherwise the reverse happens, so only one of the two is ever
                    // visible.
                    if (machineLockComponent.getShouldDisablePlay())
                    {
                        detailsDisplay.getGameObject().SetActive(false);
                        screen.lockMachinePlay();
                    }
                    else
                    {
                        detailsDisplay.Display(m_ChallengeConstructorData, m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS, m_ChallengeConstructorData.prefabRequestTag);
                        machineLockComponent.getGameObject().SetActive(false);
                    }
                }
                    
                // The first callback finishes the win and adds the win amount to the displayed
                // balance. The second callback reports challenge completion to the owner given to
                // Create.
                screen.Create(win, m_ChallengeConstructorData, () => { onComplete(); m_parentGameObject.GetComponent<Machine>().machineGUI.addToDisplayedBalance(win.getWinAmount()); }, () => { m_OnChallengeCompleteCallBack.Invoke(); });
            }
            else
            {
                // A win that completed a milestone waits for the bar animation before calling
                // onComplete. Other wins start the animation and call onComplete at once, letting
                // the spin flow continue while the bar moves.
                if (win.wasChallengeCompleted)
                {
                    yield return StartCoroutine(m_BarAnimator.AnimateProgress(win, stopSpinPressed));
                }
                else
                {
                    StartCoroutine(m_BarAnimator.AnimateProgress(win, stopSpinPressed));
                }
                
                onComplete();
            }
        }

        /// <summary>
        /// The "started" flags are set once in Start. The "complete" flags are set only when the
        /// end screen appears and are read by getStageDataByContext.
        /// </summary>
        private bool didStartWithFirstMilestone = false;
        private bool didStartWithSecondMilestone = false;
        private bool didStartWithThirdMilestone = false;
        private bool didCompleteFirstMilestone = false;
        private bool didCompleteSecondMilestone = false;
        private bool didCompleteThirdMilestone = false;
        /// <summary>
        /// Marks a milestone complete only if it was not already reached at Start and the bar's
        /// value now meets its target. For example, with targets 10, 20 and 30, a start value of 12
        /// and a current value of 25, only the second flag is set.
        /// </summary>
        private void setCompletionStateForMilestones()
        {
            if (!didStartWithThirdMilestone && m_BarAnimator.currentAccumlated >= m_ChallengeConstructorData.targetMilestones[2].target)
            {
                didCompleteThirdMilestone = true;
            }

            if (!didStartWithSecondMilestone && m_BarAnimator.currentAccumlated >= m_ChallengeConstructorData.targetMilestones[1].target)
            {
                didCompleteSecondMilestone = true;
            }

            if (!didStartWithFirstMilestone && m_BarAnimator.currentAccumlated >= m_ChallengeConstructorData.targetMilestones[0].target)
            {
                didCompleteFirstMilestone = true;
            }
        }

        /// <summary>
        /// Only SIDE_EXPERIENCE wins of the CHALLENGE_WIN sub-type are animated. Wrong win types
        /// are logged and ignored, and other sub-types are skipped silently.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() != WIN_TYPE.SIDE_EXPERIENCE)
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
                return;
            }

            ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
            if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.CHALLENGE_WIN)
            {
                ChallengeWin challengeWin = (ChallengeWin) win;
                List<IChallengeSymbolData> symbolArray = challengeWin.GetSymbolsChallengeData();
                List<Symbol> symbols = new List<Symbol>();

                foreach (var symbolData in symbolArray)
                {
                    symbols.Add(symbolData.Symbol);
                }

                // Reports 0 to onWinEnd. The milestone reward is credited through addBalance in
                // ChallengeManager, not by this displayer.
                StartCoroutine(barAnimation(challengeWin, () =>
                {
                    onWinEnd(0);
                }, isStopSpinPressed));
            }
        }

        /// <summary>
        /// Set by the spin-start hook and cleared by the spin-end hook. Checked by the bar's click
        /// handler.
        /// </summary>
        private bool isDuringSpin = false;
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            isDuringSpin = true;   
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            isDuringSpin = false;
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
            // Shows the challenge intro screen under the machine and waits for its go button.
            ChallengeOpenScreen open = ChallengeOpenScreen.Create(m_ChallengeConstructorData, m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS, m_ChallengeConstructorData.prefabRequestTag);
            open.transform.parent = m_parentGameObject.transform;
            open.onGoClick += onChallengeOpenScreenGoClick;
        }

        private void onChallengeOpenScreenGoClick()
        {
            // Shows the first-time screen only when a screen name is configured and the player has
            // not yet seen it for this lobby tag. Marking it seen right away keeps it from showing
            // again.
            if (m_ChallengeConstructorData.firstTimeExperienceScreenName != string.Empty && !m_player.trailData.didPlayerSeeFirstTimeExpMachine(m_ChallengeConstructorData.lobbyTag))
            {
                GameObject firstTimePrefab = ResourceManager.sharedManager.LoadPrefab(m_ChallengeConstructorData.firstTimeExperienceScreenName,
                                                                                      m_ChallengeConstructorData.lobbyTag);
                GameObject firstTimeExp = (GameObject) Instantiate(firstTimePrefab);
                m_player.trailData.setFirstTimeExpMachineSeen(m_ChallengeConstructorData.lobbyTag);

                // The next click on the bar removes the first-time screen. The null check makes
                // later clicks do nothing once it has been destroyed.
                challengeDisplayerButton.OnClick += () =>
                {
                    if (firstTimeExp != null)
                    {
                        Destroy(firstTimeExp);
                    }
                };
            }
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            ISideExperienceWin sideExperience = (ISideExperienceWin) win;
            if (sideExperience.getSideWinType() == SIDE_WIN_TYPE.CHALLENGE_WIN)
            {
                return true;
            }

            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
            
        }

        /// <summary>
        /// Returns the session's milestone completion flags and the challenge id for the challenge
        /// context only. Any other context returns null.
        /// </summary>
        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            if (context == MachineStageDataContext.CHALLENGE_CONTEXT)
            {
                ChallengeStageResponse data = new ChallengeStageResponse(didCompleteFirstMilestone, didCompleteSecondMilestone, didCompleteThirdMilestone, m_ChallengeConstructorData.id);
                return data;
            }

            return null;
        }

        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }

        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        {
        }

        public void onMaxBetPressed()
        {
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }
}
