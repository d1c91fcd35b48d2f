/*
 * Holds the win amount and per-symbol data of a wild path side experience, and always reports
 * itself as a SIDE_EXPERIENCE win of side type WILD_PATH_WIN.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildPathSideExperienceWin : ISideExperienceWin
    {
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned through
        /// SideExperienceResultData.
        /// </summary>
        private List<ISideExperienceResultData> _sideExperienceResultData;

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get => _sideExperienceResultData;
            set => _sideExperienceResultData = value;
        }

        private long winAmount;
        private List<WildPathSideExperienceSymbolData> symbolsSideExperienceData;

        public WildPathSideExperienceWin(long winAmount, List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
        {
            this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.WILD_PATH_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return this.winAmount;
        }

        public List<WildPathSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // Returns a new list on each call, so callers can change it without touching the
            // stored list, though the elements themselves are shared.
            return new List<WildPathSideExperienceSymbolData>(symbolsSideExperienceData);
        }
    
    }
}
