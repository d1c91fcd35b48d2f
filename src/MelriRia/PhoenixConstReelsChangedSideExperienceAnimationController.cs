/*
 * Turns a set of reel symbols into wilds with a short transition. Each symbol is switched to the
 * wild sprites and hidden, and a matching animation prefab is placed at its position on its reel.
 * After 0.7 seconds the animations are destroyed, the symbols are shown again and the completion
 * callback runs. SetMachineSettings must be called first, because the sprite names and the height
 * configuration come from those settings.
 */
namespace MelriRia
{
    using UnityEngine;
    using System.Collections;
    using System;
    using System.Collections.Generic;

    public class PhoenixConstReelsChangedSideExperienceAnimationController : MonoBehaviour, IConstReelsChangedSideExperienceAnimationController
    {
        /// <summary>
        /// Parallel arrays: the prefab at index i plays for the item identifier at the same index
        /// in m_ItemNamesForAnimations.
        /// </summary>
        [SerializeField]
        GameObject[] m_AnimationPrefabs;

        [SerializeField]
        string[] m_ItemNamesForAnimations;

        MachineSettings m_MachineSettings;

        /// <summary>
        /// Animations created by the current run; they are destroyed and the list is cleared once
        /// the 0.7 second wait ends.
        /// </summary>
        List<GameObject> m_ActiveAnimations = new List<GameObject>();

        [SerializeField]
        AudioClip m_TransitionSound;

        public void SetMachineSettings(MachineSettings settings)
        {
            this.m_MachineSettings = settings;
        }

        public void RunWildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
			StartCoroutine(animation(symbolsSideExperienceData, onCompletion));
        }

		private IEnumerator animation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
            // An empty list skips the animation and calls onCompletion at once.
            if (symbolsSideExperienceData.Count > 0)
            {
                foreach (var symbolData in symbolsSideExperienceData)
                {
                    List<string> wildSymbolSpriteNames =
                        m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
                    symbolData.symbol.setSymbol(10, wildSymbolSpriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
                    // The symbol already carries the wild sprites but stays hidden until the
                    // animation is removed, so the wild appears when the animation ends.
                    symbolData.symbol.gameObject.SetActive(false);
                    var animationGameObject =
                        (GameObject) Instantiate(getAnimationForSymbol(symbolData.resultSymbolData.itemIdentifier));
                    m_ActiveAnimations.Add(animationGameObject);
                    symbolData.reel.addReelObject(animationGameObject);
                    // The animation is placed at the symbol's sprite and shifted 0.02 along
                    // negative z.
                    animationGameObject.transform.position = symbolData.symbol.sprite.transform.position - Vector3.forward*0.02f;
                }

                // One sound plays for the whole batch.
                SoundManager.sharedManager().playEffect(m_TransitionSound);

                yield return new WaitForSeconds(0.7f);

                foreach (var go in m_ActiveAnimations)
                {
                    Destroy(go);
                }

                m_ActiveAnimations.Clear();

                foreach (var symbolData in symbolsSideExperienceData)
                {
                    symbolData.symbol.gameObject.SetActive(true);
                }
            }

            onCompletion();
        }

        /// <summary>
        /// Linear search over the names; returns null when the identifier isn't listed.
        /// </summary>
        GameObject getAnimationForSymbol(string symbol)
        {

            for (int i = 0; i < this.m_ItemNamesForAnimations.Length; i++)
            {
                if (symbol == this.m_ItemNamesForAnimations[i])
                {
                    return this.m_AnimationPrefabs[i];
                }
            }

            return null;
        }

    }
}
