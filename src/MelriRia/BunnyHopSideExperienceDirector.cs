/*
 * Produces the bunny-hop win after line wins, by pairing the spin's BUNNY_HOP_DATA result data
 * with the first in-view symbol that carries a bunny-hop marker. The other hooks return null or
 * false, or do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class BunnyHopSideExperienceDirector : ISideExperienceDirector
	{
		#region ISideExperienceDirector implementation

		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines (ISpinResult spinResult)
		{
			List<ISideExperienceResultData> resultData = spinResult.resultSet.GetSideExperiencesResultData();
			BunnyHopSideExperienceResultData bunnyResultData = resultData.Find(x => x.type == SideExperienceDataType.BUNNY_HOP_DATA) as BunnyHopSideExperienceResultData;
			BunnyHopSideExperienceSymbolData currentBunny = null;
			// Walks only the symbols within the grid dimensions and stops at the first bunny
			// marker, so any later markers are ignored. currentBunny stays null when no symbol has
			// one.
			List<ResultSymbolData> resultSymbolData = spinResult.resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
			foreach (ResultSymbolData item in resultSymbolData)
			{
				currentBunny = item.sideExperiences.Find(x => x.type == SideExperienceDataType.BUNNY_HOP_DATA) as BunnyHopSideExperienceSymbolData;
				if(currentBunny != null)
				{
					break;
				}
			}
			// Only the result data decides whether a win exists. The win can therefore carry a
			// null symbol when no marker was found on the reels.
			if(bunnyResultData != null)
			{
				return new BunnyHopSideExperienceWin(bunnyResultData, currentBunny);
			}
			return null;
		}

		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
			
		}

		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}

		#endregion
	}
}
