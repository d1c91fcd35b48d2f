/*
 * Shows a one-time introduction on a machine the first time a player sees it. The constructor
 * checks a saved preference, loads the FirstTimeExperience prefab, puts it under the given parent
 * and hands its animator a completion callback that saves the seen flag. It takes no part in spin
 * or win display, because every displayer hook is empty or returns a default.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class MachineFirstTimeExperience : ISideExperienceDisplayer
    {
        private IMachineFirstTimeExperienceAnimator m_Animator;

        public MachineFirstTimeExperience(MachineGUI machineGUI, string machineTag, GameObject parent)
        {
            bool hasDisplayedExperience = false;
            // A missing key counts as not seen, so a fresh install shows the introduction.
            if (PlayerPreferencesWriter.HasKey(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY))
            {
                hasDisplayedExperience = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY);
            }
            
            if (hasDisplayedExperience == false)
            {
                // The flag is written only when the animator calls back, so an introduction that
                // is closed early or never finishes is shown again on the next construction.
                showFirstTimeExperience(machineGUI, machineTag, parent, () =>
                {
                    PlayerPreferencesWriter.SetBool(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY, true);
                    PlayerPreferencesWriter.Save();
                });
            }
        }

        void showFirstTimeExperience(MachineGUI machineGUI, string machineTag, GameObject parent, Action onComplete)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("FirstTimeExperience");
            // Without the prefab nothing is shown and the flag stays unset, so each later
            // construction tries again.
            if (prefab == null)
            {
                return;
            }

            GameObject instance = GameObject.Instantiate(prefab);
            // SetParent keeps the instance's world position by default, because worldPositionStays
            // defaults to true.
            instance.transform.SetParent(parent.transform);
            // The as cast gives null when the prefab has no component implementing the interface;
            // then onComplete is never called and the flag is never saved.
            m_Animator = instance.GetComponent(typeof(IMachineFirstTimeExperienceAnimator)) as IMachineFirstTimeExperienceAnimator;

            if (m_Animator != null)
            {
                m_Animator.SetupAnimator(machineGUI, machineTag, onComplete);
            }
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {

        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {

        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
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

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // Returning false means this displayer never claims a win for display.
            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit() { }

        public void onBetUpPressed() { }
        public void onBetDownPressed() { }
        public void onMaxBetPressed() { }
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }

        /// <summary>
        /// Stored but not read by this class.
        /// </summary>
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        public bool shouldDisableQuickSpin
        {
            get
            {
                return false;
            }
        }

        public bool shouldDisableStopSpin
        {
            get
            {
                return false;
            }
        }
    }
}
