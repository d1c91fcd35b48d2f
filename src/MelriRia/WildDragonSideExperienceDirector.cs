/*
 * Turns wild-dragon data attached to result symbols into a single win before paylines are shown.
 * getExperienceWinBeforeLineDisplay gathers every WILD_DRAGON_EXPERIENCE entry from every result
 * symbol into one list and wraps it with the spin's side-experience win total; the other director
 * hooks do nothing, return false or return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class WildDragonSideExperienceDirector : ISideExperienceDirector
	{
		#region ISpinWinningDirector implementation
		
		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
		}
		
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			
			List<WildDragonSideExperienceSymbolData> wildDragonExperienceSymbolDataList = new List<WildDragonSideExperienceSymbolData>();
			foreach (ResultSymbolData symbolData in resultSymbols)
			{
				foreach (ISideExperienceSymbolData sideExperienceSymbolData in symbolData.sideExperiences)
				{
					if (sideExperienceSymbolData.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
					{
						// The type tag is checked first, so the cast runs only on entries marked
						// as wild-dragon data.
						var wildDragonExperienceData = (WildDragonSideExperienceSymbolData)sideExperienceSymbolData;
						wildDragonExperienceSymbolDataList.Add(wildDragonExperienceData);
					}
				}
			}


			// Only a non-empty list produces a win object, so a returned win always carries at
			// least one symbol.
			if (wildDragonExperienceSymbolDataList.Count > 0)
			{
				return new WildDragonSideExperienceWin(spinResult.sideExperincesWins, wildDragonExperienceSymbolDataList);
			}

			return null;
		}
		
		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}
		
		#endregion
	}
}
