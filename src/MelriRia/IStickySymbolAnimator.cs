/*
 * Animates sticky symbols. It is given machine settings and a reel system, runs the animation on
 * symbol data with a callback, runs a coroutine after lines are displayed, and has a spin-end
 * hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public interface IStickySymbolAnimator
	{
		void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion);
		IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win);
		void SetMachineSettings(MachineSettings machineSettings);
		void setReelSystemForAnimation(ReelSystem reelsystem);
		void OnSpinEnd();
	}
}
