/*
 * Screen for one machine stage, showing its theme sprite, a play button that requests the stage,
 * and a close button. Construct must be called before Start, since Start looks up the sprite by
 * machineName. Download start, progress and completion events are forwarded to the machine button.
 * A failed download first shows a popup from the prefab and forwards the result only after the
 * popup closes. Reset re-enables both buttons and allows stage changes again after each completion
 * for this stage.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
    public class CleopatraSlotsStageUnlockScreen : AbstarctStageUnlockScreen
	{
        public GameObject popup;
        public GameObject closeButton;
        public GameObject playNowButton;

        public Sprite playButtonDisabled;
        public Sprite playButtonEnabled;

        public tk2dSprite themeSprite;

        public tk2dSpriteCollectionData themeCollection;
		public GameObject downloadFailedPopupPrefab;
        public CleopatraSlotsLobbyMachineButton cleopatraSlotsLobbyMachineButton;

        private bool animationCompleted;

        private Player player;
		
		private string machineName;

        private GoTween bonusAmountTween;

        private tk2dUIItem closeButtonTk2d;
        private tk2dUIItem playNowButtonTk2d;

		private SpriteRenderer closeButtonSprite;
        private SpriteRenderer playNowButtonSprite;

        private bool m_canChangeStage = true;

        void Start()
        {
            closeButtonTk2d = closeButton.GetComponent<tk2dUIItem>();
            closeButtonSprite = closeButton.GetComponent<SpriteRenderer>();

            playNowButtonTk2d = playNowButton.GetComponent<tk2dUIItem>();
            playNowButtonSprite = playNowButton.GetComponent<SpriteRenderer>();

            playNowButtonSprite.sprite = playButtonEnabled;
            // The handler is added in Start, so each Start adds exactly one subscription.
            playNowButtonTk2d.OnClick += onMachinePressed;

            themeSprite.Collection = themeCollection;
            // For example, machineName "Nile" looks up the sprite "Nile_theme" in themeCollection.
            int spriteId = themeSprite.GetSpriteIdByName(machineName + "_theme");
            themeSprite.SetSprite(spriteId);

            screen = GetComponent<Screen>();

            closeButtonTk2d.OnClick += onCloseScreenPressed;

        }

        public override bool CanChangeStage
        {
            get { return m_canChangeStage; }
        }

        public void onCloseScreenPressed()
        {
            // Closing through the button makes CanChangeStage report false until Reset runs.
            m_canChangeStage = false;
            CloseScreen();
        }
        public override void CloseScreen()
        {
            // onCloseCallback is the one stored by Construct and runs only after the screen
            // finishes closing.
            screen.Close(() =>
                { onCloseCallback(); });
        }

        public override void Construct(string stageName, Player player, System.Action onCloseCallback)
        {
            this.machineName = stageName;
            cleopatraSlotsLobbyMachineButton.machineName = machineName;
            this.player = player;
            this.onCloseCallback = onCloseCallback;
        }

        private void onMachinePressed()
        {
            // The play button stays disabled until Reset, which blocks repeated presses while the
            // stage is requested.
            playNowButtonTk2d.enabled = false;
            playNowButtonSprite.sprite = playButtonDisabled;

            OnMachinePress(machineName, player);
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
        {
			// Events for other stages are ignored entirely, including the Reset below.
			if (stageName != machineName)
			{
				return;
			}

			if (!downloadSucceeded)
			{
				ShowDownloadFailedPopup(() =>
				{
					cleopatraSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
				});
			}
			else
			{
				closeButtonTk2d.enabled = false;
				cleopatraSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
			}

			// Runs synchronously for both outcomes. On failure it runs before the popup's close
			// callback fires.
			Reset();
		}

		public override void onStageDownloadStarted(string machineName)
		{
			cleopatraSlotsLobbyMachineButton.onStageDownloadStarted();
		}

		public override void setStageDownloadProgress(string stageName, float progress)
		{
			cleopatraSlotsLobbyMachineButton.setStageDownloadProgress(progress);
		}

		public override void Reset()
		{
            m_canChangeStage = true;
            playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.enabled = true;
			closeButtonTk2d.enabled = true;
		}

		private void ShowDownloadFailedPopup(System.Action onClose)
		{
			GameObject popup = Object.Instantiate(downloadFailedPopupPrefab);
			// Parenting keeps the world position, so only z is then changed in local space.
			popup.transform.parent = transform;

			Vector3 localPosition = popup.transform.localPosition;
			// Local z is set to -10, while x and y stay as they were after parenting.
			localPosition.z = -10.0f;
			popup.transform.localPosition = localPosition;

			// Going through the interface lets any prefab implementing IDownloadFailedPopup be
			// used here.
			IDownloadFailedPopup script = (IDownloadFailedPopup)popup.GetComponent(typeof(IDownloadFailedPopup));
			script.Show(() => { onClose(); });
		}

		public override void disablePlayButton()
		{
			playNowButton.SetActive(false);
		}

	}
}
