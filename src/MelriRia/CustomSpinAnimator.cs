/*
 * Spins 3D reel strips for a slot machine by tweening each strip's rotation with GoKit, and sets
 * up the symbols shown on them. Construct must run before animateSpin; animateSpin loads the
 * result and starts a tween for each reel that should move. Each reel's tween chain ends in
 * onReelFinishAnimation, which raises onAnimationEnd once every reel's flag in
 * reelsEndMovementFlags is set. When bonus symbols appear on reels 1 and 2, later reels spin
 * longer and an anticipation frame shows while they spin.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class CustomSpinAnimator : MonoBehaviour, ISpinAnimator
    {
        [SerializeField]
        GameObject[] m_SymbolStrip;
        /// <summary>
        /// One list of symbol components per reel, indexed in the same order as m_SymbolStrip.
        /// </summary>
        List<List<FortuneFrenzySymbol>> m_PopulationSymbols;

        [SerializeField]
        ReelPopulationSymbols[]             m_ReelPopulationSymbols;
        /// <summary>
        /// Main spin tween of each reel, kept so that StopReelAnimation can complete it early.
        /// </summary>
        private AbstractGoTween[]           m_ReelsTweens;
        /// <summary>
        /// True once a reel has stopped, or when the reel is not animated this spin;
        /// allReelsHaveFinishedAnimation reads these flags.
        /// </summary>
        private bool[]                      reelsEndMovementFlags;

        private Custom3DReelSystem          m_ReelSystem;

        /// <summary>
        /// The spin axis. Rotation values are multiples of this vector, so its sign sets the spin
        /// direction.
        /// </summary>
        private Vector3                     m_ReelRotationAxis = Vector3.back;
        private MachineSettings             m_MachineSettings;
        private bool                        m_IsAnimated;

        private ISpinResult                 m_previousSpinResult;
        private ISpinResult                 m_currentSpinResult;

        [SerializeField] AudioClip          m_ReelStopSound;       
        [SerializeField] FrenzyFortuneSymbolMeshDefiniton[] m_SymbolMeshDefinitons = new FrenzyFortuneSymbolMeshDefiniton[0];        
        [SerializeField] GameObject         m_AnticipationFramePrefab;
        /// <summary>
        /// Set when at least two bonus symbols are found, and cleared only after every reel has
        /// finished.
        /// </summary>
        bool                                m_PendingBonusWin;
        GameObject                          m_ActiveAnticipationFrameObject;

        [Serializable]
        public class FrenzyFortuneSymbolMeshDefiniton
        {
            public string                   symbolName;
            public Mesh                     mesh;
            public Material                 material;
        }

        /// <summary>
        /// Matches the item identifier against symbolName. If no entry matches, the base mesh
        /// renderer is hidden instead of keeping a stale mesh.
        /// </summary>
        void updateSymbolMesh(string symbolIdentifier, FortuneFrenzySymbol symbol)
        {
            var mesh = Array.Find(m_SymbolMeshDefinitons, m => m.symbolName == symbolIdentifier);
            if (mesh != null)
            {
                symbol.m_BaseMeshHolder.sharedMesh = mesh.mesh;
                symbol.m_BaseMeshRenderer.sharedMaterial = mesh.material;
                symbol.m_BaseMeshRenderer.enabled = true;
            }
            else
            {
                symbol.m_BaseMeshRenderer.enabled = false;
            }
        }
        
        #region MonoBehavioujr
        // Use this for initialization
        public void Awake()
        {
            //add all the population symbols to a list so we can easily access them
            m_PopulationSymbols = new List<List<FortuneFrenzySymbol>>();
            // Serialized lists win when present. Otherwise, each child of a strip must carry a
            // FortuneFrenzySymbol, in child order.
            if (m_ReelPopulationSymbols != null && m_ReelPopulationSymbols.Length > 0)
            {
                for (int i = 0; i < m_ReelPopulationSymbols.Length; i++)
                {
                    m_PopulationSymbols.Add(m_ReelPopulationSymbols[i].symbolList);
                }
            }
            else
            {
                for (int i = 0; i < m_SymbolStrip.Length; i++)
                {
                    m_PopulationSymbols.Add(new List<FortuneFrenzySymbol>());
                    for(int j = 0; j < m_SymbolStrip [i].transform.childCount; j++)
                    {
                        m_PopulationSymbols[i].Add(m_SymbolStrip[i].transform.GetChild(j).GetComponent<FortuneFrenzySymbol>());
                    }
                }
            }
        }

        void Start()
        {

        }
        #endregion

        #region ISpinAnimator
        public void Construct(ReelSystem reelSystem, MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
            // Throws InvalidCastException for any reel system that is not a Custom3DReelSystem.
            // Both arrays get one slot per reel.
            m_ReelSystem = (Custom3DReelSystem)reelSystem;
            reelsEndMovementFlags = new bool[m_ReelSystem.numberOfReels];
            m_ReelsTweens = new AbstractGoTween[m_ReelSystem.numberOfReels];
            resetFalgsForStopSpin();
        }

        public Action<Symbol> onSymbolStoppedOnReel { get; set; }
        public Action onAnimationEnd { get; set; }

        public void animateSpin(ISpinResult spinResult,SPIN_SPEED_SETTINGS speed)
        {
            m_ReelSystem.Reset();
            m_ReelSystem.loadSpin(spinResult);
            m_currentSpinResult = spinResult;
            for (int r = 0; r < m_ReelSystem.numberOfReels; r++)
            {
                resetSymbolsInStrip(r);
                // A reel that should not move is marked finished at once and populated with 0, so
                // it never blocks the end-of-spin check.
                if (!m_ReelSystem.reelsList[r].shouldAnimateReel(r,m_previousSpinResult,m_currentSpinResult))
                {
                    reelsEndMovementFlags[r] = true;
                    m_ReelSystem.populateStrip(r, 0);
                }
                else
                {
                    m_ReelSystem.populateStrip(r, m_ReelSystem.getPopulatedSymbolsForReel(r));
                }
            }
            animateAllReels(speed == SPIN_SPEED_SETTINGS.QUICK);
        }

        void animateAllReels(bool isQuickSpin)
        {
            var bonusCount = 0;
            ResultSymbolData[][] allreelsResult = m_ReelSystem.GetsymbolsToLoad().resultSymbols;
            // Counts bonus symbols only from index 1 up to Length-3; with 5 reels, that covers
            // reels 1 and 2.
            for(var i = 1; i < allreelsResult.Length - 2; i++)
            {
                for(int j = 0; j < allreelsResult[i].Length; j++)
                {
                    if (allreelsResult[i][j].IsOfType(OddsData.SYMBOLS.BONUS))
                        bonusCount++;
                }
            }

            if (bonusCount >= 2)
            {
                m_PendingBonusWin = true;
            }
            m_IsAnimated = true;
            for (int i = 0; i < m_ReelSystem.numberOfReels; i++)
            {
                if (m_ReelSystem.reelsList[i].shouldAnimateReel(i,m_previousSpinResult,m_currentSpinResult))
                {//Only postpone if the reel will be animated anyway
                
                    resetReelFalgForStopSpin(i);
                    animateReelCoroutine(i,isQuickSpin);
                }
            }
        }

        /// <summary>
        /// Despite its name, this method only builds tweens and starts no coroutine. Each
        /// population symbol takes its sprites, symbol id and mesh from the reel's SymbolDimensions
        /// at the same index.
        /// </summary>
        private void animateReelCoroutine(int reelIndex,bool isQuickSpin)
        {
            List<string> symbolSprites = null;

            //Set up symbol skins
            SymbolDimensions[] reelDimensions = m_ReelSystem.SymbolDimensionsDict[reelIndex];
            for (int i = 0; i < m_PopulationSymbols[reelIndex].Count; i++)
            {
                SymbolDimensions dim = reelDimensions[i];
                symbolSprites = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(dim.symbolIdentifier, dim.itemIdentifier);
                m_PopulationSymbols[reelIndex][i].setSymbol((int)dim.symbolIdentifier, symbolSprites, m_MachineSettings.HEIGHT_CONFIGURATION);
                updateSymbolMesh(dim.itemIdentifier, m_PopulationSymbols[reelIndex][i]);
            }

            // Reels 3 and up get 3 extra seconds during a pending bonus, so they stop after the
            // anticipation frame appears.
            float spinTime = isQuickSpin ? 0.5f : 1.5f;
            //edit the spin time for the Fortune & Frenzy symbols. Delay the.
            //In Fortune&Frenzy we can have a bonus symbol
            if(reelIndex >= 3)
            {
                if(m_PendingBonusWin)
                {
                    spinTime += 3;
                }
            }

            float reelStopOffset = 10;
            float wholeReelAngle = 90;

            //calculate the new spin values using animation cureves

            float differentialMoveAmount = 360 * spinTime + reelIndex * wholeReelAngle;
            float differentialSpinTime = isQuickSpin ? 0.75f : 1.0f;
            // Example, reel 1 at normal speed: the move is 360*1.5 + 1*90 = 630 degrees over 1.5 +
            // 0.25 - 10/360 ≈ 1.72 s. Later reels turn further and for longer, so they stop one
            // after another.
            float differentialSpinDelay = differentialSpinTime * spinTime + reelIndex * differentialSpinTime * (wholeReelAngle / 360) - differentialSpinTime * (reelStopOffset / 360);
            // The strip starts 10 degrees short of rest. Go.from spins it from the large offset
            // back to this angle, and the settle tween then adds the last 10 degrees relative to
            // it, ending at 0.
            m_SymbolStrip[reelIndex].transform.localRotation = Quaternion.Euler(m_ReelRotationAxis * -reelStopOffset);

            GoTween goTweenIn = Go.from(m_SymbolStrip[reelIndex].transform, differentialSpinDelay, new GoTweenConfig().localEulerAngles(m_ReelRotationAxis * differentialMoveAmount)
            .onComplete(delegate (AbstractGoTween t)
            {
                    // The callback uses t.id instead of the loop variable. The id is the reel
                    // index, set through setId and again below.
                    SoundManager.sharedManager().playEffectAndBlockForInterval(m_ReelStopSound, "Reel_Stop", 0.02f);
                //ANIMATION WITH CURVE
                Go.to(m_SymbolStrip[t.id].transform, 0.15f, new GoTweenConfig().eulerAngles(m_ReelRotationAxis * reelStopOffset, true).setEaseType(GoEaseType.SineOut)
                .onComplete(delegate (AbstractGoTween _t)
                {
                    //end of animatino 
                    m_ReelsTweens[t.id].destroy();
                    reelsEndMovementFlags[t.id] = true;
                    onReelFinishAnimation(t.id);
                }));
                //END OF ANIMATION WITH CURVE

                if (onSymbolStoppedOnReel != null)
                {
                    // Listeners are notified as soon as the main spin ends, before the 0.15 s
                    // settle finishes, for the first reelLengths entries of the reel's symbol
                    // list.
                    int symbolCount = m_MachineSettings.MACHINE_TABLE_DIMENSIONS.reelLengths[t.id];
                    for (int i = 0; i < symbolCount; i++)
                    {
                        Symbol symbol = m_ReelSystem.reelsList[t.id].symbolList[i];
                        onSymbolStoppedOnReel(symbol);
                    }
                }
            }).setId(reelIndex));
            goTweenIn.id = reelIndex;
            m_ReelsTweens[reelIndex] = goTweenIn;
        }

        /// <summary>
        /// Completing the tween jumps it to its end and runs its onComplete, so the settle tween,
        /// the sound and the symbol notifications still happen. The second argument is not read.
        /// </summary>
        public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
        {
            if(currentReelCanBeStopped(reelIndex))
                m_ReelsTweens[reelIndex].complete(); //stop and the animation is finished
            else
                return;
        }

        public bool CanStopReelAnimation(int reelIndex)
        {
            return currentReelCanBeStopped(reelIndex);
        }

        public bool IsAnimatingSpin()
        {
            return m_IsAnimated;
        }

        public void handleInitialresultSetData(ResultSet resultSet)
        {
            // Each reel's first slots show the actual result meshes. Any slots left over get a
            // random regular symbol, because Random.Range with ints excludes the upper bound.
            for (int i = 0; i < m_ReelSystem.reelsList.Count; i++)
            {
                //get the result data for the reel
                ResultSymbolData[] currentResultFlatArray = resultSet.actualSymbols[i];
                int symbIndex = 0;
                for (; symbIndex < currentResultFlatArray.Length; symbIndex++)
                {
                    updateSymbolMesh(currentResultFlatArray[symbIndex].itemIdentifier, m_PopulationSymbols[i][symbIndex]);
                }
                //populate the remaining symbols
                for (; symbIndex < m_PopulationSymbols[i].Count; symbIndex++)
                {
                    //Choose a random regular symbol to be displayed
                    SymbolDimensions randomSymbol = m_MachineSettings.HEIGHT_CONFIGURATION.regularSymbols[UnityEngine.Random.Range(0, m_MachineSettings.HEIGHT_CONFIGURATION.regularSymbols.Length)];

                    //Get all the data needed for the symbol
                    List<string> symbolSprites = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(randomSymbol.symbolIdentifier, randomSymbol.itemIdentifier);

                    //Set up all the symbol's data
                    m_PopulationSymbols[i][symbIndex].setSymbol((int)randomSymbol.symbolIdentifier, symbolSprites, m_MachineSettings.HEIGHT_CONFIGURATION);
                    updateSymbolMesh(randomSymbol.itemIdentifier, m_PopulationSymbols[i][symbIndex]);
                }
            }
        }
        #endregion
        
        #region Response Methods
        bool currentReelCanBeStopped(int reelIndex)
        {
            // Only a stored tween in the Initialized state can be stopped; once it is destroyed in
            // the settle callback, the reel can no longer be stopped.
            return m_ReelsTweens[reelIndex] != null && m_ReelsTweens[reelIndex].state == GoTweenState.Initialized;
        }

        /// <summary>
        /// Order of checks: when every reel is done, the frame is removed and the bonus flag
        /// cleared. Otherwise, reel 2 finishing during a pending bonus spawns the frame, and reel 3
        /// finishing removes it.
        /// </summary>
        void onReelFinishAnimation(int reelIndex)
        {
            reelsEndMovementFlags[reelIndex] = true;
            if (allReelsHaveFinishedAnimation())
            {
                // Destroy anticipation frame if it exists
                if(m_ActiveAnticipationFrameObject)
                    GameObject.Destroy(m_ActiveAnticipationFrameObject);
                m_PendingBonusWin = false;
                if (onAnimationEnd != null)
                {
                    // The previous result, which shouldAnimateReel compares against, is only
                    // updated when an onAnimationEnd listener is set.
                    m_previousSpinResult = m_currentSpinResult;
                    m_IsAnimated = false;
                    onAnimationEnd();
                }
            }
            else if (reelIndex == 2 && m_PendingBonusWin)
            {            
                // Spawn an anticipation frame because we are in bonus game and we are on the second reel
                var currentScreenAnticipationFrame = GameObject.Instantiate(m_AnticipationFramePrefab);
                // Parented to this object's parent with its world position kept, so it sits beside
                // the reels rather than under this animator.
                currentScreenAnticipationFrame.transform.SetParent(transform.parent, true);

                m_ActiveAnticipationFrameObject = currentScreenAnticipationFrame;
            }

            
            // Destroy anticipation frame when it reaches the end
            if (reelIndex == 3 && m_ActiveAnticipationFrameObject)
                GameObject.Destroy(m_ActiveAnticipationFrameObject);
        }
        #endregion

        #region Utilities
        private void resetFalgsForStopSpin()
        {
            for (int i = 0; i < reelsEndMovementFlags.Length; i++)
            {
                resetReelFalgForStopSpin(i);
            }
        }

        void resetReelFalgForStopSpin(int reelIndex)
        {
            reelsEndMovementFlags[reelIndex] = false;
        }

        /// <summary>
        /// Returns true for an empty flag array, that is, for a machine with no reels.
        /// </summary>
        bool allReelsHaveFinishedAnimation()
        {
            bool res = true;
            for (int i = 0; i < reelsEndMovementFlags.Length; i++)
            {
                if (!reelsEndMovementFlags[i])
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        void resetSymbolsInStrip(int index)
        {
            // Only serialized population lists are reset; strips built from child objects in Awake
            // are skipped.
            if(m_ReelPopulationSymbols != null && m_ReelPopulationSymbols.Length > 0)
            {
                for (int i = 0; i < m_ReelPopulationSymbols[index].symbolList.Count; i++)
                {
                    m_ReelPopulationSymbols[index].symbolList[i].Reset();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Wraps one reel's list so that the inspector can show a list per reel; Unity does not
    /// serialize nested lists directly.
    /// </summary>
    [Serializable]
    public class ReelPopulationSymbols
    {
        public List<FortuneFrenzySymbol> symbolList = new List<FortuneFrenzySymbol>();
    }
}
