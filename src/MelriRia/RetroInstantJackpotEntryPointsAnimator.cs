/*
 * Plays one of five randomly chosen light patterns on yellow and purple bar GameObjects when a win
 * is shown. Every run entry point funnels into runOnWinAnimation, which lets only the first call
 * through until onWinCoroutineStart clears the block again. runStageWinAnimation stops a pattern
 * that is still running and turns all bars off before starting the next coroutine. Each upper
 * array is indexed alongside its lower partner of the same colour, so a lower array must be at
 * least as long as its upper one.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class RetroInstantJackpotEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
	{

		public bool ShouldAnimateOnScatterSpin { get; set;}

		// The yellows bars of ruby aren't in corners, so the arrays don't just start with the top left
		public GameObject[] upperYellowBars ;
		public GameObject[] lowerYellowBars ;
		public GameObject[] upperPurpleBars ;
		public GameObject[] lowerPurpleBars ;

		/// <summary>
		/// Set by the first entry point to fire and cleared only by onWinCoroutineStart, so several
		/// win events in one win sequence start a single pattern.
		/// </summary>
		bool blockAnimationFromRunningAgain = false;

		public void onWinCoroutineStart() {
			blockAnimationFromRunningAgain = false;
		}

		public void beforeAllLinesShow() {
			runOnWinAnimation();
		}

		public void runScatterWinAnimation() {
			runOnWinAnimation();
		}

		public void runBonusWinAnimation() {
			runOnWinAnimation();
		}

		public void runJackpotWinAnimation() {
			runOnWinAnimation();
		}

		public void runScatterSpinAnimation() {
			runOnWinAnimation();
		}

		public void runWinLinesAnimation(ISpinResult spinResult) {
			runOnWinAnimation();
		}

		/// <summary>
		/// Leaves the block flag as it is; only onWinCoroutineStart re-arms the animation.
		/// </summary>
		public void resetEntryPointsData() {
		}

		public void runBigWinAnimation (IWin win)
		{
		}

		private void runOnWinAnimation() {
			if(!blockAnimationFromRunningAgain) {
				blockAnimationFromRunningAgain = true;
				runStageWinAnimation();
			}
		}

		/// <summary>
		/// Set when a pattern starts; runBlinkAnimation and runRunningRightLightsAnimation clear it
		/// on their last step.
		/// </summary>
		bool isPreviousAnimationRunning = false;
		Coroutine previousAnimationCoroutine;

		private void runStageWinAnimation() {

			// Stop previous animation if still running to prevent weird racing coroutine glitch
			if(isPreviousAnimationRunning) {
				// Stopping the coroutine can leave bars lit mid-pattern, so every bar is then
				// switched off before the next pattern starts.
				StopCoroutine(previousAnimationCoroutine);
				for (int i = 0; i < upperPurpleBars.Length; i++) {
					upperPurpleBars[i].SetActive(false);
					lowerPurpleBars[i].SetActive(false);
				}
				for (int i = 0; i < upperYellowBars.Length; i++) {
					upperYellowBars[i].SetActive(false);
					lowerYellowBars[i].SetActive(false);
				}
			}

			isPreviousAnimationRunning = true;

			// The int overload excludes the upper bound, so this yields 0 to 4 and picks one of
			// the five cases.
			switch (UnityEngine.Random.Range(0, 5))
			{
				case 0:
				previousAnimationCoroutine =StartCoroutine(runBlinkAnimation());
				break;
				case 1:
				previousAnimationCoroutine =StartCoroutine(runUpperRightLowerLeftAnimation());
				break;
				case 2:
				previousAnimationCoroutine =StartCoroutine(runRunningRightLightsAnimation());
				break;
				case 3:
				previousAnimationCoroutine =StartCoroutine(runSporadicBlinkAnimation());
				break;
				case 4:
				previousAnimationCoroutine =StartCoroutine(runCrossLightAnimation());
				break;
				default:
				break;
			}
		}

		private IEnumerator runBlinkAnimation () {
			bool isOn = true;
			// Four passes alternate on, off, on, off, waiting 0.6, 0.2, 0.6 and 0.6 seconds, so
			// the pattern lasts 2.0 seconds and ends with every bar off.
			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < upperYellowBars.Length; j++) {
					upperYellowBars[j].SetActive(isOn);
					lowerYellowBars[j].SetActive(isOn);
				}
				for (int j = 0; j < upperPurpleBars.Length; j++) {
					upperPurpleBars[j].SetActive(isOn);
					lowerPurpleBars[j].SetActive(isOn);
				}
				isOn = !isOn;

				float timeToWait = 0;
				if(i == 1) {
					timeToWait = 0.2f;
				} else {
					timeToWait = 0.6f;
				}
				yield return new WaitForSeconds(timeToWait);
			}
			isPreviousAnimationRunning = false;
		}

		private IEnumerator runSporadicBlinkAnimation () {
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];

			// Yellow bars come first, then purple: with 3 yellow and 2 purple, indices 0 to 2 are
			// yellow and 3 to 4 purple. The loop runs over the upper lengths and reads the lower
			// arrays at the same indices.
			for (int i = 0; i < upperBarToUse.Length; i++) {
				if (i<upperYellowBars.Length){
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				} else {
					upperBarToUse[i] = upperPurpleBars[i-upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i-upperYellowBars.Length];
				}
			}

			// Six 0.2-second frames swap even and odd indices: frame 0 lights even bars, frame 1
			// odd ones, and so on, after which every bar is switched off.
			for (int j = 0; j < 6; j++) {
				bool isOn = false;

				if(j%2 == 0) {
					isOn = true;
				}
				for (int i = 0; i < upperBarToUse.Length; i++) {
					if(i%2 == 0) {
						upperBarToUse[i].SetActive(isOn);
						lowerBarToUse[i].SetActive(isOn);
					} else {
						upperBarToUse[i].SetActive(!isOn);
						lowerBarToUse[i].SetActive(!isOn);
					}
				}

				yield return new WaitForSeconds(0.2f);
			}
			for (int i = 0; i < upperBarToUse.Length; i++) {
				upperBarToUse[i].SetActive(false);
				lowerBarToUse[i].SetActive(false);
			}
		}

		private IEnumerator runRunningRightLightsAnimation () {
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];

			for (int i = 0; i < upperBarToUse.Length; i++) {
				if (i<upperYellowBars.Length){
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				} else {
					upperBarToUse[i] = upperPurpleBars[i-upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i-upperYellowBars.Length];
				}
			}

			// A light runs along the combined row, lighting index i together with i - 2 and i - 4
			// for 0.05 seconds per step, so up to three bars two apart move in step.
			for (int i = 0; i < upperBarToUse.Length; i++) {
				upperBarToUse[i].SetActive(true);
				lowerBarToUse[i].SetActive(true);

				if(i>=2) {
					upperBarToUse[i-2].SetActive(true);
					lowerBarToUse[i-2].SetActive(true);
				}
				if(i>=4) {
					upperBarToUse[i-4].SetActive(true);
					lowerBarToUse[i-4].SetActive(true);
				}

				yield return new WaitForSeconds(0.05f);

				upperBarToUse[i].SetActive(false);
				lowerBarToUse[i].SetActive(false);
				if(i>=2) {
					upperBarToUse[i-2].SetActive(false);
					lowerBarToUse[i-2].SetActive(false);
				}
				if(i>=4) {
					upperBarToUse[i-4].SetActive(false);
					lowerBarToUse[i-4].SetActive(false);
				}
			}

			// Tail steps let the trailing lights leave the end: with 6 bars, i = 4 lights 2 and 4,
			// i = 3 lights 3 and 5, i = 2 lights 4, and i = 1 lights 5. Fewer than four bars would
			// index below zero.
			for (int i = 4; i > 0 ; i--) {
				upperBarToUse[upperBarToUse.Length - i].SetActive(true);
				lowerBarToUse[upperBarToUse.Length - i].SetActive(true);
				if(i > 2) {
					upperBarToUse[upperBarToUse.Length - i + 2].SetActive(true);
					lowerBarToUse[upperBarToUse.Length - i + 2].SetActive(true);
				}

				yield return new WaitForSeconds(0.05f);

				upperBarToUse[upperBarToUse.Length - i].SetActive(false);
				lowerBarToUse[upperBarToUse.Length - i].SetActive(false);
				if(i > 2) {
					upperBarToUse[upperBarToUse.Length - i + 2].SetActive(false);
					lowerBarToUse[upperBarToUse.Length - i + 2].SetActive(false);
				}
			}
			isPreviousAnimationRunning = false;
		}

		private IEnumerator runUpperRightLowerLeftAnimation () {
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];

			for (int i = 0; i < upperBarToUse.Length; i++) {
				if (i<upperYellowBars.Length){
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				} else {
					upperBarToUse[i] = upperPurpleBars[i-upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i-upperYellowBars.Length];
				}
			}

			// The first pass runs upper bars forward while lower bars run backward, 0.025 seconds
			// per bar; the second pass swaps the two arrays so the directions flip, with a
			// 0.2-second pause after each pass.
			for (int j = 0; j < 2; j++) {
				if(j == 1) {
					GameObject[] tempGameObjectArray = upperBarToUse;
					upperBarToUse = lowerBarToUse;
					lowerBarToUse = tempGameObjectArray;
				}
				for (int i = 0; i < upperBarToUse.Length; i++) {
					upperBarToUse[i].SetActive(true);
					lowerBarToUse[upperBarToUse.Length-1 - i].SetActive(true);

					yield return new WaitForSeconds(0.025f);

					upperBarToUse[i].SetActive(false);
					lowerBarToUse[upperBarToUse.Length-1 - i].SetActive(false);
				}
				yield return new WaitForSeconds(0.2f);
			}
		}

		private IEnumerator runCrossLightAnimation () {
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];

			for (int i = 0; i < upperBarToUse.Length; i++) {
				if (i<upperYellowBars.Length){
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				} else {
					upperBarToUse[i] = upperPurpleBars[i-upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i-upperYellowBars.Length];
				}
			}

			for (int j = 0; j < 2; j++) {
				if(j == 1) {
					GameObject[] tempGameObjectArray = upperBarToUse;
					upperBarToUse = lowerBarToUse;
					lowerBarToUse = tempGameObjectArray;
				}
				// Each step lights index i and its mirror Length - 1 - i in both rows, so two
				// lights meet in the middle and cross to the opposite ends.
				for (int i = 0; i < upperBarToUse.Length; i++) {
					upperBarToUse[i].SetActive(true);
					lowerBarToUse[i].SetActive(true);
					upperBarToUse[upperBarToUse.Length-1 - i].SetActive(true);
					lowerBarToUse[upperBarToUse.Length-1 - i].SetActive(true);

					yield return new WaitForSeconds(0.025f);

					upperBarToUse[i].SetActive(false);
					lowerBarToUse[i].SetActive(false);
					upperBarToUse[upperBarToUse.Length-1 - i].SetActive(false);
					lowerBarToUse[upperBarToUse.Length-1 - i].SetActive(false);
				}
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
}
