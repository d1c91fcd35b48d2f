/*
 * Side experience that draws a weighted random free-spin count for every scatter symbol on the
 * visible reels before a spin's wins are calculated. ModifyResultSetBeforeCalculation runs a
 * throwaway calculation to learn whether the result has a scatter and how many free spins it would
 * normally award. It tags each scatter with its drawn number and stores the difference in
 * additionalFreeSpins. ModifyWinningSymbolsCombinationWinsAfterCalculation then adds that
 * difference to the scatter wins, and GetAdditionalFreeSpins exposes it while canComplete is set,
 * which Reset clears.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class FreeSpinNumberGeneratorSideExperience : ISideExperience
    {
        /// <summary>
        /// These are fixed inputs for the throwaway calculation. Only its hasScatter and freeSpins
        /// are read; its wins are not used.
        /// </summary>
        const int LINES_FOR_DUMMY_RESULT_CALC = 25;

        const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;

        const int BET_FOR_DUMMY_RESULT_CALC = 1;

        SpinResultsCalcualtor m_resultCalculator;

        FreeSpinNumberGeneratorSideExperienceOdds odds;

        /// <summary>
        /// Holds the drawn total minus the calculator's normal free spins, so it is negative when
        /// the draws are smaller than the normal award.
        /// </summary>
        int additionalFreeSpins = 0;

        int lastFreeSpinWinAmount = 0;

        /// <summary>
        /// Set when a scatter is processed and cleared only by Reset. It gates
        /// GetAdditionalFreeSpins and both completion checks.
        /// </summary>
        bool canComplete = false;

        public FreeSpinNumberGeneratorSideExperience(SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings)
        {
            m_resultCalculator = resultCalculator;

            odds = new FreeSpinNumberGeneratorSideExperienceOdds (machineSettings);
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
            
        }

        public bool canCompleteExperience()
        {
            return canComplete;
        }

        public bool canCompleteExperienceInCascade()
        {
            return canComplete;
        }

        public void onSpinEnded(ISpinResult spinResult)
        {

        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public long getReward()
        {
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {

        }

        public void Reset()
        {
            canComplete = false;
        }



        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // A bet of 1, 25 lines and a jackpot built from 1, 1, 1 are passed only so the
            // calculator can report hasScatter and freeSpins for this result set.
            SpinResult dummyResult = m_resultCalculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0f, new WinThresholdConfiguration(), new Jackpot(JACKPOT_FOR_DUMMY_RESULT_CALC, 1, 1), resultSet.SackWin);

            if (dummyResult.hasScatter)
            {
                List<ResultSymbolData> scatterSymbols = new List<ResultSymbolData>();

                ResultSymbolData[][] resultSymbolData = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

                int previousValue = 0;
                int newValue = 0;

                // Walks every symbol inside the visible dimensions. The outer index i is stored as
                // the symbol data's column and the inner index j as its row.
                for (int i = 0; i < resultSymbolData.Length; i++)
                {
                    for (int j = 0; j < resultSymbolData[i].Length; j++)
                    {
                        // A symbol matches when its identifier string equals the name of the
                        // SCATTER enum value, and each match gets its own independent draw.
                        if (resultSymbolData[i][j].itemIdentifier == OddsData.SYMBOLS.SCATTER.ToString())
                        {
                            scatterSymbols.Add(resultSymbolData[i][j]);

                            int freeSpinForScatter = getNextNumberByOdds();
                            newValue += freeSpinForScatter;

                            resultSymbolData[i][j].AddSideExperienceData(new FreeSpinNumberGeneratorSymbolData(freeSpinForScatter, j, i));
                        }
                    }
                }

                // Example: two scatters draw 5 and 3 for a total of 8; if the normal calculation
                // gave 3 free spins, additionalFreeSpins becomes 5.
                additionalFreeSpins = newValue - dummyResult.freeSpins;
                resultSet.AddSideExperienceResultData(new FreeSpinNumberGeneratorResultData());
                canComplete = true;
            }
        }

        /// <summary>
        /// Weighted pick. Value is drawn from 0 to the total weight inclusive, because Random.Range
        /// with ints excludes its upper bound and so needs sum + 1. The first index whose running
        /// weight reaches value wins. Example: weights {3, 1} with numbers {5, 10} give a sum of 4;
        /// values 0 to 3 pick 5 and value 4 picks 10. If the weights outnumber the numbers, a high
        /// index falls back to the last number. With no weights at all nothing matches and 1 is
        /// returned.
        /// </summary>
        private int getNextNumberByOdds()
        {
            int sum = 0;
            for (int i = 0; i < odds.oddsPerNumber.Length; i++)
            {
                sum += odds.oddsPerNumber[i];
            }
            
            int value = Random.Range(0, sum + 1);

            sum = 0;
            for (int i = 0; i < odds.oddsPerNumber.Length; i++)
            {
                sum += odds.oddsPerNumber[i];

                if (sum >= value)
                {
                    if (i >= odds.numbers.Length)
                    {
                        return odds.numbers[odds.numbers.Length - 1];
                    }
                    return odds.numbers[i];
                }
            }

            return 1;
        }

        /// <summary>
        /// Rebuilds every scatter special win with additionalFreeSpins added to its winAmount and
        /// replaces it in the list. It reads the value left by the last
        /// ModifyResultSetBeforeCalculation, so that method must run first.
        /// </summary>
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            for (int i = 0; i < specialWins.Count; i++)
            {
                if (specialWins[i].symbolType == OddsData.SYMBOLS.SCATTER)
                {
                    WinningSymbolsCombination modifyCombination =
                        new WinningSymbolsCombination(
                            specialWins[i].winningLine,
                            specialWins[i].winningSymbols,
                            specialWins[i].winAmount + additionalFreeSpins,
                            specialWins[i].symbolType);

                    specialWins[i] = modifyCombination;
                }
            }
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {

        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        /// <summary>
        /// Returns 0 unless a scatter was processed since the last Reset, so an additionalFreeSpins
        /// left from an earlier spin is not reported.
        /// </summary>
        public int GetAdditionalFreeSpins()
        {
            if (canComplete)
            {
                return additionalFreeSpins;
            }

            return 0;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {

        }

        public void OnAddBonusToSpinResult(ISpinResult spinResult)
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
