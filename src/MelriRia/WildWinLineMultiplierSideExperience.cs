/*
 * Adds extra win for line wins that include configured multiplier symbols. In free spins, the
 * before-calculation step attaches the symbol population list to the top cell of each column. The
 * after-calculation step recomputes the line wins through SpinResultsCalcualtor and gives each
 * configured symbol a multiplier, either fixed or drawn from weights, possibly renaming the
 * symbol. For each line win it then scales that line's win by those multipliers and keeps only the
 * increase. The summed increase goes into m_WinAmount, which getReward returns and Reset clears; a
 * result record is added only when that sum is positive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildWinLineMultiplierSideExperience : ISideExperience
    {
        /// <summary>
        /// Used to rebuild the line wins, with winning cell positions, from the final result set.
        /// </summary>
        private SpinResultsCalcualtor m_SpinResultsCalcualtor;
        /// <summary>
        /// Divides the total bet into a per-line bet for that recalculation, and must be nonzero.
        /// </summary>
        private int m_NumOfLines;
        /// <summary>
        /// Checked in order for each cell; the first entry whose itemIdentifier matches decides the
        /// cell's multiplier.
        /// </summary>
        private List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier> m_WildsMultiplierList = new List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier>();
        private List<string> m_WildsMultiplierIdentifiersList = new List<string>();
        /// <summary>
        /// May be null when the constructor's optional argument is omitted; it is passed through as
        /// given.
        /// </summary>
        private List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> m_SymbolPopulationList = new List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds>();

        /// <summary>
        /// Only the increase over the base line wins; Reset sets it back to 0.
        /// </summary>
        private long m_WinAmount;

        /// <summary>
        /// True multiplies every multiplier symbol in a winning line together; false uses only the
        /// first one found along the line.
        /// </summary>
        private bool m_ShouldCalculateAllWildsInLine;

        public WildWinLineMultiplierSideExperience(SpinResultsCalcualtor spinResultsCalcualtor, int numOfLines, List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier> wildsMultiplierList, bool shouldCalculateAllWildsInLine, List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> symbolPopulationList = null)
        {
            m_SpinResultsCalcualtor = spinResultsCalcualtor;
            m_NumOfLines = numOfLines;
            m_WildsMultiplierList = wildsMultiplierList;
            m_WildsMultiplierIdentifiersList = new List<string>();
            m_SymbolPopulationList = symbolPopulationList;

            // Iterates the parameter rather than the field, so a null list fails here, during
            // construction.
            foreach (var currInfo in wildsMultiplierList)
                m_WildsMultiplierIdentifiersList.Add(currInfo.itemIdentifier);

            m_ShouldCalculateAllWildsInLine = shouldCalculateAllWildsInLine;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public long getReward()
        {
            return m_WinAmount;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
            m_WinAmount = 0;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins,
            long betInCoins, int currentFreeSpins)
        {
            // Outside free spins nothing is attached.
            if(inFreeSpins)
            {
                ResultSymbolData[][] resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                for (int i = 0; i < resultSymbols.Length; i++)
                {
                    // Index 0 of each column gets the data, so every reel carries exactly one
                    // population record per free spin.
                    resultSymbols[i][0].AddSideExperienceData(new SymbolPopulationOddsSymbolData(m_SymbolPopulationList));
                }
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins,
            List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, 
            long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // The cast applies to totalBet before the division, so the result is integer division:
            // 510 over 20 lines gives 25, and the remainder is dropped.
            int betPerLine = (int)totalBet/m_NumOfLines;
            // Calculated before any multiplier symbol is renamed below, so the renaming does not
            // change which line wins are found here.
            SpinResult spinResult = m_SpinResultsCalcualtor.calculate(resultSet, betPerLine, m_NumOfLines, 0f, new WinThresholdConfiguration(), null, resultSet.SackWin);

            // Sized from actualSymbols, and every cell starts at 0, which means the cell has no
            // multiplier.
            int[][] resultMultiplier = new int[resultSet.actualSymbols.Length][];
            for (int reelIndex = 0; reelIndex < resultSet.actualSymbols.Length; reelIndex++)
            {
                resultMultiplier[reelIndex] = new int[resultSet.actualSymbols[reelIndex].Length];
                for (int rowIndex = 0; rowIndex < resultMultiplier[reelIndex].Length; rowIndex++)
                {
                    resultMultiplier[reelIndex][rowIndex] = 0;
                    // Only symbols whose item identifier appears in the configuration get a
                    // multiplier.
                    foreach (WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier currWildsMultiplierInfo in m_WildsMultiplierList)
                    {
                        if (currWildsMultiplierInfo.itemIdentifier == resultSet.actualSymbols[reelIndex][rowIndex].itemIdentifier)
                        {
                            if (currWildsMultiplierInfo.useMultiplierWeights)
                            {
                                // Each matching cell draws independently, so two identical symbols
                                // can get different multipliers in the same spin.
                                int randomMultiplierWeightsIndex = getRandomIndexFromWeightsMultiplier(currWildsMultiplierInfo);
                                resultMultiplier[reelIndex][rowIndex] = currWildsMultiplierInfo.multiplierWeights[randomMultiplierWeightsIndex].multiplier;

                                // An empty or null newName keeps the symbol's identifier;
                                // otherwise the identifier is replaced with the drawn entry's
                                // name.
                                if (!string.IsNullOrEmpty(currWildsMultiplierInfo.multiplierWeights[randomMultiplierWeightsIndex].newName))
                                {
                                    resultSet.actualSymbols[reelIndex][rowIndex].itemIdentifier = currWildsMultiplierInfo.multiplierWeights[randomMultiplierWeightsIndex].newName;
                                }
                            }
                            else
                            {
                                resultMultiplier[reelIndex][rowIndex] = currWildsMultiplierInfo.multiplier;
                            }
                            // Stops after the first matching entry, so a duplicate identifier
                            // later in the configuration is never used.
                            break;
                        }
                    }
                }
            }
            // Accumulates only the extra over the base line wins, across all lines.
            long combinationsWinAmount = 0;
            foreach (WinningSymbolsCombination currWinningSymbolsCombination in spinResult.lineWinsList)
            {
                int multiplyValue = 1;
                // winningSymbols positions are read as x for the reel index and y for the row
                // index.
                foreach (Vector2 currWinningSymbolsVector2 in currWinningSymbolsCombination.winningSymbols)
                {
                    string itemIdentifier = resultSet.actualSymbols[(int)currWinningSymbolsVector2.x][(int)currWinningSymbolsVector2.y].itemIdentifier;
                    int currentWinMultiplier = resultMultiplier[(int)currWinningSymbolsVector2.x][(int)currWinningSymbolsVector2.y];

                    // Cells with multiplier 0 are skipped, so only configured symbols affect the
                    // line.
                    if (currentWinMultiplier > 0)
                    {
                        multiplyValue *= currentWinMultiplier;
                        // In first-only mode the loop ends at the first multiplier symbol met
                        // along the line, and any later ones are ignored.
                        if (!m_ShouldCalculateAllWildsInLine)
                        {
                            break; // break after first wild found!
                        }
                    }
                }
                // Example: a line win of 40 with multipliers 2 and 3 gives 6 in all-wilds mode
                // (extra 200) and 2 in first-only mode (extra 40). A product of 1 adds nothing.
                if(1 < multiplyValue)
                {
                    //extra re-calculate win amount. (0 for symbol without effect)
                    combinationsWinAmount += (multiplyValue-1) * currWinningSymbolsCombination.winAmount;
                }
            }

            m_WinAmount = combinationsWinAmount;

            // Spins with no extra win add no result record.
            if(m_WinAmount > 0)
            {
                WildWinLineMultiplierSideExperienceResultData resultData = new WildWinLineMultiplierSideExperienceResultData(m_WinAmount);
                resultSet.AddSideExperienceResultData(resultData);
            }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }
        
        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
        }
        
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        /// <summary>
        /// Copies the configured weights into an array, in order, so the index that
        /// Tools.getRandomIndexFromWeightsArray returns lines up with multiplierWeights.
        /// </summary>
        private int getRandomIndexFromWeightsMultiplier(WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier wildMultiplier)
        {
            int[] weightsArray = new int[wildMultiplier.multiplierWeights.Count];
            for (int i = 0; i < weightsArray.Length; i++)
            {
                weightsArray[i] = wildMultiplier.multiplierWeights[i].weight;
            }
            int randomIndex = Tools.getRandomIndexFromWeightsArray(weightsArray);
            return randomIndex;
        }
    }
}
