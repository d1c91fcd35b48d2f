/*
 * Hot road win that only carries its result data for the displayer; its amount is always 0, which
 * the displayer passes on through onWinEnd.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class HotRoadExperienceWin : ISideExperienceWin
	{
	    /// <summary>
	    /// Public so the displayer can read CurrentCollected from it.
	    /// </summary>
	    public HotRoadExperienceResultData m_ResultData;
	    public HotRoadExperienceWin(HotRoadExperienceResultData resultData)
		{
		    m_ResultData = resultData;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.HOT_ROAD_WIN;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
            return 0;
        }

        public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
    }
}
