/*
 * Carries the converted symbols from the director to the display side, with the fixed side-win
 * type SCATTER_CHANGE_REEL_WIN and the amount given at construction.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class ConstReelsChangedDuringFreeSpinsSideExperienceWin : ISideExperienceWin
	{
		public ISpinResult spinResult;
		private long winAmount;
		private List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData;
		
		public ConstReelsChangedDuringFreeSpinsSideExperienceWin(long winAmount, List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData)
		{
			this.symbolsSideExperienceData = symbolsSideExperienceData;
			this.winAmount = winAmount;
		}
		
		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN;
		}
		
		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount()
		{
			return winAmount;
		}

		/// <summary>
		/// The constructor does not set this, so it stays null until assigned.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		
		/// <summary>
		/// Returns a new list on each call, so callers can reorder or trim it without changing the
		/// stored one. The symbol data objects themselves are shared.
		/// </summary>
		public List<ConstReelsChangedDuringFreeSpinsSymbolData> getSymbolsSideExperienceData()
		{
			return new List<ConstReelsChangedDuringFreeSpinsSymbolData>(symbolsSideExperienceData);
		}
	}
}
