/*
 * Turns Thunder Cat data on the result symbols into a win shown before paylines. Every Thunder Cat
 * entry becomes a blackout candidate, and those flagged ShouldExpand are also collected for
 * expansion. addExperienceDataToWin copies the spin's Thunder Cat result data onto a win. The
 * after-lines and per-position hooks return null, and spin-end lines are never disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ThundercatSideExperienceDirector : ISideExperienceDirector
	{
		public ThundercatSideExperienceDirector ()
		{
		}

		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{
			List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList ();
			List<ThunderCatSideExperienceSymbolData> dataList = new List<ThunderCatSideExperienceSymbolData> ();

			// Holds all Thunder Cat entries, while dataList holds only the expanding subset. For
			// example, with 5 entries of which 2 expand, the win gets 2 to expand and 5 to black
			// out.
			List<ThunderCatSideExperienceSymbolData> experienceDataList = new List<ThunderCatSideExperienceSymbolData> ();
			foreach (ResultSymbolData resultSymbol in resultSymbols) {
				foreach (var sideExperienceData in resultSymbol.sideExperiences) {
					if (sideExperienceData.type == SideExperienceDataType.THUNDERCAT_DATA) {
						ThunderCatSideExperienceSymbolData data = (sideExperienceData as ThunderCatSideExperienceSymbolData);
						experienceDataList.Add (data);

						if (data.ShouldExpand) {
							dataList.Add (data);
						}
					}
				}
			}

			if(experienceDataList.Count > 0 || dataList.Count > 0)
			{
				// The expand list is passed first and the full list second, matching the
				// constructor's parameter order.
				return new ThundercatSideExperienceWin (dataList, experienceDataList);
			}

			// A spin with no Thunder Cat data produces no side-experience win.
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

		/// <summary>
		/// To pass on result data to be displayed.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		/// <param name="win">Win.</param>
		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
			List<ISideExperienceResultData> seResultData = spinResult.resultSet.GetSideExperiencesResultData ();
			// A fresh list replaces whatever the win held, and null entries and other
			// side-experience types are skipped.
			win.SideExperienceResultData = new List<ISideExperienceResultData> ();
			foreach (var resultData in seResultData) {
				if (resultData != null && resultData.type == SideExperienceDataType.THUNDERCAT_DATA) {
					win.SideExperienceResultData.Add (resultData);
				}
			}
		}

		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}
	}
}
