/*
 * Carries the marked Cluedo symbols and the game's result data from the director to the displayer,
 * as a SIDE_EXPERIENCE win of side type CLUEDU_WIN. Both properties stay settable after
 * construction.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class CluedoSideExperienceWin : ISideExperienceWin
    {
        public CluedoSideExperienceWin(List<CluedoSideExperienceSymbolData> symbolsSideExperienceData, CluedoSideExperienceResultData resultData)
        {
            this.symbolsSideExperienceData = symbolsSideExperienceData;
            this.resultData = resultData;
        }

        public List<CluedoSideExperienceSymbolData> symbolsSideExperienceData { get; set; }

        public CluedoSideExperienceResultData resultData { get; set; }
        #region IWin implementation

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        /// <summary>
        /// Pays only on a won game: isWon true with winAmount 500 returns 500, while a lost or
        /// unfinished game returns 0 whatever winAmount holds. resultData must be non-null, and the
        /// director only builds a win when it is.
        /// </summary>
        public long getWinAmount()
        {
            if (resultData.isWon)
            {
                return resultData.winAmount;
            }
            return 0;
        }

        public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
        #endregion
        #region ISideExperience implementation

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.CLUEDU_WIN;
        }
        #endregion

    }
}
