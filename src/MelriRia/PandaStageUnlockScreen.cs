/*
 * Runs a stage unlock popup. Construct stores the stage name, player and close callback, and
 * passes the name to the lobby button. Start reads machineName, so Construct must run first. Start
 * wires the buttons and shows the theme sprite named after the stage. Pressing play disables the
 * button and calls OnMachinePress. Download start, progress and completion for the stage are
 * forwarded to the lobby button, with a failure popup shown first on failure. Reset re-enables the
 * buttons.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Unity keeps a Screen component on the same GameObject, which Start fetches.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class PandaStageUnlockScreen : AbstarctStageUnlockScreen {
		
		public GameObject popup;
		public GameObject closeButton;
		public GameObject playNowButton;
		public GameObject okButton;
		public Sprite playButtonDisabled;
		public Sprite playButtonEnabled;
		public tk2dSprite themeSprite;
		public tk2dSpriteCollectionData themeCollection;
		public GameObject downloadFailedPopupPrefab;
		public PandaSlotsLobbyMachineButton pandaSlotsLobbyMachineButton;

		private Player player;
		private string machineName;
		private bool animationCompleted;
		private GoTween bonusAmountTween;
		private tk2dUIItem closeButtonTk2d; 
		private tk2dUIItem playNowButtonTk2d;
		private tk2dUIItem okButtonTk2d;
		private SpriteRenderer closeButtonSprite;
		private SpriteRenderer playNowButtonSprite;
		/// <summary>
		/// Stays true until close or OK is pressed. Reset sets it back to true.
		/// </summary>
		private bool m_canChangeStage = true;

		void Start() {

			closeButtonTk2d = closeButton.GetComponent<tk2dUIItem>();
			closeButtonSprite = closeButton.GetComponent<SpriteRenderer>();
			playNowButtonTk2d = playNowButton.GetComponent<tk2dUIItem>();
			playNowButtonSprite = playNowButton.GetComponent<SpriteRenderer>();
			okButtonTk2d = okButton.GetComponent<tk2dUIItem>();
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.OnClick += onMachinePressed;
			themeSprite.Collection = themeCollection;
			// Looks up the sprite named from the stage name plus "_theme" in themeCollection.
			int spriteId = themeSprite.GetSpriteIdByName(machineName + "_theme");
			themeSprite.SetSprite(spriteId);

			screen = GetComponent<Screen>();
			closeButtonTk2d.OnClick += onCloseScreenPressed;
			okButtonTk2d.OnClick += onCloseScreenPressed;
		}

		public override bool CanChangeStage
		{
			get { return m_canChangeStage; }
		}

		public void onCloseScreenPressed()
		{
			// Cleared before closing so CanChangeStage already reports false while the screen
			// closes.
			m_canChangeStage = false;
			CloseScreen();
		}

		public override void CloseScreen() {
			// The stored callback runs only once Screen.Close reports that it has finished.
			screen.Close (() => {  
				onCloseCallback();
			});
		}

		public override void Construct(string stageName, Player player, Action onCloseCallback) {
			machineName = stageName;
			pandaSlotsLobbyMachineButton.machineName = machineName;
			this.player = player;
			this.onCloseCallback = onCloseCallback;
		}

		void onMachinePressed() {
			// The button is disabled against repeat presses until Reset runs.
			playNowButtonTk2d.enabled = false;
			playNowButtonSprite.sprite = playButtonDisabled;
			OnMachinePress(machineName, player);
		}

		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
		{
			// Screens for other stages ignore this event.
			if (stageName != machineName)
			{
				return;
			}

			if (!downloadSucceeded)
			{
				// On failure, the lobby button is notified only after the popup closes. Reset
				// still runs immediately in both cases.
				ShowDownloadFailedPopup(() => {
					pandaSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
				});
			}
			else
			{
				closeButtonTk2d.enabled = false;
				pandaSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
			}

			Reset();
		}

		public override void onStageDownloadStarted(string machineName)
		{
			// Forwarded without comparing the name to this screen's stage.
			pandaSlotsLobbyMachineButton.onStageDownloadStarted();
		}

		public override void setStageDownloadProgress(string stageName,float progress)
		{
			pandaSlotsLobbyMachineButton.setStageDownloadProgress(progress);
		}

		public override void Reset()
		{
			m_canChangeStage = true;
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.enabled = true;
			closeButtonTk2d.enabled = true;
		}

		private void ShowDownloadFailedPopup(Action onClose)
		{
			GameObject popup = GameObject.Instantiate(downloadFailedPopupPrefab) as GameObject;
			popup.transform.parent = transform;
			var popupLocalPosition = popup.transform.localPosition;
			// localPosition returns a Vector3 copy, so z is edited on the copy and written back.
			popupLocalPosition.z = -10f;
			popup.transform.localPosition = popupLocalPosition;
			// The prefab must carry a component implementing IDownloadFailedPopup.
			var popupScript = (IDownloadFailedPopup) popup.GetComponent (typeof(IDownloadFailedPopup));
			popupScript.Show(() => {
				onClose();
			});
		}

		public override void disablePlayButton()
		{
			// Replaces play with the OK button, which also closes the screen.
			playNowButton.SetActive(false);
			okButton.SetActive(true);
		}
	}
}
