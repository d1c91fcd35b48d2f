/*
 * Defines the animations of the respin side experience. Six of its ten methods are coroutines: the
 * first run, the delay before control returns, the end animation, the end taken from a sticky
 * experience, the last respin and the respins-left popup. The first run, the last respin and the
 * popup receive the number of spins left. Machine settings and the machine object are passed
 * through SetMachineSettings, the reel system through setReelSystemForFrame, and OnSpinStart gives
 * a spin-start notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public interface IRespinAnimator
	{
		/// <summary>
		/// Takes a jagged array of symbol objects to use as win animations, the win amount, and
		/// extra sticky prefabs alongside the sticky animations.
		/// </summary>
		IEnumerator runEndOfExperienceFromStickyExperience(List<GameObject> stickyAnimationsForRespin, GameObject[][] symbolsToUseAsWinAnimations, System.Action onCompletion, long winAmount, List<GameObject> additionalStickyPrefabs);
		IEnumerator delayBeforeGivingBackControl(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, System.Action onCompletion);
		IEnumerator runEndExperienceAnimation(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, System.Action onCompletion);
		IEnumerator runFirstRunOfExperience(RespinSideExperienceWin win, Action onCompletion, int spinsLeftForExperience);
		void showWinPopUpIfNeeded(Action onCompletion);
		void setReelSystemForFrame(ReelSystem reelSystem);
		IEnumerator animateLastRespin(int spinsLeftForExperience);
		IEnumerator runRespinsLeftPopup(int spinsLeftForExperience);
		void SetMachineSettings(MachineSettings _machineSettings, GameObject machine);
		void OnSpinStart();
	}
}
