/*
 * Implements the wild multiplier animation controller interface with no animation: OnSpinEndEvent
 * calls its completion callback at once when one is given.
 */
using UnityEngine;

namespace MelriRia
{
	public class WildMultiplierClassicRetroAnimationController :  MonoBehaviour, IWildMultiplierSideExperienceAnimationController
	{
		public void SetMachineSettings(MachineSettings settings)
		{
			
		}

		public void OnSpinEndEvent (WildMultiplierSideExperienceWin win, System.Action onComplete)
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}

		public void OnSpinStartEvent ()
		{
		}
	}
}
