/*
 * A win reports its kind and its amount and carries a list of side-experience result data.
 */
using MelriRia;
using System.Collections.Generic;

public enum WIN_TYPE
{
	LINE,
	BONUS,
	SCATTER,
	JACKPOT,
	BIG_WIN,
	LEVEL_UP,
	FLYING_SACK,
	SIDE_EXPERIENCE,
	MYSTERY_BOX
}

public interface IWin
{
	WIN_TYPE getWinType();
	long getWinAmount();
	List<ISideExperienceResultData> SideExperienceResultData{ get; set; }
}
