/*
 * Carries a wild multiplier side-experience result: the added win amount, the shared multiplier
 * and the wild symbol data that the animation controller plays over. It always reports
 * SIDE_EXPERIENCE with side type MULTIPLIER_WILDS_WIN, and the displayer relies on this before
 * casting.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class WildMultiplierSideExperienceWin : ISideExperienceWin
	{
		private long winAmount;
		public long sharedMultiplier;
		private List<WildMultiplierSideExperienceSymbolData> symbolsSideExperienceData;

		public WildMultiplierSideExperienceWin(long sharedMultiplier, long winAmount, List<WildMultiplierSideExperienceSymbolData> symbolsSideExperienceData)
		{
			this.sharedMultiplier = sharedMultiplier;
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN;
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
				return _sideExperienceResultData;
			} 
			set {
				_sideExperienceResultData = value;
			}
		}

		public List<WildMultiplierSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			// Returns a fresh copy of the list on each call; the entries themselves are shared
			// with the stored list.
			return new List<WildMultiplierSideExperienceSymbolData> (symbolsSideExperienceData);
		}
	}
}
