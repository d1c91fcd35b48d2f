/*
 * Stores the amount for a wild line-win multiplier side experience, set once in the constructor
 * and readable only through getWinAmount. It reports itself as a SIDE_EXPERIENCE win of type
 * WILD_LINE_WIN_MULTIPLIER.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class WildeWinLineMultiplierSideExperienceWin : ISideExperienceWin
	{
		public WildeWinLineMultiplierSideExperienceWin(long winAmount)
		{
			WinAmount = winAmount;
		}

		private long WinAmount { get; set; }

		#region ISideExperienceWin methods

		public SIDE_WIN_TYPE getSideWinType ()
		{
			return SIDE_WIN_TYPE.WILD_LINE_WIN_MULTIPLIER;
		}

		#endregion

		#region IWin methods

		public WIN_TYPE getWinType ()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount ()
		{
			return WinAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		#endregion
	}
}
