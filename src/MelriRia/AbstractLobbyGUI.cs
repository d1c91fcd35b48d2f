/*
 * Provides a MonoBehaviour base for the lobby screen in which every ILobbyGUI member is a virtual
 * with an empty or minimal body, so a concrete lobby overrides only what its layout supports.
 * Input leaves the lobby through the public Action fields, which the owner assigns. State and
 * commands arrive through the set, run and on methods. A few defaults do real work: the
 * purchase-message and stage-enter calls invoke their callbacks at once, the stage configuration
 * lookup goes to the shared GameConfig.data instance, and getLockedString builds the locked-stage
 * label from the level and balance requirements.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia {
	public abstract class AbstractLobbyGUI: MonoBehaviour, ILobbyGUI {
		
		/// <summary>
		/// Callbacks that take a machine name. They are null until assigned and the base class
		/// never raises them, so any override that invokes them must null-check first.
		/// </summary>
		public Action<string> OnMachinePress; 
		public Action<string> OnMachineFavoritePress; 

		public string LobbyTag { get; set; }
		public eTabType CurrentTabType { get; set; }

		/// <summary>
		/// Parameterless callbacks for the store, collect, settings and similar buttons. Like the
		/// machine callbacks, they start as null and the base never raises them.
		/// </summary>
		public Action OnOpenStore;
		public Action OnOpenPremiumStore;
		public Action OnCollectPress;
	
		public Action OnSettingsPress; 
		public Action OnContactUsPress;
		public Action OnMoreGamesPress;
		public Action OnFacebookPress;

		public Action<string> OnChapterReplace;
		public  Action OnCompetitionInfoPress;
		public Action OnFanPageClick;


		public virtual void showBonusCollectIndiciation(string requestTag){}

		public virtual void destroyBonusCollectIndiciation(){}
 
		public virtual void setLevelProgress(int level, long progress){
		}
	
		public virtual void setLevel(int level){
		}
	
		public virtual void setCollectState(bool canCollect, string collectTimeString){
		}

		public virtual void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore){
		}

		public virtual void disableCoinStoreCollectIndication(){
		}

		/// <summary>
		/// The balance setters come as plain, immediate and timed overloads, and all of them are
		/// no-ops here. A lobby that displays a balance has to override each overload its callers
		/// use.
		/// </summary>
		public virtual void setBalance(long balance){
		}

		public virtual void setBalanceImmediate(long balance){
		}


		public virtual void setBalance(long balance, float duration){
		}

		public virtual void setPremiumBalance(long balance){
		}

		public virtual void setPremiumBalanceImmediate(long balance){
		}

		public virtual void setPremiumBalance(long balance, float duration){
		}
    
	
		public virtual void shootCoinsAnimation(){
		}
	
		public virtual void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition){
		}
	
        public virtual void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition){
        }
        
		/// <summary>
		/// Invokes onClose immediately when it is non-null, so the caller's close logic still runs
		/// in a lobby that has no purchase dialog.
		/// </summary>
		public virtual void displayPurchaseSuccessfulMessage(long amount, System.Action onClose){
			if(onClose != null){
				onClose();
			}
	    }

		public virtual void setStageOpenTriggerType(StageOpenTriggerType openTriggerType){
	    }

		public virtual void setStageLockState(string stageName, bool isLocked){
		}
	
		/// <summary>
		/// Delegates to the shared GameConfig.data instance. It returns null for an unknown stage
		/// and throws if no GameConfig has run Awake yet, because data or its dictionaries are
		/// still null then.
		/// </summary>
		public virtual AssetBundleConfiguration getStageConfiguration(string stageName) {
			return GameConfig.data.getStageConfiguration(stageName);
		}

		public virtual void setStagesRequirements( List<StageRequirements> listOfRequirements ){
			//http://docs.unity3d.com/ScriptReference/MonoBehaviour.Start.html The Start function will only be called on the frame when the script is enabled just before any of the Update methods is called the first time.
			//we need to make sure this class has Awake run before any calls to set on this instance are made
		}
	
		public virtual void setStageDownloadProgress(string stageName, float progress){
		}
	
		public virtual void onStageDownloadStarted(string stageName){
		}

		public virtual void onStageDownloadCompleted(string stageName, bool downloadSucceeded , string resultString){
		}
	
		public virtual void runStageLaunchAnimationSequence(string stageName, System.Action onComplete){
		}
		
		public virtual void runStageLockedAnimationSequence(string stageName, System.Action onComplete){
		}

		public virtual void SetUIStatus(bool enabled){
		}
	
		public virtual void setStageDownloadStatus(string stageName, bool isDownloading){
		}

		/// <summary>
		/// Only logs a warning in the base, which flags lobbies that do not override it.
		/// </summary>
		public virtual void SetActiveFacebookConnectIncenative(bool isActive){
			LogManager.sharedManager.LogWarnning("LobbyGUI does not implement SetActiveFacebookConnectIncenative");

		} 

		public virtual void setStagesButtonEnabledStatus(bool isEnabled){
		}

		/// <summary>
		/// Calls onCompletion synchronously, so stage entry continues with no animation. Unlike
		/// displayPurchaseSuccessfulMessage, it does not null-check, so a null callback throws
		/// NullReferenceException.
		/// </summary>
		public virtual void runStageEnterAnimationSequence(System.Action onCompletion){
			onCompletion();
		}

		/// <summary>
		/// In contrast to the enter sequence, the base version does not invoke onCompletion.
		/// </summary>
		public virtual void runStageExitAnimationSequence(System.Action onCompletion){
		}
		
		/// <summary>
		/// Defaults to true for every stage name. Overriding lets a lobby decline entering a
		/// specific stage after its download.
		/// </summary>
		public virtual bool ShouldEnterStageAfterDownload(string stage){
			return true;
		}
		

		/// <summary>
		/// Like the other stubs, the base never calls onComplete.
		/// </summary>
		public virtual void setFeaturedMachineByName(string machineName, System.Action onComplete){}

		public virtual void setCompetitionMachinesByName(string[] machineName){

		}

		public virtual void clearCompetitionIndications(){
		}

		public virtual void setCompetitionTimeLeft(string formattedTime){
		}

		public virtual void setCompetitionNoConnectionState(){
		}

		public virtual void setCompetitionOverState(){

		}

		public virtual void setCompetitionActive(bool active){
		}

		public virtual void SetGoldJackpotText(long goldJackpot){}

	
		/// <summary>
		/// Builds a two-line label with the requirements on the first line and the localized
		/// "REQUIRED TO PLAY" text on the second. A level or balance at or below zero is left out,
		/// and " AND " joins the two only when both are positive. For example, level 5 with balance
		/// 1000 gives the localized "LEVEL 5", then " AND BALANCE 1000", a newline and the
		/// localized required text. Level 0 with balance 0 leaves the first line empty.
		/// </summary>
		protected virtual string getLockedString(int requiredLevel, long requiredBalance){
			string lvl = string.Empty;
            string bal = string.Empty;
            string connector = string.Empty;

			string required = LocalizationManager.sharedManager.GetTextValue("REQUIRED TO PLAY");
            if (requiredLevel > 0) {
                lvl = string.Format(LocalizationManager.sharedManager.GetTextValue("LEVEL {0}"),requiredLevel); 
            }
            if (requiredBalance > 0) {
                bal = string.Format("BALANCE {0}",requiredBalance); //non locatizable
            }
            if(requiredLevel > 0 && requiredBalance > 0){
                connector = " AND ";
            }

            return string.Format("{0}{1}{2}\n{3}",lvl,connector,bal,required);
		}


		#region DailyBonus
		//this is a dirty assumption if the lobby has a tab bar session it is used to open the bonus collect only.
		public virtual void OnShowDailyBonus(string resourceRequestTag, Player player, System.Action<long> onFBConnectDone = null, System.Action<long> onDailyBonusWin = null){ }
		#endregion
		  
		/// <summary>
		/// Empty base hook that receives the tab provider and race manager. Only an overriding
		/// lobby sets up tab content from them.
		/// </summary>
		public virtual void initializeTabGui(ITabProvider tabProvider, RaceManager raceManger){

		}

		public virtual void onTabFetchingRequestComplete(){}
	}
}
