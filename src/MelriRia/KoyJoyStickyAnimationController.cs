/*
 * Drives the sticky-symbol visuals for a slot machine. For each symbol that turns sticky, it
 * spawns an overlay prefab chosen by symbol name, stores it in a column-by-row grid, may spawn an
 * extra graphic at the same spot, and starts one looped water sound. Symbols flagged for a swap
 * then take their animation from the stored overlay, and symbols that end the experience hand
 * their overlay to the reel object. A coroutine then stops the sound when the experience ends,
 * waits one second if an overlay was spawned, clears the extra graphics and calls the completion
 * callback. setReelSystemForAnimation and SetMachineSettings must run before
 * RunStickySymbolsAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class KoyJoyStickyAnimationController : MonoBehaviour, IStickySymbolAnimator 
    {
        /// <summary>
        /// Ties one overlay prefab to the symbol names that use it; matching uses exact string
        /// equality on these names.
        /// </summary>
        [System.Serializable]
        public struct PrefabsToNames
        {
            public GameObject prefabForSticky;
            public List<string> symbolsForPrefab;
        }
        /// <summary>
        /// Optional extra graphic placed on each new overlay; when null, no extra graphics are
        /// created or cleaned up.
        /// </summary>
        public GameObject stickyAdditionPrefab;
        public List<PrefabsToNames> stickySymbolsPrefabs;

        public AudioClip stickyWaterSound;
        /// <summary>
        /// Set once the loop starts, so later sticky symbols reuse the same source instead of
        /// starting another loop.
        /// </summary>
        private bool playingStickyWaterSound = false;
        private AudioSource stickyWaterSource;

        private MachineSettings _machineSettings;
        private List<GameObject> symbolsToDestroy = new List<GameObject>();
        private List<GameObject> additionalStickyPrefabs = new List<GameObject>();

        private List<Symbol> symbolsToRecreate;
        private List<GameObject> stickyAnimationsForRespin = new List<GameObject>();

        /// <summary>
        /// Indexed [column][row] and allocated by setReelSystemForAnimation; overlays stay here
        /// across calls so a later call can swap animations or hand them to a reel object.
        /// </summary>
        private GameObject[][] symbolsToUseAsWinAnimations;

        /// <summary>
        /// Set when any symbol in the list ends the experience; read and then cleared by
        /// finishAnimationRoutineForSticky.
        /// </summary>
        private bool shouldEndExperience;

        private SideExperiencesConfiguration sideExperienceConfig;

        private bool shouldDelayNextSpinForAnimation;

        private long winAmount;

        void Awake()
        {
            symbolsToRecreate = new List<Symbol>();
        }

        public void OnSpinEnd()
        {

        }

        public void SetMachineSettings( MachineSettings machineSettings )
        {
            _machineSettings = machineSettings;
            sideExperienceConfig = _machineSettings.data.sideExperiencesConfiguration;
        }

        public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win) 
        {
            yield break;
        }

        public void RunStickySymbolsAnimation( List<StickySymbolsSideExperienceSymbolData> symbolsList, System.Action onCompletion )
        {
            // Reset on every call, so the one-second delay applies only if this list spawned an
            // overlay.
            shouldDelayNextSpinForAnimation = false;
            foreach(StickySymbolsSideExperienceSymbolData symbolData in symbolsList)
            {
                if(symbolData.shouldBecomeSticky)
                {
                    GameObject prefabForSticky = null;
                    foreach (PrefabsToNames item in stickySymbolsPrefabs)
                    {
                        foreach (string symbolName in item.symbolsForPrefab)
                        {
                            // Every matching entry instantiates a prefab; when a name appears
                            // under several entries, the instance from the last match is the one
                            // stored in the grid.
                            if (symbolData.symbolName.Equals(symbolName))
                            {
                                shouldDelayNextSpinForAnimation = true;
                                prefabForSticky = Object.Instantiate(item.prefabForSticky);
                            }
                        }
                    }

                    // Uses the symbol's position shifted 4 units along z, so the overlay keeps the
                    // symbol's x and y.
                    prefabForSticky.transform.position = symbolData.symbol.transform.position + new Vector3(0.0f, 0.0f, 4);
                    symbolsToUseAsWinAnimations[symbolData.column][symbolData.row] = prefabForSticky;

                    if (stickyAdditionPrefab != null)
                    {
                        GameObject stickyAdditionalPrefabInstance = Object.Instantiate(stickyAdditionPrefab);
                        stickyAdditionalPrefabInstance.transform.position = prefabForSticky.transform.position;
                        additionalStickyPrefabs.Add(stickyAdditionalPrefabInstance);
                    }

                    if (!playingStickyWaterSound)
                    {
                        playingStickyWaterSound = true;
                        stickyWaterSource = SoundManager.sharedManager().PlayEffectLooped(stickyWaterSound);
                    }
                }

                // Reads the overlay from the grid at the same column and row, so that cell must
                // have been filled by this call or an earlier one.
                if(symbolData.shouldChangeSymbolForAnimation)
                {
                    IAnimatedSymbol animatedSymbol = null;

                    foreach (PrefabsToNames item in stickySymbolsPrefabs)
                    {
                        foreach (string symbolName in item.symbolsForPrefab)
                        {
                            if (symbolName.Equals(symbolData.symbolName))
                            {
                                // GetComponent with typeof returns the first component
                                // implementing IAnimatedSymbol; the as cast gives null when there
                                // is none.
                                animatedSymbol = (IAnimatedSymbol)symbolsToUseAsWinAnimations[symbolData.column][symbolData.row].GetComponent(typeof(IAnimatedSymbol)) as IAnimatedSymbol;
                                symbolData.symbol.setAnimatedSymbol(animatedSymbol);
                            }
                        }
                    }
                }

                // Passes the grid's overlay to the reel object and marks the experience to end
                // once this list is done.
                if (symbolData.reelObject != null && symbolData.shouldEndExperience)
                {
                    symbolData.reelObject.addReelObject(symbolsToUseAsWinAnimations[symbolData.column][symbolData.row]);
                    winAmount = symbolData.winAmount;
                    shouldEndExperience = true;
                }
            }

            // onCompletion runs from the coroutine, not synchronously, and one second later when
            // an overlay was spawned.
            StartCoroutine(finishAnimationRoutineForSticky(onCompletion));
        }

        private IEnumerator finishAnimationRoutineForSticky(System.Action onCompletion)
        {
            // The looped sound is stopped only when a symbol ended the experience; otherwise it
            // keeps playing into the next call.
            if(shouldEndExperience)
            {
                SoundManager.sharedManager().StopEffectLooped(stickyWaterSource);
            }

            bool shouldRunOnCompletion = true;
            winAmount = 0;

            if(shouldDelayNextSpinForAnimation)
            {
                yield return StartCoroutine(delayForAnimation());
            }

            

            // Extra graphics are kept while a respin side experience is configured; reading
            // sideExperienceConfig needs SetMachineSettings to have run.
            if (stickyAdditionPrefab != null && !sideExperienceConfig.hasRespinSideExperience && shouldEndExperience)
            {
                foreach (GameObject stickyAdditionalPrefabInstance in additionalStickyPrefabs)
                {
                    // endAnimation runs before Destroy, which Unity carries out at the end of the
                    // current frame.
                    stickyAdditionalPrefabInstance.GetComponent<StickySymbolSideExperienceAdditionalGraphicsScript>().endAnimation();
                    Object.Destroy(stickyAdditionalPrefabInstance);
                }
                // Emptied so the next ending does not visit destroyed objects.
                additionalStickyPrefabs.Clear();
            }
            shouldEndExperience = false;

            if (onCompletion != null && shouldRunOnCompletion)
            {
                onCompletion();
            }
        }

        private IEnumerator delayForAnimation()
        {
            yield return new WaitForSeconds(1f);
        }

        public void setReelSystemForAnimation(ReelSystem reelSystem)
        {
            // Allocated only on the first call; later calls with a different reel system leave the
            // grid unchanged.
            if (symbolsToUseAsWinAnimations == null)
            {
                symbolsToUseAsWinAnimations = new GameObject[reelSystem.numberOfReels][];
                for (int i = 0; i < reelSystem.numberOfReels; i++)
                {
                    // Every column gets the first reel's symbol count; for example, 5 reels with 3
                    // symbols each give 5 arrays of 3 slots.
                    symbolsToUseAsWinAnimations[i] = new GameObject[reelSystem.reelsList[0].symbolList.Count];
                }
            }

        }

        /// <summary>
        /// Returns the live grid itself, so callers see the overlays stored later.
        /// </summary>
        public GameObject[][] getSymbolsForAnimations
        {
            get { return symbolsToUseAsWinAnimations; }
        }
    }
}
