/*
 * Decides on each call whether a spin pays a sack prize and how much, using the limits in a
 * FlyingSackData and the spin counts since the last sack of each kind. The big (diamond) roll runs
 * first and returns at once on a hit, so a call yields at most one sack. The small roll runs only
 * when the big sack is disabled, not yet due, or missed. The outcome comes back as a SackWin.
 */
using System;
using UnityEngine;
using MelriRia;

public class FlyingSackGenerator
{
    private bool hasFlyingSack;
    private bool hasBigSack;

    public FlyingSackGenerator(bool hasFlyingSack, bool hasBigSack)
    {
        this.hasBigSack = hasBigSack;
        this.hasFlyingSack = hasFlyingSack;
    }

    public SackWin GenerateSackWin(FlyingSackData odds, int numberOfSpinsFromLastSack, int numberOfSpinsFromLastDiamond)
    {
        int winAmount = 0;
        int randomProbabilityValue = 0;

        // A roll happens only once at least diamond_minIntervalBetweenSacks spins have passed;
        // below that, control drops straight to the small-sack check.
        if (hasBigSack && numberOfSpinsFromLastDiamond >= odds.diamond_minIntervalBetweenSacks)
        {
            // The integer Range excludes its upper bound, so this draws from
            // 0..diamond_probability and hits 0 with chance 1/(diamond_probability+1); for
            // example, 99 gives 1 in 100, and 0 always hits.
            randomProbabilityValue = UnityEngine.Random.Range(0, odds.diamond_probability + 1);

            if (randomProbabilityValue == 0)
            {
                // The +1 makes diamond_maxWinAmount itself reachable; for example, 500..1000 can
                // return any value from 500 to 1000 inclusive.
                winAmount = UnityEngine.Random.Range(odds.diamond_minWinAmount, odds.diamond_maxWinAmount + 1);

                return new SackWin(winAmount, SackWinType.BIG);
            }
        }

        if (hasFlyingSack && numberOfSpinsFromLastSack >= odds.minIntervalBetweenSacks)
        {
            randomProbabilityValue = UnityEngine.Random.Range(0, odds.probability + 1);

            if (randomProbabilityValue == 0)
            {
                winAmount = UnityEngine.Random.Range(odds.minWinAmount, odds.maxWinAmount + 1);
                
                return new SackWin(winAmount, SackWinType.SMALL);
            }
        }

        // Reached only when both rolls are off or miss; winAmount is still 0 here.
        return new SackWin(winAmount, SackWinType.NONE);
    }

    /// <summary>
    /// Callers can read both values but cannot change them, because the setters are private to the
    /// constructor.
    /// </summary>
    public class SackWin
    {
        public SackWin(int winAmount, SackWinType sackType)
        {
            this.winAmount = winAmount;
            this.sackType = sackType;
        }

        public int winAmount { get; private set; }
        public SackWinType sackType { get; private set; }
    }
}
