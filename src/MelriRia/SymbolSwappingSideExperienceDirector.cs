/*
 * Before line wins are shown, collects every symbol-swapping pack attached to the spin's result
 * symbols and wraps them into one SymbolSwappingSideExperienceWin for the displayer; the other win
 * positions produce nothing.
 */
using System.Collections.Generic;

namespace MelriRia{
	public class SymbolSwappingSideExperienceDirector : ISideExperienceDirector{
		public SymbolSwappingSideExperienceDirector(){

		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
		
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult){

			List<ResultSymbolData> symbolsInResult = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			List<SymbolSwappingSideExperienceSymbolData> symbolsSideExperienceData = new List<SymbolSwappingSideExperienceSymbolData>();
			// Packs are gathered in the order getResultSymbolsList returns the symbols, and a
			// symbol carrying several packs contributes each one.
			foreach(ResultSymbolData resultData in symbolsInResult){
				foreach(ISideExperienceSymbolData data in resultData.sideExperiences){
					if(data.type == SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE){
						SymbolSwappingSideExperienceSymbolData symbolSwappingSideExperienceData = (SymbolSwappingSideExperienceSymbolData)data;
						symbolsSideExperienceData.Add(symbolSwappingSideExperienceData);
					}
				}
			}

			if(symbolsSideExperienceData.Count > 0){
				// The win carries spinResult.sideExperincesWins as its amount, which the displayer
				// passes on to onWinEnd when the animation ends; when nothing was marked, null is
				// returned instead.
				return new SymbolSwappingSideExperienceWin(spinResult.sideExperincesWins, symbolsSideExperienceData);
			}
			else{
				return null;
			}
		}	

		public IWin getExperienceWinAfterLines(ISpinResult spinResult){
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}
	}
}
