/*
 * Plays the visuals for symbols that become sticky. RunStickySymbolsAnimation goes through the
 * per-symbol data and creates a prefab, chosen by symbol name, for each symbol that becomes
 * sticky. It stores that object in a [column][row] grid, can add an extra graphic, and swaps in
 * win animators where asked. It then starts a coroutine that either hands the end of the run to
 * the respin animator or waits and calls the completion callback itself. SetMachineSettings and
 * setReelSystemForAnimation must run first, since this method reads the config and writes into the
 * grid they create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class StickySymbolsAnimationController : MonoBehaviour, IStickySymbolAnimator {


		/// <summary>
		/// Links one sticky prefab to the symbol names that use it; a name listed under several
		/// entries is instantiated once per match, and the last instance is the one kept.
		/// </summary>
		[System.Serializable]
		public struct PrefabsToNames
		{
			public GameObject prefabForSticky;
			public List<string> symbolsForPrefab;
		}

		public GameObject stickyAdditionPrefab;
		public List<PrefabsToNames> stickySymbolsPrefabs;

		List<GameObject> symbolsToDestroy = new List<GameObject>();
		/// <summary>
		/// Extra graphics created during a run; they are destroyed at run end when there is no
		/// respin experience, or handed to the respin animator otherwise.
		/// </summary>
		List<GameObject> additionalStickyPrefabs = new List<GameObject>();
		/// <summary>
		/// Sticky objects whose names are configured respin symbols, passed to the respin animator
		/// when the run ends.
		/// </summary>
		List<GameObject> stickyAnimationsForRespin = new List<GameObject>();

		List<Symbol> symbolsToRecreate;

		MachineSettings _machineSettings;

		/// <summary>
		/// Sticky objects by [column][row]; sized once by setReelSystemForAnimation and exposed
		/// through getSymbolsForAnimations.
		/// </summary>
		GameObject[][] symbolsToUseAsWinAnimations;

		GameObject respinObject;

		bool shouldEndExperience;
		SideExperiencesConfiguration sideExperienceConfig;

		/// <summary>
		/// True when this call created at least one sticky prefab; it adds a one-second wait before
		/// completion.
		/// </summary>
		bool shouldDelayNextSpinForAnimation;
		long winAmount;

		private void Awake()
		{
			symbolsToRecreate = new List<Symbol>();
		}

		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
		{
			yield break;
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
			sideExperienceConfig = _machineSettings.data.sideExperiencesConfiguration;
			if(sideExperienceConfig.hasRespinSideExperience)
			{
				// Looked up by name only when the respin experience is on, which is also the only
				// case in which the end-of-run coroutine uses it.
				respinObject = GameObject.Find("RespinExperience(Clone)");
			}
		}

		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsList, Action onCompletion)
		{

			shouldDelayNextSpinForAnimation = false;
			
			foreach (StickySymbolsSideExperienceSymbolData symbolData in symbolsList)
			{
				if (symbolData.shouldBecomeSticky)
				{
					GameObject stickySymbol = null;

					foreach(PrefabsToNames prefabToName in stickySymbolsPrefabs)
					{
						foreach(string symbolName in prefabToName.symbolsForPrefab)
						{
							if(symbolData.symbolName.Equals(symbolName))
							{
								shouldDelayNextSpinForAnimation = true;
								stickySymbol = Instantiate(prefabToName.prefabForSticky);
								tk2dSpriteAnimator animator = stickySymbol.GetComponent<tk2dSpriteAnimator>();
								animator.Play();

								SoundManager.sharedManager().playEffectAndBlockForInterval(stickySymbol.GetComponent<AnimatedStickySideExperienceSymbol>().symbolSound, "animatedSymbolSound", .5f);
							}
						}
					}

					stickySymbol.transform.position = symbolData.symbol.transform.position + new Vector3(0,0,4);
					// Stored by cell so that later calls, for win animators or for the end of the
					// run, find the object for the same position.
					symbolsToUseAsWinAnimations[symbolData.column][symbolData.row] = stickySymbol;


					if(stickyAdditionPrefab != null)
					{
						// When the respin experience is on, column 0 gets no extra graphic.
						if (!sideExperienceConfig.hasRespinSideExperience || symbolData.column != 0) {
							GameObject stickyAdditionPrefabInstance = Instantiate(stickyAdditionPrefab);
							AudioClip clip = stickyAdditionPrefabInstance.GetComponentInChildren<SoundHolder> ().sound;
							if (clip != null) {
								SoundManager.sharedManager ().playEffectAndBlockForInterval (clip, "stickyAdditionSound", .5f);	
							}
							stickyAdditionPrefabInstance.transform.position = stickySymbol.transform.position;
							additionalStickyPrefabs.Add (stickyAdditionPrefabInstance);
							stickyAdditionPrefabInstance.GetComponent <StickySymbolSideExperienceAdditionalGraphicsScript> ().startAnimation ();
						}
					}

					if (sideExperienceConfig.hasRespinSideExperience && Array.Exists(sideExperienceConfig.respinSideExperienceConfiguration.symbolConfigs, match => match.respinSymbol == symbolData.symbolName))
					{
						stickyAnimationsForRespin.Add(stickySymbol);
					}
				}

				// The win animator comes from the object stored for this cell, so that cell must
				// have become sticky in this call or an earlier one.
				if (symbolData.shouldChangeSymbolForAnimation)
				{
					IAnimatedSymbol winAnimator = null;

					foreach(PrefabsToNames prefabToName in stickySymbolsPrefabs)
					{
						foreach(string symbolName in prefabToName.symbolsForPrefab)
						{
							if(symbolName.Equals(symbolData.symbolName))
							{
								winAnimator = (IAnimatedSymbol) symbolsToUseAsWinAnimations[symbolData.column][symbolData.row].GetComponent(typeof(IAnimatedSymbol));
								symbolData.symbol.setAnimatedSymbol(winAnimator);
							}
						}
					}
				}

				// An ending symbol hands its sticky object to its reel object; if several symbols
				// end the run, the last one's winAmount is the one kept.
				if (symbolData.reelObject != null)
				{
					if(symbolData.shouldEndExperience)
					{
						symbolData.reelObject.addReelObject(symbolsToUseAsWinAnimations[symbolData.column][symbolData.row]);
						winAmount = symbolData.winAmount;
						shouldEndExperience = true;
					}
				}
			}

			StartCoroutine(finishAnimationRoutineForSticky(onCompletion));
		}

		IEnumerator finishAnimationRoutineForSticky(Action onCompletion)
		{
			bool shouldRunOnCompletion = true;
			// When the run ends with the respin experience on, onCompletion is passed to the
			// respin animator and is not called here.
			if (sideExperienceConfig.hasRespinSideExperience && shouldEndExperience)
			{
				shouldRunOnCompletion = false;
				IRespinAnimator respinAnimationController = respinObject.GetComponent<IRespinAnimator>();

				yield return StartCoroutine(respinAnimationController.runEndOfExperienceFromStickyExperience(stickyAnimationsForRespin, symbolsToUseAsWinAnimations, onCompletion, winAmount, additionalStickyPrefabs));
				// New lists replace the old ones, because the respin animator received the old
				// ones.
				stickyAnimationsForRespin = new List<GameObject>();
				additionalStickyPrefabs = new List<GameObject>();
			}

			// shouldEndExperience is cleared here; the later destroy branch tests the value saved
			// before clearing.
			bool endedExperience = shouldEndExperience;
			shouldEndExperience = false;
			winAmount = 0;
			
			if (shouldDelayNextSpinForAnimation)
			{
				yield return StartCoroutine(delayForAnimation());
			}

			if(stickyAdditionPrefab != null)
			{
				// Extra graphics are destroyed only when there is no respin experience and this
				// call ended the run; otherwise they stay for later spins.
				if (!sideExperienceConfig.hasRespinSideExperience 
					&& endedExperience)
				{
					foreach (var stickyAdditionalPrefabInstance in additionalStickyPrefabs)
					{
						Destroy(stickyAdditionalPrefabInstance);
					}
					additionalStickyPrefabs.Clear();
				}
			}

			if (onCompletion != null && shouldRunOnCompletion)
			{
				onCompletion();
			}
		}

		IEnumerator delayForAnimation()
		{
			yield return new WaitForSeconds(1);
		}

		public void setReelSystemForAnimation(ReelSystem reelSystem)
		{
			// Built only once, from the first reel system passed in; every column gets the first
			// reel's symbol count.
			if(symbolsToUseAsWinAnimations == null)
			{
				symbolsToUseAsWinAnimations = new GameObject[reelSystem.numberOfReels][];
				for (int i = 0; i < reelSystem.numberOfReels; i++)
				{
					symbolsToUseAsWinAnimations[i] = new GameObject[reelSystem.reelsList[0].symbolList.Count];
				}
			}
		}

		public GameObject[][] getSymbolsForAnimations
		{
			get { return symbolsToUseAsWinAnimations; }
		}

		public void OnSpinEnd()
		{

		}
	}
}
