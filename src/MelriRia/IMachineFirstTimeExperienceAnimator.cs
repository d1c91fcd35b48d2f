/*
 * Sets up a first-time experience animator with the machine GUI, a machine tag and a completion
 * callback.
 */
using System;

namespace MelriRia
{
	public interface IMachineFirstTimeExperienceAnimator
	{
		void SetupAnimator(MachineGUI machineGUI, string machineTag, Action onComplete);
	}
}
