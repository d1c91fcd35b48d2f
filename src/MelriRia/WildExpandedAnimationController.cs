/*
 * Plays the expanded-wild animation. RunExpandedWildsAnimation records every symbol and, for
 * symbols whose original identifier is "WILD", hides the symbol behind a small-wild animation;
 * after smallWildAnimationDuration it starts a delayed transition for each recorded symbol. Each
 * transition removes the small-wild objects and sets the symbol to the wild sprite. For symbols
 * marked isInTheMiddle, it also plays a transition sprite animation that is replaced by a tall
 * wild object stored per column in m_WildAnimationDict. destroyExpandedWildSymbols and
 * resetAnimations later remove those objects and the looped sound. SetMachineSettings must be
 * called before the transitions run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia {
	public class WildExpandedAnimationController : WildExpandedAnimationControllerBase {
		public AudioClip m_TallWildAnimationAudioClip;
		public AudioClip m_WildAnimationTransitionAudioClip;
		public AudioClip m_SecondaryWildAnimationTransitionAudioClip;
		public AudioClip m_SmallWildAnimationAudioClip;
		public AudioClip m_BigWildAnimationAudioClip;

		public GameObject m_WildAnimation;
		public GameObject m_WildAnimationTransition;

		public GameObject m_SmallWildAnimation;

		public float animationDuration = 1.5f;
		public float animationStartDelay = 0.03f;
		public float smallWildAnimationDuration = 0.5f;
		public float smallWildSoundDelay;
		public float bigWildSoundDelay;

		private List<WildExpandedSideExperienceSymbolData> m_changedSymbols = new List<WildExpandedSideExperienceSymbolData>();
		private List<GameObject> m_WildSymbolsToDestroyList;
		/// <summary>
		/// Keyed by symbolData.column; assigning the same column again replaces the stored
		/// reference.
		/// </summary>
		private Dictionary<int, GameObject> m_WildAnimationDict;
		private AudioSource loopedSound;
		private MachineSettings _machineSettings;

		void Awake() {
			m_WildSymbolsToDestroyList = new List<GameObject>();
			m_WildAnimationDict = new Dictionary<int, GameObject>();
		}

		public override void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}

		/// <summary>
		/// m_changedSymbols is cleared on each run. onCompletion fires animationDuration after the
		/// transitions start, not when their sprite animations end.
		/// </summary>
		public override void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion) {
			m_changedSymbols.Clear();

			StartCoroutine(PlayWildAnimationCoroutine(symbolsList, () => {
				StartCoroutine(expandAllWildSymbols(onCompletion));
			}));
		}
		
		private IEnumerator PlayWildAnimationCoroutine(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion) {

			foreach (WildExpandedSideExperienceSymbolData symbolData in symbolsList) {
				// Only symbols whose origItemIdentifier is "WILD" get the small-wild overlay, and
				// only if that prefab is assigned; every symbol is recorded for the transition
				// either way.
				if(symbolData.origItemIdentifier == "WILD" && m_SmallWildAnimation != null) {
					GameObject wildGameObject = (GameObject)Instantiate(m_SmallWildAnimation);
					wildGameObject.transform.position = symbolData.symbol.transform.position;
					// Invoke finds the method by its name string, so renaming playSmallSound
					// requires changing this string too.
					Invoke("playSmallSound", smallWildSoundDelay);
					symbolData.symbol.gameObject.SetActive(false);
					m_WildSymbolsToDestroyList.Add(wildGameObject);
				}

				m_changedSymbols.Add(symbolData);
			}
			
			yield return new WaitForSeconds(smallWildAnimationDuration);
			
			if (onCompletion != null) {
				onCompletion();
			}
		}

		private void playSmallSound() {
			SoundManager.sharedManager().playEffect(m_SmallWildAnimationAudioClip);
		}

		private void playBigSound() {
			SoundManager.sharedManager().playEffect(m_BigWildAnimationAudioClip);
		}

		private IEnumerator startTransitionWildAnimaitionCoroutine(WildExpandedSideExperienceSymbolData symbolData, float startDelay) {
			yield return new WaitForSeconds(startDelay);
			// Every symbol's transition calls this, so the small-wild overlays are removed when
			// the first transition starts.
			destroyWildSymbols();
			GameObject transitionGameObject = null;
			symbolData.symbol.gameObject.SetActive(true);
			
			List<string> wildSymbolSpriteNames = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
			symbolData.symbol.setSymbol(10, wildSymbolSpriteNames, _machineSettings.HEIGHT_CONFIGURATION);

			// Only symbols marked isInTheMiddle get the transition animation and tall wild; the
			// others just show the wild sprite set above.
			if (symbolData.isInTheMiddle) {
				transitionGameObject = (GameObject)Instantiate(m_WildAnimationTransition);
				transitionGameObject.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4);
				SoundManager.sharedManager().playEffect(m_WildAnimationTransitionAudioClip);

				if(m_SecondaryWildAnimationTransitionAudioClip != null) {
					SoundManager.sharedManager().playEffect(m_SecondaryWildAnimationTransitionAudioClip);
				}

				transitionGameObject.transform.parent = symbolData.symbol.transform.parent;

				tk2dSpriteAnimator animator = transitionGameObject.GetComponent<tk2dSpriteAnimator>();
				// When the transition clip finishes, the transition object is destroyed and
				// replaced by the tall wild, which is parented next to the symbol and registered
				// with its reel.
				animator.AnimationCompleted += (tk2dSpriteAnimator spriteAnimator, tk2dSpriteAnimationClip clip) => {
					Destroy(transitionGameObject);
					GameObject wildGameObject = (GameObject)Instantiate(m_WildAnimation);
					wildGameObject.transform.parent = symbolData.symbol.transform.parent;
					wildGameObject.transform.position = symbolData.symbol.gameObject.transform.position + new Vector3(0, 0, 4);
					symbolData.reel.addReelObject(wildGameObject);

					if(loopedSound == null) {
						// play looped sound only if no sound has been played before
						loopedSound = SoundManager.sharedManager().PlayEffectLooped(m_TallWildAnimationAudioClip);
					}

					
					m_WildAnimationDict[symbolData.column] = wildGameObject;
					// Like playSmallSound, this is invoked by name after bigWildSoundDelay.
					Invoke("playBigSound", bigWildSoundDelay);
				};
			}
		}
		
		private IEnumerator expandAllWildSymbols(Action onCompletion) {
			for(int i = 0; i < m_changedSymbols.Count; i++) {
				WildExpandedSideExperienceSymbolData symbol = m_changedSymbols[i];
				StartCoroutine(startTransitionWildAnimaitionCoroutine(symbol, animationStartDelay));
			}
			
			yield return new WaitForSeconds(animationDuration);
			
			if (onCompletion != null) {
				onCompletion();
			}
		}

		private void destroyWildSymbols() {
			foreach(GameObject wild in m_WildSymbolsToDestroyList) {
				Destroy(wild);
			}
		}

		/// <summary>
		/// Keys are columns while the lookup uses reelIndex - 1, so reelIndex 3 removes the object
		/// stored for column 2; a missing key does nothing.
		/// </summary>
		override public void destroyExpandedWildSymbols(int reelIndex) {
			if(m_WildAnimationDict.ContainsKey(reelIndex - 1)) {
				Destroy(m_WildAnimationDict[reelIndex - 1]);
				m_WildAnimationDict.Remove(reelIndex - 1);
			}
		}

		/// <summary>
		/// Stops the looped tall-wild sound and clears the reference so the next transition can
		/// start it again; OnDestroy calls this as well.
		/// </summary>
		public override void resetAnimations() {
			if(loopedSound != null) {
				SoundManager.sharedManager().StopEffectLooped(loopedSound);
				loopedSound = null;
			}
		}

		public void OnDestroy() {
			resetAnimations();
		}
	}
}
