/*
 * Holds the outcome of one spin in a cascade sequence: win totals, line and special win lists,
 * feature flags and bet data, and works out the bet total from bet, lines and a tax fraction. The
 * first constructor starts an empty result for a given result set. The second builds one from any
 * other ISpinResult, carrying its wins and flags over while resetting the cascade flags. Bet,
 * lines and free-spin state are filled through their setters, and wins are appended through
 * addLineWin and addSpecialWin.
 */
using MelriRia;
using System.Collections.Generic;


/// <summary>
/// Spin result for cascading machines. Contains the result from one spin in a sequence of many spins on the same bet.
/// </summary>
public class CascadingSpinResult : ISpinResult
{
    //MAIN CONSTRUCTOR
    public CascadingSpinResult(ResultSet resultSet)
    {
        spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = resultSet;
        // Both win lists start empty so addLineWin and addSpecialWin can append straight away;
        // every other field starts at its default value.
        lineWinsList = new List<WinningSymbolsCombination>();
        specialWins = new List<WinningSymbolsCombination>();
    }

    //COPY CONSTRUCTOR
    public CascadingSpinResult(ISpinResult spinResult)
    {
        shouldDisplayJackpotWinScreen = spinResult.shouldDisplayJackpotWinScreen;
        spinResultType = SPIN_RESULT_TYPE.CASCADE;

        resultSet = spinResult.resultSet;
        winAmount = spinResult.winAmount;
        lineWinAmount = spinResult.lineWinAmount;
        // The lists are assigned, not cloned, so wins added through this result go into the same
        // list objects the source's getters returned.
        lineWinsList = spinResult.lineWinsList;
        specialWins = spinResult.specialWins;

        hasSpecailSymbols = spinResult.hasSpecailSymbols;
        hasScatter = spinResult.hasScatter;
        hasRespin = spinResult.hasRespin;
        bigWinType = spinResult.bigWinType;
        freeSpins = spinResult.freeSpins;
        hasLevelUp = spinResult.hasLevelUp;
        bonusResult = spinResult.bonusResult;
        hasBonus = spinResult.hasBonus;
        hasJackpot = spinResult.hasJackpot;
        jackpotWin = spinResult.jackpotWin;

        hasMysteryBox = spinResult.hasMysteryBox;
        mysteryBoxWin = spinResult.mysteryBoxWin;

        sackWinType = spinResult.sackWinType;
        flyingSackWinAmount = spinResult.flyingSackWinAmount;
        // The cascade flags and jackpotType are reset rather than taken from the source; bet,
        // lines, isFreeSpin, odds_id, levelUpAmount, sideExperincesWins and buildUpSymbolPerReel
        // keep their defaults (0, false or null) until set.
        hasCascade = false;
        isLastInSequence = false;
        lowPayoutThreshold = spinResult.lowPayoutThreshold;
        highPayoutThreshold = spinResult.highPayoutThreshold;
        score = spinResult.score;
        jackpotType = eJackpotType.REGULAR;

        featureTaxPercentage = spinResult.featureTaxPercentage;
    }
    public SPIN_RESULT_TYPE spinResultType { get; private set; }

    public MelriRia.ResultSet resultSet { get; set; }

    public long winAmount { get; set; }
    public long score { get; set; }

    public long bet { get; set; }
    public int lines { get; set; }
    public float featureTaxPercentage { get; set; }
    public bool isFreeSpin { get; set; }

    public long lineWinAmount { get; set; }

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

    public bool hasCascade { get; set; }
    public bool isLastInSequence { get; set; }

	public bool hasJackpot { get; set; }
	public long jackpotWin { get; set; }
    public bool shouldDisplayJackpotWinScreen { get; set; }

	public bool hasMysteryBox { get; set; }
	public long mysteryBoxWin { get; set; }

	public SackWinType sackWinType { get; set; }

    public int lowPayoutThreshold { get; set; }
    public int highPayoutThreshold { get; set; }

    //side experiences additional wins
    public long sideExperincesWins { get; set; }
    public bool hasRespin { get; set; }
    
    public bool hasScatter { get; set; }

    public int[] buildUpSymbolPerReel { get; set; }
    public eJackpotType jackpotType { get; set; }

    public long getTotalBet() 
    { 
        return (long)(bet * lines + bet * lines * featureTaxPercentage);
    }
    
    public long getReportTotalBetAmount()
    {
        // Free spins report a bet of 0 whatever bet and lines hold; any other spin reports
        // getTotalBet.
        if (isFreeSpin) return 0;
        
        return getTotalBet();
    }

    public void addLineWin(WinningSymbolsCombination lineWin)
    {
        // Appends without a duplicate check; the list must be non-null, which the main constructor
        // ensures and the copy constructor takes from its source.
        this.lineWinsList.Add(lineWin);
    }

    public void addSpecialWin(WinningSymbolsCombination specialWin)
    {
        this.specialWins.Add(specialWin);
    }
}
