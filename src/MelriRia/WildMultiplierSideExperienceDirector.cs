/*
 * Builds the wild multiplier win for a spin before the lines are shown. It gathers every
 * WILD_MULTIPLIER_EXPERIENCE entry from each result symbol and reads the shared multiplier and the
 * added win amount from the spin's side-experience result data. The other hooks return null or
 * false.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class WildMultiplierSideExperienceDirector : ISideExperienceDirector
	{
		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
		}

		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{

			List<ResultSymbolData> symbolList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

			List<WildMultiplierSideExperienceSymbolData> wildSymbolDataList = new List<WildMultiplierSideExperienceSymbolData>();

			// Both values stay 0 when no matching result data exists, and a win is still returned.
			// The wild multiplier animation controller then skips its animation because the amount
			// is 0.
			long multiplier = 0, winAmount = 0;
			// Symbol data list
			foreach(ResultSymbolData resultSymbolData in symbolList)
			{
				// Side experince data list
				foreach(ISideExperienceSymbolData sideExpSymbolData in resultSymbolData.sideExperiences)
				{
					if(sideExpSymbolData.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE)
					{
						WildMultiplierSideExperienceSymbolData wildMultiplierExpSymbolData = (WildMultiplierSideExperienceSymbolData)sideExpSymbolData;
						wildSymbolDataList.Add(wildMultiplierExpSymbolData);
					}
				}
			}

			foreach(ISideExperienceResultData sideExperienceResultData in spinResult.resultSet.GetSideExperiencesResultData())
			{
				if(sideExperienceResultData.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE)
				{
					multiplier = ((WildMultiplierSideExperienceResultData)sideExperienceResultData).sharedMultiplier;
					winAmount = ((WildMultiplierSideExperienceResultData)sideExperienceResultData).addedWinAmount;
					// Only the first matching result entry is used.
					break;
				}
			}
		
			// The argument order is multiplier, then amount; both are long, so the call would
			// still compile if they were swapped.
			return new WildMultiplierSideExperienceWin(multiplier, winAmount, wildSymbolDataList);
		}

		public IWin getExperienceWinAfterLines (ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}



	}
}
