/*
 * Raises a spin's win by multiplying it once for each configured target symbol on the reels. The
 * constructor reads the settings and builds a WildMultiplierSideExperienceOdds, whose weights
 * getWildMultiplier samples. ModifyResultSetBeforeCalculation has to run before
 * ModifyResultSetAfterCalculation in the same spin, because it stores the free-spin flag that the
 * later step checks. The after-calculation step tags each target symbol with its drawn multiplier
 * and multiplies them all into one factor. It stores the extra win in m_Reward and attaches a
 * result record. getReward, canCompleteExperience and ShouldRecalculateBigWinsAfterCalculation
 * read m_Reward until Reset clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Will multiply all wild SYMBOLS in a spin
    /// </summary>
    public class WildMultiplierSideExperience : ISideExperience
    {
        /// <summary>
        /// When true, multipliers are applied only while in free spins; the constructor always
        /// overwrites this default from configuration.
        /// </summary>
        private bool m_OnlyInScatter = true;
        private long winAmountToMultiply;
        private bool rewardShouldBeGiven;
        private bool isThereAWild;
        /// <summary>
        /// Extra win on top of the base win from the last applied spin, never the full win; it
        /// stays set until Reset.
        /// </summary>
        private long m_Reward;
        /// <summary>
        /// Copied in ModifyResultSetBeforeCalculation so that ModifyResultSetAfterCalculation,
        /// which gets no free-spin argument, can apply the only-in-free-spins gate.
        /// </summary>
        private bool inFreeSpins;
        /// <summary>
        /// True means one multiplier is drawn per spin and reused for every target symbol; false
        /// means each target symbol draws its own.
        /// </summary>
        private bool m_UseSharedMultiplier;

        private WildMultiplierSideExperienceOdds wildMultiplierOdds;

        /// <summary>
        /// Compared against each symbol's numeric symbolIdentifier; the constructor replaces this
        /// default with the configured target symbol.
        /// </summary>
        int m_TargetSymbolIdentifier = 10;

        public WildMultiplierSideExperience(MachineSettings settings)
        {
            m_OnlyInScatter = settings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration.onlyInScatter;

            m_UseSharedMultiplier = settings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration.sharedMultiplier;

            // The odds object keeps a separate working copy of these weighted values, so odds
            // parsed later change the draws without altering the configuration.
            wildMultiplierOdds = new WildMultiplierSideExperienceOdds(settings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration.multiplierValues);
            m_TargetSymbolIdentifier = (int)settings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration.targetSymbol;
        }

        public void OnBeforeResultSetOddsGeneration()
        {

        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return m_Reward > 0;
        }

        /// <summary>
        /// Must be called before ModifyResultSetAfterCalculation in each spin; otherwise the gate
        /// there sees the previous spin's flag.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            this.inFreeSpins = inFreeSpins;
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, 
            long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Returns before touching m_Reward or the result set, so a spin outside free spins
            // adds no result record when the gate is on.
            if (m_OnlyInScatter && !inFreeSpins)
            {
                return;
            }
            // Starts at 1 so that a spin with no target symbols gives a factor of 1 and therefore
            // a reward of 0.
            long totalMultiplier = 1;

            List<ResultSymbolData> resultSymbolsData = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();

            //generating random multiplier if used in all wilds in spin, put the same result
            long multiplier = 0;
            // With the shared option the value is drawn once, before the loop, even if no target
            // symbol turns up; otherwise it stays 0 and is only passed on in the result record.
            if (m_UseSharedMultiplier)
            {
                multiplier = getWildMultiplier();
            }

            foreach (ResultSymbolData resultSymbolData in resultSymbolsData)
            {
                //assigning multipliers to every target symbol in reels
                if (resultSymbolData.symbolIdentifier == m_TargetSymbolIdentifier)
                {
                    long tempMultiplier = multiplier;
                    if (!m_UseSharedMultiplier)
                    {
                        tempMultiplier = getWildMultiplier();
                    }

                    // Multipliers compound: with a shared draw of 2 and three target symbols,
                    // totalMultiplier becomes 2 × 2 × 2 = 8.
                    totalMultiplier *= tempMultiplier;
                    WildMultiplierSideExperienceSymbolData wildMultiplierSideExperienceSymbolData =
                        new WildMultiplierSideExperienceSymbolData();
                    wildMultiplierSideExperienceSymbolData.origItemIdentifier = resultSymbolData.itemIdentifier;
                    wildMultiplierSideExperienceSymbolData.origSymbolIdentifier = resultSymbolData.symbolIdentifier;
                    wildMultiplierSideExperienceSymbolData.multiplier = tempMultiplier;
                    // Each target symbol carries its own multiplier, so the per-symbol records can
                    // differ when the multiplier is not shared.
                    resultSymbolData.AddSideExperienceData(wildMultiplierSideExperienceSymbolData);
                }
            }

            // Only the increase is kept. For example, a win of 100 with totalMultiplier 6 gives
            // 600 − 100 = 500. A win of 0 always gives 0.
            m_Reward = (totalMultiplier * winAmount) - winAmount;

            // Added on every spin that passes the gate, even when m_Reward is 0; the first
            // argument is 0 unless the multiplier is shared.
            WildMultiplierSideExperienceResultData resultData = new WildMultiplierSideExperienceResultData(multiplier,m_Reward);
            resultSet.AddSideExperienceResultData(resultData);
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        private long getWildMultiplier()
        {
            // Reads the odds object's current array on every draw, so weights replaced by Parse or
            // restored defaults take effect on the next call.
            WeightedValue[] multipliers = wildMultiplierOdds.m_WildMultiplierWeights;
            int totalWeights = 0;

            for (int i = 0; i < multipliers.Length; i++)
            {
                totalWeights += multipliers[i].weight;
            }

            // Unity's integer Random.Range excludes the upper bound, so the draw lies in 0 to
            // totalWeights − 1.
            int multiplierIndex = UnityEngine.Random.Range(0, totalWeights);
            int weightsTally = 0; // will tally weights to find multiplier index
            for (int i = 0; i < multipliers.Length; i++)
            {
                weightsTally += multipliers[i].weight;
                // Cumulative walk. For weights 5, 3, 2 and a draw of 6, the tally goes 5 (no),
                // then 8 (yes), so the second value is returned.
                if (multiplierIndex < weightsTally)
                {
                    return multipliers[i].value;
                }
            }

            // Reached when every weight is 0: the draw is then 0, and no tally ever exceeds it.
            return multipliers[0].value; //safeguard here, just in case
        }

        public long getReward()
        {
            return m_Reward;
        }

        public bool canCompleteExperience()
        {
            return m_Reward > 0;
        }

        /// <summary>
        /// Clears the reward that canCompleteExperience and
        /// ShouldRecalculateBigWinsAfterCalculation test; a spin that skips the gate does not clear
        /// it by itself.
        /// </summary>
        public void Reset()
        {
            m_Reward = 0;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public void OnAddBonusToSpinResult(ISpinResult spinResult)
        {
            
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins,
            List<WinningSymbolsCombination> specialWins)
        {
            
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
           
        }

        /// <summary>
        /// Returns the same odds object that getWildMultiplier samples, so odds parsed through it
        /// directly change this experience's draws.
        /// </summary>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return wildMultiplierOdds;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
            
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
           
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }
        
        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {
            
        }
      
        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
           
        }
        
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }
    }
}
