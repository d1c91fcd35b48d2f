/*
 * Builds the side-bar win for a spin before line wins are shown. It gathers the per-symbol
 * side-bar data from every result symbol, then pairs it with the first side-bar result data in the
 * result set. The other hooks do nothing or return null, so this is the only point where the
 * director produces a win.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia{
	public class SymbolSideBarSideExperienceDirector : ISideExperienceDirector {
		
		public bool disableSpinEndLines (ISpinResult spinResult) {
			return false;
		}	
        
        public void addExperienceDataToWin(ISpinResult spinResult, IWin win){ }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult){
			
			List<SymbolSideBarSideExperienceData> symbolsSideExperienceData = new List<SymbolSideBarSideExperienceData>();
			
			SymbolsArray symbolsArray = spinResult.resultSet.actualSymbolsArray;
			
			List<ResultSymbolData> resultSymbolsList = symbolsArray.getResultSymbolsList();

			foreach(ResultSymbolData resultSymbolData in resultSymbolsList){
				foreach(ISideExperienceSymbolData sideExperienceSymbolData in resultSymbolData.sideExperiences){
					if(sideExperienceSymbolData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE){
						symbolsSideExperienceData.Add((SymbolSideBarSideExperienceData)sideExperienceSymbolData);
					}
				}
			}
			
			// Returns null when the result set has no side-bar entry, even if symbols carried
			// side-bar data; only the first matching entry is used.
			List<ISideExperienceResultData> sideExperiences = spinResult.resultSet.GetSideExperiencesResultData();
			
			foreach (ISideExperienceResultData sideExperience in sideExperiences){
				if(sideExperience.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE) {
					SymbolSideBarSideExperienceResultData SymbolSideBarSidExperienceResultData = (SymbolSideBarSideExperienceResultData) sideExperience;
					return new SymbolSideBarSideExperienceWin(SymbolSideBarSidExperienceResultData.data, symbolsSideExperienceData);
				}
			}

			return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult){ return null; }
        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition) { return null; }
    }
}
