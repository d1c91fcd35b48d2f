/*
 * Before the free spins scatter display, shows a highlight with a sound and holds for two seconds;
 * the highlight is removed when the next spin starts.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class PandaMusketeersExpAnimator : MonoBehaviour, ISymbolsRewardFreeSpinsAnimator
	{
		[SerializeField]
		private GameObject m_HighLightPrefab;
		private GameObject m_ActiveHighLightObject;

		public AudioClip soundEffect; 
		
		public IEnumerator OnBeforeScatterDisplayEvent(SymbolsRewardFreeSpinsWin win)
		{
			// Destroying any earlier highlight first keeps at most one alive.
			if (m_ActiveHighLightObject != null)
			{
				Destroy(m_ActiveHighLightObject);
			}
			SoundManager.sharedManager().playEffect(soundEffect, null);

			m_ActiveHighLightObject = (GameObject)Instantiate(m_HighLightPrefab);
			
			m_ActiveHighLightObject.transform.parent = this.transform;

			yield return new WaitForSeconds(2f);
		}
		
		public void OnSpinStart()
		{
			if (m_ActiveHighLightObject != null)
			{
				Destroy(m_ActiveHighLightObject);
			}
		}
	}
}
