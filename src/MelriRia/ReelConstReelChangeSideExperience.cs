/*
 * Handles the scatter-change-reel experience. Each SCATTER_CHANGE_REEL_EXPERIENCE entry redraws
 * its symbol to the identifier stored in the entry, except SCATTER_PACK_WILD, and links the symbol
 * and reel to the entry. Reset and OnReelMovementStop look up the scene's
 * ConstReelsChangedSideExperienceAnimationController on each call, then reset its animations or
 * destroy its wild symbols.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ReelConstReelChangeSideExperience : ISideExperienceOnReel
    {
        private string resourceRequestTag = string.Empty;

        private MachineSettings machineSettings;
        private Reel reelObject;

        public ReelConstReelChangeSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reelObject)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
            this.reelObject = reelObject;
        }
        public void OnReelMovementStop(int reelIndex)
        {
            // Searches the scene on every call; with no controller present, stopping does nothing.
            ConstReelsChangedSideExperienceAnimationController constReelsChangedSideExperienceAnimationController = UnityEngine.Object.FindObjectOfType<ConstReelsChangedSideExperienceAnimationController>();
            if (constReelsChangedSideExperienceAnimationController != null)
            {
                constReelsChangedSideExperienceAnimationController.destroyWildSymbols();
            }
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE)
                {
                    var constReelsChangedDuringFreeSpinsSymbolData = (ConstReelsChangedDuringFreeSpinsSymbolData)iSideExperience;
                    // Taken from the entry's own resultSymbolData, not from the symbolData passed
                    // in.
                    var origSymbolIdentifier = constReelsChangedDuringFreeSpinsSymbolData.resultSymbolData.symbolIdentifier;
                    var symbolSpritesByIdList = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbolIdentifier);
                    // A SCATTER_PACK_WILD identifier keeps the symbol as drawn; only the links
                    // below are set.
                    if (origSymbolIdentifier != (int)OddsData.SYMBOLS.SCATTER_PACK_WILD)
                    {
                        symbol.setSymbol(origSymbolIdentifier, symbolSpritesByIdList, machineSettings.HEIGHT_CONFIGURATION);
                    }
                    constReelsChangedDuringFreeSpinsSymbolData.symbol = symbol;
                    constReelsChangedDuringFreeSpinsSymbolData.reel = reelObject;
                }
            }
        }

        public void Reset()
        {
            // Also looked up on each call; a missing controller makes Reset a no-op.
            ConstReelsChangedSideExperienceAnimationController constReelsChangedSideExperienceAnimationController = UnityEngine.Object.FindObjectOfType<ConstReelsChangedSideExperienceAnimationController>();
            if (constReelsChangedSideExperienceAnimationController != null)
            {
                constReelsChangedSideExperienceAnimationController.resetAnimations();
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
