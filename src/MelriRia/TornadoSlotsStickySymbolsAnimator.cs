/*
 * Places sticky symbol prefabs over reel positions during a sticky-symbols feature, with a
 * whirlwind flying from the middle symbol to each new sticky. setReelSystemForAnimation must run
 * first, because it sizes the column-by-row grid that RunStickySymbolsAnimation fills and
 * getSymbolsForAnimations exposes. Each run resets its flags and processes every symbol entry. A
 * finishing coroutine then waits two seconds if a prefab was spawned, removes the whirlwinds once
 * the experience ends, and calls the completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class TornadoSlotsStickySymbolsAnimator : MonoBehaviour, IStickySymbolAnimator
	{
		/// <summary>
		/// Maps one sticky prefab to the symbol names that use it; one prefab can serve several
		/// names.
		/// </summary>
		[Serializable]
		public struct PrefabsToNames
		{
			public GameObject prefabForSticky;
			public List<string> symbolsForPrefab;
		}

		public GameObject stickyAdditionPrefab;
		public List<PrefabsToNames> stickySymbolsPrefabs;

		private List<GameObject> symbolsToDestroy = new List<GameObject> ();
		private List<GameObject> additionalStickyPrefabs = new List<GameObject>();
		private List<GameObject> stickyAnimationsForRespin = new List<GameObject>();
		private ReelSystem reelSystem;
		public AudioClip whirlpoolSound;
		private MachineSettings _machineSettings;
		private List<Symbol> symbolsToRecreate;

		/// <summary>
		/// Indexed [column][row], and filled with the spawned sticky objects at their reel
		/// positions.
		/// </summary>
		private GameObject[][] symbolsToUseAsWinAnimations;
		private GameObject middleSymbol;
		private bool shouldEndExperience;
		private SideExperiencesConfiguration sideExperienceConfig;
		private bool shouldDelayNextSpinForAnimation;
		private long winAmount;

		
		
		void Awake()
		{
			symbolsToRecreate = new List<Symbol>();
		}
		
		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
			// MiddleSymbol is looked up by scene name and is where every whirlwind starts, so it
			// must exist before a whirlwind is spawned.
			middleSymbol = GameObject.Find ("MiddleSymbol");
		}
		
		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsList, Action onCompletion)
		{
			shouldEndExperience = false;
			shouldDelayNextSpinForAnimation = false;

			foreach(StickySymbolsSideExperienceSymbolData symbolData in symbolsList)
			{
				if (symbolData.shouldBecomeSticky)
				{
					GameObject stickySymbol = null;

					// if we have a summary of the name of the symbol with the prefab, we interpret it
					foreach (PrefabsToNames prefabSummary in stickySymbolsPrefabs)
					{
						// Every entry is scanned without breaking, so if a name appears under
						// several prefabs, the last match is the one stored.
						foreach (string name in prefabSummary.symbolsForPrefab)
						{
							if (symbolData.symbolName.Equals(name))
							{
								shouldDelayNextSpinForAnimation = true;
								stickySymbol = GameObject.Instantiate(prefabSummary.prefabForSticky);

							}
						}
					}

					if (stickySymbol != null)
					{
						// The +4 Z offset sets the sticky's depth relative to the reel symbol
						// beneath it.
						stickySymbol.transform.position = symbolData.symbol.transform.position + new Vector3 (0, 0, 4f);
						symbolsToUseAsWinAnimations[symbolData.column][symbolData.row] = stickySymbol;

						// add whirpool appearance for sticky symbol
						if (stickyAdditionPrefab != null)
						{
							GameObject whirlWindAddition = GameObject.Instantiate(stickyAdditionPrefab);
							whirlWindAddition.transform.position = middleSymbol.transform.position + new Vector3 (0, 0, -1);
							additionalStickyPrefabs.Add(whirlWindAddition);
							// The whirlwind flies to the sticky's position. transformToWildSymbol
							// fades the sticky in at 1.2 seconds, after the whirlwind has arrived.
							StartCoroutine(whirlWindAddition.GetComponent<TornadoSlotsStickyAdditionAnimator>().startWhirlWindRoutine(stickySymbol.transform.position));
							SoundManager.sharedManager().playEffectAndBlockForInterval(whirlpoolSound, "whirl", 1f);
							StartCoroutine(transformToWildSymbol(stickySymbol));
						}
					}
				}

				// This reads the grid cell even for entries that did not spawn a sticky in this
				// run, so it can hand over a sticky from an earlier run or null.
				if (symbolData.reelObject != null && symbolData.shouldEndExperience)
				{
					symbolData.reelObject.addReelObject (symbolsToUseAsWinAnimations [symbolData.column] [symbolData.row]);
					winAmount = symbolData.winAmount;
					shouldEndExperience = true;
				}
			}

			StartCoroutine(finishAnimationRoutineForSticky(onCompletion));
		}

		private IEnumerator transformToWildSymbol(GameObject stickySymbol)
		{
			yield return new WaitForSeconds(1.2f);
			Go.addTween(stickySymbol.GetComponentInChildren<SpriteRenderer>().Fade(0.5f, 1));
		}

		private IEnumerator finishAnimationRoutineForSticky(Action onCompletion)
		{
			bool shouldRunOnCompletion = true;
			if (shouldDelayNextSpinForAnimation)
			{
				// The two-second delay applies only when this run spawned at least one sticky.
				yield return StartCoroutine(delayForAnimation());
			}


			// Whirlwinds from every run accumulate in additionalStickyPrefabs and are destroyed
			// only once an entry has ended the experience.
			if (stickyAdditionPrefab != null && shouldEndExperience)
			{
				foreach (var stickyAdditionalPrefabInstance in additionalStickyPrefabs)
				{
					Destroy(stickyAdditionalPrefabInstance);
				}
 			}

			if (onCompletion != null && shouldRunOnCompletion)
			{
				onCompletion();
			}
		}

		private IEnumerator delayForAnimation()
		{
			yield return new WaitForSeconds(2f);
		}		
		
		public void setReelSystemForAnimation(ReelSystem system)
		{
			reelSystem = system;
			// The grid is built once, with numberOfReels columns and a row count taken from the
			// first reel's symbol list, so every reel is assumed to be that tall.
			if(symbolsToUseAsWinAnimations == null)
			{
				//diving the array once as this will never change
				symbolsToUseAsWinAnimations = new GameObject[system.numberOfReels][];
				for(int i = 0; i< system.numberOfReels; i++)
				{
					symbolsToUseAsWinAnimations[i] = new GameObject[system.reelsList[0].symbolList.Count];
				}
			}
		}
		


		public GameObject[][] getSymbolsForAnimations
		{
			get
			{
				return symbolsToUseAsWinAnimations;
			}
		}

		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
		{
			yield break;
		}

		public void OnSpinEnd()
		{
		}
		
	}
}
