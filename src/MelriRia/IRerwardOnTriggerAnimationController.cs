/*
 * Runs a reward animation after init with a machine object, driven by side-experience result data
 * and ending in a callback.
 */
using UnityEngine;

namespace MelriRia
{
	public interface IRerwardOnTriggerAnimationController
	{
		void runRewardAnimation(ISideExperienceResultData sideExperienceResultData, System.Action onComplete);
		void init(GameObject machine);
	}
}
