/*
 * Displays symbol-swapping wins by driving a SymbolSwappingAnimationController loaded from a
 * machine-specific prefab. Create attaches the component and stores the machine settings. Start,
 * which Unity runs later, instantiates the prefab under this object and passes the settings to its
 * controller. DisplaySideExperience then hands the win's packs to that controller and reports the
 * win amount through onWinEnd once the animation completes. The remaining interface members are
 * empty or return fixed values.
 */
using System;
using UnityEngine;

namespace MelriRia{
	public class SymbolSwappingSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer{
		private MachineSettings _machineSettings;
		private SymbolSwappingAnimationController m_symbolSwappingAnimationController;
		private GameObject _background;
		private GameObject _symbolsCollection;

		public bool shouldDisableQuickSpin { get; set; }
		public bool shouldDisableStopSpin { get; set; }

		public void onBetUpPressed(){

		}

		public void onBetDownPressed(){

		}

		public void onMaxBetPressed(){

		}

		public Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
		{
			
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
			
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
			
		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
			
		}

		public void OnMachineExit()
		{
			
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings){
			SymbolSwappingSideExperienceDisplayer symbolSwappingSideExperienceDisplayer = parent.AddComponent<SymbolSwappingSideExperienceDisplayer>();
			// Construct runs right after AddComponent, so the settings are in place before Start
			// reads them.
			symbolSwappingSideExperienceDisplayer.Construct(machineSettings);
			return symbolSwappingSideExperienceDisplayer;
		}
		
		private void Construct(MachineSettings machineSettings){
			_machineSettings = machineSettings;
		}
		
		private void Start(){
			SetupSymbolSwappingExperience();
		}
		
		private void SetupSymbolSwappingExperience(){
			// The loaded prefab has to carry a SymbolSwappingAnimationController, because the
			// controller is fetched from it and used directly.
			GameObject symbolSwappingExperiencePrefab = ResourceManager.sharedManager.LoadPrefab("SymbolSwappingExperience", _machineSettings.MACHINE_TAG);
			GameObject symbolSwappingExperienceInstance = Instantiate(symbolSwappingExperiencePrefab) as GameObject;
			symbolSwappingExperienceInstance.transform.parent = gameObject.transform;
			m_symbolSwappingAnimationController = symbolSwappingExperienceInstance.GetComponent<SymbolSwappingAnimationController>();
			m_symbolSwappingAnimationController.SetMachineSettings(_machineSettings);
		}

		public bool hasSideExperienceToDisplay(IWin win){
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE){ 
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SWAPPING_WIN){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A side-experience win of another type passes through with no log and no onWinEnd call;
		/// only a win that is not a side experience is logged.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd){
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE){
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SWAPPING_WIN){
					SymbolSwappingSideExperienceWin symbolSwappingWin = (SymbolSwappingSideExperienceWin)win;
					System.Collections.Generic.List<SymbolSwappingSideExperienceSymbolData> symbolsToTurn = symbolSwappingWin.getSymbolsSideExperienceData();

					// onWinEnd receives the amount stored in the win, which the director took from
					// the spin's side-experience winnings.
					Action onCompletion = () => {
						onWinEnd(symbolSwappingWin.getWinAmount());
					};
					
					m_symbolSwappingAnimationController.RunSymbolSwappingAnimation(symbolsToTurn, onCompletion);
				}
			}else{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}
		
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult){
			
		}

		public void DisplaySideExperienceOnSpinEnd(){

		}

		public void DisplayInitialState(ResultSet spinResult){
			
		}

		public IStageData getStageDataByContext(MachineStageDataContext context){
			return null;
		}
	}
}
