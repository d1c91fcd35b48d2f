/*
 * Shows the bunny-hop side experience by driving a BunnyHopAnimationController loaded from a
 * per-machine prefab. It restores the board and bunny position from saved result data, plays the
 * hop animation for BUNNY_HOP_WIN wins, and reports the win total once the animation finishes.
 * Auto-spin status is tracked so it can be passed into the animation. The remaining displayer
 * hooks are empty or return fixed values.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class BunnyHopSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		private BunnyHopAnimationController m_AnimationController;

		private GameObject m_SpinButton;

		private bool m_IsAutoSpinOn;

		private string m_MachineTag;

		#region ISideExperienceDisplayer implementation

		/// <summary>
		/// Loads the prefab for this machine tag, parents the instance under the background object
		/// and sets up its controller with the spin button. Every later call goes through
		/// m_AnimationController, so the prefab must carry that component.
		/// </summary>
		public BunnyHopSideExperienceDisplayer(GameObject background, string machineTag, GameObject spinButton)
		{
			m_MachineTag = machineTag;
			GameObject bunnyHopPrefab = ResourceManager.sharedManager.LoadPrefab("BunnyHopAnimationController", m_MachineTag);
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(bunnyHopPrefab);
			go.transform.SetParent(background.transform);
			m_AnimationController = go.GetComponent<BunnyHopAnimationController>();
			m_AnimationController.setup(spinButton, machineTag);
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate){

		}

		public void SetOnDisplayWinGain (Action<long> onWinGain)
		{

		}

		public void DisplaySideExperience (IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if(sideWin.getSideWinType() == SIDE_WIN_TYPE.BUNNY_HOP_WIN)
				{
					BunnyHopSideExperienceWin bunnyWin = sideWin as BunnyHopSideExperienceWin;
					// onWinEnd receives the sum of move rewards from getWinAmount, and only after
					// the animation reports completion.
					Action onAnimationComplete = () => 
					{ 
						onWinEnd(bunnyWin.getWinAmount());
					};
					// Passes in the moves, the dice result, the marked symbol (which may be null),
					// the free-spins flag, and the latest auto-spin value stored by
					// OnAutoSpinStatusChanged.
					m_AnimationController.playBunnyHopExperienceAnimation(bunnyWin.m_ResultData.m_BunnyMoves, 
						bunnyWin.m_ResultData.m_DiceResult, bunnyWin.m_SymbolData, m_IsAutoSpinOn, bunnyWin.m_ResultData.m_InFreeSpins, onAnimationComplete);
				}
			}
		}

		public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult)
		{

		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
				
		}

		public void DisplaySideExperienceOnSpinEnd ()
		{

		}

		public void DisplayInitialState(ResultSet spinResult)
		{
			// Places the bunny and draws the board straight from the result set without animating.
			// Nothing happens when the set has no BUNNY_HOP_DATA entry.
			BunnyHopSideExperienceResultData bunnyInitialState = spinResult.GetSideExperiencesResultData().Find(x => x.type == SideExperienceDataType.BUNNY_HOP_DATA) as BunnyHopSideExperienceResultData;
			if (bunnyInitialState != null)
			{
				m_AnimationController.SetBunnyAtIndex (bunnyInitialState.m_BunnyPosition);
				m_AnimationController.DisplayBoard (bunnyInitialState.m_Board);
			}
		}

		/// <summary>
		/// Must agree with DisplaySideExperience: it returns true only for SIDE_EXPERIENCE wins of
		/// side type BUNNY_HOP_WIN, which is the only case that method animates.
		/// </summary>
		public bool hasSideExperienceToDisplay (IWin win)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.BUNNY_HOP_WIN) {
					return true;
				}
			}
			return false;
			
		}
	

		public bool shouldPromptProgressLossOnExit ()
		{
			return false;
		}

		public IStageData getStageDataByContext (MachineStageDataContext context)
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

		/// <summary>
		/// The value is only stored here; it is read the next time DisplaySideExperience starts an
		/// animation.
		/// </summary>
		public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
		{
			m_IsAutoSpinOn = isAutoSpinOn;
		}

		#endregion




	}
}
