/*
 * Holds the result of an expanded-wilds side experience: a win amount fixed at construction and
 * the per-symbol data that the expanded-wilds displayer animates. It always reports itself as a
 * SIDE_EXPERIENCE win of type EXPANDED_WILDS_WIN, and the displayer checks this before casting to
 * this class.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class WildExpandedSideExperienceWin : ISideExperienceWin
	{
		private  long winAmount;
		private List<WildExpandedSideExperienceSymbolData> symbolsSideExperienceData;

		public WildExpandedSideExperienceWin(long winAmount, List<WildExpandedSideExperienceSymbolData> symbolsSideExperienceData)
		{
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.EXPANDED_WILDS_WIN;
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

		public List<WildExpandedSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			// Returns a new list on each call, so callers can change it without touching the
			// stored one; the symbol entries themselves are shared.
			return new List<WildExpandedSideExperienceSymbolData> (symbolsSideExperienceData);
		}

	}
}
