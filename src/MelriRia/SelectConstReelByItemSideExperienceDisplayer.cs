/*
 * Connects the select-const-reel side experience to the machine UI by loading the collect-bar
 * prefab under its own object and forwarding wins to its animation controller. Create is the entry
 * point and supplies the machine settings. hasSideExperienceToDisplay also moves the bar: a
 * matching win slides it in, and anything else resets it. DisplaySideExperience then runs the
 * animation and reports the win amount through onWinEnd once it finishes. The other interface
 * members are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
	class SelectConstReelByItemSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer {
		
		SelectConstReelByItemSideExperienceAnimationController m_selectConstReelByItemAnimationController;
		MachineSettings m_machineSettings;
		
		public SelectConstReelByItemSideExperienceDisplayer(string machineTag) {}
		
		public bool shouldDisableQuickSpin {
			get;
			set;
		}
		public bool shouldDisableStopSpin {
			get;
			set;
		}
		public void onBetUpPressed() {
			
		}
		public void onBetDownPressed() {
			
		}
		public void onMaxBetPressed() {
			
		}
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue {
			get;
			set;
		}	
		public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
		{
		}
		
		/// <summary>
		/// AddComponent does not run the string constructor, so Construct supplies the settings
		/// instead.
		/// </summary>
		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings ) {
			SelectConstReelByItemSideExperienceDisplayer self = parent.AddComponent<SelectConstReelByItemSideExperienceDisplayer>();
			self.Construct(machineSettings);
			return self;
		}
		
		void Construct(MachineSettings machineSettings) {
			m_machineSettings = machineSettings;
			setup();
		}
		
		public void SetOnFreeSpinsUpdate (Action onFreeSpinsUpdate)
		{
			
		}
		
		void setup() {
			// The prefab is looked up by a fixed name under the machine's tag and must contain the
			// animation controller.
			GameObject animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab ("SelectConstReelByItemCollectBar",
				                                                                m_machineSettings.MACHINE_TAG);
			GameObject animationControllerInstance = (GameObject)GameObject.Instantiate (animationControllerPrefab);
			animationControllerInstance.transform.parent = this.gameObject.transform;
			m_selectConstReelByItemAnimationController = animationControllerInstance.GetComponent<SelectConstReelByItemSideExperienceAnimationController> ();
			
			m_selectConstReelByItemAnimationController.SetMachineSettings (m_machineSettings);

		}
		
		public void SetOnDisplayWinGain (Action<long> onWinGain)
		{
			
		}

		/// <summary>
		/// Only select-const-reel side experience wins start the animation, and onWinEnd receives
		/// the win amount when both passes are done. A win of any other main type is logged as an
		/// error.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SELECT_CONST_REEL) {
					SelectConstReelByItemSideExperienceWin win2 = (SelectConstReelByItemSideExperienceWin)win;
					List<SelectConstReelByItemSideExperienceSymbolData> symbolListData = win2.getSymbolsSideExperienceData();
						
					Action onAnimationCompleted = () => onWinEnd(win2.getWinAmount());

					m_selectConstReelByItemAnimationController.RunAnimation(symbolListData, onAnimationCompleted);
				}
			} else {
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnSpinEnd()
		{
		}

		public void DisplayInitialState (ResultSet spinResult)
		{
		}

		/// <summary>
		/// Has side effects on the bar as well as answering the query, so it should be called for
		/// each win before DisplaySideExperience.
		/// </summary>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SELECT_CONST_REEL) {
					m_selectConstReelByItemAnimationController.init();
					return true;
				}
			}
			
			m_selectConstReelByItemAnimationController.resetBar();
			
			return false;
		}

		public bool shouldPromptProgressLossOnExit ()
		{
			return false;
		}

		public void OnMachineExit ()
		{
		}

		public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
		{
		}

		public IStageData getStageDataByContext(MachineStageDataContext context) {
			return null;
		}
	}
}
