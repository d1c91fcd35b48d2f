/*
 * Fixed win record for the second strike side experience. It holds the result data and win
 * position set in the constructor, reports the SIDE_EXPERIENCE and SECOND_STRIKE_WIN types, and
 * gives a win amount of zero.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class SecondStrikeWin : ISideExperienceWin
	{
		public SecondStrikeResultData data { get; private set; }
		public SideExperienceWinPosition winPosition { get; private set; }

		public SecondStrikeWin(SideExperienceWinPosition winPosition, SecondStrikeResultData data)
		{
			this.data = data;
			this.winPosition = winPosition;
		}

		#region IWin implementation
		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			return 0L;
		}
		#endregion

		#region ISideExperienceWin implementation

		/// <summary>
		/// Always reads null, and assigned lists are dropped.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.SECOND_STRIKE_WIN; 
		}

		#endregion
	}
}
