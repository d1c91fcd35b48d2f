/*
 * Side-experience director that acts only before lines are displayed. It scans every result symbol
 * for additional-free-spins entries and wraps all it finds in one
 * AdditionalFreeSpinsFromSymbolWin. Every other hook returns null or false, or does nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class AdditionalFreeSpinsSymbolDirector : ISideExperienceDirector
	{
		#region Implementation of ISideExperienceDirector

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<ResultSymbolData> actualSymbolResults = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsSideExperienceData = new List<AdditionalFreeSpinsSymbolDataSideExperience>();
			foreach(ResultSymbolData resultSymbol in actualSymbolResults)
			{
				// A symbol may carry several side experiences; each matching entry is added, so
				// one symbol can contribute more than once.
				foreach(ISideExperienceSymbolData symbolSideExperience in resultSymbol.sideExperiences)
				{
					if(symbolSideExperience.type == SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL)
					{
						// The cast relies on entries tagged ADDITIONAL_FREESPINS_FROM_SYMBOL being
						// of this class; any other class with that tag throws
						// InvalidCastException.
						AdditionalFreeSpinsSymbolDataSideExperience symbolData = (AdditionalFreeSpinsSymbolDataSideExperience)symbolSideExperience;
						symbolsSideExperienceData.Add(symbolData);
					}
				}
			}
			// Returns null when no symbol qualifies, so no side win is produced for that spin.
			if(symbolsSideExperienceData.Count > 0)
			{
				return new AdditionalFreeSpinsFromSymbolWin(symbolsSideExperienceData);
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

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		#endregion
	}
}
