/*
 * Once given machine settings, it hooks spin start and animates the wild multiplier win at spin
 * end, then calls back.
 */
using System;

namespace MelriRia
{
	public interface IWildMultiplierSideExperienceAnimationController
	{
		void SetMachineSettings(MachineSettings settings);
		void OnSpinEndEvent(WildMultiplierSideExperienceWin win, Action onComplete);
		void OnSpinStartEvent();
	}
}
