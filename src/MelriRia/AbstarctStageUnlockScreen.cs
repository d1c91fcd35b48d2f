using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the pop-ups that announce a newly unlocked stage. StageUnlock drives it: it
	/// constructs it, listens to OnMachinePress and passes the stage download events on.
	/// </summary>
	public abstract class AbstarctStageUnlockScreen : MonoBehaviour
	{
		protected Screen screen;
		protected Action onCloseCallback;

		/// <summary>
		/// Raised with the stage name and the player when the player asks to open the stage.
		/// </summary>
		public Action<string, Player> OnMachinePress;

		public abstract bool CanChangeStage { get; }

		public abstract void Construct(string stageName, Player player, Action onCloseCallback);
		public abstract void CloseScreen();
		public abstract void Reset();
		public abstract void disablePlayButton();
		public abstract void onStageDownloadStarted(string stageName);
		public abstract void setStageDownloadProgress(string stageName, float progress);
		public abstract void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString);
	}
}
