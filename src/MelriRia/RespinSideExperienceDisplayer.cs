/*
 * Presents the respin side experience as a Unity component that Create adds to the machine object.
 * On Start it finds or instantiates an IRespinAnimator, and it then hands the animation work to
 * that animator as coroutines. DisplaySideExperience reads the per-symbol respin data from a
 * RespinSideExperienceWin and records how many respins remain and whether quick spin and stop spin
 * must be locked. It then starts the first-run, last-run or in-between animation, each of which
 * ends in the onWinEnd callback with the win amount. DisplaySideExperienceOnFollowUpSpin uses the
 * remembered count to show respins-left popups up to the last respin. Most other interface members
 * do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class RespinSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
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

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
        {
        }

        public Action<UnityEngine.GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        public void SetOnDisplayWinGain(System.Action<long> onWinGain)
        {
        }

        public void OnMachineExit()  
        { 
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        /// <summary>
        /// Needs Start to have run, because the animator is resolved there.
        /// </summary>
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            m_respinAnimationController.OnSpinStart();
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }

        #region private members
        private GameObject machine;
        private int spinsLeftForExperience;
        private bool isFirstRunOfExperience;
        private bool shouldRunPopup;
        private MachineSettings _machineSettings;
        private IRespinAnimator m_respinAnimationController;
        private GameObject _background;
        private GameObject _symbolsCollection;
        #endregion

        public RespinSideExperienceDisplayer() { }

        #region Creation
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            // Construct must run right after AddComponent, because Start, which Unity calls before
            // the first frame update, reads machine and _machineSettings.
            RespinSideExperienceDisplayer sideExperienceDisplayer = parent.AddComponent<RespinSideExperienceDisplayer>();
            sideExperienceDisplayer.Construct(machineSettings, parent);

            return sideExperienceDisplayer as ISideExperienceDisplayer;
        }
            
        private void Construct(MachineSettings machineSettings, GameObject parent)
        {
            machine = parent;
            _machineSettings = machineSettings;
        }

        private void Start()
        {
            spinsLeftForExperience = 0;
            SetupRespinExperience();
        }
        #endregion

         #region animation methods
       
        private void SetupRespinExperience()
        {
            // GetComponentInChildren searches the machine object and its descendants, so an
            // animator already in the machine's hierarchy is reused and no prefab is loaded.
            m_respinAnimationController = machine.GetComponentInChildren(typeof(IRespinAnimator)) as IRespinAnimator;

            if (m_respinAnimationController == null)
            {
				GameObject respinPrefab = ResourceManager.sharedManager.LoadPrefab("RespinExperience",_machineSettings.MACHINE_TAG);
                GameObject respinAnimationController = Instantiate(respinPrefab) as GameObject;

                // The component lives on the machine object passed to Create, so this puts the
                // instantiated animator under the machine.
                respinAnimationController.transform.parent = this.gameObject.transform;

                m_respinAnimationController = respinAnimationController.GetComponent(typeof(IRespinAnimator)) as IRespinAnimator;
            }
            
            // Runs whether the animator was found or instantiated.
            m_respinAnimationController.SetMachineSettings(_machineSettings, machine);
        }

        #endregion
        #region ISideExperienceDisplayer
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = win as ISideExperienceWin;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.RESPIN_WIN)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Relies on spinsLeftForExperience and shouldRunPopup as the last DisplaySideExperience
        /// call left them. Example: with 3 remaining, the respins-left popup shows 3; with 1
        /// remaining, the last-respin animation plays and shouldRunPopup is cleared, so no popup
        /// runs again until a new first run sets it.
        /// </summary>
        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            if (this.spinsLeftForExperience > 1 && this.shouldRunPopup)
            {
                StartCoroutine(this.m_respinAnimationController.runRespinsLeftPopup(this.spinsLeftForExperience));
            }
            else if (this.spinsLeftForExperience == 1 && this.shouldRunPopup)
            {
                StartCoroutine(this.m_respinAnimationController.animateLastRespin(this.spinsLeftForExperience));
                this.shouldRunPopup = false;
            }
        }


        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
        {
            bool isLastRun = false;
            bool isFirstRun = false;

            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = win as ISideExperienceWin;
                this.m_respinAnimationController.setReelSystemForFrame((sideExperienceWin as RespinSideExperienceWin).reelSystem);

                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.RESPIN_WIN)
                {
                    RespinSideExperienceWin respinSideExperienceWin = win as RespinSideExperienceWin;
                    List<RespinSideExperienceSymbolData> symbolsExperienceData = respinSideExperienceWin.getSymbolsSideExperienceData();

                    System.Action onEnd = delegate
                    {
                        onWinEnd(respinSideExperienceWin.getWinAmount());
                    };

                    // An after-lines win only asks the animator for its win popup and skips the
                    // per-symbol handling below, so the count and the spin locks stay as the
                    // before-lines call left them.
                    if (respinSideExperienceWin.getIfWinIsAfterLinesShow())
                    {
                        this.m_respinAnimationController.showWinPopUpIfNeeded(onEnd);                        
                        return;
                    }

                    // Each entry overwrites spinsLeftForExperience, so the last entry's count
                    // stays. A first-run entry locks quick spin and stop spin, and a last-run
                    // entry unlocks them. When both flags occur, whichever is processed last
                    // decides the locks.
                    foreach (RespinSideExperienceSymbolData symbolExperienceData in symbolsExperienceData)
                    {
                        spinsLeftForExperience = symbolExperienceData.spinsRemaining;
                        if (symbolExperienceData.isFirstRun)
                        {
                            isFirstRun = true;
                            shouldDisableQuickSpin = true;
                            shouldDisableStopSpin = true;
                        }
                        if (symbolExperienceData.isLastRun)
                        {
                            isLastRun = true;
                            shouldDisableQuickSpin = false;
                            shouldDisableStopSpin = false;
                        }
                    }

                    // First run takes precedence over last run when both flags were seen, and it
                    // arms the respins-left popups for the spins that follow.
                    if (isFirstRun)
                    {
                        this.shouldRunPopup = true;
                        StartCoroutine(m_respinAnimationController.runFirstRunOfExperience(respinSideExperienceWin, onEnd,(int)this.spinsLeftForExperience));                 

                    }
                    else if (isLastRun)
                    {
                        // With sticky symbols configured, the end animation is skipped and only
                        // the delay that returns control runs.
                        if (!_machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
                        {
                            StartCoroutine(m_respinAnimationController.runEndExperienceAnimation(symbolsExperienceData, onEnd));
                        }
                        else
                        {
                            StartCoroutine(m_respinAnimationController.delayBeforeGivingBackControl(symbolsExperienceData, onEnd));
                        }
                        
                    }
                    else 
                    {
                        StartCoroutine(m_respinAnimationController.delayBeforeGivingBackControl(symbolsExperienceData, onEnd));
                    }
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }

        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
        #endregion
    }
}
