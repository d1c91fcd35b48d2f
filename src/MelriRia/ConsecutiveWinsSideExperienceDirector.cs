/*
 * Builds the consecutive-wins win from a spin result, handing the before-lines step to a wild-path
 * director. After the lines, it sorts the consecutive-wins symbol data into symbols to change and
 * build-up symbols. It pairs these with the streak and free-spin state from the result set's first
 * consecutive-wins data. Position-based wins and extra win data are not produced.
 */
using System.Collections.Generic;

namespace MelriRia 
{
	public class ConsecutiveWinsSideExperienceDirector : ISideExperienceDirector 
	{
		private WildPathSideExperienceDirector wildPathSideExperienceDirector;

		public ConsecutiveWinsSideExperienceDirector()
		{
			wildPathSideExperienceDirector = new WildPathSideExperienceDirector();
		}

		#region ISideExperienceDirector implementation
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return wildPathSideExperienceDirector.getExperienceWinBeforeLineDisplay(spinResult);
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			// A symbol can land in both lists when it is marked both to change and as a build-up
			// symbol.
			List<ResultSymbolData> symbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			List<ConsecutiveWinsSideExperienceSymbolData> symbolsSideExperienceData = new List<ConsecutiveWinsSideExperienceSymbolData>();
			List<ConsecutiveWinsSideExperienceSymbolData> buildSymbolsSideExperience = new List<ConsecutiveWinsSideExperienceSymbolData>();
			foreach(ResultSymbolData resultSymbolData in symbolsList)
			{
				foreach(ISideExperienceSymbolData sideExperienceSymbolData in resultSymbolData.sideExperiences)
				{
					if(sideExperienceSymbolData.type == SideExperienceDataType.CONSECUTIVE_WINS)
					{
						ConsecutiveWinsSideExperienceSymbolData data = (ConsecutiveWinsSideExperienceSymbolData) sideExperienceSymbolData;
						if(data.ShouldChange)
						{
							symbolsSideExperienceData.Add(data);
						}

						if(data.IsBuildUpSymbol)
						{
							buildSymbolsSideExperience.Add(data);
						}
					}
				}
			}
			
			// Only the first consecutive-wins entry is used. With none, no win is returned, even
			// if symbols were gathered.
			foreach(ISideExperienceResultData sideExperienceResultData in spinResult.resultSet.GetSideExperiencesResultData())
			{
				if(sideExperienceResultData.type == SideExperienceDataType.CONSECUTIVE_WINS)
				{
					ConsecutiveWinsSideExperienceResultData data = (ConsecutiveWinsSideExperienceResultData) sideExperienceResultData;
					return new ConsecutiveWinsWin(data.WinningStreak, data.IsInFreeSpins, symbolsSideExperienceData, buildSymbolsSideExperience);
				}
			}
			
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}
		#endregion
	}
}
