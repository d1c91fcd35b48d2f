/*
 * Side-experience win that carries one spin's symbol-swapping packs and an amount from the
 * director to the displayer.
 */
using System.Collections.Generic;

namespace MelriRia{
	public class SymbolSwappingSideExperienceWin : ISideExperienceWin, IWin{
		private List<ISideExperienceResultData> _sideExperienceResultData;
		private long winAmount;

		private List<SymbolSwappingSideExperienceSymbolData> symbolsSideExperienceData;

		public SymbolSwappingSideExperienceWin(long winAmount, List<SymbolSwappingSideExperienceSymbolData> symbolsSideExperienceData){
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

		/// <summary>
		/// Not set by the constructor, so it stays null until it is assigned.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData{
			get{
				return _sideExperienceResultData;
			}
			set{
				_sideExperienceResultData = value;
			}
		}

		public SIDE_WIN_TYPE getSideWinType (){
			return SIDE_WIN_TYPE.SYMBOL_SWAPPING_WIN;
		}

		public WIN_TYPE getWinType (){
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount(){
			return winAmount;
		}

		public List<SymbolSwappingSideExperienceSymbolData> getSymbolsSideExperienceData(){
			// Returns a new list on each call, so callers can change it without affecting the
			// stored one; the pack objects themselves are shared.
			return new List<SymbolSwappingSideExperienceSymbolData>(symbolsSideExperienceData);
		}
	}
}
