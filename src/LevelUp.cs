/*
 * Holds a level-up win. The amount is fixed at construction, the type is always LEVEL_UP, and the
 * side-experience list starts null until a caller assigns one.
 */
using System.Collections.Generic;
public class LevelUp : IWin
{
	private WIN_TYPE winType;
	private long winAmount;
	private List<MelriRia.ISideExperienceResultData> _sideExperienceResultData;

	public LevelUp(long winAmount)
	{
		winType = WIN_TYPE.LEVEL_UP;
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

	public List<MelriRia.ISideExperienceResultData> SideExperienceResultData
	{
		get { return _sideExperienceResultData; }
		set { _sideExperienceResultData = value; }
	}
}
