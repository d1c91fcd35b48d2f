/*
 * Carries a coin-rain side win: a fixed amount given at construction, reported as a
 * side-experience win of the coin-rain type so that CoinRainDisplayer can recognise and cast it.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class CoinRainWin : ISideExperienceWin
    {
        private long winAmount;
        
        
        public CoinRainWin(long winAmount)
        {
            this.winAmount = winAmount;
        }
        
        
        #region IWin interface implementation
        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        /// <summary>
        /// Plain storage; nothing in this class fills it.
        /// </summary>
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
        #region ISideExperienceWin
        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.COIN_RAIN_WIN;
        }
        #endregion
    }
}
