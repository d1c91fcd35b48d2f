/*
 * Holds one wild-dragon win. It fixes the side-win type and win type, stores the amount and the
 * symbol data list from the director, and hands out a copy of that list so callers can reorder it
 * without changing the stored one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class WildDragonSideExperienceWin : ISideExperienceWin
	{
		private long winAmount;
		private List<WildDragonSideExperienceSymbolData> symbolsSideExperienceData;
		private List<ISideExperienceResultData> _sideExperienceResultData;
		public WildDragonSideExperienceWin(long winAmount, List<WildDragonSideExperienceSymbolData> symbolsSideExperienceData)
		{
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}
		
		public SIDE_WIN_TYPE getSideWinType ()
		{
			return SIDE_WIN_TYPE.WILD_DRAGON_WIN;
		}
		
		public WIN_TYPE getWinType ()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount ()
		{
			return winAmount;
		}

		public List<WildDragonSideExperienceSymbolData> getSymbolsSideExperienceData ()
		{
			// A shallow copy: the list is new, but the symbol data objects are shared.
			return new List<WildDragonSideExperienceSymbolData>(symbolsSideExperienceData);
		}

		/// <summary>
		/// A plain settable property that stays null until something assigns it, since the
		/// constructor does not set it.
		/// </summary>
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
