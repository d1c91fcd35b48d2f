/*
 * Holds a wolf-feature side win: its screen position, its per-symbol data and the spin's result
 * data. It is reported as a SIDE_EXPERIENCE win of type NIGHT_OF_WOLF_WIN.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class NightOfTheWolfSideExperienceWin : ISideExperienceWin,IWin
	{

        public List<ISideExperienceResultData> SideExperienceResultData { get; set; }


        public NightOfTheWolfSideExperienceWin(List<NightOfTheWolfSideExperienceSymbolData> symbolsSideExperienceData,
            NightOfTheWolfSideExperienceResultData resultData, SideExperienceWinPosition winPos)
        {
			winPosition = winPos;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
			this.resultData = resultData;
		}
		SideExperienceWinPosition winPosition;
		long winAmount;
		List<NightOfTheWolfSideExperienceSymbolData> symbolsSideExperienceData;
		NightOfTheWolfSideExperienceResultData resultData;

		public SideExperienceWinPosition getWinPosition()
		{
			return winPosition; 
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount ()
		{
			return winAmount;
		}

		public List<NightOfTheWolfSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			// Returns a new list, so callers can reorder or change it without touching the stored
			// one; the elements themselves are shared.
			return new List<NightOfTheWolfSideExperienceSymbolData> (symbolsSideExperienceData);	
		}

		public NightOfTheWolfSideExperienceResultData getResultData()
		{
			return resultData;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.NIGHT_OF_WOLF_WIN;
		}
	}
}
