/*
 * Holds tuning values for two features, flying sacks and diamonds: for each, a probability, a
 * minimum interval and a minimum and maximum win. Values come either from an IFlyingSackOdds
 * through LoadDefaults, which both odds-taking constructors call, or from another instance through
 * Copy. GambleResult alongside is a plain holder for a gamble's win and bet.
 */
using MelriRia;

public class FlyingSackData
{
	public static readonly int DEFAULT_FLYING_SACK_MIN_WIN = 4;
	public static readonly int DEFAULT_FLYING_SACK_MAX_WIN = 8;
	public static readonly int DEFAULT_DIAMOND_MIN_WIN = 30;
	public static readonly int DEFAULT_DIAMOND_MAX_WIN = 60;

	public int probability { get; set; }
	public int minIntervalBetweenSacks { get; set; }
	public int minWinAmount { get; set; }
	private int _maxWinAmount;

	public int maxWinAmount
	{
		get
		{
			return _maxWinAmount;
		}
		set
		{
			_maxWinAmount = value;

		}
	}
	public int diamond_probability { get; set; }
	public int diamond_minIntervalBetweenSacks { get; set; }
	public int diamond_minWinAmount { get; set; }
	public int diamond_maxWinAmount { get; set; }

	private IFlyingSackOdds flyingSackOdds;

	[System.Obsolete]
	public FlyingSackData()
	{
		// Supplies its own FlyingSackOdds, so it behaves like the injecting constructor given that
		// instance.
		flyingSackOdds = new FlyingSackOdds();
		LoadDefaults();
	}

	public FlyingSackData(IFlyingSackOdds flyingSackOdds)
	{
		this.flyingSackOdds = flyingSackOdds;
		LoadDefaults();
	}


	public FlyingSackData(FlyingSackData other)
	{
		// flyingSackOdds stays null here, so calling LoadDefaults on a copy would throw
		// NullReferenceException; the values come only from other.
		Copy(other);
	}

	public void LoadDefaults()
	{
		// Overwrites every field from the odds object, discarding earlier assignments, including
		// any made by Copy.
		probability = flyingSackOdds.DEFAULT_ODDS_FLYING_SACK;
		minIntervalBetweenSacks = flyingSackOdds.DEFAULT_SPINS_BETWEEEN_FLYING_SACK;
		maxWinAmount = flyingSackOdds.DEFAULT_FLYING_SACK_MAX_WIN;
		minWinAmount = flyingSackOdds.DEFAULT_FLYING_SACK_MIN_WIN;

		diamond_probability = flyingSackOdds.DEFAULT_ODDS_DIAMOND;
		diamond_minIntervalBetweenSacks = flyingSackOdds.DEFAULT_SPINS_BETWEEEN_DIAMOND;
		diamond_minWinAmount = flyingSackOdds.DEFAULT_DIAMOND_MIN_WIN;
		diamond_maxWinAmount = flyingSackOdds.DEFAULT_DIAMOND_MAX_WIN;
	}

	public void Copy(FlyingSackData other)
	{
		probability = other.probability;
		minIntervalBetweenSacks = other.minIntervalBetweenSacks;
		minWinAmount = other.minWinAmount;
		maxWinAmount = other.maxWinAmount;

		diamond_maxWinAmount = other.diamond_maxWinAmount;
		diamond_minIntervalBetweenSacks = other.diamond_minIntervalBetweenSacks;
		diamond_minWinAmount = other.diamond_minWinAmount;
		diamond_probability = other.diamond_probability;
	}
}

namespace MelriRia
{
	public class GambleResult : IGambleResult
	{
		public long winAmount { get; set; }

		public long bet { get; set; }

        public GambleResult()
        {
            
        }
	}
}
