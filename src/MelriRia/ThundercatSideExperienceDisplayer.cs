using System;
using UnityEngine;

namespace MelriRia
{
	public class ThundercatSideExperienceDisplayer : ISideExperienceDisplayer
	{
		ThunderCatAnimationController m_AnimationController;

		public ThundercatSideExperienceDisplayer(MachineSettings machineSettings, GameObject parent)
		{
			// The controller prefab is loaded per machine tag and parented under the machine.
			// worldPositionStays is true, so it keeps its world placement.
			GameObject controller = ResourceManager.sharedManager.LoadPrefab ("ThundercatAnimationController", machineSettings.MACHINE_TAG);

			var go = UnityEngine.Object.Instantiate<GameObject> (controller);
			go.transform.SetParent (parent.transform, true);
			m_AnimationController = go.GetComponent<ThunderCatAnimationController> ();
			m_AnimationController.Setup (machineSettings);
		}

		public void SetOnFreeSpinsUpdate (Action onFreeSpinsUpdate)
		{
		}

		public void SetOnDisplayWinGain (Action<long> onWinGain)
		{
		}

		/// <summary>
		/// Wins that are not ThunderCat wins are ignored, and onWinEnd is then never called for
		/// them.
		/// </summary>
		public void DisplaySideExperience (IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin _win = (ISideExperienceWin)win;
				if (_win.getSideWinType () == SIDE_WIN_TYPE.THUNDERCAT_WIN) {
					// onWinEnd runs only after the animation completes, and it always receives 0
					// because this win pays nothing.
					ThundercatSideExperienceWin sideExperienceWin = (ThundercatSideExperienceWin)win;
					Action onCompletion = () => {
						onWinEnd(sideExperienceWin.getWinAmount());
					};
					m_AnimationController.runAnimation(sideExperienceWin.SymbolsToBlackOutList, sideExperienceWin.SymbolsToExpandList, onCompletion);
				}
			}
		}

		public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnSpinEnd ()
		{
		}

		public void DisplayInitialState (ResultSet spinResult)
		{
		}

		public bool hasSideExperienceToDisplay (IWin win)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin _win = (ISideExperienceWin)win;
				if (_win.getSideWinType () == SIDE_WIN_TYPE.THUNDERCAT_WIN) {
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

		public void OnMachineExit ()
		{
		}

		public void onBetUpPressed ()
		{
		}

		public void onBetDownPressed ()
		{
		}

		public void onMaxBetPressed ()
		{
		}

		/// <summary>
		/// Gets or sets the add screen to screen launching queue.
		/// </summary>
		/// <value>The add screen to screen launching queue.</value>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="ISideExperienceDisplayer: ShouldDisableQuickSpin"/> should disable quick spin.
		/// </summary>
		/// <value><c>true</c> if should disable quick spin; otherwise, <c>false</c>.</value>
		/// <value><c>false</c> if should enable quick spin; otherwise, <c>true</c>.</value>
		public bool shouldDisableQuickSpin {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ISideExperienceDisplayer: ShouldDisableStopSpin"/> should disable stop spin.
		/// </summary>
		/// <value><c>true</c> if should disable stop spin; otherwise, <c>false</c>.</value>
		/// <value><c>false</c> if should enable stop spin; otherwise, <c>true</c>.</value>
		public bool shouldDisableStopSpin {
			get {
				return false;
			}
		}

		public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
		{
		}
	}
}
