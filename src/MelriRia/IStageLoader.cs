/*
 * Loads a stage by name and trigger type and exposes a settable callback for when the loading
 * animation completes.
 */
using System;

namespace MelriRia
{
	public interface IStageLoader
	{
		void LoadStage(string stageName, StageOpenTriggerType openTriggerType);

		Action onLoadingAnimationComplete { get; set; }
	}
}
