/*
 * Handles sticky symbols for one reel. HandleResultSymbol restores swapped sprites and queues the
 * symbols that become sticky. OnReelMovementStop later plays a short particle on each queued
 * symbol. The queue and the flag are the only state shared between the two calls, and the queue is
 * emptied once the delayed effect has fired.
 */
namespace MelriRia
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ReelStickySymbolsSideExperience : ISideExperienceOnReel
    {
        private string m_resourceRequestTag;
        /// <summary>
        /// Filled by HandleResultSymbol and emptied in the completion handler of the stop tween.
        /// </summary>
        private List<Symbol> symbolsToRunStickyEffectOn = new List<Symbol>(); 

        private Reel reelObject;
        private MachineSettings m_machineSettings;
        
        private bool shouldPlayStopReelSound;
        private AudioClip stickyOnReelSound;
        private GameObject onStickySymbolPrefab;

        public ReelStickySymbolsSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reel)
        {
            m_machineSettings = machineSettings;
            // The particle prefab is loaded only when this setting is on, and OnReelMovementStop
            // checks the same setting before it uses the prefab.
            if (m_machineSettings.data.sideExperiencesConfiguration.enableStickyParticleOnReelStop)
            {
                onStickySymbolPrefab = ResourceManager.sharedManager.LoadPrefab("StickySymbolParticle", resourceRequestTag);
            }
            reelObject = reel;
            m_resourceRequestTag = resourceRequestTag;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var sideExperience in symbolData.sideExperiences)
            {
                if (sideExperience.type == SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE)
                {
                    var stickyData = (StickySymbolsSideExperienceSymbolData)sideExperience;

                    if (stickyData.shouldSwapSprite == true)
                    {
                        //if the symbol should swap, swap the sprite back to the original symbol
                        var symbolIdentifier = stickyData.originalSymbolId;
                        var symbolSpriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS) symbolIdentifier);
                        // The original identifier selects both the sprite names and the symbol id,
                        // so the symbol looks as it did before it was swapped.
                        symbol.setSymbol(symbolIdentifier, symbolSpriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
                        
                    }

                    if (stickyData.shouldBecomeSticky == true)
                    {
                        symbolsToRunStickyEffectOn.Add(symbol);
                        // Records that the next reel stop has queued symbols to decorate.
                        shouldPlayStopReelSound = true;
                    }
                    stickyData.symbol = symbol;
                    // Gives the sticky data its symbol and reel so that later stages can animate
                    // them in place.
                    stickyData.reelObject = reelObject;
                }
            }
        }

        public void OnReelMovementStop(int reelIndex)
        {
            if (shouldPlayStopReelSound)
            {
                var config = new GoTweenConfig();
                // The empty update lambda makes the tween act as a 0.5 s timer for the completion
                // handler.
                var tween = new GoTween(this, 0.5f, config, (tweenRef) => {} );
                
                tween.setOnCompleteHandler( (tweenRef2) => {
                    
                    if (m_machineSettings.data.sideExperiencesConfiguration.enableStickyParticleOnReelStop)
                    {
                        foreach (var symbol in symbolsToRunStickyEffectOn)
                        {
                            // Each particle spawns 5 units lower on z than its symbol and is
                            // destroyed after 0.5 s.
                            var graphics = GameObject.Instantiate(onStickySymbolPrefab, symbol.transform.position + new Vector3(0, 0, -5), Quaternion.identity);
                            GameObject.Destroy(graphics, 0.5f);
                        }
                    }

                    // The list is cleared even when particles are disabled, so queued symbols do
                    // not carry over to the next stop.
                    symbolsToRunStickyEffectOn.Clear();
                } );
                Go.addTween(tween);

                // Reset at once, so a second stop before the tween completes does not start
                // another timer.
                shouldPlayStopReelSound = false;
            }
        }

        public void Reset() { }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
        }

        public void HandleStripList(List<Symbol> stripList) { }
    }
}
