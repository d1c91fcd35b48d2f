/*
 * Shows the consecutive-wins side experience, layered on a wild-path displayer that receives every
 * win first. The constructor builds that displayer, instantiates the animation controller prefab
 * under the given parent and sets it to the configured target. For a consecutive-wins win,
 * DisplaySideExperience copies the marked symbols. Then, depending on the streak and free-spin
 * state, it advances, keeps or drains the progress, calling onWinEnd with the win's amount, which
 * is 0 for this win type.
 */
using System;

using UnityEngine;

namespace MelriRia 
{
	public class ConsecutiveWinsDisplayer : ISideExperienceDisplayer 
	{
		private ConsecutiveWinsAnimationController animationController;
		private WildPathSideExperienceDisplayer wildPathSideExperienceDisplayer;
		private string machineTag = string.Empty;

		public ConsecutiveWinsDisplayer (MachineSettings machineSettings, GameObject parent)
		{
			machineTag = machineSettings.MACHINE_TAG;
			int target = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.target;
			wildPathSideExperienceDisplayer = (WildPathSideExperienceDisplayer) WildPathSideExperienceDisplayer.Create(parent, machineSettings);

			// load resource
			GameObject animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab("ConsecutiveWinsSideExperiece", machineTag);
			GameObject animationInstance = GameObject.Instantiate(animationControllerPrefab);
			animationInstance.transform.parent = parent.transform;
			animationController = animationInstance.GetComponent<ConsecutiveWinsAnimationController>();
			animationController.init(target, machineTag);
		}

		#region ISideExperienceDisplayer interface implementation
		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}
		
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}

		/// <summary>
		/// The wild-path displayer is called for every win, whatever its type.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			wildPathSideExperienceDisplayer.DisplaySideExperience(win, isStopSpinPressed, onWinEnd);

			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;

				if(sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.CONSECUTIVE_WINS_WIN)
				{
					ConsecutiveWinsWin consecutiveWinsWin = (ConsecutiveWinsWin) win;
					int winningStreak = consecutiveWinsWin.WinningStreak;
					animationController.cloneSymbols(consecutiveWinsWin.SymbolsSideExperienceData);

					// Reports the end of this win. Depending on the branch below, it runs before
					// or after the progress step.
					Action onDone = () =>
						{
							onWinEnd(((ConsecutiveWinsWin) win).getWinAmount());
						};

					// A streak with build-up symbols advances the bar and ends the win after the
					// wild animations. A streak without them ends the win at once and then
					// advances the bar.
					if(winningStreak > 0)
					{
						if(consecutiveWinsWin.BuildUpSymbolsSideExperienceData.Count > 0)
						{
							animationController.AddProgress(null);
							animationController.StartBuildUp(consecutiveWinsWin.BuildUpSymbolsSideExperienceData, onDone);
						}
						else
						{
							onDone();
							animationController.AddProgress(null);
						}
					}
					else
					{
						// With no streak outside free spins, the progress is drained. In free
						// spins it is kept, and any build-up symbols still turn wild; when there
						// are none, onDone runs at once.
						if(!consecutiveWinsWin.IsInFreeSpins)
						{
							onDone();
							animationController.ResetProgress(null);
						}
						else
						{
							animationController.StartBuildUp(consecutiveWinsWin.BuildUpSymbolsSideExperienceData,onDone);
						}
					}
				}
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

		/// <summary>
		/// True for every win, so every win reaches DisplaySideExperience and, through it, the
		/// wild-path displayer.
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

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue {
			get;
			set;
		}
		public bool shouldDisableQuickSpin {
			get;
			set;
		}
		public bool shouldDisableStopSpin {
			get;
			set;
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{			
		}
		#endregion
	}
}
