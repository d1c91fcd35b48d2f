/*
 * Places sticky copies of symbols over the reels and hands them to their reels when the experience
 * ends. Each call to RunStickySymbolsAnimation spawns one prefab every 0.1 seconds, each showing
 * the sprite of a symbol that should become sticky, except the center cell. The copies stay in
 * prefabReelDict across calls until an end flag arrives. Then each copy is given to its reel and
 * the dictionary is emptied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class PandaAliensStickyAnimator : MonoBehaviour, IStickySymbolAnimator
	{
		public GameObject stickySymbolPrefab;

		/// <summary>
		/// Maps each spawned sticky object to the reel it belongs to, until the experience ends.
		/// </summary>
		private Dictionary<GameObject, Reel> prefabReelDict;

		/// <summary>
		/// x is matched against the column and y against the row.
		/// </summary>
		public Vector2 centerPosition;

		public AudioClip m_StickySoundEffect;
		#region IStickySymbolAnimator implementation

		private void Awake()
		{
			prefabReelDict  = new Dictionary<GameObject, Reel>();
		}

		public void OnSpinEnd ()
		{
		
		}

		public void RunStickySymbolsAnimation (List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
		{
			StartCoroutine(RunStickySymbolsAnimationCoroutine(symbolsSideExperienceData, onCompletion));
		}

		public IEnumerator OnAfterLinesDisplay (StickySymbolsSideExperienceWin win)
		{
			yield return new WaitForSeconds(0.5f);
		}

		#endregion

		private IEnumerator RunStickySymbolsAnimationCoroutine(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
		{
			foreach (StickySymbolsSideExperienceSymbolData stickySymbolsSideExperienceSymbolData in symbolsSideExperienceData)
			{
				if (stickySymbolsSideExperienceSymbolData.shouldBecomeSticky)
				{
					// The cell at centerPosition gets no sticky copy and no sound.
					if (stickySymbolsSideExperienceSymbolData.row == centerPosition.y && stickySymbolsSideExperienceSymbolData.column == centerPosition.x)
					{
						continue;
					}
                    SoundManager.sharedManager().playEffect(m_StickySoundEffect);
					GameObject stickyObject = instantiateStickyPrefab(stickySymbolsSideExperienceSymbolData.symbol.graphicsNode.CurrentSprite.name);
					// The copy is placed 4.5 further in z than the symbol.
					stickyObject.transform.position = stickySymbolsSideExperienceSymbolData.symbol.transform.position + new Vector3(0, 0, 4.5f);
					prefabReelDict.Add(stickyObject, stickySymbolsSideExperienceSymbolData.reelObject);
					yield return new WaitForSeconds(0.1f);
				}
			}

			// Only the first entry's flag decides, so the list needs at least one entry.
			if (symbolsSideExperienceData[0].shouldEndExperience)
			{
				foreach (GameObject stickyPrefab in prefabReelDict.Keys)
				{
					prefabReelDict[stickyPrefab].addReelObject(stickyPrefab);
				}

				prefabReelDict.Clear();
			}
			onCompletion();
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{

		}

		public void setReelSystemForAnimation(ReelSystem reelsystem)
		{

		}

		private GameObject instantiateStickyPrefab(string spriteName)
		{
			GameObject stickyPrefabObject = Instantiate(stickySymbolPrefab);
			// The child sprite is set by the name of the symbol's current sprite.
			stickyPrefabObject.GetComponentInChildren<tk2dSprite>().SetSprite(spriteName);
			return stickyPrefabObject;
		}
	}
}
