using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    //Main script responsible in handling promo stages unlocking and opening
    public class StageUnlock : MonoBehaviour, IStageUnlock
    {
        /* PUBLIC MEMBERS */
        //Flag to tell if we should enter the machine if someone else started
        //the download of it
        public bool shouldEnterStageAfterDownload = true;

        //Delegate to call when we are about to open the stage
        public Action<string, IStageUnlock> onWillChangeStage;

        /* PRIVATE MEMBERS */
        //The stage unlocke screen component
        private AbstarctStageUnlockScreen stageUnlockScreen;
        //Handler to handle the opening of stages
        private StageOpener stageOpener;
        //Flag to tell if we entered the stage yet or not
        private bool enteredStage = false;
        //Name of the machine we want to handle
        private string m_MachineName;

        //Sets the stage unlock object and port objects
        public void Construct(string stageName, Player player, Action onClose)
        {
            // Every callback below compares its stage name with this field, so it must be set
            // before the opener is created and can start firing events.
            m_MachineName = stageName;

            //Handle the downlodas/opening of the stage
            stageOpener = new StageOpener(onDownloadCompleted, onStageDownloadStarted
                                          , onDownloadProgressChange, openStage, shouldOpenStageAfterDownload);

            //Get the unlocking screen 
            stageUnlockScreen = GetComponent(typeof(AbstarctStageUnlockScreen)) as AbstarctStageUnlockScreen;
            // Subscribing before Construct lets a press raised while the screen builds itself
            // reach this handler.
            stageUnlockScreen.OnMachinePress += onMachinePress;
            stageUnlockScreen.Construct(stageName, player, onClose);
        }

        //Delegate for when user presses on the machine
        private void onMachinePress(string machine, Player player)
        {
            // Presses and opener events can arrive for other machines, so each handler ignores any
            // name but its own.
            if (machine != m_MachineName)
                return;
            stageOpener.startOpenStageRequest(machine, player);
        }

        //Delegate to determine if we should open the stage after it was downloaded by
        //someone else
        private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
        {
            if (m_MachineName != downloadInfo.stageName)
                return false;
            // A download started here always opens the stage; one started elsewhere opens it only
            // when shouldEnterStageAfterDownload is set.
            return (downloadInfo.localDownload || shouldEnterStageAfterDownload);
        }

        //Actual call to change stage (can be called from outside)
        public void ChangeStage(string stageName)
        {
            if (stageName != m_MachineName)
                return;
            // When the screen refuses the change, nothing happens and enteredStage stays false, so
            // a later openStage call tries again.
            if (stageUnlockScreen.CanChangeStage)
            {
                stageUnlockScreen.CloseScreen();
                //Start the transition now 
                AdManager.instance.startTransition();
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                stageOpener.openStage(stageName);
                // Set last so openStage ignores further calls for this stage once the change has
                // begun.
                enteredStage = true;
            }
        }

        //Delegate to open stage AFTER transition was finished
        private void openStage(string stageName)
        {
            if (stageName != m_MachineName)
                return;
            // Guards against a second entry, since ChangeStage may already have run through the
            // screen's own path.
            if (!enteredStage)
            {
                // A listener takes over the decision to change stage; without one the change
                // happens here at once.
                if (onWillChangeStage != null)
                    onWillChangeStage(stageName, this);
                else
                {
                    //This is a promo stage we clicked the unlock button
                    ChangeStage(stageName);
                }
            }
        }

        //Delegate for downlaod handler for when a download was started
        private void onStageDownloadStarted(string stageName)
        {
            if (stageName != m_MachineName)
                return;
            stageUnlockScreen.onStageDownloadStarted(stageName);
        }

        //Delegate to handle the change of downlaod progress
        private void onDownloadProgressChange(string stageName, float progress)
        {
            if (stageName != m_MachineName)
                return;
            stageUnlockScreen.setStageDownloadProgress(stageName, progress);
        }

        //Delegate for when a download is completed
        private void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
        {
            if (stageName != m_MachineName)
                return;

            stageUnlockScreen.onStageDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
        }

        /// <summary>
        /// Lists machines that unlock exactly at the player's current level, so a machine shows up
        /// only on the level where it becomes reachable. Level 1 stages are left out, and the
        /// balance must also meet the requirement.
        /// </summary>
        public static List<string> getNewMachinesUnlockedForPlayer(Player player)
        {
            List<string> machinesList = new List<string>();
            List<StageRequirements> stageRequirements = GameConfig.data.STAGES_REQUIREMENTS;

            foreach (StageRequirements stageRequrement in stageRequirements)
            {
                // Find returns null when a stage has no bundle configuration, and the type check
                // below then throws.
                AssetBundleConfiguration abc = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.Find(c => c.name == stageRequrement.stageName);
                if (player.getBalance() >= stageRequrement.requiredBalance &&
                    player.getLevel() == stageRequrement.requiredLevel &&
                    stageRequrement.requiredLevel > 1 &&
                    abc.assetBundleType == AssetBundleType.Machine &&
                    isStageLocked(stageRequrement, player))
                {
                    machinesList.Add(stageRequrement.stageName);
                }
            }
            return machinesList;
        }

        public static List<string> getAllMachinesList()
        {

            List<string> machinesList = new List<string>();
            // Sorting a copy keeps the shared config list in its own order. The comparer subtracts
            // levels, which is fine for level-sized values.
            List<StageRequirements> stageRequirements = new List<StageRequirements>(GameConfig.data.STAGES_REQUIREMENTS);
            stageRequirements.Sort((x, y) => x.requiredLevel - y.requiredLevel);

            foreach (StageRequirements stageRequrement in stageRequirements)
            {
                AssetBundleConfiguration abc = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.Find(c => c.name == stageRequrement.stageName);
                if (abc.assetBundleType == AssetBundleType.Machine)
                {
                    machinesList.Add(stageRequrement.stageName);
                }
            }
            return machinesList;
        }

        public static void setStageUnlockedToPlayerPreferences(string stageName)
        {
            // The "yes" written here must match the value isStageLocked compares against.
            PlayerPreferencesWriter.SetString(Lobby.STAGE_UNLOCKED_STRING + stageName, "yes", null);
        }

        /// <summary>
        /// A stage counts as unlocked when its preference key holds "yes" or when the lobby data
        /// reports it open. Any other stored value falls through to the lobby check.
        /// </summary>
        public static bool isStageLocked(StageRequirements requirements, Player player)
        {
            string regularStageUnlockedStatus = "yes";
            string stage_unlocked_string = Lobby.STAGE_UNLOCKED_STRING;

            //Check promo machines unlocked in the player preferences
            if (PlayerPreferencesWriter.HasKey(stage_unlocked_string + requirements.stageName, null))
            {
                string unlockedStatus = PlayerPreferencesWriter.GetString(stage_unlocked_string + requirements.stageName, null);
                if (unlockedStatus.Equals(regularStageUnlockedStatus))
                    return false;
            }

            return !LobbyPersistentData.instance.IsStageOpen(requirements.stageName);
        }

        public void Reset()
        {
            stageUnlockScreen.Reset();
        }

        public void disablePlayButton()
        {
            stageUnlockScreen.disablePlayButton();
        }
        
        private void OnDestroy()
        {
            // Releases the opener's subscriptions so their callbacks stop reaching a destroyed
            // component.
            stageOpener.Unsubscribe();
        }
    }
}
