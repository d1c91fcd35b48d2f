/*
 * Drives the visuals of the consecutive-wins feature: a progress bar, one-off animations tied to
 * particular streak counts, and the symbols turned wild on the reels. init must run first to set
 * the bar's target and the machine tag used to load wild animation prefabs. Copies of symbols and
 * wild animations are handed to the reels through addReelObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia 
{
    public class ConsecutiveWinsAnimationController : MonoBehaviour
    {
        public ConsecutiveWinsProgressBar ProgressBar;
        public tk2dSpriteAnimator[] progressAnimations;
        /// <summary>
        /// Paired by index with progressAnimations, so it needs at least as many entries.
        /// </summary>
        public int[] ConsecutiveWinsAnimationConditions;
        public GameObject SymbolPrefab;
        public AudioClip m_turnToWilsSoundEffect;

        private string m_machineTag = string.Empty;
        private List<GameObject> objectsToDestroy = new List<GameObject>();

        public void init(int target, string machineTag)
        {
            m_machineTag = machineTag;
            ProgressBar.initiateProgress(target);
        }

        /// <summary>
        /// The bar is told to advance first, and the count reached by this step is taken as its
        /// current count plus one. With conditions {3, 5} and a count of 2, the animation at index
        /// 0 is shown and played.
        /// </summary>
        public void AddProgress(Action onCompletion)
        {
            ProgressBar.AddProgress(onCompletion);

            int collectedCount = ProgressBar.ConsecutiveWinsCollected + 1;

            for (int i = 0; i < progressAnimations.Length; i++)
            {
                if (ConsecutiveWinsAnimationConditions[i] == collectedCount && progressAnimations[i] != null)
                {
                    progressAnimations[i].gameObject.SetActive(true);
                    progressAnimations[i].Play();
                }
            }
        }

        /// <summary>
        /// Hides every step animation before the bar drains. onCompletion runs when the drain
        /// finishes.
        /// </summary>
        public void ResetProgress(Action onCompletion)
        {
            for (int i = 0; i < progressAnimations.Length; i++)
            {
                if (progressAnimations[i] != null)
                {
                    progressAnimations[i].gameObject.SetActive(false);
                }
            }
            ProgressBar.playDrainingAnimation(onCompletion);
        }

        /// <summary>
        /// Places a copy of each symbol, showing the same sprite, at the symbol's position pushed 5
        /// units along z, and gives the copy to that symbol's reel.
        /// </summary>
        public void cloneSymbols(List<ConsecutiveWinsSideExperienceSymbolData> symbolsList)
        {
            foreach(ConsecutiveWinsSideExperienceSymbolData data in symbolsList)
            {
                GameObject go = GameObject.Instantiate(SymbolPrefab);
                go.transform.position = data.Symbol.transform.position + new Vector3(0,0,5);
                data.Reel.addReelObject(go);
                go.GetComponent<tk2dSprite>().SetSprite(data.Symbol.spriteName);
            }
        }
        
        /// <summary>
        /// With a null or empty list, onComplete runs at once instead of starting the coroutine.
        /// </summary>
        public void StartBuildUp(List<ConsecutiveWinsSideExperienceSymbolData> symbolsList, Action onComplete)
        {
            if(symbolsList != null && symbolsList.Count > 0)
            {
                StartCoroutine(playWildAnimation(symbolsList, onComplete));
            }
            else if(onComplete != null)
            {
                onComplete();
            }
        }
        
        private IEnumerator playWildAnimation(List<ConsecutiveWinsSideExperienceSymbolData> symbolsList, Action onComplete)
        {
            if (m_turnToWilsSoundEffect != null)
            {
                SoundManager.sharedManager().playEffect(m_turnToWilsSoundEffect, null);
            }

            foreach (ConsecutiveWinsSideExperienceSymbolData symboldata in symbolsList)
            {
                // The prefab name is built from the symbol's original identifier plus the suffix
                // _wildAnimation. The z offset of 4 keeps it at a different depth from the copies
                // made by cloneSymbols.
                GameObject animation = ResourceManager.sharedManager.LoadPrefab(symboldata.OrigItemIdentifier.ToString() + "_" + "wildAnimation", m_machineTag);
                GameObject generatedSymbol = GameObject.Instantiate(animation);
                generatedSymbol.transform.position = symboldata.Symbol.transform.position + new Vector3(0,0,4);
                symboldata.Reel.addReelObject(generatedSymbol);
            }
            
            // onComplete fires after a fixed half second, not when the animations end.
            yield return new WaitForSeconds(0.5f);
            
            if(onComplete != null)
            {
                onComplete();
            }
        }
    }
}
