/*
 * Before reel generation, takes the population odds carried by the first result symbol's odds
 * entry and writes them into matching symbol dimensions. Dimensions whose identifier is not listed
 * keep their odds. Population before result placement is left unchanged.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolPopulationOddsReelSystem : ISideExperienceReelSystem
	{
		public SymbolPopulationOddsReelSystem () {}

		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results) {
			// Only results[0] is consulted; an empty array throws IndexOutOfRangeException.
			ResultSymbolData result = results [0];
			foreach (ISideExperienceSymbolData sideExperienceSymbolData in result.sideExperiences) {
				if (sideExperienceSymbolData.type == SideExperienceDataType.SYMBOL_POPULATION_ODDS_DATA) {
					SymbolPopulationOddsSymbolData data = (SymbolPopulationOddsSymbolData)sideExperienceSymbolData;
					List<string> identifiersList = new List<string> (data.SymbolsIdentifiersList);
					for (int i = 0; i < symbolDimensions.Count; i++) {
						// Matching is by exact identifier string against the list built when the
						// odds data was created.
						if (identifiersList.Contains (symbolDimensions[i].itemIdentifier)) {
							symbolDimensions[i].odds = data.getPopulationOdds (symbolDimensions[i].itemIdentifier);
						}
					}
					// Only the first population-odds entry is applied; any later ones are ignored.
					break;
				}
			}
		}

		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)	{}
	}
}
