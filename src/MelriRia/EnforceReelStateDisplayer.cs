/*
 * Side-experience displayer for the enforce-reel-state win, attached as a Unity component. It
 * keeps the machine settings passed to Init and otherwise has empty virtual display hooks for
 * subclasses to override. The one check with logic, hasSideExperienceToDisplay, claims only
 * side-experience wins whose side type is enforce-reel-state. The remaining interface members
 * return fixed values: no stage data, no exit prompt, quick spin and stop spin never disabled.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class EnforceReelStateDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        /// <summary>
        /// Set only by Init; nothing in this class reads it, so it is available to subclasses.
        /// </summary>
        protected MachineSettings m_Settings;

        public void Init(MachineSettings settings)
        {
            this.m_Settings = settings;
        }

        /// <summary>
        /// Every virtual hook below does nothing here; a subclass overrides the ones it needs.
        /// </summary>
        public virtual void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }


        public virtual void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public virtual void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
        }
        public virtual void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public virtual void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public virtual void DisplaySideExperienceOnSpinEnd()
        {
        }

        public virtual void DisplayInitialState(ResultSet spinResult)
        {
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // The && short-circuits, so the cast to ISideExperienceWin runs only when the win type
            // is SIDE_EXPERIENCE. For other win types no cast happens.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin) win).getSideWinType() == SIDE_WIN_TYPE.ENFORCE_REEL_STATE)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The getter always yields null and the setter discards the value, so a queue callback
        /// assigned by a caller is never kept.
        /// </summary>
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
        {
            get { return null; }
            set { }
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public virtual void OnMachineExit()
        {}

        public virtual void onBetUpPressed() { }

        public virtual void onBetDownPressed() { }

        public virtual void onMaxBetPressed() { }

        public virtual void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }

        public bool shouldDisableQuickSpin
        {
            get { return false; }
        }
        public bool shouldDisableStopSpin
        {
            get { return false; }
        }
    }
}
