/*
 * One lobby slot-machine tile that starts locked and is unlocked by updateLockState. A press
 * either passes its machineName through onMachinePress or shows a locked popup built from the
 * prefab and text given in init. It also relays download progress, start and finish to the
 * TurboSlotsLobbyStageDownloadProgress on the same object, and disables its button while a
 * download or popup is active.
 */
using System;
using UnityEngine;

namespace MelriRia {
    public class TurboSlotsLobbyMachineButton : MonoBehaviour {
        public tk2dUIItem button;
        public string machineName;
        public Action<string> onMachinePress;

        public GameObject enabledState;
        public GameObject disabledState;
        public GameObject buttonCenterPlaceholder;

        TurboSlotsLobbyStageDownloadProgress stageDownloadProgress;


        bool isEnabled;
        string lockedString;

        GameObject machineLockedPopupPrefab;
        StageRequirements stageRequirements;
        void Awake() {
            button.OnClick += onButtonPress;

            // Starts locked with the disabled visuals until the lobby calls updateLockState.
            isEnabled = false;
            enabledState.SetActive(isEnabled);
            disabledState.SetActive(!isEnabled);

            stageDownloadProgress = GetComponent<TurboSlotsLobbyStageDownloadProgress>();
        }

        void onButtonPress() {
            // A locked press only shows the popup; onMachinePress runs only when enabled and needs
            // a subscriber attached.
            if (!isEnabled) {
                ShowMachineLockedPopup();
            }

            if (isEnabled) {
                onMachinePress(machineName);
            }
        }

        void Update() {
        }

        public void init(GameObject machineLockedPopupPrefab, string lockedString, StageRequirements requirements) {
            this.machineLockedPopupPrefab = machineLockedPopupPrefab;
            // Keeps the text before the last newline, so "Reach level 5\nor 1000 coins\n" becomes
            // "Reach level 5\nor 1000 coins".
            this.lockedString = lockedString.Substring(0, lockedString.LastIndexOf("\n"));
            stageRequirements = requirements;
        }

        public void updateLockState(bool isLocked) {
            isEnabled = !isLocked;
            enabledState.SetActive(isEnabled);
            disabledState.SetActive(!isEnabled);
        }

        void ShowMachineLockedPopup() {
            // Input stays off until the popup reports closing, so repeated presses cannot stack
            // popups.
            button.enabled = false;
            var go = Instantiate(machineLockedPopupPrefab);
            go.transform.parent = this.transform;
            Vector3 goPosition = buttonCenterPlaceholder.transform.position;
            // Placed at the button centre, 10 units toward negative z.
            goPosition.z -= 10;
            go.transform.position = goPosition;

            var popup = go.GetComponent<TurboSlotsLobbyMachineLockedPopup>();
            popup.SetText(lockedString);
            popup.OnPopupClosed += OnMachineLockedPopupClose;
            popup.Show();
        }

        void OnMachineLockedPopupClose() {
            button.enabled = true;
        }


        public void setStageDownloadProgress(float progress) {
            stageDownloadProgress.SetProgress(progress);
        }

        public void onStageDownloadCompleted(bool downloadSucceeded, string resultString) {
            button.enabled = true;
            stageDownloadProgress.FinishDownloadSequence();
        }

        public void onStageDownloadCompleted() {
            button.enabled = false;
            stageDownloadProgress.StartDownloadSequence();
        }

        public void setStageDownloadStatus(bool isDownloading) {
            // Only true has an effect and starts the download sequence; false leaves the tile as
            // it is.
            if (isDownloading) {
                onStageDownloadCompleted();
            }
        }
    }
}
