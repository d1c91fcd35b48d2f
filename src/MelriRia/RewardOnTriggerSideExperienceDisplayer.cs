/*
 * Shows reward-on-trigger wins. The constructor instantiates the animator prefab for the machine
 * under parent and initialises it with parent. DisplaySideExperience passes the win's result data
 * to the animator together with a completion callback that reports the win amount through
 * onWinEnd. Unlike the reward-from-symbol displayer, it checks the win type before casting, so
 * wins that are not side experiences are ignored. The remaining hooks are empty or return fixed
 * values.
 */
using System;
using UnityEngine;
namespace MelriRia
{
    public class RewardOnTriggerSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        IRerwardOnTriggerAnimationController animator;
        public RewardOnTriggerSideExperienceDisplayer(MachineSettings machineSettings, GameObject parent)
        {
            var prefab = ResourceManager.sharedManager.LoadPrefab("RewardOnTriggerAnimator",machineSettings.MACHINE_TAG);
            GameObject prefabInstance = UnityEngine.Object.Instantiate(prefab);
            // Setting transform.parent keeps the instance's world position, as SetParent does by
            // default.
            prefabInstance.transform.parent = parent.transform;
            // The prefab must carry a component implementing IRerwardOnTriggerAnimationController,
            // or this cast fails.
            animator = (IRerwardOnTriggerAnimationController)prefabInstance.GetComponent(typeof(IRerwardOnTriggerAnimationController));
            animator.init(parent);
        }

        

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // Checking WIN_TYPE first keeps the ISideExperienceWin cast from being tried on
            // ordinary wins; a win that does not match leaves onWinEnd uncalled.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                if(((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.REWARD_ON_TRIGGER_WIN)
                {
                    RewardOnTriggerSideExperienceWin sideExWin = (RewardOnTriggerSideExperienceWin)win;
                    Action onComplete = () =>
                    {
                        // The amount is read when the animation finishes, from
                        // m_Data.RewardAmount.
                        onWinEnd(sideExWin.getWinAmount());
                    };
                    animator.runRewardAnimation(sideExWin.m_Data, onComplete);
                }
                
            }
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // Mirrors the checks in DisplaySideExperience, so it returns true for exactly the wins
            // that method animates.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                if (((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.REWARD_ON_TRIGGER_WIN)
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

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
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

        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue
        {
            get; set;
        }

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

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }

    }
