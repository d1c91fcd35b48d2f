/*
 * Turns marked symbols into spinning special objects, then converts the cells their paths reach
 * into wilds. RunWildPathAnimation sizes a per-cell guard grid from the first marked symbol and
 * starts runMainAnimationRoutine, which runs the special symbol phase, then the wild phase, then
 * calls onWinEnd. wildPathSymbolsList is filled in the first phase and drives the second, and
 * wasSymbolChangedArray keeps a cell from being converted twice.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class WildPathSymbolAnimationController : MonoBehaviour , IWildPathAnimationController {
		private const string SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK = "successfulTransformation";

		public GameObject specialSymbolPrefab;
		public GameObject wildSymbolGlowPrefab;
		private List<WildPathSideExperienceSymbolData> wildPathSymbolsList;
		private bool[][] wasSymbolChangedArray;

		public AudioClip symbolSpinSound;
		public AudioClip successfulTransformationSound;

		private bool shouldPlaySound = false;

		/// <summary>
		/// Grid dimensions come from the first entry with isWildPathSymbol set, indexed
		/// [column][row]; with no such entry shouldPlaySound stays false and the grid keeps its
		/// earlier value, but the wild phase then has no symbols to walk.
		/// </summary>
		private void setDimensions(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData){
			shouldPlaySound = false;
			foreach (WildPathSideExperienceSymbolData data in symbolsSideExperienceData){
				if (data.isWildPathSymbol){
					shouldPlaySound = true;
					wasSymbolChangedArray = new bool[data.columns][];
					for (int i = 0; i < data.columns; i += 1){
						wasSymbolChangedArray[i] = new bool[data.rows];
					}
					break;
				}
			}
		}

		public void RunWildPathAnimation (List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, System.Action onWinEnd){ 
			wildPathSymbolsList = new List<WildPathSideExperienceSymbolData> ();
			setDimensions(symbolsSideExperienceData);
			StartCoroutine (runMainAnimationRoutine (symbolsSideExperienceData, onWinEnd));
		}

		private IEnumerator runMainAnimationRoutine (List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, System.Action onWinEnd){
			yield return StartCoroutine(runSpecialSymbolsAnimation(symbolsSideExperienceData));
			yield return StartCoroutine(runWildAnimations(symbolsSideExperienceData));
			if (onWinEnd != null){
				onWinEnd();
			}
		}

		private IEnumerator runSpecialSymbolsAnimation (List<WildPathSideExperienceSymbolData> symbolsSideExperienceData){

			// Started without waiting, so the spin sound plays 0.2 seconds into this phase while
			// the specials are spawned.
			StartCoroutine(spinSoundRoutine());
			foreach (WildPathSideExperienceSymbolData symbolData in symbolsSideExperienceData){
				if (symbolData.isWildPathSymbol){
					GameObject specialObject = GameObject.Instantiate(specialSymbolPrefab);
					// The special object is placed 4 units further along z than the symbol it
					// replaces, and that symbol is hidden.
					specialObject.transform.position = symbolData.symbol.transform.position + new Vector3(0.0f, 0.0f, 4.0f);
					symbolData.symbol.gameObject.SetActive(false);
					symbolData.reelObject.addReelObject(specialObject);
					CompassSymbolAnimationScript symbolScript = specialObject.GetComponent<CompassSymbolAnimationScript>();
					symbolScript.setSpinAngle(symbolData.degrees);
					StartCoroutine(symbolScript.startSymbolAnimation());
					wildPathSymbolsList.Add(symbolData);
					symbolData.reelObject.addReelObject(specialObject);
				}
			}
			// The phase lasts 2.3 seconds from here however many specials started, since their
			// animations run as separate coroutines.
			yield return new WaitForSeconds(2.3f);
		}

		private IEnumerator spinSoundRoutine(){

			yield return new WaitForSeconds(0.2f);
			if (shouldPlaySound){
				SoundManager.sharedManager().playEffectFromClip(symbolSpinSound);
			}
		}


		private IEnumerator runWildAnimations(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData){

			List<GameObject> symbolsToEnlarge = new List<GameObject>();

			// At step i each marked symbol's i-th swap entry is checked, so all paths advance
			// together one cell per 0.05 seconds; entries past index 4 are never read.
			for (int i = 0; i < 5; i += 1) {
			

				foreach (WildPathSideExperienceSymbolData symbolData in wildPathSymbolsList) {


					if (symbolData.wildSwapVectorShouldSwap.Count > i && symbolData.wildSwapVectorShouldSwap[i].shouldTransformToWild){
						SoundManager.sharedManager()
							.playEffectAndBlockForInterval(successfulTransformationSound, SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK, 3.0f);
						
						Vector2 columnAndRow = symbolData.wildSwapVectorShouldSwap[i].columnAndRow;
						int column = (int)columnAndRow.x;
						int row = (int)columnAndRow.y;
						// Overlapping paths can reach the same cell; the guard grid converts it
						// only once.
						if (!wasSymbolChangedArray[column][row]){

							Symbol symbolToUse = null;
							// The loop keeps the last matching non-path symbol at that cell; if
							// none matches, nothing is spawned and the cell stays unmarked.
							foreach (WildPathSideExperienceSymbolData otherSymbolData in symbolsSideExperienceData) {
								if (otherSymbolData.columnOnReels == column && 
								    otherSymbolData.rowOnReels == row &&
								    !otherSymbolData.isWildPathSymbol) {
									symbolToUse = otherSymbolData.symbol;
								}
							}

							if (symbolToUse != null){
								GameObject wildObject = GameObject.Instantiate(wildSymbolGlowPrefab);
								wildObject.transform.position = symbolToUse.transform.position + new Vector3(0.0f, 0.0f, 4.0f);
								WildSymbolWildPathScript wildScript = wildObject.GetComponent<WildSymbolWildPathScript>();
								wildScript.startWildAnimation();
								
								// The original symbol shrinks to zero over 0.25 seconds under the
								// glow and is restored after the steps end.
								GoTween scaleDownSymbolTween = symbolToUse.gameObject.transform.scaleTo(0.25f, new Vector3(0.0f, 0.0f, 1.0f), false);
								Go.addTween(scaleDownSymbolTween);
								symbolsToEnlarge.Add(symbolToUse.gameObject);
								wasSymbolChangedArray[column][row] = true;
								symbolData.reelObject.addReelObject(wildObject);
							}
						}
					}
				}
				yield return new WaitForSeconds(0.05f);
			}
			// After the five steps and a 1-second hold, every shrunk symbol snaps back to full
			// scale over 0.01 seconds.
			yield return new WaitForSeconds(1.0f);
			foreach (GameObject symbolToEnlarge in symbolsToEnlarge){
				Go.addTween(symbolToEnlarge.transform.scaleTo(0.01f, Vector3.one, false));
			}

		}
	}
}
