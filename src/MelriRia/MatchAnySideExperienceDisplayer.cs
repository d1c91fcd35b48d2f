/*
 * Unity component that plays the match-any animation for a match-any side experience win and
 * reports the win amount when the animation is done. Create attaches the component and injects the
 * machine settings. Start then loads and instantiates the machine's animation prefab and keeps its
 * animation controller. Most other displayer hooks are empty.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class MatchAnySideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private MachineSettings _machineSettings;
        private MatchAnyAnimationController m_matchAnyAnimationController;
        private GameObject _background, _symbolsCollection;

        #region Implemented

        public bool shouldDisableQuickSpin { set; get; }
        public bool shouldDisableStopSpin { set; get; }

        public void onBetUpPressed() { }
        public void onBetDownPressed() { }
        public void onMaxBetPressed() { }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) { }

        public void SetOnDisplayWinGain(Action<long> onWinGain) { }
        public void OnMachineExit() { }
        public bool shouldPromptProgressLossOnExit() { return false; }

        #endregion

        /// <summary>
        /// Construct runs right after AddComponent. Unity calls Start later, before the component's
        /// first update, so _machineSettings is already set when SetupMatchAnyExperience reads it.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            var component = parent.AddComponent<MatchAnySideExperienceDisplayer>();
            component.Construct(machineSettings);
            return component;
        }

        private void Construct(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }

        void Start()
        {
            SetupMatchAnyExperience();
        }

        /// <summary>
        /// Loads the prefab named "MatchAnyExperience" for this machine's tag and parents the
        /// instance under this object. Until this runs, m_matchAnyAnimationController is null, so
        /// DisplaySideExperience needs Start to have run first.
        /// </summary>
        private void SetupMatchAnyExperience()
        {
            GameObject MatchAnyGO = ResourceManager.sharedManager.LoadPrefab("MatchAnyExperience", _machineSettings.MACHINE_TAG);
            GameObject MatchAnyGOInstance = Instantiate(MatchAnyGO);
            MatchAnyGOInstance.transform.parent = gameObject.transform;
            m_matchAnyAnimationController = MatchAnyGOInstance.GetComponent<MatchAnyAnimationController>();
            m_matchAnyAnimationController.SetMachineSettings(_machineSettings);
        }

        /// <summary>
        /// Accepts a win only when it is a side experience win whose side type is MATCH_ANY_WIN.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.MATCH_ANY_WIN)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hands the copied symbol records to the animation controller. onWinEnd gets the win's
        /// amount only from the completion callback. A side experience win of a different side type
        /// is ignored without logging, and onWinEnd is not called for it.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.MATCH_ANY_WIN)
                {
                    MatchAnySideExperienceWin matchWin = (MatchAnySideExperienceWin)win;
                    var symbolsSideExperiencedata = matchWin.getSymbolsSideExperienceData();
                    Action animationCompleteCallback = () =>
                    {
                        onWinEnd(matchWin.getWinAmount());
                    };

                    m_matchAnyAnimationController.RunMatchAnyAnimation(symbolsSideExperiencedata, animationCompleteCallback);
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

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }
    }
}
