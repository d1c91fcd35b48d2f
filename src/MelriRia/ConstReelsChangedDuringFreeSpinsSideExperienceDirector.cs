/*
 * Turns the wild conversions marked during result calculation into a side-experience win shown
 * before the line wins. It scans every result symbol for side data of type
 * SCATTER_CHANGE_REEL_EXPERIENCE. It wraps the matches, with the spin's side-experience win
 * amount, in one ConstReelsChangedDuringFreeSpinsSideExperienceWin; the other hooks give nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ConstReelsChangedDuringFreeSpinsSideExperienceDirector : ISideExperienceDirector
	{
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<ResultSymbolData> symbolDataArray = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();


			List<ConstReelsChangedDuringFreeSpinsSymbolData>
				scatterSymbolThatChangeReelSideExperiences = new List<ConstReelsChangedDuringFreeSpinsSymbolData>();
			
			foreach (ResultSymbolData resultSymbolData in symbolDataArray)
			{
				foreach (ISideExperienceSymbolData iSideExperienceSymbolData in resultSymbolData.sideExperiences)
				{
					if (iSideExperienceSymbolData.type
					    == SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE)
					{
						// The cast expects every entry of this type to be
						// ConstReelsChangedDuringFreeSpinsSymbolData. Any other implementation
						// reporting the same type throws InvalidCastException here.
						ConstReelsChangedDuringFreeSpinsSymbolData symbolData =
							(ConstReelsChangedDuringFreeSpinsSymbolData) iSideExperienceSymbolData;

						scatterSymbolThatChangeReelSideExperiences.Add(symbolData);
					}
				}
			}
			
			// Returns null when no symbol was converted, so no win is queued for ordinary spins.
			if (scatterSymbolThatChangeReelSideExperiences.Count > 0)
			{
				return new ConstReelsChangedDuringFreeSpinsSideExperienceWin(spinResult.sideExperincesWins, scatterSymbolThatChangeReelSideExperiences);
			}
			
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}
		
		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
			
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}
	}
}
