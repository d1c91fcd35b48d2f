/*
 * Queues machine names to unlock and shows them one at a time, each through a fresh instance of
 * the display prefab. A display's close callback either shows the next queued machine or, once the
 * queue is empty, destroys this whole object. Download events from the base class reach the active
 * display only when they name the machine it shows, and events for other machines are ignored.
 * Because shouldOpenStageAfterDownload returns false, a finished download never opens the stage by
 * itself; opening happens only through the display's open callback.
 */
using UnityEngine;
using SmartLocalization;


namespace MelriRia
{

	public class QueuedSmallStageUnlock : SmallStageUnlock
	{
		[SerializeField]
		private AbstractQueuedSmallStageUnlockDisplay m_QueuedSmallStageUnlockDisplayPrefab;

		private AbstractQueuedSmallStageUnlockDisplay m_ActiveDisplay;
		private System.Collections.Generic.Queue<string> m_PendingMachineUnlocks = new System.Collections.Generic.Queue<string>();

		/// <summary>
		/// All names are queued first, and a display starts only if none is on screen; otherwise
		/// the new names wait until the current display closes.
		/// </summary>
		public override void ShowMachineUnlock(string[] machines)
		{
			foreach(string machine in machines)
			{
				m_PendingMachineUnlocks.Enqueue(machine);
			}

			if(m_ActiveDisplay == null)
			{
				showNextUnlock();
			}
		}

		public override void Construct (Player player, System.Action<string, IStageUnlock> onWillChangeStage)
		{
			base.Construct (player, onWillChangeStage);

		}

		private void showNextUnlock()
		{
			if(m_PendingMachineUnlocks.Count > 0)
			{
				string machine = m_PendingMachineUnlocks.Dequeue();
				// The display is parented under this object, so destroying this object when the
				// queue empties also removes the last display.
				m_ActiveDisplay = GameObject.Instantiate(m_QueuedSmallStageUnlockDisplayPrefab) as AbstractQueuedSmallStageUnlockDisplay;
				m_ActiveDisplay.transform.parent = transform;
				// Init's three callbacks are, in order, start the open request, open the stage and
				// report the display closed; each captures this dequeued machine name.
				m_ActiveDisplay.Init(machine, ()=>{
					startOpenStageRequest(machine);
				}, ()=>{
					openStage(machine);
				}, ()=>{
					onDisplayClose();
				});
			}
		}

		private void onDisplayClose()
		{
			if(m_PendingMachineUnlocks.Count > 0)
			{
				showNextUnlock();
			}
			else
			{
				GameObject.Destroy(gameObject);		
			}
		}

		protected override bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
		{
			return false;
		}

		protected override void onStageDownloadStarted(string stageName)
		{
			if(m_ActiveDisplay.machine == stageName)
			{
				m_ActiveDisplay.onStageDownloadStarted();
			}
		}

		protected override void onDownloadProgressChange(string stageName, float progress)
		{
			if(m_ActiveDisplay.machine == stageName)
			{
				m_ActiveDisplay.onDownloadProgressChange(progress);
			}
		}

		protected override void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
		{
			if(downloadSucceeded)
			{
				if(m_ActiveDisplay.machine == stageName)
				{
					m_ActiveDisplay.onDownloadCompleted();
				}

			}
			else
			{
				if(m_ActiveDisplay.machine == stageName)
				{
					m_ActiveDisplay.onDownloadFailed();
				}
			}
		}

		public override void disableButtons()
		{
			m_ActiveDisplay.disableButtons();

		}
		
		public override void enableButtons()
		{			
			m_ActiveDisplay.enableButtons();
		}
	}
}
