/*
 * Plays the wild multiplier animation at spin end. OnSpinEndEvent checks the win first.
 * PlayWildAnimationCoroutine then places a double or triple multiplier animation over each wild
 * symbol and hides that symbol. When it finishes, expandAllWildSymbols waits out the remaining
 * time and calls the completion callback. The hidden symbols and the spawned objects are kept in
 * two lists, so resetAnimations and destroyWildSymbols can undo the display later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class WildMultiplierAnimationController :  MonoBehaviour, IWildMultiplierSideExperienceAnimationController
	{
		public AudioClip m_SmallWildAnimationAudioClip;
		public GameObject m_DoubleMultiplierAnimation;
		public GameObject m_TripleMultiplierAnimation;

		private List<GameObject> m_WildSymbolsToDestroyList;
		private List<Symbol> m_WildSymbolsToRecreate;
		private Dictionary<int, GameObject> m_WildAnimationDict;

		/// <summary>
		/// Public fields are serialized, so inspector values may differ from these defaults. With
		/// the defaults, a win completes about 0.5 + 0.03 + 1.0 = 1.53 seconds after
		/// OnSpinEndEvent.
		/// </summary>
		public float animationDuration = 1.0f;
		public float animationStartDelay = 0.03f;
		public float multiplierAnimationDuration = 0.5f;

		AudioSource loopedSound;

		private MachineSettings _machineSettings;

		void Awake()
		{
			m_WildSymbolsToDestroyList = new List<GameObject>();
			m_WildSymbolsToRecreate = new List<Symbol>();
			m_WildAnimationDict = new Dictionary<int, GameObject>();
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}
			
		public void OnSpinEndEvent(WildMultiplierSideExperienceWin win, System.Action onCompletion)
		{
			Debug.Log("*OnSpinEndEvent");
			// A zero win or an empty symbol list skips the animation and calls onCompletion at
			// once, so the caller is still released.
			if (win.getWinAmount() > 0 && win.getSymbolsSideExperienceData().Count > 0)
			{
				//Animate the wilds first
				StartCoroutine (PlayWildAnimationCoroutine(win.getSymbolsSideExperienceData() , () => 
					{
						StartCoroutine(expandAllWildSymbols(onCompletion));
					}));

			}
			else
			{
				onCompletion();
			}
		}

		public void OnSpinStartEvent()
		{

		}
		
		IEnumerator PlayWildAnimationCoroutine(List<WildMultiplierSideExperienceSymbolData> symbolsList, System.Action onCompletion)
		{
			SoundManager.sharedManager().playEffect(m_SmallWildAnimationAudioClip);
			
			foreach (WildMultiplierSideExperienceSymbolData symbolData in symbolsList)
			{
				if (symbolData.origItemIdentifier == "WILD")
				{
					GameObject wildGameObject = null;

					// Only a multiplier of exactly 2 uses the double animation; any other value,
					// such as 3 or 5, uses the triple one.
					if(symbolData.multiplier == 2)
					{
						wildGameObject = GameObject.Instantiate(m_DoubleMultiplierAnimation);
					}
					else
					{
						wildGameObject = GameObject.Instantiate(m_TripleMultiplierAnimation);
					}
						
					// The clone sits 4 units further along z than the symbol and is handed to the
					// symbol's reel object.
					wildGameObject.transform.position = symbolData.symbol.transform.position + new Vector3(0f,0f,4f);
					symbolData.reelObject.addReelObject(wildGameObject);

					// Deactivate the symbol
					symbolData.symbol.gameObject.SetActive(false);

					// Add to recreate list
					m_WildSymbolsToRecreate.Add(symbolData.symbol);

					// Add to destroy list
					m_WildSymbolsToDestroyList.Add(wildGameObject);
				}
			}
				
			yield return new WaitForSeconds(multiplierAnimationDuration);

			if(onCompletion != null)
			{
				onCompletion();
			}
		}

		IEnumerator expandAllWildSymbols(System.Action onCompletion)
		{
			yield return new WaitForSeconds(animationStartDelay);

			yield return new WaitForSeconds(animationDuration);

			if(onCompletion != null)
			{
				onCompletion();
			}

		}

		public void destroyWildSymbols()
		{
			
			foreach (GameObject wildObject in m_WildSymbolsToDestroyList)
			{
				Destroy(wildObject);
			}
			m_WildSymbolsToDestroyList.Clear();
		}

		public void resetAnimations()
		{

			foreach(Symbol symbol in m_WildSymbolsToRecreate)
			{
				symbol.gameObject.SetActive(true);
			}
			m_WildSymbolsToRecreate.Clear();

			if (loopedSound != null)
			{
				SoundManager.sharedManager().StopEffectLooped (loopedSound);
				loopedSound = null;
			}
		}
	}
}
