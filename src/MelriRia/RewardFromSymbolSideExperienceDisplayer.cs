/*
 * Shows reward-from-symbol wins. The constructor loads and instantiates the animator prefab for
 * the machine under parent, initialises it with the machine tag, and looks up the Machine among
 * parent's children. DisplaySideExperience hands the win's symbols and result data to the
 * animator. Once the animation completes, it reports the amount through onWinEnd and, for a
 * positive amount, shoots coins from the win label to the balance label. All other displayer hooks
 * are empty or return fixed values.
 */
using System;
using UnityEngine;
namespace MelriRia
{
    public class RewardFromSymbolSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private IRewardFromSymbolAnimator m_Animator;
        private Machine machine;
        public RewardFromSymbolSideExperienceDisplayer(string machineTag, GameObject parent)
        {
            var prefab = ResourceManager.sharedManager.LoadPrefab("RewardFromSymbolSideExperienceAnimator",machineTag);
			GameObject prefabInstance = UnityEngine.Object.Instantiate(prefab);
			prefabInstance.transform.SetParent(parent.transform);
			// The prefab must carry a component implementing IRewardFromSymbolAnimator, or this
			// cast fails.
			m_Animator = (IRewardFromSymbolAnimator)prefabInstance.GetComponent(typeof(IRewardFromSymbolAnimator));
            m_Animator.init(machineTag);
            machine = parent.GetComponentInChildren<Machine>();
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // This cast is unchecked, so win must implement ISideExperienceWin. Any other side win
            // type is ignored, and onWinEnd is never called for it.
            ISideExperienceWin sideWin = (ISideExperienceWin)win;
            RewardFromSymbolSideExperienceWin winSideExperience = null;
            if (sideWin.getSideWinType()== SIDE_WIN_TYPE.REWARD_FROM_SYMBOL_WIN)
            {
                winSideExperience = (RewardFromSymbolSideExperienceWin)sideWin;
			   	Action onComplete = () => {
					onWinEnd (winSideExperience.getWinAmount ());
					if (winSideExperience.getWinAmount () > 0)
					{
						// Subtracting a negative z offset moves the start 5 units along positive z
						// from the win label.
						Vector3 startPosition = machine.machineGUI.winLabelObject.transform.position - new Vector3 (0, 0, -5);
						Vector3 endPosition = machine.machineGUI.balanceLabelObject.transform.position;
						// machine is set by the constructor lookup and is only dereferenced here,
						// when the amount is above zero.
						Tools.ShootCoinsAt (startPosition, endPosition, 1f, 15, this);
					}
				};
                m_Animator.StartAnimation(winSideExperience.SymbolList, winSideExperience.ResultData,onComplete);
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
            // Uses the same unchecked cast as DisplaySideExperience, and returns true only for
            // REWARD_FROM_SYMBOL_WIN.
            ISideExperienceWin sideWin = (ISideExperienceWin)win;
            if (sideWin.getSideWinType() == SIDE_WIN_TYPE.REWARD_FROM_SYMBOL_WIN)
            {
                return true;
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
