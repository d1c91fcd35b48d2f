/*
 * Handles the enforced-reel-state experience. HandleResultSymbol marks every result symbol as
 * animatable and links each ENFORCE_REEL_STATE entry to its symbol and reel. The expanded-wild
 * controller, found once at construction, destroys a reel's expanded wilds when that reel stops
 * and resets its animations on Reset.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ReelEnforceReelStateExperience : ISideExperienceOnReel
    {
        private string resourceRequestTag = string.Empty;

        private MachineSettings machineSettings;
        WildExpandedAnimationControllerBase wildExpandedAnimationController;

        private Reel m_reel;

        public ReelEnforceReelStateExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reel)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
            // Looked up once; if none exists in the scene at construction, it stays null and the
            // stop and reset calls do nothing, even if a controller appears later.
            wildExpandedAnimationController = (WildExpandedAnimationControllerBase)UnityEngine.Object.FindObjectOfType(typeof(WildExpandedAnimationControllerBase));
            m_reel = reel;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {

        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // Set for every result symbol, whether or not it carries side-experience data.
            symbol.shouldAnimate = true;
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.ENFORCE_REEL_STATE)
                {
                    // Entries of this type must be EnforceReelStateSymbolData, or the cast throws.
                    var enforceReelStateSymbolData = (EnforceReelStateSymbolData)iSideExperience;
                    enforceReelStateSymbolData.symbol = symbol;
                    enforceReelStateSymbolData.reel = m_reel;
                }
            }
        }

        public void OnReelMovementStop(int reelIndex)
        {
            if (wildExpandedAnimationController != null)
            {
                wildExpandedAnimationController.destroyExpandedWildSymbols(reelIndex);
            }
        }

        public void Reset()
        {
            if (wildExpandedAnimationController != null)
            {
                wildExpandedAnimationController.resetAnimations();
            }
        }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {

        }
        public void HandleStripList(List<Symbol> stripList)
        {
            return;
        }
    }
}
