/*
 * Holds one sticky-symbol win created by the director, with its display position, reel system,
 * amount, line win, optional result data and per-cell entries. Its win type and side-win type are
 * fixed, so the displayer's type checks pass for it and it can be cast back to this class.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class StickySymbolsSideExperienceWin:ISideExperienceWin, IWin
	{
		private long winAmount;
		private List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData;
		public ReelSystem reelSystem;

		/// <summary>
		/// result_data may be null; the director passes whatever its lookup found.
		/// </summary>
		public StickySymbolsSideExperienceWin(SideExperienceWinPosition position, long winAmount, List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, ReelSystem reelSystem, long line_win, StickySymbolResultData result_data = null)
		{
			this.position = position;
			this.reelSystem = reelSystem;
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
			this.lineWin = line_win;
			this.resultData = result_data;
		}

		public SideExperienceWinPosition position {get; private set;}

		public long lineWin {get; private set;}

		public StickySymbolResultData resultData {get; private set;}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.STICKY_SYMBOLS_WIN;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			return winAmount;
		}

		private List<ISideExperienceResultData> _sideExperienceResultData;

		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return this._sideExperienceResultData;
			}
			set {
				this._sideExperienceResultData = value;
			}
		}

		public List<StickySymbolsSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			// Returns a new list, so callers can add or remove entries without changing the stored
			// list, though the entries themselves are shared.
			return new List<StickySymbolsSideExperienceSymbolData>(this.symbolsSideExperienceData);
		}
	}
}
