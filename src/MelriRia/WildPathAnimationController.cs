using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	/// <summary>
	/// Spins compass-style special symbols, then turns the reel cells along each symbol's path into
	/// wilds, one step at a time.
	/// </summary>
	public class WildPathAnimationController :  MonoBehaviour, IWildPathAnimationController
	{
		//Prefab holding the animation for the "special symbol"
		public GameObject specialSymbolPrefab;
		//The animation that should play on wild swaps
		public GameObject wildSymbolGlowPrefab;
		//A list holding all WildPathSideExperienceSymbolData objects that represent the special symbols..
		private List<WildPathSideExperienceSymbolData> wildPathSymbolsList;

		//A two dimensional array used to determine if a wild symbol has been overwritten on a previous iteration for another special symbol
		private bool [][] wasSymbolChangedArray;

		//Sound to play on swaps
		public AudioClip symbolSpinSound;
		public AudioClip successfulTransformationSound;

		//Boolean value determining if we should play the sound or not. Only play it when there is at least 1 wild path symbol in the win
		private bool shouldPlaySound;

		private const string SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK = "successfulTransformation";
		public float ANIMATION_DURATION = 2.3f;
		public float END_ANIMATION_DELAY = 0.1f;

		/// <summary>
		/// The grid is sized from the first wild-path symbol only, so all path symbols must have
		/// the same columns and rows. If none exist, the array keeps any earlier value, which may
		/// still be null.
		/// </summary>
		private void setDimensions( List<WildPathSideExperienceSymbolData> symbolsSideExperienceData )
		{
			shouldPlaySound = false;
			foreach (WildPathSideExperienceSymbolData symbolData in symbolsSideExperienceData) {
				if (symbolData.isWildPathSymbol) {
					shouldPlaySound = true;
					//Initialize the 2d array with the approprite dimensions
					wasSymbolChangedArray = new bool [symbolData.columns][];
					for (int i = 0; i < symbolData.columns; i++) {
						wasSymbolChangedArray[i] = new bool[symbolData.rows];
					}

					//Break at the first instance so we don't override our array initializations in the case of multiple wild path symbols
					break;
				}
			}
		}

		public void RunWildPathAnimation (List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd)
		{
			// Reset every run, so paths from an earlier spin are not replayed.
			wildPathSymbolsList = new List<WildPathSideExperienceSymbolData> ();

			setDimensions (symbolsSideExperienceData);

			//Run the main animation....
			StartCoroutine(runMainAnimationRoutine(symbolsSideExperienceData, onWinEnd));
		}

		private System.Collections.IEnumerator runMainAnimationRoutine(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd) 
		{
			//Show the special symbol animation
			yield return StartCoroutine (runSpecialSymbolsAnimation (symbolsSideExperienceData));
			//Run the Wild animations to alter the reels
			yield return StartCoroutine (runWildAnimations (symbolsSideExperienceData));

			yield return new WaitForSeconds (END_ANIMATION_DELAY);

			if (onWinEnd != null) {
				onWinEnd ();
			}
		}

		//Function that controls the special symbol animation
		private System.Collections.IEnumerator runSpecialSymbolsAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
		{
			//Run animations for all the special symbols
			StartCoroutine (spinSoundRoutine ());
			foreach (WildPathSideExperienceSymbolData symbolData in symbolsSideExperienceData) {
				if (symbolData.isWildPathSymbol) {
					GameObject specialObject = GameObject.Instantiate (specialSymbolPrefab);

					specialObject.transform.position = symbolData.symbol.transform.position + new Vector3 (0f, 0f, 4f);
					symbolData.symbol.gameObject.SetActive (false);

					symbolData.reelObject.addReelObject (specialObject);
				
					CompassSymbolAnimationScript symbolScript = specialObject.GetComponent<CompassSymbolAnimationScript> ();
					symbolScript.setSpinAngle (symbolData.degrees);
					StartCoroutine (symbolScript.startSymbolAnimation ());

					wildPathSymbolsList.Add (symbolData);

					// The same object is added to the reel a second time here.
					symbolData.reelObject.addReelObject (specialObject);
				}
			}

			yield return new WaitForSeconds(ANIMATION_DURATION);
		}

		private System.Collections.IEnumerator spinSoundRoutine() 
		{
			yield return new WaitForSeconds(0.2f);
			if (shouldPlaySound) {
				SoundManager.sharedManager().playEffectFromClip (symbolSpinSound);
			}
		}

		//Function that controls playing the animation and actually switching the symbol out
		private System.Collections.IEnumerator runWildAnimations(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
		{
			List<GameObject> symbolsToEnlarge = new List<GameObject> ();

			// Path steps are advanced together: on step i, every special symbol converts its i-th
			// cell. Only steps 0 to 4 are ever looked at.
			for (int i = 0; i < 5; i++) {
				//Cycle through the list of special symbols
				foreach (WildPathSideExperienceSymbolData symbolData in wildPathSymbolsList) {

					//Check if the symbol should swap.
					if (symbolData.wildSwapVectorShouldSwap.Count > i && symbolData.wildSwapVectorShouldSwap[i].shouldTransformToWild) {

						if (successfulTransformationSound != null) {
							// The named interval block keeps overlapping swaps from stacking this
							// sound within 3 seconds.
							SoundManager.sharedManager().playEffectAndBlockForInterval (successfulTransformationSound, SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK, 3f);
						}
						//Grab the column and row information based on the animation direction
						Vector2 columnAndRow = symbolData.wildSwapVectorShouldSwap [i].columnAndRow;
						int column = (int)columnAndRow.x;
						int row = (int)columnAndRow.y;

						//Validation check - has its wasSymbolChanged value already been set to true
						if (!wasSymbolChangedArray [column] [row]) {

							//Cycle through our symbols-to-overwrite list and find the one that matches this columng/row.. 

							Symbol symbolToUse = null;
							foreach (WildPathSideExperienceSymbolData otherSymbolData in symbolsSideExperienceData) {
								// The last matching symbol that is not a path symbol wins. If no
								// match is found, nothing happens and the cell stays unmarked.
								if (otherSymbolData.columnOnReels == column && otherSymbolData.rowOnReels == row && !otherSymbolData.isWildPathSymbol) {
									symbolToUse = otherSymbolData.symbol;
								}
							}

							//Run the main animation...
							if (symbolToUse != null) {
								//Instantiate and move the object
								GameObject wildObject = GameObject.Instantiate (wildSymbolGlowPrefab);
								wildObject.transform.position = symbolToUse.transform.position + new Vector3 (0f, 0f, 4f);

								//Set the animation
								wildObject.GetComponent<WildSymbolWildPathScript> ().startWildAnimation ();

								//Scale the symbol to 0 and add it to our list so we can bring it back up after
								GoTween scaleDownSymbolTween = symbolToUse.gameObject.transform.scaleTo (0.25f, new Vector3 (0f, 0f, 1f));
								Go.addTween (scaleDownSymbolTween);
								symbolsToEnlarge.Add (symbolToUse.gameObject);

								//Set the wasSymbolChanged value to true so it doesn't overwrite repeatedly
								wasSymbolChangedArray [column] [row] = true;

								//Add it to our reel
								symbolData.reelObject.addReelObject (wildObject);
							}
						}
					}
				}

				yield return new WaitForSeconds (0.05f);
			}

			//Wait one second then resize all the symbols again
			yield return new WaitForSeconds(1f);

			foreach (GameObject symbolToEnlarge in symbolsToEnlarge) {
				GoTween scaleUpTween = symbolToEnlarge.transform.scaleTo(0.01f, Vector3.one);
				Go.addTween(scaleUpTween);
			}
		}
	}
}
