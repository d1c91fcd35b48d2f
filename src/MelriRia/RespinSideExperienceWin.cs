/*
 * Holds a respin win as the director builds it: the result data, the win amount, the per-symbol
 * respin entries, the reel system the displayer hands to its animator, and whether it belongs to
 * the after-lines access point. Its win type and side-win type are constant, which is how the
 * displayer recognises it.
 */
namespace MelriRia
{
    using System.Collections.Generic;

    public class RespinSideExperienceWin : ISideExperienceWin
    {
        public ReelSystem reelSystem;
        private long winAmount;
        private List<RespinSideExperienceSymbolData> symbolsSideExperienceData;
        private bool isAfterLinesWereShown;
        private List<ISideExperienceResultData> _sideExperienceResultData;
        public RespinSideExperienceResultData resultData;

        public RespinSideExperienceWin(RespinSideExperienceResultData result_data, long winAmount, List<RespinSideExperienceSymbolData> symbolsSideExperienceData, ReelSystem reelSystem, bool isAfterLinesWereShown)
        {
            this.reelSystem = reelSystem;
            this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
			this.isAfterLinesWereShown = isAfterLinesWereShown;
            this.resultData = result_data;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.RESPIN_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return this.winAmount;
        }

        public bool getIfWinIsAfterLinesShow()
        {
            return this.isAfterLinesWereShown;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }

        public List<RespinSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // Returns a new list on each call, so callers can add or remove entries without
            // changing the win; the entries themselves are shared.
            return new List<RespinSideExperienceSymbolData>(this.symbolsSideExperienceData);
        }



        /// <summary>
        /// The constructor does not set this, so it reads null until assigned.
        /// </summary>
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get
            {
                return this._sideExperienceResultData;
            }

            set
            {
                this._sideExperienceResultData = value;
            }
        }
    }
}
