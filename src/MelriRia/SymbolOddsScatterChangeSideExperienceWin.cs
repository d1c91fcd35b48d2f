/*
 * Win record for the symbol-odds scatter change side experience. It carries a win amount, its
 * result data and whether it shows after line wins, and its type getters return fixed tags that
 * identify it to the side-experience code.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia{
	public class SymbolOddsScatterChangeSideExperienceWin : ISideExperienceWin
	{
		private List<ISideExperienceResultData> _sideExperienceResultData;
		private long m_winAmount;
		private SymbolOddsScatterChangeSideExperienceResultData data;
		private bool isAfterLineShow = false;
		
		public SymbolOddsScatterChangeSideExperienceWin (long winAmount, SymbolOddsScatterChangeSideExperienceResultData data, bool afterLines)
		{
			m_winAmount = winAmount;
			this.data = data;
			// The after-lines flag can still be changed later through IsAfterLineShow, while the
			// amount and data are set only here.
			this.isAfterLineShow = afterLines;
		}
		
		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return this._sideExperienceResultData;
			}
			set {
				_sideExperienceResultData = value;
			}
		}

		public bool IsAfterLineShow {
			get {
				return isAfterLineShow;
			}
			set {
				isAfterLineShow = value;
			}
		}

		public SymbolOddsScatterChangeSideExperienceResultData getSymbolsSideExperienceData() {			
			return data;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.SYMBOL_ODDS_SCATTER_CHANGE;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount()
		{
			return m_winAmount;
		}
	}
}
