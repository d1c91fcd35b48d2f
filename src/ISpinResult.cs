/*
 * Describes one spin's outcome: the symbol ResultSet, the bet and lines used, and totals for line,
 * feature and side-experience wins. Line wins and special wins are held as lists, and addLineWin
 * and addSpecialWin append to them. A run of has-flags marks which features fired, each paired
 * with its amount where the interface has one. spinResultType is read-only and tells a single spin
 * from a cascade.
 */
using System.Collections.Generic;

public enum SPIN_RESULT_TYPE
{
	SINGLE,
	CASCADE
}

/// <summary>
/// Contains the Result Matrix, all wins, and wins sum
/// </summary>
public interface ISpinResult
{
	SPIN_RESULT_TYPE spinResultType { get; }

	MelriRia.ResultSet resultSet{ set; get; }

	long bet { set; get; }
	int lines { set; get; }
	float featureTaxPercentage { set; get; }

	long winAmount { set; get; }
	long lineWinAmount { set; get; }
	long score { set; get; }
	long flyingSackWinAmount { set; get; }
	
	List<WinningSymbolsCombination> lineWinsList{ set; get; }
	List<WinningSymbolsCombination> specialWins { set; get; }

	string odds_id { set; get; }
	
	bool hasSpecailSymbols { set; get; }
	BIG_WIN_TYPE bigWinType { get; set; }
	int freeSpins { get; set; }
	void addLineWin(WinningSymbolsCombination lineWin);
	void addSpecialWin(WinningSymbolsCombination specialWin);
	bool hasScatter{ set; get; }

	bool hasRespin{ set; get; }
	bool hasLevelUp{set; get;}
	long levelUpAmount{set; get;}
	BonusResult bonusResult{get; set;}
	bool hasBonus{get; set;}
	bool hasJackpot{get; set;}
	long jackpotWin{get; set;}
	bool shouldDisplayJackpotWinScreen{set; get;}
	bool hasMysteryBox{get; set;}
	long mysteryBoxWin{get; set;}
	int lowPayoutThreshold { get; set; }
	int highPayoutThreshold { get; set; }
	long sideExperincesWins { set; get; }
	MelriRia.eJackpotType jackpotType{get; set;}
	SackWinType sackWinType { get; set; }
	int[] buildUpSymbolPerReel{ set; get; }
}
