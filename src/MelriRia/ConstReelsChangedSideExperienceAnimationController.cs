/*
 * Plays the visual swap for converted symbols. Each reel symbol is given wild sprites and hidden,
 * and an animation prefab chosen by the symbol's new item name is spawned in its place. After a
 * fixed two seconds the caller's completion runs. SetMachineSettings must be called before
 * RunWildAnimation, because the sprite lookup reads the machine settings. Cleanup does not run on
 * a timer: it runs when a spawned tk2d clip completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ConstReelsChangedSideExperienceAnimationController : MonoBehaviour, IConstReelsChangedSideExperienceAnimationController
	{
		public GameObject[] animationPrefabs;
		public string[] itemNamesForAnimations;
		public AudioClip m_transitionSound;
		
		private List<GameObject> m_WildSymbolsToDestroyList;
		private List<Symbol> m_WildSymbolsToRecreate;
		
		private Dictionary<int, GameObject>  m_WildAnimationDict;
		private Dictionary<string, GameObject>  animationsDict;

		private AudioSource loopedSound;
		
		private MachineSettings _machineSettings;
		
		private void Awake()
		{
			m_WildSymbolsToDestroyList = new List<GameObject>();
			m_WildSymbolsToRecreate = new List<Symbol>();
			m_WildAnimationDict = new Dictionary<int, GameObject>();
			animationsDict = new Dictionary<string, GameObject>();

			// Pairs names and prefabs by index, so both inspector arrays must be in the same
			// order. A duplicate name throws ArgumentException, and a shorter prefab array throws
			// IndexOutOfRangeException.
			for (int i = 0; i < itemNamesForAnimations.Length; i++)
			{
				animationsDict.Add(itemNamesForAnimations[i], animationPrefabs[i]);
			}
		}

		private float ANIMATION_DURATION = 2f;

		public void RunWildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsList, Action onCompletion)
		{
			StartCoroutine(transformTowildAnimation(symbolsList, onCompletion));
		}

		private IEnumerator transformTowildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsList, Action onCompletion)
		{
			foreach (ConstReelsChangedDuringFreeSpinsSymbolData symbolData in symbolsList)
			{
				const int WILDS_SYMBOL_SPRITE_COUNT = 10;
				
				List<string> wildSymbolSpriteNames = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
				symbolData.symbol.setSymbol(WILDS_SYMBOL_SPRITE_COUNT, wildSymbolSpriteNames, _machineSettings.HEIGHT_CONFIGURATION);
				symbolData.symbol.gameObject.SetActive(false);
				m_WildSymbolsToRecreate.Add(symbolData.symbol);

				// The prefab key is the replacement symbol name written by changeWildsToNormals. A
				// name missing from animationsDict throws KeyNotFoundException before the null
				// check below is reached.
				GameObject animationGameObject = Instantiate(animationsDict[symbolData.resultSymbolData.itemIdentifier]);
				SoundManager.sharedManager().playEffectAndBlockForInterval(m_transitionSound, "ConstReelsChangedSideExperienceAnimationController", 0.3f);
				
				if (animationGameObject == null)
				{
					LogManager.sharedManager.LogError("Couldn't find animation to instantiate");
					break;
				}

				// Every spawned animation registers the same handler, and both calls act on the
				// whole lists. So the first clip to finish re-shows every hidden symbol and
				// destroys every object spawned so far.
				animationGameObject.GetComponent<tk2dSpriteAnimator>().AnimationCompleted +=
					(spriteAnimator, clip) =>
					{
						resetAnimations();
						destroyWildSymbols();
					};
				
				animationGameObject.transform.parent = symbolData.symbol.transform.parent;
				// Placed under the symbol's parent at the symbol's position, offset by 4 along z.
				animationGameObject.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4);
				symbolData.symbol.gameObject.SetActive(false);
				m_WildSymbolsToRecreate.Add(symbolData.symbol);
				m_WildSymbolsToDestroyList.Add(animationGameObject);
			}
			
			// The completion waits a fixed ANIMATION_DURATION and does not wait for the clips.
			// With an empty list it still fires after two seconds.
			yield return new WaitForSeconds(ANIMATION_DURATION);

			if (onCompletion != null)
			{
				onCompletion();
			}
		}
		
		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}
		
		public void destroyWildSymbols()
		{
			foreach (GameObject symbol in m_WildSymbolsToDestroyList)
			{
				Destroy(symbol);
			}
		}

		/// <summary>
		/// Re-enables every symbol hidden by the animation and stops a stored looped sound if one
		/// is held. It then empties the list so a later run starts clean.
		/// </summary>
		public void resetAnimations()
		{
			foreach (Symbol symbol in m_WildSymbolsToRecreate)
			{
				symbol.gameObject.SetActive(true);
			}

			if (loopedSound != null)
			{
				SoundManager.sharedManager().StopEffectLooped(loopedSound);
				loopedSound = null;
			}

			m_WildSymbolsToRecreate.Clear();
		}
	}
}
