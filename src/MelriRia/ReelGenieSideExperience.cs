/*
 * Handles the genie experience. For each GENIE_SIDE_EXPERIENCE entry, the displayed symbol is
 * redrawn as OrigSymbolIdentifier with all of its sprite names when IsNeedsToBeChanged is set. The
 * symbol is always linked to the entry, but no reel is. The other members do nothing, and
 * shouldAnimateReel always lets the reel spin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelGenieSideExperience : ISideExperienceOnReel
    {
        private string m_resourceRequestTag;
        private MachineSettings m_machineSettings;

        public ReelGenieSideExperience(string resourceRequestTag, MachineSettings machineSettings)
        {
            m_resourceRequestTag = resourceRequestTag;
            m_machineSettings = machineSettings;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {

        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE)
                {
                    // Entries of this type must be GenieSideExperienceSymbolData, or the cast
                    // throws.
                    var genieSideExperienceSymbolData = (GenieSideExperienceSymbolData)iSideExperience;
                    if (genieSideExperienceSymbolData.IsNeedsToBeChanged)
                    {
                        var origSymbolIdentifier = genieSideExperienceSymbolData.OrigSymbolIdentifier;
                        var symbolSpritesByIdList = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbolIdentifier);
                        // Uses the full sprite list for the original identifier, with no "_wild"
                        // suffix.
                        symbol.setSymbol(origSymbolIdentifier, symbolSpritesByIdList, m_machineSettings.HEIGHT_CONFIGURATION);
                    }
                    // Linked whether or not the symbol was redrawn, so the entry always points at
                    // the displayed symbol.
                    genieSideExperienceSymbolData.Symbol = symbol;
                }
            }
        }

        public void Reset()
        {

        }
        public void OnReelMovementStop(int reelIndex)
        {
        }
        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            return true;
        }
        public void HandleStripList(List<Symbol> stripList)
        {
            return;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {

        }
    }
}
