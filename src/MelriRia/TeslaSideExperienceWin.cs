/*
 * Holds a Tesla side-experience win: a win amount and per-symbol data given to the constructor,
 * reported as a SIDE_EXPERIENCE win of side type TESLA_WIN.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MelriRia
{
	public class TeslaSideExperienceWin : ISideExperienceWin
	{
		private long winAmount;
		private List<ISideExperienceResultData> _sideExperienceResultData;
		public List<TeslaSideExperienceSymbolData> symbolsSideExperienceData;

		public TeslaSideExperienceWin(long sideExperincesWins, List<TeslaSideExperienceSymbolData> symbolsSideExperienceData)
		{
			winAmount = sideExperincesWins;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

		/// <summary>
		/// A plain auto-property that no constructor sets, so it stays null until assigned from
		/// outside.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData {
			get;
			set;
		}

		public SIDE_WIN_TYPE getSideWinType ()
		{
			return SIDE_WIN_TYPE.TESLA_WIN;
		}

		public WIN_TYPE getWinType ()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount ()
		{
			return winAmount;
		}
	}
}
