/*
 * Connects the side-bar component to the machine's side-experience flow. Create loads and parents
 * the prefab and calls construct, which finds the component and zeroes the bar.
 * DisplayInitialState restores the bar from result data, and DisplaySideExperience runs the
 * per-win animation and reports the amount through onWinEnd. Spin start and end toggle whether the
 * instructions screen may open, while most other interface members are empty stubs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia {
	public class SymbolSideBarSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer {
		
		private SymbolSideBarComponent symbolSideBarComponent;
		public string resourceRequestTag;
		public Vector3 targetToShootObjectOnBarComplete;
		
		public bool shouldDisableQuickSpin { get; set; }
		public bool shouldDisableStopSpin { get; set; }

		/// <summary>
		/// Player-preferences key whose presence marks that the instructions were already opened
		/// automatically.
		/// </summary>
		public static readonly string DID_SEE_SIDE_BAR_INSTRUCTIONS = "DID_SEE_SIDE_BAR_INSTRUTIONS";

		public void onBetUpPressed(){}
		public void onBetDownPressed(){}
		public void onMaxBetPressed(){}

		public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate){}		
		public IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn){}
		public void OnMachineExit(){}		
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult){}		
		public void SetOnDisplayWinGain(Action<long> onWinGain){}		
		public bool shouldPromptProgressLossOnExit(){ return false; }
				
		/// <summary>
		/// construct runs right after Instantiate, relying on the component's Awake having already
		/// bound its labels.
		/// </summary>
		public static ISideExperienceDisplayer Create (GameObject parent, string resourceRequestTag, Vector3 targetToShootObjectOnBarComplete) {
			GameObject obj = ResourceManager.sharedManager.LoadPrefab("SymbolSideBarPrefab", resourceRequestTag);
			GameObject fileDisplayer = GameObject.Instantiate(obj) as GameObject;
			fileDisplayer.transform.parent = parent.transform;
			
			SymbolSideBarSideExperienceDisplayer test = fileDisplayer.GetComponent<SymbolSideBarSideExperienceDisplayer>();
			test.resourceRequestTag = resourceRequestTag;
			test.targetToShootObjectOnBarComplete = targetToShootObjectOnBarComplete;
			test.construct ();
			return test;
		}
		
		public void construct() {
			symbolSideBarComponent = this.gameObject.GetComponent<SymbolSideBarComponent>();
			symbolSideBarComponent.progress = 0.0f;
			symbolSideBarComponent.currentReward = 0;
		}
		
		/// <summary>
		/// The cast throws for a win that is not an ISideExperienceWin; only SYMBOL_SIDEBAR_WIN
		/// wins count as displayable.
		/// </summary>
		public  bool hasSideExperienceToDisplay(IWin win) {
			ISideExperienceWin sideExperience = (ISideExperienceWin) win;
			if(sideExperience.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Gathers the reel symbols behind the win and hands them to the component. onWinEnd runs
		/// only after the grow callback fires, and if the bar is full, only after the end screen
		/// and drain finish.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd) {
			ISideExperienceWin sideExperience = (ISideExperienceWin) win;
			
			if(sideExperience.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN) {
				
				SymbolSideBarSideExperienceWin sideBarSideExperienceWin = (SymbolSideBarSideExperienceWin) win;
				
				List<SymbolSideBarSideExperienceData> symbolSideBarSideExperienceDataList = sideBarSideExperienceWin.getSymbolsSideExperienceData();
				
				List<Symbol> symbolsList = new List<Symbol>();
				
				foreach(SymbolSideBarSideExperienceData symbolSideBarSideExperienceData in symbolSideBarSideExperienceDataList){
					symbolsList.Add(symbolSideBarSideExperienceData.symbol);
				}
				
				symbolSideBarComponent.prepareForWinAnimtion(symbolsList, sideBarSideExperienceWin, resourceRequestTag, () => {
					onGrownAnimtionEnd(sideBarSideExperienceWin, () => onWinEnd(sideBarSideExperienceWin.getWinAmount()));
				});
			}
			else {
				LogManager.sharedManager.LogError ("Wrong win passed to side experience!");
			}
		}
		
		private void onGrownAnimtionEnd(SymbolSideBarSideExperienceWin win, System.Action onEnd){
			// Exact comparison with 1.0: only a full bar plays the completion sequence, whose
			// onEnd waits for the player to dismiss the end screen. The amount passed on is then
			// currentReward when full, 0 otherwise.
			if(win.data.progress == 1.0f){
				symbolSideBarComponent.completeExperinceAnimation(targetToShootObjectOnBarComplete, resourceRequestTag, onEnd);
			}
			else{
				onEnd();
			}
		}
	
		public void DisplayInitialState (ResultSet spinResult){
			List<ISideExperienceResultData> sideExperiences = spinResult.GetSideExperiencesResultData();
			
			foreach (ISideExperienceResultData sideExperience in sideExperiences){
                if (sideExperience.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE) {
					SymbolSideBarSideExperienceResultData symbolSideBarSideResultDataExperience = (SymbolSideBarSideExperienceResultData)sideExperience;
					symbolSideBarComponent.progress = symbolSideBarSideResultDataExperience.data.progress;
					symbolSideBarComponent.currentReward = symbolSideBarSideResultDataExperience.data.currentReward;
					// The target is set before the collected count because that setter formats the
					// label from the target.
					symbolSideBarComponent.numberOfSymbolsToCollect = symbolSideBarSideResultDataExperience.data.numberOfSymbolsToCollect;
					symbolSideBarComponent.numberOfSymbolsCollected = symbolSideBarSideResultDataExperience.data.numberOfSymbolsCollected;
					
					if(symbolSideBarComponent.symbolSprite != null){
						symbolSideBarComponent.symbolSprite.SetSprite(symbolSideBarSideResultDataExperience.data.nextSymbolToCollect.ToLower());
					}
					
					// First time only: the key is written before opening, and isEnabled is forced
					// on because openInstructions does nothing while it is off.
					if(!PlayerPreferencesWriter.HasKey(DID_SEE_SIDE_BAR_INSTRUCTIONS, null)){
						PlayerPreferencesWriter.SetString(DID_SEE_SIDE_BAR_INSTRUCTIONS, "yes", null);
						symbolSideBarComponent.setIsEnabled(true);
						symbolSideBarComponent.openInstructions();
					}
				}
			}
		}
		
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult){
			// Blocks the instructions button for the duration of the spin.
			symbolSideBarComponent.setIsEnabled(false);
		}
		
		public void DisplaySideExperienceOnSpinEnd(){
			symbolSideBarComponent.setIsEnabled(true);
		}

	}
}
