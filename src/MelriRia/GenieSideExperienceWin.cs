/*
 * Genie win passed from the director to the displayer. It carries an amount and two symbol-data
 * lists: the entries to change and every genie entry found. It always reports the side-experience
 * and genie win types, which is how the displayer recognises it and casts to it.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class GenieSideExperienceWin : ISideExperienceWin
	{
		private long m_winAmount;
		private List<GenieSideExperienceSymbolData> m_symbolsSideExperienceData;
		private List<GenieSideExperienceSymbolData> m_allSymbolsSideExperienceData;

		private List<ISideExperienceResultData> _sideExperienceResultData;

		public GenieSideExperienceWin(long winAmount, List<GenieSideExperienceSymbolData> symbolsSideExperienceData,
            List<GenieSideExperienceSymbolData> allSymbolsSideExperienceData)
		{
			m_winAmount = winAmount;
		    m_allSymbolsSideExperienceData = allSymbolsSideExperienceData;
			m_symbolsSideExperienceData = symbolsSideExperienceData;
        }

        public List<GenieSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // Returns a new list, so callers cannot add to or remove from the stored change list,
            // though the items themselves are shared.
            return new List<GenieSideExperienceSymbolData>(m_symbolsSideExperienceData);
        }

        public List<GenieSideExperienceSymbolData> getAllSymbolsSideExperienceData()
        {
            // Unlike the change list, this returns the stored list itself.
            return m_allSymbolsSideExperienceData;
        }

        public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.GENIE_WIN;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			return m_winAmount;
		}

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
    }
}
