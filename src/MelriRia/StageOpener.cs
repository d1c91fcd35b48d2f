/*
 * Opens stages, first downloading their asset bundles through the AssetBundleManager singleton
 * when they are not loaded. The constructor stores the caller's callbacks and subscribes to the
 * manager's completion and progress events. startOpenStageRequest either opens the stage at once
 * or starts a download; the manager later calls onDownloadCompleted, which reports the result and
 * uses the bundle type and shouldOpenStage to decide whether to open. Unsubscribe detaches from
 * the manager, whose events otherwise keep this object referenced. StageRequirements is the
 * serializable per-stage data looked up by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia {
	public class StageOpener {
		private Action<string, bool, string> OnStageDownloadCompleted;
		private Action<string> OnStageDownloadStarted;
		private Action<string, float> OnStageDownloadProgressChange;
		private Action<string> OnOpenStage;

		/// <summary>
		/// Called after a successful download to decide whether the finished stage should be
		/// opened.
		/// </summary>
		Func<AssetBundleManager.DownloadCompletionInfo, bool> shouldOpenStage;


		// Use this for initialization
		public StageOpener (Action<string, bool, string> OnStageDownloadCompleted, Action<string> OnStageDownloadStarted, Action<string, float> OnStageDownloadProgressChange,
	                    Action<string> OnOpenStage, Func<AssetBundleManager.DownloadCompletionInfo, bool> shouldOpenStage) {
			this.OnOpenStage += OnOpenStage;
			this.OnStageDownloadProgressChange += OnStageDownloadProgressChange;
			this.OnStageDownloadStarted += OnStageDownloadStarted;
			this.OnStageDownloadCompleted += OnStageDownloadCompleted;
			this.shouldOpenStage = shouldOpenStage;
			AssetBundleManager.instance.onDownloadCompleted += onDownloadCompleted;
			AssetBundleManager.instance.onDownloadProgressChange += onDownloadProgressChange;
		}

		/// <summary>
		/// Requirements are found by an exact stageName match in GameConfig. A stage that is
		/// already loaded goes straight to OnOpenStage; otherwise a download is requested and its
		/// outcome arrives later in onDownloadCompleted.
		/// </summary>
		public void startOpenStageRequest(string stageName, Player player) {
			StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(stageName));
			if(requirements == null)
				LogManager.sharedManager.LogError("Could not find stage requirements for:" + stageName);
			if(AssetBundleManager.instance.isStagesAssetBundleLoaded(requirements)) {
				if(OnOpenStage != null)
					OnOpenStage(stageName);
			} else {
				// The started callback fires only when needToDownloadStage reports a download, but
				// DownloadAssetBundlesForStage is called either way.
				if(AssetBundleManager.instance.needToDownloadStage(requirements)) {
					if(OnStageDownloadStarted != null)
						OnStageDownloadStarted(stageName);
				}
				AssetBundleManager.instance.DownloadAssetBundlesForStage(requirements);
			}
		}

		/// <summary>
		/// With a stage loader, the stage is loaded through LoadingManager together with
		/// GameConfig's FIRST_STAGE; otherwise AppEnvironment replaces the current stage directly.
		/// </summary>
		public void openStage(string stageName) {
			if(GameConfig.data.HAS_STAGE_LOADER)
				LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, stageName, StageOpenTriggerType.OpenedFromAnotherStage);
			else
				AppEnvironment.instance.ReplaceStage(stageName, StageOpenTriggerType.OpenedFromAnotherStage);
		}

		/// <summary>
		/// A stage counts as unlocked only when the preference key Lobby.STAGE_UNLOCKED_STRING plus
		/// its stage name exists and holds exactly yes; a missing key or any other value means
		/// locked.
		/// </summary>
		public static bool isStageLocked(StageRequirements requirements, Player player) {
			string unlockValue = "yes";
			string stageUnlocked = Lobby.STAGE_UNLOCKED_STRING;
			if(PlayerPreferencesWriter.HasKey(stageUnlocked + requirements.stageName)) {
				string stageStatus = PlayerPreferencesWriter.GetString(stageUnlocked + requirements.stageName);
				
				if(stageStatus.Equals(unlockValue))
					return false;
			}
			return true;
		}

		void onDownloadCompleted(string stageName,AssetBundleManager.DownloadCompletionInfo downloadInfo) {
			bool result = (downloadInfo.result == AssetBundleManager.DownloadCompletionResult.DownloadSucceeded);
			string message = String.Empty;
			// On failure the caller receives false with a user message, an analytics event is
			// sent, and nothing is opened.
			if(!result) {
				message = "Download failed. Please check your internet connection and try again later.";
				if(OnStageDownloadCompleted != null)
					OnStageDownloadCompleted(stageName, result, message);
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("DOWNLOAD_FAILED");
				return;
			}
			message = string.Empty;
			if(OnStageDownloadCompleted != null)
				OnStageDownloadCompleted(stageName, result, message);

			AssetBundleConfiguration config = GameConfig.data.getStageConfiguration(stageName);
			// A Machine bundle opens only if shouldOpenStage agrees. A Lobby bundle with
			// loadFromScene replaces the current stage scene whatever shouldOpenStage says, and
			// other Lobby bundles open only if it agrees. Other bundle types are not opened. For a
			// Lobby bundle, shouldOpenStage can be called twice because it is evaluated before the
			// type check.
			if(shouldOpenStage(downloadInfo) && config.assetBundleType == AssetBundleType.Machine) {
				if(OnOpenStage != null)
					OnOpenStage(stageName);
			} else if(config.assetBundleType == AssetBundleType.Lobby && config.loadFromScene) {
				AppEnvironment.instance.ReplaceCurrentStageWithStageScene(stageName, true);
			} else if(config.assetBundleType == AssetBundleType.Lobby && shouldOpenStage(downloadInfo)) {
				if(OnOpenStage != null)
					OnOpenStage(stageName);
			}
		}

		void onDownloadProgressChange(string stageName,float progress) {
			if(OnStageDownloadProgressChange != null)
				OnStageDownloadProgressChange(stageName, progress);
		}

		public void Unsubscribe() {
			OnOpenStage -= OnOpenStage;
			OnStageDownloadProgressChange -= OnStageDownloadProgressChange;
			OnStageDownloadStarted -= OnStageDownloadStarted;
			OnStageDownloadCompleted -= OnStageDownloadCompleted;
			// The manager's events are left alone once it reports that it was destroyed.
			if(!AssetBundleManager.wasDestroyed) {
				AssetBundleManager.instance.onDownloadCompleted -= onDownloadCompleted;
				AssetBundleManager.instance.onDownloadProgressChange -= onDownloadProgressChange;
			}
		}

		~StageOpener() {
		}
	}


	[Serializable]
	public class StageRequirements {
		public string stageName;
		public int requiredLevel = 0;
		public long requiredBalance = 0;
		public List<string> requiredAssetBundles = new List<string>();
		public string[] requiredStreamingAssetBundles = new string[] { };

		public StageRequirements() { }

		/// <summary>
		/// Returns the requiredAssetBundles list object itself.
		/// </summary>
		public List<string> getRequiredAssetBundles() {
			return requiredAssetBundles;
		}
	}
}
