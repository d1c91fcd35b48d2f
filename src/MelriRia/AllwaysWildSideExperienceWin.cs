/*
 * Holds the result of an all-ways-wild side experience: a fixed win amount and the symbol markers
 * behind it. It reports itself as a SIDE_EXPERIENCE win of side type ALLWAYS_WILD_WIN. The amount
 * and the list are set once in the constructor. SideExperienceResultData is a separate settable
 * slot that stays null unless a caller assigns it.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class AllwaysWildSideExperienceWin : ISideExperienceWin
	{
        private long winAmount = 0;

        private List<AllWaysWildSideExperienceSymbolData> symbolsSideExperienceData;

		public AllwaysWildSideExperienceWin (long winAmount, List<AllWaysWildSideExperienceSymbolData> symbolsSideExperienceData)
		{
			this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

        #region IWin implementation

        public WIN_TYPE getWinType ()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount ()
		{
			return winAmount;
		}

        private List<ISideExperienceResultData> _sideExperienceResultData;
        public List<ISideExperienceResultData> SideExperienceResultData 
        {
            get
            {
                return _sideExperienceResultData;
            }
            set
            {
                _sideExperienceResultData = value;
            }
        }

        #endregion

        #region ISideExperience implementation

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.ALLWAYS_WILD_WIN;
        }

        public List<AllWaysWildSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // Each call returns a new list, so callers can add or remove entries without changing
            // the stored one. The marker objects inside are the same instances, not copies.
            return new List<AllWaysWildSideExperienceSymbolData>(symbolsSideExperienceData);
        }

        #endregion
    }
}
