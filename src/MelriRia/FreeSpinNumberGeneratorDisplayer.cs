/*
 * Unity component that plays the animation for free-spin-number-generator wins and reports the win
 * amount back to the caller once the animation ends. Create adds the component to a parent object
 * and stores the machine settings. Unity's Start then loads the animation prefab tagged for that
 * machine, parents it under this object and sets up its controller. DisplaySideExperience passes
 * the win's per-scatter symbol data to that controller, and the controller's end callback forwards
 * the amount to onWinEnd. The other interface members are empty or return fixed values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class FreeSpinNumberGeneratorDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        /* -------------------
        * private members
        * ------------------- */

        private MachineSettings m_machineSettings;

        /// <summary>
        /// Assigned only in Start, so Start must have run before DisplaySideExperience is called;
        /// until then this field is null.
        /// </summary>
        private FreeSpinNumberGeneratorAnimationController m_freeSpinNumberGeneratorAnimationController;

        /* -------------------
        * SideExperiencedisplayer Implementation
        * ------------------- */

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

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate) {}

        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        /* -------------------
        * FreeSpinNumberGeneratorDisplayer implementation
        * ------------------- */
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            // Construct runs right after AddComponent, before Unity calls Start, so the settings
            // are in place when Start loads the prefab.
            FreeSpinNumberGeneratorDisplayer displayer = parent.AddComponent<FreeSpinNumberGeneratorDisplayer>();
            displayer.Construct(machineSettings);
            return displayer;
        }

        private void Construct(MachineSettings machineSettings)
        {
            m_machineSettings = machineSettings;
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        /* -------------------
        * DisplaySideExperience helpers
        * ------------------- */

        public void SetOnDisplayWinGain(System.Action<long> onWinGain)
        {
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
        {
            // Passes control to the helper, which calls onWinEnd only when the animation's end
            // callback fires.
            DisplaySideExperienceCoroutine(win, false, onWinEnd);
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

        /// <summary>
        /// Returns true only for a side-experience win whose side type is the free spin number
        /// generator; the helper applies the same two checks before it casts.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.FREE_SPIN_NUMBER_GENERATOR)
                {
                    return true;
                }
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

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }

        /// <summary>
        /// Runs synchronously: it checks the win's type, takes a copy of its symbol data and starts
        /// the animation. A side-experience win of another side type does nothing and logs nothing;
        /// only a win that is not a side experience logs an error.
        /// </summary>
        private void DisplaySideExperienceCoroutine(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.FREE_SPIN_NUMBER_GENERATOR)
                {
                    // This cast assumes that every win of this side type is a
                    // FreeSpinNumberGeneratorWin.
                    FreeSpinNumberGeneratorWin freeSpinNumberGeneratorWin = (FreeSpinNumberGeneratorWin)win;
                    List<FreeSpinNumberGeneratorSymbolData> data = freeSpinNumberGeneratorWin.getSymbolsSideExperienceData();

                    // The amount is read when the animation ends, not when the display starts.
                    System.Action sideExperienceEndCallback = delegate()
                    {
                        onWinEnd(freeSpinNumberGeneratorWin.getWinAmount());
                    };

                    m_freeSpinNumberGeneratorAnimationController.RunAnimation(data, sideExperienceEndCallback);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }
        }

        void Start()
        {
            // The prefab is looked up by name under this machine's tag, so m_machineSettings must
            // already have been set by Construct.
            GameObject animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab("FreeSpinNumberGeneratorSideExperience", m_machineSettings.MACHINE_TAG);

            GameObject animationControllerObjectInstance = UnityEngine.Object.Instantiate(animationControllerPrefab);

            // Setting transform.parent keeps the instance's world position rather than moving it
            // to this object's origin.
            animationControllerObjectInstance.transform.parent = this.transform;

            m_freeSpinNumberGeneratorAnimationController = (FreeSpinNumberGeneratorAnimationController)animationControllerObjectInstance.GetComponent(typeof(FreeSpinNumberGeneratorAnimationController));

            m_freeSpinNumberGeneratorAnimationController.Setup(m_machineSettings);
        }
    }
}
