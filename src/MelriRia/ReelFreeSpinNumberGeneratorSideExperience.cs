/*
 * Links FREE_SPIN_NUMBER_GENERATOR side-experience entries to the symbol and reel they land on, so
 * later code can reach both from the data. The other members do nothing, and shouldAnimateReel
 * always lets the reel spin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelFreeSpinNumberGeneratorSideExperience : ISideExperienceOnReel
    {
        private string m_resourceRequestTag;
        private MachineSettings m_machineSettings;
        private Reel m_reel;

        public ReelFreeSpinNumberGeneratorSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reel)
        {
            m_resourceRequestTag = resourceRequestTag;
            m_machineSettings = machineSettings;
            m_reel = reel;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {

        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR)
                {
                    // Entries of this type must be FreeSpinNumberGeneratorSymbolData, or the cast
                    // throws InvalidCastException.
                    var endFreeSpinsSideExperienceSymbolData = (FreeSpinNumberGeneratorSymbolData)iSideExperience;
                    endFreeSpinsSideExperienceSymbolData.Symbol = symbol;
                    // The reel given at construction, shared by every symbol this handler sees.
                    endFreeSpinsSideExperienceSymbolData.Reel = m_reel;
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
