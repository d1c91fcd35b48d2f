/*
 * Jumping wilds win that lists the affected symbol data and whether it belongs to spin start or
 * spin end; its amount is always 0.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class JumpingWildsSideExperienceWin : ISideExperienceWin
	{

		public enum JumpingWildsSideExperienceWinEvent {SPIN_START, SPIN_END};
		public List<JumpingWildsSideExperienceSymbolData> symbols;

		public JumpingWildsSideExperienceWinEvent eventType;
		
		public JumpingWildsSideExperienceWin()
		{
			// Created here so the director can add symbols to it directly.
			symbols = new List<JumpingWildsSideExperienceSymbolData>();
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.JUMPING_WILDS_WIN;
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
