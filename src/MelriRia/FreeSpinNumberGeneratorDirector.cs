/*
 * Builds the free-spin number generator win for a spin. Before lines are shown, it collects every
 * FREE_SPIN_NUMBER_GENERATOR entry from each result symbol's side experiences into one
 * FreeSpinNumberGeneratorWin, or returns null when there are none. The other director hooks return
 * null or false, or do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class FreeSpinNumberGeneratorDirector : ISideExperienceDirector 
    {
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

        public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
        {
			List<ResultSymbolData> resultSymbols =  spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

			List<FreeSpinNumberGeneratorSymbolData> symbolDataList = new List<FreeSpinNumberGeneratorSymbolData>();
			foreach(ResultSymbolData resultSymbol in resultSymbols)
			{
				foreach(ISideExperienceSymbolData sideExperience in resultSymbol.sideExperiences)
				{
					if(sideExperience.type == SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR)
					{
						// The cast depends on the type tag matching the data's class.
						FreeSpinNumberGeneratorSymbolData symbol = (FreeSpinNumberGeneratorSymbolData)sideExperience;
						symbolDataList.Add(symbol);
					}
				}
			}
			if (symbolDataList.Count > 0)
			{
				return new FreeSpinNumberGeneratorWin(symbolDataList);
			}

            return null;

        }
        public IWin getExperienceWinAfterLines (ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
        {
        }
        public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }
    }
}
