/*
 * Raises the odds of one symbol before reel symbols are generated, when the first result carries
 * an odds-table-change side experience. Only results[0] is consulted, and an empty array throws.
 * The first matching side experience is used and the loop stops. Every symbol dimension whose
 * identifier equals the picked table's reelSymbol gains 3, so odds of 5 become 8. The population
 * hook does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class OddsTableChangeForFreeSpinsReelSystem : ISideExperienceReelSystem
    {
        MachineSettings m_MachineSettings;

        public OddsTableChangeForFreeSpinsReelSystem(MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
        }

        public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
        {
            var slot = results[0];
            for (int i = 0; i < slot.sideExperiences.Count; i ++)
            {
                if (slot.sideExperiences[i].type == SideExperienceDataType.ODDS_TABLE_CHANGE_DATA)
                {
                    string identifier = ((OddsTableChangeForFreeSpinsSymbolData)slot.sideExperiences[i]).pickedTable.reelSymbol;
                    foreach (var symbolDim in symbolDimensions)
                    {
                        if (symbolDim.itemIdentifier == identifier)
                        {
                            // The change is applied to the list's entries in place.
                            symbolDim.odds += 3;
                        }
                    }
                    break;
                }
            }
        }

        public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
        {
        }
    }
}
