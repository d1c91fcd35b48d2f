/*
 * Holds a mystery-box win. The amount is fixed at construction, the type is always MYSTERY_BOX,
 * and the side-experience list is null until assigned.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	public class MysteryBoxWin : IWin
	{
		private long m_winAmount;
		private List<ISideExperienceResultData> _sideExperienceResultData;
		
		public MysteryBoxWin(long winAmount)
		{
			m_winAmount = winAmount;
		}
		
		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.MYSTERY_BOX;
		}
		
		public long getWinAmount()
		{
			return m_winAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData
		{
			get { return _sideExperienceResultData; }
			set { _sideExperienceResultData = value; }
		}
	}
}
