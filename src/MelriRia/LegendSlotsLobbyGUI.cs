/*
 * Implements the lobby screen on top of AbstractLobbyGUI: it shows balance and level, wires the
 * store, collect, settings and more-games buttons, and routes per-stage calls to machine panels.
 * Awake indexes the panels by MachineName, subscribes to their presses and hands them the locked
 * popup prefab. Start restores the scroll position, either focusing the panel that matches the
 * player's level or reusing the position stored in a shared LobbyPersistentData object, which is
 * saved whenever a machine is pressed. Stage calls look up a panel by name, and
 * setStagesRequirements gives each panel its required level, locked text and level marker range.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MelriRia.GUI;

using SmartLocalization;

namespace MelriRia
{
    public class LegendSlotsLobbyGUI : AbstractLobbyGUI
    {
        public tk2dUIItem openStoreButton;
        public tk2dTextMesh balanceText;
        private GUIBalanceComponent guiBalanceComponent;
        
        public tk2dTextMesh levelLabel;
        public tk2dUIProgressBar levelProgress;
        public tk2dTextMesh levelProgressLabel;
        private GUILevelComponent guiLevelComponent;

        public tk2dUIItem collectButton;
        public tk2dUIItem settingsButton;
        public tk2dUIItem moreGamesButton;
        public LegendSlotsLobbyCollectPanel collectPanel;

        public GameObject _machineLockedPopupPrefab;
        public GameObject _downloadFailedPopupPrefab;
        
        public LegendSlotsLobbyMachinePanel[] machinePanels;
        public tk2dUIScrollableArea scrollableArea;

        /// <summary>
        /// Keyed by MachineName. A later panel with the same name replaces an earlier one, and
        /// methods that iterate or index this map reach only the panel that remains.
        /// </summary>
        private Dictionary<string, LegendSlotsLobbyMachinePanel> machinePanelsDictionary = new Dictionary<string, LegendSlotsLobbyMachinePanel>();

        private StageOpenTriggerType stageOpenTriggerType;

        private LegendSlotsLobbyPersistentData _persistentData;

        private int playerLevel;

        private void Awake()
        {
            guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
            guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
            
            List<LegendSlotsLobbyMachinePanel> machinePanelsList = new List<LegendSlotsLobbyMachinePanel>();
            
            foreach (LegendSlotsLobbyMachinePanel machinePanel in machinePanels)
            {
                machinePanelsDictionary[machinePanel.MachineName] = machinePanel;
                machinePanelsList.Add(machinePanel);

                // Panel presses go through onMachineButtonPress so the scroll position is saved
                // before OnMachinePress is called.
                machinePanel.OnMachineButtonPress += (string name) => onMachineButtonPress(name);

                AssetBundleConfiguration stageConfiguration = getStageConfiguration(machinePanel.MachineName);

                // Init only stores the prefab, which ShowMachineLockedPopup instantiates when a
                // locked machine is pressed.
                machinePanel.Init(_machineLockedPopupPrefab);
            }
        }
        
        private void Start()
        {
            openStoreButton.OnClick += onOpenStorePress;
            collectButton.OnClick += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
            moreGamesButton.OnClick += onMoreGamesPress;

            // Picks the last panel in array order whose RequiredLevel the player meets; e.g.
            // required levels 0, 3 and 8 with player level 5 give index 1. If none qualifies,
            // index 0 is used. playerLevel and the required levels must be set before Start for
            // this choice to reflect them.
            int focusMachinePanelIndex = 0;
            for (int i = 0; i < machinePanels.Length; ++i)
            {
                if (playerLevel >= machinePanels[i].RequiredLevel)
                {
                    focusMachinePanelIndex = i;
                }
            }
            
            // The data object is looked up by name and created with its component when absent, so
            // later presses have somewhere to save the scroll value.
            GameObject persistentDataObject = GameObject.Find("LobbyPersistentData");
            if (persistentDataObject == null)
            {
                persistentDataObject = new GameObject("LobbyPersistentData");
                persistentDataObject.AddComponent<LegendSlotsLobbyPersistentData>();
            }
            _persistentData = persistentDataObject.GetComponent<LegendSlotsLobbyPersistentData>();

            float scrollPosition = 0f;
            // Any other trigger type leaves the scroll position at 0.
            switch (stageOpenTriggerType)
            {
                case StageOpenTriggerType.OnApplicationLaunch:
                    scrollPosition = machinePanels[focusMachinePanelIndex]._scrollAreaFocusPosition;
                    break;
                case StageOpenTriggerType.OpenedFromAnotherStage:
                    scrollPosition = _persistentData._lastScrollAreaPosition;
                    break;
            }
            scrollableArea.SetScrollPercentWithoutEvent(scrollPosition);
        }
        
        private void onCollectPress()
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }

        private void onMoreGamesPress()
        {
            OnMoreGamesPress();
        }

        public override void setLevelProgress(int level, long progress)
        {
            guiLevelComponent.setScore(progress, level);
        }

        public override void setLevel(int level)
        {
            // Cached for the focus choice in Start and passed to every panel for its marker and
            // locked tint.
            playerLevel = level;
            guiLevelComponent.setLevel(level);

            foreach (LegendSlotsLobbyMachinePanel machinePanel in machinePanelsDictionary.Values)
            {
                machinePanel.UpdateLevelMarker(level);
            }
        }
        
        public override void setStageLockState(string stageName, bool isLocked)
        {
            foreach (LegendSlotsLobbyMachinePanel machinePanel in machinePanelsDictionary.Values)
            {
                // Every panel whose name matches is updated; unknown names change nothing.
                if (machinePanel.MachineName.Equals(stageName))
                {
                    machinePanel.MachineLocked = isLocked;
                }
            }
        }

        public override void setCollectState(bool canCollect, string collectTimeString)
        {
            collectPanel.SetPanelStatus(canCollect, collectTimeString);
        }

        public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
        {
            
        }

        public override void disableCoinStoreCollectIndication()
        {
            
        }

        public override void setBalance(long balance)
        {
            guiBalanceComponent.setBalance(balance, 1f);
        }

        public override void setBalanceImmediate(long balance)
        {
            guiBalanceComponent.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration)
        {
            guiBalanceComponent.setBalance(balance, duration);
        }
        
        public override void shootCoinsAnimation()
        {
            // Fixed values: 20 coins over 2 seconds, from the collect button to the balance text.
            Tools.ShootCoinsAt(
                collectButton.transform.position,
                balanceText.transform.position,
                2f,
                20,
                this
            );
        }
        
        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            // Coins start 1 unit lower in z than the given point and fly to the balance text's x
            // and y at that same z, so the whole flight stays at one depth.
            var coinsSource = shootingSourcePosition - new Vector3(0, 0, 1);
            var coinsDestination = new Vector3(
                balanceText.transform.position.x,
                balanceText.transform.position.y, 
                coinsSource.z
            );
            float duration = 1f;
            int numberOfCoins = 7;
            Tools.ShootCoinsAt(coinsSource, coinsDestination, duration, numberOfCoins, this);
        }

        public override void setStageOpenTriggerType(StageOpenTriggerType openTriggerType)
        {
            this.stageOpenTriggerType = openTriggerType;
        }
        
        public override void setStageDownloadProgress(string stageName, float progress)
        {
            // The dictionary indexer throws KeyNotFoundException for a stage name with no panel;
            // unlike setStageDownloadStatus, these stage methods do not check first.
            machinePanelsDictionary[stageName].setStageDownloadProgress(progress);
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
            
            // On failure the whole lobby UI is disabled while the failure popup shows. The panel
            // gets its completion call only after the popup closes, so its download indicator
            // stays up until then.
            if (!downloadSucceeded)
            {
                SetUIStatus(false);

                GameObject failedPopupObject = GameObject.Instantiate(_downloadFailedPopupPrefab);
                failedPopupObject.transform.parent = transform;
                Vector3 position = failedPopupObject.transform.position;
                // The popup keeps the prefab's world position after parenting and is moved 10
                // units lower in z.
                position.z = position.z - 10;
                failedPopupObject.transform.position = position;

                LobbyDownloadFailedPopup popup = failedPopupObject.GetComponent<LobbyDownloadFailedPopup>();
                popup.Show(() =>
                {
                    SetUIStatus(true);
                    machinePanelsDictionary[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
                });
            }
            else
            {
                machinePanelsDictionary[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
            }
        }

        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            machinePanelsDictionary[stageName].runStageLaunchAnimationSequence(() =>
            {
                onComplete();
            });
        }
        
        public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
        {
            machinePanelsDictionary[stageName].runStageLockedAnimationSequence(() =>
            {
                onComplete();
            });
        }

        public override void onStageDownloadStarted(string stageName)
        {
            machinePanelsDictionary[stageName].onStageDownloadStarted();
        }

        public override void SetUIStatus(bool enabled)
        {
            // Toggles scrolling together with every panel's button.
            scrollableArea.enabled = enabled;
            SetAllMachinesButtonStates(enabled);
        }
        
        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
            // Unknown stage names are ignored here rather than throwing.
            if (machinePanelsDictionary.ContainsKey(stageName) == false)
            {
                return;
            }
            machinePanelsDictionary[stageName].setStageDownloadStatus(isDownloading);
        }


        public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
        {
            List<LegendSlotsLobbyMachinePanel> panelsList = new List<LegendSlotsLobbyMachinePanel>();
            
            foreach(StageRequirements requirements in listOfRequirements)
            {
                // Requirements for stages with no panel are skipped, and panels missing from the
                // list keep their previous RequiredLevel and locked text.
                if (machinePanelsDictionary.ContainsKey(requirements.stageName))
                {
                    string lockedString = getLockedString(requirements.requiredLevel, requirements.requiredBalance);
                    machinePanelsDictionary[requirements.stageName].init(lockedString, requirements);
                    panelsList.Add(machinePanelsDictionary[requirements.stageName]);
                }
            }

            // sorting machine panels by their required level, in ascending order
            panelsList.Sort((LegendSlotsLobbyMachinePanel x, LegendSlotsLobbyMachinePanel y) => {
                return x.RequiredLevel - y.RequiredLevel;
            });

            // level markers has to know their max and min level boundaries, so we set them from here
            for (int i = 0; i < panelsList.Count - 1; ++i)
            {
                // Each panel's range runs from its own required level to the next one's; e.g.
                // levels 1, 5 and 12 give ranges 1..5 and 5..12. The highest panel gets no range
                // here, and if none is ever set both bounds stay 0, so its SetLevel fills no tick.
                panelsList[i].SetLevelMarkerRange(panelsList[i].RequiredLevel, panelsList[i + 1].RequiredLevel);
            }
        }
        
        
        private void onMachineButtonPress(string machineName)
        {
            // Storing the scroll value here lets a later OpenedFromAnotherStage start return to
            // the same spot.
            _persistentData._lastScrollAreaPosition = scrollableArea.Value;
            OnMachinePress(machineName);
        }

        private void onOpenStorePress()
        {
            OnOpenStore();
        }
        private void Update()
        {

        }

        private void SetAllMachinesButtonStates(bool enabled)
        {
            foreach (LegendSlotsLobbyMachinePanel machinePanel in machinePanelsDictionary.Values)
            {
                machinePanel.SetButtonState(enabled);
            }
        }
    }
}
