/*
 * Creates sticky wild objects for side-experience symbols and hands them to a reel when the
 * experience ends; every other interface member does nothing.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

namespace MelriRia
{
	public class PandaEasterStickySideExperienceAnimationController : MonoBehaviour, IStickySymbolAnimator
	{
		[SerializeField]
		private GameObject m_StickyWildPrefab;
		
		
		private List<GameObject> m_PendingStickyWilds = new List<GameObject>(15);
		
		void Start ()
		{
		}
		
		void Update ()
		{
		}
		
		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
		{
			yield break;
		}

		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
		{
			// Entries are walked in order. Each shouldBecomeSticky entry spawns a wild 4.5 units
			// further along z, parented here. The first shouldEndExperience entry moves every
			// pending wild onto its reel and ends the walk. Wilds still pending at the end stay in
			// the list for the next call.
			foreach(var data in symbolsSideExperienceData)
			{
				if (data.shouldBecomeSticky)
				{
					GameObject temporaryStickyWild = (GameObject)Instantiate(m_StickyWildPrefab);
					
					temporaryStickyWild.transform.position = data.symbol.transform.position + new Vector3(0f, 0f, 4.5f);
					
					temporaryStickyWild.transform.parent = this.transform;
					
					m_PendingStickyWilds.Add(temporaryStickyWild);
				}
				
				if (data.shouldEndExperience)
				{
					foreach(GameObject stickyWild in m_PendingStickyWilds)
					{
						data.reelObject.addReelObject(stickyWild);
					}
					m_PendingStickyWilds.Clear();
					
					break;
				}
			}
			
			// Invoked synchronously, whether or not an end entry was found.
			onCompletion();
		}
		
		public void SetMachineSettings(MachineSettings machineSettings)
		{
		}

		public void setReelSystemForAnimation(ReelSystem reelsystem)
		{
		}

		public void OnSpinEnd()
		{

		}
	}
}
