/*
 * Drives one machine entry in the lobby: it reacts to its button, shows a locked popup, displays
 * download progress and plays the launch animation. A button press reaches OnMachinePress through
 * the Awake subscription, which either spawns the locked popup or forwards the machine name to
 * OnMachineButtonPress. Init must supply the popup prefab, and init the required level and locked
 * text, before those are used. The popup and download paths disable the button while they run and
 * re-enable it when the popup closes or the download completes; the launch path leaves it
 * disabled.
 */
using System;
using System.Collections;

using UnityEngine;

namespace MelriRia.GUI
{
    public class LegendSlotsLobbyMachinePanel : MonoBehaviour
    {
        public GameObject _backPanel;
        public LobbyMachineButton _machineButton;
        public tk2dSprite _machineTitleText;
        public float _scrollAreaFocusPosition;

        public Action<string> OnMachineButtonPress;

        public bool MachineLocked { get; set; }
        /// <summary>
        /// Comes from the button and serves as the key the lobby uses to find this panel.
        /// </summary>
        public string MachineName { get { return _machineButton.machineName; } }
        public int RequiredLevel { get; private set; }

        private enum State
        {
            Idle,
            StageLockedPopupVisible,
            DownloadInProgress,
            LaunchStageAnimation
        }

        string lockedString;

        private GameObject _machineLockedPopupPrefab;

        private AssetBundleConfiguration _stageConfiguration;

        private LegendSlotsLobbyStageDownloadProgress _stageDownloadProgress;
        
        private State _currState;
        
        private void Awake()
        {
            _machineButton.onMachinePress += (string name) => OnMachinePress(name);
            _stageDownloadProgress = GetComponent<LegendSlotsLobbyStageDownloadProgress>();
         }

        void Start()
        {
            
        }

        void Update()
        {
            
        }
        
        public void Init(GameObject machineLockedPopupPrefab)
        {
            _machineLockedPopupPrefab = machineLockedPopupPrefab;
        }

        public void init(string lockedString, StageRequirements requirements)
        {
            RequiredLevel = requirements.requiredLevel;
            this.lockedString = lockedString;
        }
        
        public void SetLevelMarkerRange(int minLevel, int maxLevel)
        {
            // The level marker is optional; panels without one skip the range and tick updates.
            LegendSlotsLobbyLevelMarker levelMarker = GetComponent<LegendSlotsLobbyLevelMarker>();
            if (levelMarker != null)
            {
                levelMarker.SetRange(minLevel, maxLevel);
            }
        }

        public void UpdateLevelMarker(int level)
        {
            LegendSlotsLobbyLevelMarker levelMarker = GetComponent<LegendSlotsLobbyLevelMarker>();
            if (levelMarker != null)
            {
                levelMarker.SetLevel(level);
            }

            // tint machine icon button and title to achieve locked look
            if (level < RequiredLevel)
            {
                // Applied only while level is below RequiredLevel. For example, RequiredLevel 10
                // and level 7 greys the icon at half alpha and greys the title at full alpha; this
                // method sets no color otherwise.
                SpriteRenderer machineButtonSpriteRenderer = _machineButton.GetComponent<SpriteRenderer>();
                Color machineButtonColor = new Color(0.67f, 0.67f, 0.67f, 0.5f);
                machineButtonSpriteRenderer.color = machineButtonColor;

                Color color = new Color(0.67f, 0.67f, 0.67f, 1f);
                _machineTitleText.color = color;
            }
        }
        
        private void OnMachinePress(string machineName)
        {
            // Locked machines never reach OnMachineButtonPress; the press only opens the popup.
            if (MachineLocked)
            {
                ShowMachineLockedPopup();
            }
            else if(OnMachineButtonPress != null)
            {
                OnMachineButtonPress(machineName);
            }
        }

        private IEnumerator WaitForAnimatorState(Animator animator, int layerIndex, string stateName)
        {
            // Polls once per frame until the given layer's current state has this name. If that
            // state is never entered, the wait does not end.
            while (animator.GetCurrentAnimatorStateInfo(layerIndex).IsName(stateName) == false)
            {
                yield return null;
            }
        }

        private IEnumerator LaunchStageCoroutine(string machineName, Action onComplete)
        {
            Animator iconAnimator = _machineButton.GetComponent<Animator>();
            iconAnimator.SetTrigger("CloseIconTrigger");
            
            // Waiting for ClosingIcon first matters because right after the trigger the animator
            // may still be in Idle, which would end an Idle wait at once. The second wait then
            // ends when the close animation returns to Idle.
            yield return StartCoroutine(WaitForAnimatorState(iconAnimator, 0, "ClosingIcon"));
            yield return StartCoroutine(WaitForAnimatorState(iconAnimator, 0, "Idle"));
            
            _machineButton.gameObject.SetActive(false);
            
            Animator backPanelAnimator = _backPanel.GetComponent<Animator>();
            backPanelAnimator.SetTrigger("CloseGateTrigger");
            
            // Same two-step wait on layer 1: entering ClosingGate, then reaching GateClosed,
            // before onComplete runs.
            yield return StartCoroutine(WaitForAnimatorState(backPanelAnimator, 1, "ClosingGate"));
            yield return StartCoroutine(WaitForAnimatorState(backPanelAnimator, 1, "GateClosed"));

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void SetButtonState(bool enabled)
        {
            _machineButton.button.enabled = enabled;
        }
        
        private void ShowMachineLockedPopup()
        {
            // Disabling the button first stops further presses from spawning more popups while
            // this one is showing.
            SetButtonState(false);

            GameObject popupObject = GameObject.Instantiate<GameObject>(_machineLockedPopupPrefab);
            popupObject.transform.parent = transform;
            Vector3 position = transform.position;
            // The popup is placed at the panel's position, 5 units lower in z.
            position.z = position.z - 5;
            popupObject.transform.position = position;

            LegendSlotsLobbyMachineLockedPopup popup = popupObject.GetComponent<LegendSlotsLobbyMachineLockedPopup>();
            popup.SetText(lockedString);
            // The close callback destroys the popup, returns the state to Idle and re-enables the
            // button.
            popup.Show(() =>
            {
                GameObject.Destroy(popupObject);

                _currState = State.Idle;
                SetButtonState(true);
            });
        }

        public void setStageDownloadProgress(float progress)
        {
            _stageDownloadProgress.SetProgress(progress);
        }

        public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
        {
            // Completion resets the state, re-enables the button and hides the indicator, whether
            // or not the download succeeded.
            _currState = State.Idle;
            
            SetButtonState(true);

            _stageDownloadProgress.FinishDownloadSequence();
        }
        public void onStageDownloadStarted()
        {
            _currState = State.DownloadInProgress;

            SetButtonState(false);

            _stageDownloadProgress.StartDownloadSequence();
        }
        public void runStageLaunchAnimationSequence(Action onComplete)
        {
            _currState = State.LaunchStageAnimation;

            SetButtonState(false);

            StartCoroutine(LaunchStageCoroutine( MachineName, onComplete));
        }
        public void runStageLockedAnimationSequence(Action onComplete)
        {
            
        }

        public void setStageDownloadStatus(bool isDownloading)
        {
            // Only a true value starts the download display; false leaves the panel unchanged.
            if (isDownloading)
            {
                onStageDownloadStarted();
            }
        }
    }
}
