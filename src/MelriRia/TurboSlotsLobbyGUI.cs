/*
 * Lobby screen controller that connects scene widgets to the shared lobby interface. Presses go up
 * to the base-class handlers, and balance, level, collect, lock and download state come down to
 * the widgets. Awake finds or creates a shared scroll-position holder and indexes each active
 * machine button under the host by machine name, and later per-stage calls look buttons up by that
 * name. Start hooks up the store, collect, settings and more-games buttons and the scroll area. A
 * download failure shows a popup and passes the result to the machine button only after that popup
 * closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public class TurboSlotsLobbyGUI : AbstractLobbyGUI {
        public tk2dUIItem openStoreButton;

        public tk2dTextMesh balanceText;
        MelriRia.GUI.GUIBalanceComponent guiBalanceComponent;

        public tk2dTextMesh levelLabel;
        public tk2dUIProgressBar levelProgress;
        public tk2dTextMesh levelProgressLabel;
        MelriRia.GUI.GUILevelComponent guiLevelComponent;

        public TurboSlotsLobbyCollectButton collectButton;
        public tk2dUIItem settingsButton;
        public tk2dUIItem comingsoonButton;
        public GameObject TurboSlotsLobbyMachineButtonsHost;
        public GameObject _machineLockedPopupPrefab;
        public GameObject _downloadFailedPopupPrefab;

        TurboSlotsLobbyPersistentData _persistentData;
        public tk2dUIScrollableArea scrollableArea;
        public GameObject rightArrow;
        public GameObject leftArrow;

        TurboSlotsLobbyMachineButton[] machineButtons;
        /// <summary>
        /// Keyed by each button's machineName, so stage names passed to the per-stage methods must
        /// match those names exactly.
        /// </summary>
        Dictionary<string, TurboSlotsLobbyMachineButton> machineButtonsDictionary = new Dictionary<string, TurboSlotsLobbyMachineButton>();

        void Awake() {
            guiBalanceComponent = MelriRia.GUI.GUIBalanceComponent.Create(balanceText, gameObject);
            guiLevelComponent = new MelriRia.GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

            // The holder is found by object name, so an existing one lets a scroll position
            // written by an earlier lobby instance be restored below. Otherwise a fresh holder is
            // created.
            var persistentData = GameObject.Find("LobbyPersistentData");
            if (persistentData == null) {
                persistentData = new GameObject("LobbyPersistentData");
                persistentData.AddComponent<TurboSlotsLobbyPersistentData>();
            }

            _persistentData = persistentData.GetComponent<TurboSlotsLobbyPersistentData>();

            float scrollAreaPosition = 0;

            // GetComponentsInChildren finds active descendants at any depth, and Dictionary.Add
            // throws if two buttons share a machineName.
            machineButtons = TurboSlotsLobbyMachineButtonsHost.GetComponentsInChildren<TurboSlotsLobbyMachineButton>();
                foreach (var machineButton in machineButtons) {
                    string machineName = machineButton.machineName;
                    machineButtonsDictionary.Add(machineName, machineButton);
                    // Each button reports its own name, which is passed unchanged to the
                    // base-class OnMachinePress.
                    machineButton.onMachinePress += (name) => {
                        OnMachinePress(name);
                    };
                }

            scrollAreaPosition = _persistentData._lastScrollAreaPosition;
            // Restores the saved scroll percent without raising the scroll event.
            scrollableArea.SetScrollPercentWithoutEvent(scrollAreaPosition);
        }
        
        
        
        // Use this for initialization
        void Start() {
            openStoreButton.OnClick += onOpenStorePress;
            collectButton.OnCollectPress += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
            comingsoonButton.OnClick += onMoreGamesPress;

            
            // Every scroll both saves the position for later lobby instances and refreshes the
            // arrow hints.
            scrollableArea.OnScroll += scroll => { _persistentData._lastScrollAreaPosition = scroll.Value;
                setScrollArrows(scroll.Value);
            };
            // Initial hint as if at the left end, which emits only on the right arrow.
            setScrollArrows(0);
        }

        /// <summary>
        /// Emits one particle on each arrow that still has room to scroll toward it: 0 emits right
        /// only, 1 emits left only, and 0.4 emits both.
        /// </summary>
        private void setScrollArrows(float value) {
            if (value > 0) {
                leftArrow.GetComponent<ParticleSystem>().Emit(1);
            }

            if (value < 1) {
                rightArrow.GetComponent<ParticleSystem>().Emit(1);
            }
        }

        void onCollectPress() {
            OnCollectPress();
        }

        void onSettingsPress() {
            OnSettingsPress();
        }

        void onMoreGamesPress() {
            OnMoreGamesPress();
        }

        public override void setStagesRequirements(List<StageRequirements> listOfRequirements) {
            foreach (var slotButton in machineButtons) {
                string stageName = slotButton.machineName;
                // Matched by stageName equal to the button's machineName; the found requirements
                // supply the level and balance used for the locked-popup text.
                StageRequirements stageRequirements = listOfRequirements.Find(requirements => requirements.stageName == stageName);
                string lockedString = getLockedString(stageRequirements.requiredLevel, stageRequirements.requiredBalance);
                slotButton.init(_machineLockedPopupPrefab, lockedString, stageRequirements);
            }
        }

        public override void setLevelProgress(int level, long progress) {
            guiLevelComponent.setScore(progress, level);
        }

        public override void setLevel(int level) {
            guiLevelComponent.setLevel(level);
        }

        public override void setStageLockState(string stageName, bool isLocked) {
            // Compares names rather than indexing the dictionary, so an unknown stageName is
            // ignored.
            foreach (var slotButton in machineButtonsDictionary.Values) {
                if (slotButton.machineName == stageName) {
                    slotButton.updateLockState(isLocked);
                }
            }
        }

        public override void setCollectState(bool canCollect, string collectTimeString) {
            // Display chooses between the collect graphic and the countdown text, while setEnabled
            // separately gates input and dims the sprite.
            collectButton.Display(canCollect, collectTimeString);
            collectButton.setEnabled(canCollect);
            
        }

        public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) {
        }

        public override void disableCoinStoreCollectIndication() {
        }

        public override void setBalance(long balance) {
            // Same as the timed overload with a duration of 1.
            guiBalanceComponent.setBalance(balance, 1);
        }

        public override void setBalanceImmediate(long balance) {
            guiBalanceComponent.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration) {
            guiBalanceComponent.setBalance(balance, duration);
        }

        public override void shootCoinsAnimation() {
            Tools.ShootCoinsAt(collectButton.transform.position, balanceText.transform.position, 2.0f, 20, this);
            
         }

        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition) {
            // Moves the source 1 unit toward negative z and puts the target at the balance text's
            // x and y on that same z. A source at (3, 4, 0) therefore flies to (balanceX,
            // balanceY, -1).
            Vector3 newSourcePosition = shootingSourcePosition - new Vector3(0, 0, 1);
            Vector3 newDestinationPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, newSourcePosition.z);
            Tools.ShootCoinsAt(newSourcePosition, newDestinationPosition, 1.0f, 7, this);
        }

        public override void setStageDownloadProgress(string stageName, float progress) {
            // The indexer throws for a stage name with no button, unlike setStageDownloadStatus,
            // which returns early.
            machineButtonsDictionary[stageName].setStageDownloadProgress(progress);
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString) {
            if (!downloadSucceeded) {
                SetUIStatus(false);
                // Parented to the lobby and moved 5 units toward negative z from where it was
                // instantiated.
                var go = Instantiate(_downloadFailedPopupPrefab);
                go.transform.parent = this.transform;
                Vector3 goPosition = go.transform.position;
                goPosition.z -= 5;
                go.transform.position = goPosition;

                var popup = go.GetComponent<LobbyDownloadFailedPopup>();
                // The button learns of the failure only when the popup's callback runs, so it
                // keeps its download visuals until then.
                popup.Show(() => {
                    SetUIStatus(true);
                    machineButtonsDictionary[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
                });
            } else {
                machineButtonsDictionary[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
            }
        }

        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete) {
            // Runs no animation and completes at once, so the caller continues immediately.
            onComplete();
        }

        public override void runStageLockedAnimationSequence(string stageName, Action onComplete) {
        }

        public override void onStageDownloadStarted(string stageName) {
            // The parameterless overload on the button is the one that disables it and starts the
            // download visuals.
            machineButtonsDictionary[stageName].onStageDownloadCompleted();
        }

        public override void SetUIStatus(bool enabled) {
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading) {
            // Unknown stage names are ignored here.
            if (!machineButtonsDictionary.ContainsKey(stageName)) {
                return;
            }
            machineButtonsDictionary[stageName].setStageDownloadStatus(isDownloading);
        }


        void onMachineButtonPress(string machineName) {
            OnMachinePress(machineName);
        }

        void onOpenStorePress() {
            OnOpenStore();
        }

        void Update() {
            
        }
    }
}
