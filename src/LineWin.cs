/*
 * Holds a line win. The amount is set once in the constructor, the type is always LINE, and the
 * side-experience list is null until a caller assigns it.
 */
using System.Collections.Generic;
using MelriRia;

public class LineWin : IWin
{
	private WIN_TYPE winType;
	private long winAmount;
	private List<ISideExperienceResultData> _sideExperienceResultData;

	public LineWin(long winAmount)
	{
		winType = WIN_TYPE.LINE;
		this.winAmount = winAmount;
	}

	public WIN_TYPE getWinType()
	{
		return winType;
	}
	
	public long getWinAmount()
	{
		return winAmount;
	}

	public List<ISideExperienceResultData> SideExperienceResultData
	{
		get { return _sideExperienceResultData; }
		set { _sideExperienceResultData = value; }
	}
}
