/*
 * Drives the challenge detail popup on the panda trail map. A caller fills it through
 * setupScreenFromChallengeDetails and setupPlayerDetails, then listens to the three Action events.
 * Each of the play, close and next buttons unsubscribes the handlers and raises its event. Close
 * and next also close the attached Screen. The download callbacks act only when the stage name
 * equals the machine name plus "trail". They gray the material, show a "downloading" sprite on the
 * play button and disable it until the download completes.
 */
namespace MelriRia
{
	using System;
	// Unity
	using UnityEngine;

	[RequireComponent(typeof(Screen))]
	public class PandaTrailMapChallengeScreen : MonoBehaviour
	{
		// EVENTS
		public Action onMainButtonClick;
		public Action onScreenClose;
		public Action onNextChallengeClick;

		public tk2dUIItem playButton;
		public tk2dUIItem closeButton;
		public tk2dUIItem nextChallengeButton;
		Screen screen;

		public GameObject[] starFillingArray;
		public TMPro.TextMeshPro scoreProgressions;
		public TMPro.TextMeshPro title;
		public TMPro.TextMeshPro description;
		public tk2dClippedSprite clippedSprite;
		public PandaSlotsLobbyStageDownloadLayer stageDownloadLayer;
		public PandaTrailMachineLockComponent leftSideComponent;
		[SerializeField]
		private Material grayScaleMaterial;
		public GameObject downloadFailedPopupPrefab;
		private string challengeMachineName = string.Empty;
		int minimumBetForMachine;
		public PandaTrailLeaderBoard leaderBoard;

		private static Action bmp;

		private static readonly string FULLY_PROGRESSED_TEXT = "PROGRESS IN THE LEADERBOARD";

		// METHODS
		void Awake ()
		{
			// Starts un-grayed; the download handlers below set this to 1 while downloading and
			// back to 0 when done.
			grayScaleMaterial.SetFloat ("_GrayScale", 0f);

			playButton.OnClick += onPlayButtonClick;
			closeButton.OnClick += onClose;
			if (nextChallengeButton != null) {
				nextChallengeButton.OnClick += onNextChallenge;
			}

		}

		public void setupScreenFromChallengeDetails (PandaTrailChallengesData challengeData, Player player, Action onFBConnect = null)
		{
			minimumBetForMachine = challengeData.minimumBetForChallenge;
			// The suffix makes this match the stage name passed to the download callbacks, which
			// compare it exactly.
			challengeMachineName = challengeData.machine + "trail";

			setProgressionIndicators (challengeData);

			title.text = challengeData.title;

			// Machine lock components managing:
			if (leftSideComponent != null) {
				leftSideComponent.setMachineComponent (challengeData);
				// When the lock component says play must be disabled, the play button is hidden
				// and the next-challenge button shown in its place.
				if (leftSideComponent.getShouldDisablePlay ()) {
					playButton.gameObject.SetActive (false);
					nextChallengeButton.gameObject.SetActive (true);
				}
			}
			// leaderBoard has no null check, unlike leftSideComponent, so it must be assigned in
			// the scene.
			leaderBoard.setupLeaderBoard (challengeData, player, onFBConnect);
		}

		public void setupPlayerDetails (int playerLevel, long playerBalance)
		{
			if (leftSideComponent != null) {
				leftSideComponent.setPlayerDetails (playerLevel, playerBalance);
			}
		}

		/// <summary>
		/// Fills stars and the progress bar from the accumulated count. For example, with targets
		/// 100, 250, 500 and accumulated 300, stars 0 and 1 turn on and challengeMilestone is 2.
		/// Progress is then 300 - 250 = 50 over a span of 500 - 250 = 250, so the text reads "50 /
		/// 250" and the bar clips to 0.2 of its width.
		/// </summary>
		private void setProgressionIndicators (PandaTrailChallengesData challengeData)
		{
			int currentAccumulation = challengeData.dataPack.accumulated;
			int[] rewardMilestones = new int[challengeData.rewardPerTarget.Length];
			for (var milestoneIndex = 0; milestoneIndex < rewardMilestones.Length; milestoneIndex++) {
				rewardMilestones [milestoneIndex] = challengeData.rewardPerTarget [milestoneIndex].target;
			}

			int challengeMilestone = 0;

			// Set the star fillings
			for (int starFillIndex = 0; starFillIndex < starFillingArray.Length; starFillIndex++) {
				// rewardMilestones is indexed by star position, so there must be at least as many
				// reward targets as star objects; stars are only switched on here, never off.
				if (currentAccumulation >= rewardMilestones [starFillIndex]) {
					// filling the star
					starFillingArray [starFillIndex].SetActive (true);

					// Setting which challenge we are on
					challengeMilestone = starFillIndex + 1;
				}
				// else star is not filled
			}

			float currentProgressInCurrentMilestone = 0f;
			float currentMilestoneTarget = 0f;

			// Cases 0 to 2 measure progress inside the span between the last reached target and
			// the next one. Case 3 means all three targets were reached and leaves the target at
			// 0.
			switch (challengeMilestone) {
			case 0:
				currentProgressInCurrentMilestone = currentAccumulation;
				currentMilestoneTarget = rewardMilestones [0];
				break;
			case 1:
				currentProgressInCurrentMilestone = currentAccumulation - rewardMilestones [0];
				currentMilestoneTarget = rewardMilestones [1] - rewardMilestones [0];
				break;
			case 2:
				currentProgressInCurrentMilestone = currentAccumulation - rewardMilestones [1];
				currentMilestoneTarget = rewardMilestones [2] - rewardMilestones [1];
				break;
			case 3:
				currentProgressInCurrentMilestone = currentAccumulation;
				break;
			}

			// The challenge info:
			if (challengeMilestone == 3) {
				// Once all three stars are filled the raw total is shown with the fixed
				// leaderboard text instead of a ratio.
				scoreProgressions.text = currentAccumulation.ToString ();
				description.text = FULLY_PROGRESSED_TEXT;
			}
			else {
				description.text = string.Format (challengeData.info, currentMilestoneTarget);
				scoreProgressions.text = currentProgressInCurrentMilestone + " / " + currentMilestoneTarget;
			}

			// In case 3 the target is 0, so float division of a positive count gives positive
			// infinity, which the check below turns into a full bar.
			float progressionInChallenge = currentProgressInCurrentMilestone / currentMilestoneTarget;

			if (progressionInChallenge > 1f) {
				clippedSprite.ClipRect = new Rect (0f, 0f, 1f, 1f);
			}
			else {
				clippedSprite.ClipRect = new Rect (0f, 0f, progressionInChallenge, 1f);
			}
		}

		void Start ()
		{
			screen = GetComponent<Screen>();
		}

		private void unregisterToEvents ()
		{
			// The close button handler is left attached here; onClose and onNextChallenge remove
			// it themselves.
			playButton.OnClick -= onPlayButtonClick;
			if (nextChallengeButton != null) {
				nextChallengeButton.OnClick -= onNextChallenge;
			}
		}

		private void onPlayButtonClick ()
		{
			unregisterToEvents ();
			if (onMainButtonClick != null) {
				onMainButtonClick ();
			}
		}

		/// <summary>
		/// Raises onScreenClose and closes the Screen without detaching any button handler, unlike
		/// onClose. screen is only fetched in Start.
		/// </summary>
		public void Close ()
		{
			if (onScreenClose != null) {
				onScreenClose ();
			}
			screen.Close ();
		}

		void onClose ()
		{
			unregisterToEvents ();
			if (onScreenClose != null) {
				onScreenClose ();
			}
			closeButton.OnClick -= onClose;
			screen.Close ();
		}

		void onNextChallenge ()
		{
			unregisterToEvents ();
			if (onNextChallengeClick != null) {
				onNextChallengeClick ();
			}
			closeButton.OnClick -= onClose;
			screen.Close ();
		}

		/// <summary>
		/// The stage name is checked here, like the progress and completion handlers.
		/// </summary>
		public void onStageDownloadStarted (string stageName)
		{
			// The play handler stays attached here, but the button is disabled until
			// onDownloadCompleted turns it back on.
			if (stageDownloadLayer != null && stageName == challengeMachineName) {
				grayScaleMaterial.SetFloat ("_GrayScale", 1f);
				playButton.GetComponentInChildren<tk2dSprite> ().SetSprite ("downloading");
				playButton.enabled = false;
				stageDownloadLayer.StartDownloadSequence ();
			}
		}

		public void onDownloadProgressChange (string stageName, float progress)
		{
			if (stageDownloadLayer != null && stageName == challengeMachineName) {
				stageDownloadLayer.SetProgress (progress);
			}
		}

		public void onDownloadCompleted (string stageName, bool downloadSucceeded, string downloadInfo)
		{
			if (stageName == challengeMachineName) {
				// The popup is shown on failure, but the play button is still restored below in
				// both cases.
				if (!downloadSucceeded) {
					ShowDownloadFailedPopup ();
				}
				if (stageDownloadLayer != null) {
					stageDownloadLayer.FinishDownloadSequence ();
				}

				// Removing before adding leaves exactly one subscription whether or not an earlier
				// path detached it; -= on a handler that is not attached does nothing.
				playButton.OnClick -= onPlayButtonClick;
				playButton.OnClick += onPlayButtonClick;
				grayScaleMaterial.SetFloat ("_GrayScale", 0f);
				playButton.GetComponentInChildren<tk2dSprite> ().SetSprite ("play");
				playButton.enabled = true;
			}
		}

		/// <summary>
		/// Restores the downloading look when the screen opens while a download is already running.
		/// Unlike onStageDownloadStarted, it also detaches the play handler and applies the current
		/// progress.
		/// </summary>
		public void setDownloadLayer (StageDownloadInformation stageDownloadInformation)
		{
			if (stageDownloadLayer != null && stageDownloadInformation.isDownloading) {
				unregisterToEvents ();
				grayScaleMaterial.SetFloat ("_GrayScale", 1f);
				playButton.GetComponentInChildren<tk2dSprite> ().SetSprite ("downloading");
				playButton.enabled = false;
				stageDownloadLayer.StartDownloadSequence ();
				stageDownloadLayer.SetProgress (stageDownloadInformation.downloadProgress);
			}
		}

		private void ShowDownloadFailedPopup ()
		{
			GameObject downloadFailedPopup = Instantiate (downloadFailedPopupPrefab) as GameObject;

			downloadFailedPopup.transform.parent = this.transform;
			var pos = downloadFailedPopup.transform.position;
			// The popup is parented under this screen, then its z is lowered by 20 units from the
			// prefab's placed position.
			pos.z -= 20f;
			downloadFailedPopup.transform.position = pos;

			var downLoadFailedMecr = (IDownloadFailedPopup)downloadFailedPopup.GetComponent (typeof(IDownloadFailedPopup));
			// The popup is given an empty callback, so dismissing it triggers nothing on this
			// screen.
			downLoadFailedMecr.Show (() => {

			});
		}


	}
}
