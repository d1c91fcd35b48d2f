/*
 * Side experience win produced by the match-any director. It carries an amount and the list of
 * converted-symbol records that the displayer animates.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class MatchAnySideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<MatchAnySideExperienceSymbolData> symbolsSideExperienceData;
        List<ISideExperienceResultData> _sideExperienceResultData;

        public MatchAnySideExperienceWin(long winAmount, List<MatchAnySideExperienceSymbolData> symbolsSideExperienceData)
        {
            this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.MATCH_ANY_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get { return _sideExperienceResultData; }
            set { _sideExperienceResultData = value; }
        }

        /// <summary>
        /// Returns a new list each time, so callers can add or remove items without touching the
        /// stored list. The records themselves are still shared.
        /// </summary>
        public List<MatchAnySideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            return new List<MatchAnySideExperienceSymbolData>(symbolsSideExperienceData);
        }
    }
}
