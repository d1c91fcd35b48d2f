/*
 * Wraps frenzy progressive result data as a side-experience win for the displayer, always
 * reporting the side-experience win type, the frenzy progressive subtype and a win amount of 0.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class FrenzyProgressiveValuesSideExpWin : ISideExperienceWin
	{
		public FrenzyProgressiveValuesSideExpWin(FrenzyProgressiveValuesResultData resultData)
		{
			m_ResultData = resultData;
		}

		public FrenzyProgressiveValuesResultData m_ResultData { get; set; }

		public SIDE_WIN_TYPE getSideWinType()
		{ 
			return SIDE_WIN_TYPE.FRENZY_PROGRESSIVE_WIN; 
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
