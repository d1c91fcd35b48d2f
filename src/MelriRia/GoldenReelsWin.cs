/*
 * Win record for golden reels that carries the result data and triggering symbols built by
 * GoldenReelsDirector, and reports itself as a side-experience win of golden reels type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class GoldenReelsWin : ISideExperienceWin
    {
        public GoldenReelsResultData data;
        public GoldenReelsSymbolData[] triggeringSymbols;
        public long win;
        

        public GoldenReelsWin(GoldenReelsResultData data, GoldenReelsSymbolData[] triggeringSymbols)
        {
            this.data = data;
            this.triggeringSymbols = triggeringSymbols;
        }


        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.GOLDEN_REELS_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            // The amount reported here is fixed at 0, whatever the win field holds.
            return 0L;
        }

        #region side_experience implementiation

        
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            // The getter returns null and the setter discards its value, so this property holds no
            // result data.
            get { return null; }
            set { }
        }

        #endregion
    }
}
