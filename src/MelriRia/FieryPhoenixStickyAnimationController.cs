/*
 * Handles sticky symbols for this machine as an IStickySymbolAnimator. setReelSystemForAnimation
 * must run before RunStickySymbolsAnimation, because it allocates the reel-by-row grid of sticky
 * animation objects that each run writes into and reads back. Each run places an animation object,
 * plus an optional side graphic, over every new sticky symbol. It may also swap a symbol's
 * animated symbol for the one in the grid, and it records whether the experience ends.
 * finishAnimationRoutineForSticky then either hands the grid and lists to the respin controller
 * found in the scene, which calls back itself, or tidies up and calls back here.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class FieryPhoenixStickyAnimationController : UnityEngine.MonoBehaviour, IStickySymbolAnimator
    {
        /// <summary>
        /// Maps one sticky animation prefab to the symbol names that use it.
        /// </summary>
        [Serializable]
        public struct PrefabsToNames
        {
            public UnityEngine.GameObject prefabForSticky;
            public List<string> symbolsForPrefab;
        }

        public UnityEngine.GameObject stickyAdditionPrefab;
        public List<PrefabsToNames> stickySymbolsPrefabs;

        private MachineSettings _machineSettings;
        private List<UnityEngine.GameObject> symbolsToDestroy = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Side graphics created for sticky symbols. They are passed to the respin controller at
        /// the end, or ended and destroyed here when there is no respin experience.
        /// </summary>
        private List<UnityEngine.GameObject> additionalStickyPrefabs = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Sticky objects for respin symbols, handed to the respin controller as the symbols whose
        /// transition animation it plays.
        /// </summary>
        private List<UnityEngine.GameObject> stickyAnimationsForRespin = new List<UnityEngine.GameObject>();

        private List<Symbol> symbolsToRecreate;
        /// <summary>
        /// Indexed [reel][row]; the respin controller writes replacement objects into this same
        /// array.
        /// </summary>
        private UnityEngine.GameObject[][] symbolsToUseAsWinAnimations;

        private UnityEngine.GameObject respinObject;

        private bool shouldEndExperience;
        private SideExperiencesConfiguration sideExperienceConfig;

        private bool shouldDelayNextSpinForAnimation;

        private long winAmount;

        void Awake()
        {
            symbolsToRecreate = new List<Symbol>();
        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
            sideExperienceConfig = _machineSettings.data.sideExperiencesConfiguration;
            if (sideExperienceConfig.hasRespinSideExperience)
            {
                // The respin object must already exist in the scene under this name when the
                // settings are applied, since the hand-off in the finish routine uses it.
                respinObject = UnityEngine.GameObject.Find("RespinExperience(Clone)");
            }
        }

        public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsList, Action onCompletion)
        {
            shouldDelayNextSpinForAnimation = false;
            foreach (StickySymbolsSideExperienceSymbolData symbolData in symbolsList)
            {
                // Column-0 entries never get a sticky object; they can only mark the experience as
                // ending.
                if (symbolData.column == 0)
                {
                    if (symbolData.shouldEndExperience)
                    {
                        shouldEndExperience = true;
                    }
                    
                    continue;
                }

                if (symbolData.shouldBecomeSticky)
                {
                    // Every prefab list that names this symbol gets an instance, and the last
                    // match is the one kept. Each sticky symbol's name must appear in some
                    // symbolsForPrefab list, or this stays null for the positioning below.
                    UnityEngine.GameObject stickyAnimationPrefab = null;
                    foreach (PrefabsToNames tempStruct in stickySymbolsPrefabs)
                    {
                        foreach (string symbol in tempStruct.symbolsForPrefab)
                        {
                            if (symbolData.symbolName.Equals(symbol))
                            {
                                shouldDelayNextSpinForAnimation = true;
                                stickyAnimationPrefab = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(tempStruct.prefabForSticky);
                            }
                        }
                    }
                    // Placed 4 units further along z than the symbol it covers.
                    stickyAnimationPrefab.transform.position = symbolData.symbol.transform.position + new UnityEngine.Vector3 (0, 0, 4);
                    symbolsToUseAsWinAnimations[symbolData.column][symbolData.row] = stickyAnimationPrefab;

                    if (stickyAdditionPrefab != null)
                    {
                        bool stickyContainsRespin = false;
                        if (sideExperienceConfig.hasRespinSideExperience && symbolData.column == 0)
                        {
                            stickyContainsRespin = true;
                        }

                        if (!sideExperienceConfig.hasRespinSideExperience || !stickyContainsRespin)
                        {
                            UnityEngine.GameObject stickyAdditionalPrefabInstance = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(stickyAdditionPrefab);
                            stickyAdditionalPrefabInstance.transform.position = stickyAnimationPrefab.transform.position;
                            additionalStickyPrefabs.Add(stickyAdditionalPrefabInstance);
                            stickyAdditionalPrefabInstance.GetComponentInChildren<FieryPhoenixPurpleShineScript>().startAnimation();
                        }
                    }

                    // Only symbols named in the respin configuration's symbolConfigs are collected
                    // for the respin controller.
                    if (sideExperienceConfig.hasRespinSideExperience && Array.Exists(sideExperienceConfig.respinSideExperienceConfiguration.symbolConfigs, delegate(RespinSymbolConfiguration match) {return match.respinSymbol == symbolData.symbolName; }))
                    {
                        if (symbolData.column != 0)
                        {
                            stickyAnimationsForRespin.Add(stickyAnimationPrefab);
                        }
                    }
                }

                if (symbolData.shouldChangeSymbolForAnimation)
                {
                    IAnimatedSymbol theAnimatedSymbol = null;
                    foreach (PrefabsToNames tempStruct in stickySymbolsPrefabs)
                    {
                        foreach (string symbol in tempStruct.symbolsForPrefab)
                        {
                            if (symbol.Equals(symbolData.symbolName))
                            {
                                // Reads the grid cell, so that cell must have been filled by a
                                // sticky symbol on this spin or an earlier one.
                                theAnimatedSymbol = (IAnimatedSymbol) symbolsToUseAsWinAnimations[symbolData.column][symbolData.row].GetComponent(typeof(IAnimatedSymbol));
                                symbolData.symbol.setAnimatedSymbol(theAnimatedSymbol);
                            }
                        }
                    }

                    
                }

                    // An ending symbol adds its grid object to its reel and keeps its win amount
                    // for the hand-off; a later ending symbol in the same list overwrites that
                    // amount.
                    if (symbolData.reelObject != null && symbolData.shouldEndExperience)
                    {
                        symbolData.reelObject.addReelObject(symbolsToUseAsWinAnimations[symbolData.column][symbolData.row]);
                        winAmount = symbolData.winAmount;
                        shouldEndExperience = true;
                    }
            }

            // Completion always goes through the finish coroutine, even when nothing became
            // sticky.
            StartCoroutine(finishAnimationRoutineForSticky(onCompletion));
        }

        public System.Collections.IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
        {
            yield break;
        }

        /// <summary>
        /// When a respin experience is configured and this spin ends the experience, onCompletion
        /// is handed to the respin controller and not called here. Both lists are then replaced by
        /// new ones, so the controller keeps the old references. Otherwise, after a one-second
        /// delay if any sticky object was created, the side graphics are cleared on an ending spin
        /// and onCompletion runs.
        /// </summary>
        private System.Collections.IEnumerator finishAnimationRoutineForSticky(Action onCompletion)
        {
            bool shouldRunOnCompletion = true;
            if (sideExperienceConfig.hasRespinSideExperience && shouldEndExperience)
            {
                shouldRunOnCompletion = false;
                IRespinAnimator respinAnimationController = (IRespinAnimator)respinObject.GetComponent(typeof(IRespinAnimator));

                yield return StartCoroutine(respinAnimationController.runEndOfExperienceFromStickyExperience(stickyAnimationsForRespin, symbolsToUseAsWinAnimations, onCompletion, winAmount, additionalStickyPrefabs));

                stickyAnimationsForRespin = new List<UnityEngine.GameObject>();
                additionalStickyPrefabs = new List<UnityEngine.GameObject>();
            }

            // The flag is reset after the check below, so that check reads the value set by
            // this experience.
            winAmount = 0;

            if (shouldDelayNextSpinForAnimation)
            {
                yield return StartCoroutine(delayForAnimation());
            }

            // Only for machines without the respin experience; with it, the respin controller ends
            // the side graphics.
            if (stickyAdditionPrefab != null && !sideExperienceConfig.hasRespinSideExperience && shouldEndExperience)
            {
                
                foreach(UnityEngine.GameObject stickyAdditionalPrefabInstance in additionalStickyPrefabs)
                {
                    stickyAdditionalPrefabInstance.GetComponent<StickySymbolSideExperienceAdditionalGraphicsScript>().endAnimation();
                    UnityEngine.Object.Destroy(stickyAdditionalPrefabInstance);
                }
                additionalStickyPrefabs.Clear();
            }

            // Reset after all the checks, so the next spin starts as not ending.
            shouldEndExperience = false;

            if (onCompletion != null && shouldRunOnCompletion)
            {
                onCompletion();
            }
        }

        private System.Collections.IEnumerator delayForAnimation()
        {
            yield return new UnityEngine.WaitForSeconds(1);
        }

        public void setReelSystemForAnimation(ReelSystem reelSystem)
        {
            // Allocated only once, so later calls keep the first grid's size; the number of rows
            // per reel comes from the first reel.
            if (symbolsToUseAsWinAnimations == null)
            {
                symbolsToUseAsWinAnimations = new UnityEngine.GameObject[reelSystem.numberOfReels][];
                for (int a = 0; a < reelSystem.numberOfReels; a++)
                {
                    symbolsToUseAsWinAnimations[a] = new UnityEngine.GameObject[reelSystem.reelsList[0].symbolList.Count];
                }
            }
        }

        public UnityEngine.GameObject[][] getSymbolsForAnimations
        {
            get { return symbolsToUseAsWinAnimations; }
        }

        public void OnSpinEnd()
        {
        }
    }
}
