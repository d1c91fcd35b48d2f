/*
 * Turns a spin result into select-const-reel wins for the side experience pipeline. Before line
 * display it gathers the side experience data of that type from every result symbol. After the
 * scatter display it reports a win with no symbols when the spin was in free spins. The other
 * hooks return nothing.
 */
using System.Collections.Generic;

namespace MelriRia {
	public class SelectConstReelByItemSideExperienceDirector:ISideExperienceDirector {
		
		public bool disableSpinEndLines(ISpinResult spinResult) {
			return false;
		}
		
		/// <summary>
		/// Scans symbols in result order and keeps every entry typed SELECT_CONST_REEL. It returns
		/// null when none match. Otherwise the win amount is the spin's side experience total.
		/// </summary>
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult) {
			List<ResultSymbolData> list = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList ();
			
			List<SelectConstReelByItemSideExperienceSymbolData> symbolDataList = new List<SelectConstReelByItemSideExperienceSymbolData> ();
			foreach (ResultSymbolData resultSymbolData in list) {
				foreach (ISideExperienceSymbolData symbolData in resultSymbolData.sideExperiences) {
					if (symbolData.type == SideExperienceDataType.SELECT_CONST_REEL) {
						SelectConstReelByItemSideExperienceSymbolData specialSymbolData = (SelectConstReelByItemSideExperienceSymbolData)symbolData;
						symbolDataList.Add (specialSymbolData);
					}
				}
			}
			

			if (symbolDataList.Count > 0) {
				return new SelectConstReelByItemSideExperienceWin (spinResult.sideExperincesWins, symbolDataList);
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
		
		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition) {
			if(winPosition == SideExperienceWinPosition.AFTER_SCATTER_DISPLAY) {
				SelectConstReelByItemSideExperienceResultData selectConstReelByItemSideExperienceResultData = null;
				// If several entries match, the last one decides.
				foreach (ISideExperienceResultData sideExperienceData in spinResult.resultSet.GetSideExperiencesResultData()) {
					if (sideExperienceData.type == SideExperienceDataType.SELECT_CONST_REEL) {
						selectConstReelByItemSideExperienceResultData = (SelectConstReelByItemSideExperienceResultData)sideExperienceData;
					}
				}
				if (selectConstReelByItemSideExperienceResultData != null && selectConstReelByItemSideExperienceResultData.isInFreeSpins) {
					// The empty symbol list makes both animation passes skip their waits, so
					// completion follows right away.
					return new SelectConstReelByItemSideExperienceWin(spinResult.sideExperincesWins, new List<SelectConstReelByItemSideExperienceSymbolData>());
				}
			}
			return null;
		}
	}
}
