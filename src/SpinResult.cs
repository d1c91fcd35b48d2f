/*
 * Collects what is known about one spin: the result set, bet settings, win totals, line and
 * special win lists, and feature flags for free spins, respin, scatter, level up, bonus, jackpot
 * and mystery box. The constructor marks the result as SINGLE, creates empty win lists and zeroes
 * most totals. Bet, lines and the remaining fields stay at their defaults until the caller sets
 * them. Bet totals are worked out on demand from bet, lines and featureTaxPercentage.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public class SpinResult : ISpinResult
{

    public SpinResult(ResultSet resultSet)
    {
        this.resultSet = resultSet;
        this.spinResultType = SPIN_RESULT_TYPE.SINGLE;
        this.lineWinsList = new List<WinningSymbolsCombination>();
        this.specialWins = new List<WinningSymbolsCombination>();
        this.winAmount = 0;
        this.lineWinAmount = 0;
        this.flyingSackWinAmount = 0;
        this.hasSpecailSymbols = false;
        this.bigWinType = BIG_WIN_TYPE.NONE;
        this.freeSpins = 0;
        this.hasRespin = false;
        this.hasScatter = false;

        // Level Up
        this.hasLevelUp = false;
        this.levelUpAmount = 0;

        // Bonus turned flying sack
        this.bonusResult = null;
        this.hasBonus = false;

        // Jackpot
        this.hasJackpot = false;
        this.jackpotWin = 0;

        this.sideExperincesWins = 0;
        this.score = 0;

        this.jackpotType = eJackpotType.REGULAR;

        // resultSet and its actualSymbols must be non-null here, and the array gets one zeroed
        // slot per element of actualSymbols.
        buildUpSymbolPerReel = new int[resultSet.actualSymbols.Length];
    }
    
    public SPIN_RESULT_TYPE spinResultType { get; private set; }
    public ResultSet resultSet { get; set; }
    public long bet { get; set; }
    public int lines { get; set; }
    public float featureTaxPercentage { get; set; }
    public bool isFreeSpin { get; set; }
    public long winAmount { get; set; }
    public long lineWinAmount { get; set; }
	public long score { get; set; }
    public long flyingSackWinAmount { get; set; }
    public List<WinningSymbolsCombination> lineWinsList { get; set; }
    public List<WinningSymbolsCombination> specialWins { get; set; }
    public string odds_id { get; set; }
    public bool hasSpecailSymbols { get; set; }
    public BIG_WIN_TYPE bigWinType { get; set; }
    public int freeSpins { get; set; }

    public bool hasLevelUp { get; set; }
    public long levelUpAmount { get; set; }

    public BonusResult bonusResult { get; set; }
    public bool hasBonus { get; set; }

    public bool hasJackpot { get; set; }
    public long jackpotWin { get; set; }
    public bool shouldDisplayJackpotWinScreen { get; set; }

    public bool hasMysteryBox { get; set; }
    public long mysteryBoxWin { get; set; }


    // Sack Symbol Win
    public SackWinType sackWinType { get; set; }
    public int lowPayoutThreshold { get; set; } // Low Gamble     PAY_TABLE < lowPayoutThreshold > PASSED_PAY_TABLE < highPayoutThreshold > OverMax
    public int highPayoutThreshold { get; set; } // High Gamble

    // Free win size
    public long sideExperincesWins { get; set; }
	// Respin symbol
	public bool hasRespin { get; set; }
    // Scatter
    public bool hasScatter { get; set; }
    // BuildUp
    public int[] buildUpSymbolPerReel { get; set; }

    public MelriRia.eJackpotType jackpotType { get; set; }

    #region WIN AMOUNT METHODS
    public long getTotalBet()
	{
        return (long)(this.bet * this.lines + (this.bet * this.lines * this.featureTaxPercentage));
	}

    public long getReportTotalBetAmount() // Does not count free spins bet
	{
        // Free spins report a zero bet, so they are not counted as wagered.
        if (this.isFreeSpin)
        {
            return 0;
        }
        else
        {
            return this.getTotalBet();
        }
	}
    #endregion WIN AMOUNT METHODS

    #region ADD WIN METHODS
    public void addLineWin(WinningSymbolsCombination lineWin)
    {
        // This only appends; winAmount and lineWinAmount are not changed here, so totals must be
        // updated separately.
        this.lineWinsList.Add(lineWin);
    }

    public void addSpecialWin (WinningSymbolsCombination specialWin)
    {
        this.specialWins.Add(specialWin);
    }

    #endregion 
}
