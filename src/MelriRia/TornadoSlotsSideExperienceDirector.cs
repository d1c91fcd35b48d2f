/*
 * Builds Tornado Slots wins from the side-experience data on each result symbol. Before line
 * display, it sorts that data by type into tornado, middle-symbol and sticky-transition lists, and
 * returns a win only when tornado or middle data exist. After lines, it returns a win built with
 * no arguments when any tornado entry has its shuffle flag off. The remaining hooks return null or
 * false or do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class TornadoSlotsSideExperienceDirector : ISideExperienceDirector
	{
		public TornadoSlotsSideExperienceDirector ()
		{
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			List<TornadoSlotsSymbolData> dataList = new List<TornadoSlotsSymbolData>();
			List<TornadoSlotsMiddleSymbolData> middleSymbolsData = new List<TornadoSlotsMiddleSymbolData>();
			List<TornadoSlotsStickyTransitionSymbolData> stickySymbolData = new List<TornadoSlotsStickyTransitionSymbolData>();

			foreach (ResultSymbolData resultSymbol in resultSymbols)
			{
				foreach (var sideExperienceData in resultSymbol.sideExperiences)
				{
					if (sideExperienceData.type == SideExperienceDataType.TORNADO_EXPERIENCE_DATA)
					{
						TornadoSlotsSymbolData data = (sideExperienceData as TornadoSlotsSymbolData);
						dataList.Add(data);
					}
					else if (sideExperienceData.type == SideExperienceDataType.TORNADO_MIDDLE_SYMBOL_DATA)
					{
						TornadoSlotsMiddleSymbolData data = (sideExperienceData as TornadoSlotsMiddleSymbolData);
						middleSymbolsData.Add(data);
					}
					else if (sideExperienceData.type == SideExperienceDataType.TORNADO_STICKY_DATA)
					{
						TornadoSlotsStickyTransitionSymbolData transitionSymbolData = (sideExperienceData as TornadoSlotsStickyTransitionSymbolData);
						stickySymbolData.Add(transitionSymbolData);
					}

				}
			}

			// Sticky data alone does not produce a win; it is only carried along when tornado or
			// middle data are also present.
			if (dataList.Count > 0 || middleSymbolsData.Count > 0)
			{
				// The spin's side-experience win total is passed through as the win amount.
				return new TornadoSlotsSideExperienceWin(spinResult.sideExperincesWins, dataList, middleSymbolsData, stickySymbolData);
			}

			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			bool shouldAddAtAfterWinLines = false;

			List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			foreach (ResultSymbolData resultSymbol in resultSymbols)
			{
				foreach (var sideExperienceData in resultSymbol.sideExperiences)
				{
					if (sideExperienceData.type == SideExperienceDataType.TORNADO_EXPERIENCE_DATA)
					{
						TornadoSlotsSymbolData data = (sideExperienceData as TornadoSlotsSymbolData);
						// A single tornado entry without the shuffle flag is enough to request the
						// after-lines win.
						if(!data.shouldRunSymbolShuffleExperience)
						{
							shouldAddAtAfterWinLines = true;
						}
					}
				}
			}

			if(shouldAddAtAfterWinLines)
			{
				return new TornadoSlotsSideExperienceWin();
			}

			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		/// <summary>
		/// To pass on result data to be displayed.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		/// <param name="win">Win.</param>
		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}
	}
}
