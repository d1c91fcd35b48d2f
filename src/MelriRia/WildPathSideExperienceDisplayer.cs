 /*
  * Displays wild path side-experience wins: it plays a wild path animation for a matching win and
  * reports the win amount when that animation ends. Create attaches the component and stores the
  * machine settings. Unity's Start then loads the WildPathExperience prefab for the machine tag,
  * parents the instance under this object and keeps its IWildPathAnimationController, so
  * DisplaySideExperience needs Start to have run. Most other interface members do nothing, return
  * fixed values or return null.
  */
 using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildPathSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private MachineSettings _machineSettings;
        public System.Action<UnityEngine.GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }

        /// <summary>
        /// Set in SetupWildPathExperience from the instantiated prefab, and null until Start has
        /// run.
        /// </summary>
        private IWildPathAnimationController m_wildPathAnimationController;

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }
        
        public void DisplayInitialState(ResultSet spinResult)
        {

        }

        /// <summary>
        /// Returns true for any win, null included, without inspecting it.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            return true;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
        }

        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        {
        }

        public void onMaxBetPressed()
        {
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
        
        
        
        /// <summary>
        /// AddComponent returns the new component, so the cast succeeds. Construct stores the
        /// settings right away, before Unity calls Start, which reads them.
        /// </summary>
        public static MelriRia.ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            WildPathSideExperienceDisplayer machine = parent.AddComponent(typeof(WildPathSideExperienceDisplayer))as WildPathSideExperienceDisplayer;
            machine.Construct(machineSettings);
            return machine;
        }

        void Start()
        {
            SetupWildPathExperience();
        }

        void SetupWildPathExperience()
        {
            GameObject resource = ResourceManager.sharedManager.LoadPrefab("WildPathExperience", _machineSettings.MACHINE_TAG);
            GameObject wildPathExperienceGameObject = (GameObject) Instantiate(resource);
            wildPathExperienceGameObject.transform.parent = gameObject.transform;
            
            m_wildPathAnimationController = (IWildPathAnimationController) wildPathExperienceGameObject.GetComponent(typeof(IWildPathAnimationController));
        }

        void Construct(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }

        /// <summary>
        /// Only a SIDE_EXPERIENCE win whose side type is WILD_PATH_WIN runs the animation. A side
        /// experience win of another side type returns without calling onWinEnd, and any other win
        /// type is only logged.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.WILD_PATH_WIN)
                {
                    // The cast is to the concrete class, so the win must be a
                    // WildPathSideExperienceWin and not just any ISideExperienceWin that reports
                    // WILD_PATH_WIN.
                    WildPathSideExperienceWin wildPathSideExperienceWin = (WildPathSideExperienceWin) win;
                    List<WildPathSideExperienceSymbolData> wildPathSideExperienceSymbolsInfo = wildPathSideExperienceWin.getSymbolsSideExperienceData();
                    // onWinEnd receives the win amount only when the controller calls this back at
                    // the end of the animation.
                    Action onWildPathAnimationEnd = (() =>
                    {
                        onWinEnd(wildPathSideExperienceWin.getWinAmount());
                    });
                    
                    m_wildPathAnimationController.RunWildPathAnimation(wildPathSideExperienceSymbolsInfo, onWildPathAnimationEnd);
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
    }
}
