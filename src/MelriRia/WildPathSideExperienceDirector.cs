/*
 * Builds the wild-path win for a spin before the lines are shown; every other hook returns null or
 * false, or does nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class WildPathSideExperienceDirector : ISideExperienceDirector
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
			List<WildPathSideExperienceSymbolData> wildSymbolDataList = new List<WildPathSideExperienceSymbolData>();
			foreach(ResultSymbolData resultSymbolData in symbolList)
			{
				for(int i=0; i<resultSymbolData.sideExperiences.Count; i++)
				{
					if(resultSymbolData.sideExperiences[i].type == SideExperienceDataType.WILD_PATH_EXPERIENCE)
					{
						WildPathSideExperienceSymbolData wildCompassExpSymbolData = (WildPathSideExperienceSymbolData)resultSymbolData.sideExperiences[i];
						wildSymbolDataList.Add(wildCompassExpSymbolData);
					}
				}
			}
			// A win is returned only when at least one symbol carries WILD_PATH_EXPERIENCE data.
			// For example, two such entries among all the reel symbols yield a win holding those
			// two, while none yields null.
			if(wildSymbolDataList.Count > 0)
			{
				// The spin's side-experience wins are passed through unchanged, together with the
				// collected symbol data.
				return new WildPathSideExperienceWin(spinResult.sideExperincesWins, wildSymbolDataList);
			}
			return null;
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
