/*
 * Links the reel and the displayed symbol into additional-free-spins side-experience data. For
 * each result symbol, every entry of type ADDITIONAL_FREESPINS_FROM_SYMBOL receives both, so later
 * code can animate from them. The other members do nothing, and shouldAnimateReel always lets the
 * reel spin.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * This script is responsible for handling additional free spins won from symbols.
 */
namespace MelriRia
{
    public class ReelAdditionalFreeSpinsFromSymbol : ISideExperienceOnReel
    {
        /// <summary>
        /// Reel that owns the symbols handed to HandleResultSymbol, given once at construction.
        /// </summary>
        private Reel reelObject;
        public ReelAdditionalFreeSpinsFromSymbol(Reel reelObject)
        {
            this.reelObject = reelObject;

        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {

        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL)
                {
                    // Entries of this type must be AdditionalFreeSpinsSymbolDataSideExperience,
                    // otherwise the cast throws InvalidCastException.
                    var symbolDataSideExperience = (AdditionalFreeSpinsSymbolDataSideExperience)iSideExperience;
                    symbolDataSideExperience.Symbol = symbol;
                    symbolDataSideExperience.ReelObject = reelObject;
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

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {

        }
        public void HandleStripList(List<Symbol> stripList)
        {
            return;
        }
    }
}
