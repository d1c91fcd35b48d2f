/*
 * Bundles the bunny-hop result data with the marked symbol for the displayer. It reports a
 * SIDE_EXPERIENCE win of side type BUNNY_HOP_WIN.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class BunnyHopSideExperienceWin : ISideExperienceWin
	{
		public BunnyHopSideExperienceResultData m_ResultData;
		public BunnyHopSideExperienceSymbolData m_SymbolData;

		public BunnyHopSideExperienceWin (BunnyHopSideExperienceResultData resultData, BunnyHopSideExperienceSymbolData symbolData)
		{
			m_ResultData = resultData;
			m_SymbolData = symbolData;
		}

		#region ISideExperienceWin implementation

		public SIDE_WIN_TYPE getSideWinType ()
		{
			return SIDE_WIN_TYPE.BUNNY_HOP_WIN;
		}

		#endregion

		#region IWin implementation

		public WIN_TYPE getWinType ()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		/// <summary>
		/// Recomputed on every call by summing each move's Reward. For example, moves worth 2 and 3
		/// give 5, and an empty move list gives 0.
		/// </summary>
		public long getWinAmount ()
		{
			long winAmount = 0;
			foreach (BunnyHopSideExperienceMove move in m_ResultData.m_BunnyMoves)
			{
				winAmount += move.Reward;
			}
			return winAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		#endregion
	}


}
