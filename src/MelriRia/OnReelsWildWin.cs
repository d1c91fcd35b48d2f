/*
 * Wraps a list of on-reels wild symbol data as a side-experience win. It reports the
 * SIDE_EXPERIENCE win type and the ON_REELS_WILD side type, and result data is attached afterwards
 * through the settable property.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class OnReelsWildWin : ISideExperienceWin
	{

      	private long m_winAmount;
      	private List<OnReelsWildSymbolData> symbolsSideExperienceData;

      	private List<ISideExperienceResultData> _sideExperienceResultData;

		public OnReelsWildWin(List<OnReelsWildSymbolData> symbolsSideExperienceData)
		{
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

		public List<OnReelsWildSymbolData> getSymbolsSideExperienceData()
		{
			// Hands out a fresh copy, so callers can add or remove entries without changing the
			// list held here.
			return new List<OnReelsWildSymbolData>(symbolsSideExperienceData);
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
      		get { return _sideExperienceResultData; } 
      		set { this._sideExperienceResultData = value; }
      	}

      	public SIDE_WIN_TYPE getSideWinType()
      	{
			return SIDE_WIN_TYPE.ON_REELS_WILD;
      	}

	}

}
