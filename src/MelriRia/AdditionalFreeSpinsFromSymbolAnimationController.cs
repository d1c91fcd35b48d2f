/*
 * Puts a pop-in badge over each symbol that grants extra free spins. The badge prefab is picked by
 * finding the spin count in one list and using the same index in the other list, so the two public
 * lists must line up entry by entry. The completion callback runs right after the tweens are
 * queued, not when they finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AdditionalFreeSpinsFromSymbolAnimationController : MonoBehaviour
	{
		private Action m_onComplete;
		public List<GameObject> m_additionalFreeSpinsPrefabs;
		public List<int> m_additionalFreeSpins;

		public void playAnimationOnSymbolList(List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsList, Action onComplete)
		{
			m_onComplete = onComplete;
			foreach(AdditionalFreeSpinsSymbolDataSideExperience symbolData in symbolsList)
			{
				if(symbolData.AdditionalFreeSpins > 0)
				{
					// Example: with m_additionalFreeSpins {1,3,5}, a symbol worth 3 spins uses the
					// second prefab; a count not in the list gives -1 and the prefab lookup throws
					// ArgumentOutOfRangeException.
					int prefabIndex = m_additionalFreeSpins.IndexOf(symbolData.AdditionalFreeSpins);

					GameObject prefab = (GameObject)Instantiate(m_additionalFreeSpinsPrefabs[prefabIndex]);

					symbolData.ReelObject.addReelObject(prefab);

					// Keeps the symbol's x and y and sets z to the symbol's z plus 4.0001.
					prefab.transform.position = new Vector3(symbolData.Symbol.transform.position.x, symbolData.Symbol.transform.position.y, symbolData.Symbol.transform.position.z + 4.0001f);
					// Starts at zero scale and grows to full size over 0.5 seconds with a bouncing
					// ease.
					prefab.transform.localScale = Vector3.zero;
					GoTween popTween = prefab.transform.scaleTo(0.5f, Vector3.one);
					popTween.easeType = GoEaseType.BounceOut;
					Go.addTween(popTween);
				}
			}
			// Runs at once, while the pop tweens are still playing; entries with zero or fewer
			// spins get no badge.
			m_onComplete();
		}
	}
}
