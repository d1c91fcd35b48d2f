/*
 * Holds a flying-sack win. The amount and sack kind are fixed at construction, the win type is
 * always FLYING_SACK, and only the side-experience list can be replaced later.
 */
using System.Collections.Generic;
using MelriRia;

public class FlyingSackWin : IWin
{
	private SackWinType sackWinType;
	private long winAmount;
	private List<ISideExperienceResultData> _sideExperienceResultData;

	public FlyingSackWin(long winAmount, SackWinType sackWinType)
	{
		this.sackWinType = sackWinType;
		this.winAmount = winAmount;
	}

	public WIN_TYPE getWinType()
	{
		return WIN_TYPE.FLYING_SACK;
	}

	public SackWinType getSackWinType()
	{
		return sackWinType;
	}

	public long getWinAmount()
	{
		return winAmount;
	}

	/// <summary>
	/// Starts null and stays null until a caller assigns a list.
	/// </summary>
	public List<ISideExperienceResultData> SideExperienceResultData
	{
		get { return _sideExperienceResultData; }
		set { _sideExperienceResultData = value; }
	}
}
