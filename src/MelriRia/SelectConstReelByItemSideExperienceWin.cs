/*
 * Win object for the select-const-reel side experience, holding an amount and the symbol data to
 * animate. The displayer uses the win and side-win type checks to route it to the animation
 * controller. spinResult and SideExperienceResultData are not set by the constructor.
 */
using System.Collections.Generic;

namespace MelriRia {
	public class SelectConstReelByItemSideExperienceWin : ISideExperienceWin, IWin {
		public ISpinResult spinResult;
		private long winAmount;
		private List<SelectConstReelByItemSideExperienceSymbolData> symbolsSideExperienceData;
		List<ISideExperienceResultData> _sideExperienceResultData;
		
		public SelectConstReelByItemSideExperienceWin(long winAmount, List<SelectConstReelByItemSideExperienceSymbolData> symbolsSideExperienceData) {
			this.symbolsSideExperienceData = symbolsSideExperienceData;
			this.winAmount = winAmount;
		}
		
		public SIDE_WIN_TYPE getSideWinType() {
			return SIDE_WIN_TYPE.SELECT_CONST_REEL;
		}
		
		public WIN_TYPE getWinType() {
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount() {
			return winAmount;
		}
		
		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return _sideExperienceResultData;
			}
			set {
				_sideExperienceResultData = value;
			}
		}
		
		/// <summary>
		/// Returns a new list each call, so callers can reorder or trim it without changing the
		/// stored list. The element objects are shared.
		/// </summary>
		public List<SelectConstReelByItemSideExperienceSymbolData> getSymbolsSideExperienceData() {
			return new List<SelectConstReelByItemSideExperienceSymbolData>(symbolsSideExperienceData);
		}
	}
}
