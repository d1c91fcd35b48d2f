/*
 * Shows the free spins summary screen for summary wins. It is a plain object rather than a
 * component and keeps only the machine tag for resource lookups. DisplaySideExperience stops the
 * spin sound, plays the bonus win sound, instantiates the summary screen prefab and fills it with
 * the total free spins and amount. The caller's onWinEnd runs only when that screen closes.
 */
using System;
using UnityEngine;

namespace MelriRia {
    public class FreeSpinsSummaryDisplayer : ISideExperienceDisplayer
    {
        string resourceRequestTag = string.Empty;

        public FreeSpinsSummaryDisplayer(MachineSettings settings)
        {
            resourceRequestTag = settings.MACHINE_TAG;
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        /// <summary>
        /// Unlike the other displayers here, this calls the callback immediately, once, when it is
        /// registered.
        /// </summary>
        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            onFreeSpinsUpdate();
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            SoundManager.sharedManager().stopSpinSound();

            AudioClip sound = ResourceManager.sharedManager.LoadSound("bonuswin_sound", resourceRequestTag);
            SoundManager.sharedManager().playEffect(sound, null);

            // The cast is not checked here; hasSideExperienceToDisplay is where the side type is
            // checked.
            FreeSpinsSummaryWin summaryWin = (FreeSpinsSummaryWin)win;

            GameObject resource = ResourceManager.sharedManager.LoadPrefab("FreeSpinsSummaryScreen", resourceRequestTag);
            GameObject freeSpinsSummaryGameObject = UnityEngine.Object.Instantiate(resource);
            FreeSpinsSummaryScreen summaryScreen = freeSpinsSummaryGameObject.GetComponent<FreeSpinsSummaryScreen>();

            // The close callback reports 0, not the summary amount.
            summaryScreen.Construct(summaryWin.getFreeSpinsSum(), summaryWin.getWinAmount(), () => onWinEnd(0));
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.FREE_SPINS_SUMMARY_WIN)
                {
                    return true;
                }
            }

            return false;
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

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        /// <summary>
        /// Both properties always return false and have no setter, so this displayer never disables
        /// quick spin or stop spin.
        /// </summary>
        public bool shouldDisableQuickSpin
        {
            get { return false; }
        }
        public bool shouldDisableStopSpin
        {
            get { return false; }
        }
        
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }
}
