/*
 * Raises the odds of the stacked symbol chosen for the symbol odds scatter change before reel
 * symbols are generated, using the symbol data on the first result symbol.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolOddsScatterChangeReelSystem : ISideExperienceReelSystem
	{
		public SymbolOddsScatterChangeReelSystem(string machineTag, MachineSettings machineSettings, ReelSystem reelSystem) {}

		/// <summary>
		/// Uses the first SYMBOL_ODDS_SCATTER_CHANGE entry on results[0]; if there is none,
		/// symbolToShow stays -1 and no dimension changes. A dimension matches when it has the same
		/// identifier, isStack set and a height of 2 to 7. Its odds become the increase divided by
		/// 10 in integer math, so 25 gives 2 and 9 gives 0.
		/// </summary>
		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
		{
			//Get the results symbol to show
			ResultSymbolData firstSymbol = results[0];
			int symbolToShow = -1;
			int oddsIncreaseForSymbol = -1;
			for(int i = 0; i < firstSymbol.sideExperiences.Count; i ++)
			{
				if(firstSymbol.sideExperiences[i].type == SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE)
				{
					symbolToShow = ((SymbolOddsScatterChangeSideExperienceSymbolData)firstSymbol.sideExperiences[i]).ChosenSymbol;
					oddsIncreaseForSymbol = ((SymbolOddsScatterChangeSideExperienceSymbolData)firstSymbol.sideExperiences[i]).OddsIncreaseForSymbol;
					break;
				}
			}

			if(symbolToShow != -1)
			{
				for(int i = 0; i < symbolDimensions.Count; i ++)
				{
					bool isBetweenStackSize = symbolDimensions[i].height >= 2 && symbolDimensions[i].height <= 7;
					bool isSymbolToIncease = ((int)symbolDimensions[i].symbolIdentifier == symbolToShow);
					if(isSymbolToIncease && symbolDimensions[i].isStack && isBetweenStackSize)
					{
						symbolDimensions[i].odds = oddsIncreaseForSymbol / 10;
					}	
				}
			}
		}

		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings) {}
	}
}
