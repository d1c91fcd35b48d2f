/*
 * Shows the respins-left indication animation when handed a respins-left win. The constructor
 * instantiates the "RespinIndication" prefab for the machine tag under the given parent and keeps
 * the IRespinsLeftIndicationAnimator component found on it. DisplaySideExperience runs that
 * animator with the win's result data and, when the animator signals the end, reports a win amount
 * of 0 through onWinEnd. Other win types are ignored, matching hasSideExperienceToDisplay. The
 * remaining callbacks are empty, and the flags and queries report no progress prompt, no stage
 * data, and no disabling of quick spin or stop spin.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class RespinsLeftDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private IRespinsLeftIndicationAnimator animator;
        
		public RespinsLeftDisplayer(string machineTag, GameObject parent)
        {
			GameObject RespinsIndicationPrefab = ResourceManager.sharedManager.LoadPrefab("RespinIndication", machineTag);
			GameObject RespinsIndicationGO = (GameObject)GameObject.Instantiate(RespinsIndicationPrefab);		
			RespinsIndicationGO.transform.parent = parent.transform;
			// Looked up on the instantiated root object only. GetComponent by type returns null
			// when the component is absent.
			animator = (IRespinsLeftIndicationAnimator)RespinsIndicationGO.GetComponent(typeof(IRespinsLeftIndicationAnimator));           
        }

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
        {
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // The win type is checked first, and && short-circuits, so only side-experience wins
            // reach the cast to ISideExperienceWin.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.RESPIN_LEFT_WIN)
            {
                RespinsLeftWin respinsWin = (RespinsLeftWin)win;
                
                // The animator's completion callback takes no arguments. This lambda adapts it to
                // onWinEnd by passing 0, the same amount RespinsLeftWin reports.
                Action respinsIndicationEnded = () => onWinEnd.Invoke(0);
                animator.RunRespinIndicationAnimation(respinsWin.respinsLeftResultData, respinsIndicationEnded);
            }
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
        
        public  bool hasSideExperienceToDisplay(IWin win)
        {
            // Same test as in DisplaySideExperience, so this returns true exactly for the wins
            // that method animates.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.RESPIN_LEFT_WIN)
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
        
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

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
