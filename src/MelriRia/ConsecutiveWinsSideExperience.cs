/*
 * Tracks a streak of consecutive winning spins and turns configured symbols into wilds once the
 * streak reaches each symbol's threshold. Each spin, ModifyResultSetBeforeCalculation converts
 * symbols using the streak from earlier spins and evaluates the board with the shared
 * SpinResultsCalcualtor. It then updates the streak, marks symbols due to turn wild next, picks
 * the next odds table and reports the streak. Cascades repeat the evaluation through
 * ModifyResultSetAfterCascade. Once the streak passes the target, most hooks are forwarded to an
 * inner WildPathSideExperience.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class ConsecutiveWinsSideExperience : ISideExperience
    {
        /// <summary>
        /// Each entry names a symbol and the streak length at which it turns wild. List order also
        /// decides the odds table.
        /// </summary>
        List<ConsecutiveWinsSymbols>            m_symbolsToWildList;
        SpinResultsCalcualtor                   m_spinResultsCalcualtor;
        WildPathSideExperience                  m_wildPathSideExperience;
        MachineSettings                         m_machineSettings;
        ConsecutiveWinsSideExperienceOdds       odds;

        /// <summary>
        /// Consecutive wins so far. It persists across spins and Reset does not clear it.
        /// </summary>
        int                                     m_currentWinningStreak;
        int                                     m_numOfLines;
        /// <summary>
        /// Streak at which the feature odds table is used and the wild path runs before
        /// calculation. Most other hooks need the streak strictly above it.
        /// </summary>
        int                                     m_target;
        bool                                    m_inFreeSpins;

        public ConsecutiveWinsSideExperience(SpinResultsCalcualtor spinResultsCalcualtor, MachineSettings machineSettings)
        {
            odds = new ConsecutiveWinsSideExperienceOdds();
            m_machineSettings = machineSettings;
            // Copies the configured special symbol into the shared settings before
            // WildPathSideExperience is built from them. This writes to the caller's settings
            // object.
            machineSettings.data.sideExperiencesConfiguration.wildPathSpecialSymbol = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.wildPathSpecialSymbol;
            m_wildPathSideExperience = new WildPathSideExperience(machineSettings);
            m_target = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.target;
            m_symbolsToWildList = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.symbolsList;
            m_numOfLines = (int)machineSettings.NUMBER_OF_LINES;
            m_spinResultsCalcualtor = spinResultsCalcualtor;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        #region Odds

        public void OnBeforeResultSetOddsGeneration()
        {

        }

        #endregion Odds

        #region ResultSet

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        #endregion ResultSet

        #region Flow

        /// <summary>
        /// Completable whenever a streak is running.
        /// </summary>
        public bool canCompleteExperience()
        {
            return m_currentWinningStreak > 0;
        }

        public bool canCompleteExperienceInCascade()
        {
            return m_currentWinningStreak > 0;
        }

        public long getReward()
        {
            return 0;
        }

        #endregion Flow

        #region OddsData

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {

        }

        public void SetOddsData(List<OddsData> oddsData)
        {

        }

        #endregion OddsData

        public void Reset()
        {
			// Only the free-spin flag is cleared; the streak carries over.
			m_inFreeSpins = false;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {

			m_inFreeSpins = inFreeSpins;

			// This is the value reported in the spin's result data. In free spins it can differ
			// from the stored streak.
			int winningStreak = m_currentWinningStreak;

            // Conversion uses the streak from before this spin is evaluated, so a symbol turns
            // wild on the spin after its threshold is reached.
            turnSymbolsToWild(resultSet);

            // Uses >= here, while the other wild path hooks use >.
            if (m_currentWinningStreak >= m_target)
            {
                m_wildPathSideExperience.ModifyResultSetBeforeCalculation(resultSet, spinCount, stickyWilds, inFreeSpins, betInCoins, currentFreeSpins);
            }
                // Evaluates the board with bet 1, all lines and a fixed jackpot only to learn
                // whether the spin wins. The wilds converted above take part in this evaluation.
                SpinResult spinRes = m_spinResultsCalcualtor.calculate(
                                                                        resultSet, 
                                                                        1, m_numOfLines, 
                                                                        0,
                                                                        m_machineSettings.data.winThresholdConfiguration,
                                                                        new Jackpot(1,1,1),
                                                                        resultSet.SackWin);
            // Any line win, scatter, bonus or jackpot extends the streak.
            if (spinRes.winAmount > 0 || spinRes.hasScatter || spinRes.hasBonus || spinRes.hasJackpot)
            {
                ++m_currentWinningStreak;
                winningStreak = m_currentWinningStreak;
            }
            else if (inFreeSpins)
            {
                spinRes = m_spinResultsCalcualtor.calculate(
                                                                        resultSet,
                                                                        1, m_numOfLines,
                                                                        0,
                                                                        m_machineSettings.data.winThresholdConfiguration,
                                                                        new Jackpot(1, 1, 1),
                                                                        resultSet.SackWin);

                if (spinRes.winAmount > 0)
                {
                    ++m_currentWinningStreak;
                    winningStreak = m_currentWinningStreak;
                }
                else
                {
                    // In free spins the stored streak is kept and only the reported value is 0, so
                    // the streak resumes on the next winning free spin.
                    winningStreak = 0;
                }

            }
            else
            {
                // Outside free spins a losing spin ends the streak.
                m_currentWinningStreak = 0;
                winningStreak = m_currentWinningStreak;
            }


            // Runs after the streak update and marks symbols whose threshold equals the new streak
            // exactly, such as a threshold-3 symbol after the third win. These are the symbols
            // that turn wild on the next spin.
            turnSymbolsToWildNextWin(resultSet);

            // Odds for the next spin follow the updated streak.
            updateOddsIdentifier();

            resultSet.AddSideExperienceResultData(new ConsecutiveWinsSideExperienceResultData(winningStreak, m_inFreeSpins));
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            // Forwarded only when the streak is strictly above the target.
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.ModifyWinningSymbolsCombinationWinsAfterCalculation(lineWins, specialWins);
            }
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.ModifyResultSetAfterCalculation(resultSet, spentTotalBet, stickyWilds, winAmount, totalBet, totalBetWithFeatureTax);
            }
        }

        public bool hasFollowUpSpin()
        {
            // Asks the wild path only past the target; otherwise no follow-up spin is requested.
            if (m_currentWinningStreak > m_target)
            {
                return m_wildPathSideExperience.hasFollowUpSpin();
            }
            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.ModifyResultSetAfterCascade(resultSet, cascadedSymbols);
            }

            // Re-evaluates the board after the cascade. A cascade win extends the streak and any
            // other outcome resets it, with no free-spin exception here.
            SpinResult spinRes = m_spinResultsCalcualtor.calculate(
                                                                        resultSet, 
                                                                        1, 
                                                                        m_numOfLines, 
                                                                        0,
                                                                        m_machineSettings.data.winThresholdConfiguration,
                                                                        new Jackpot(1, 1, 1),
                                                                        resultSet.SackWin);
            if (spinRes.winAmount > 0)
            {
                // Symbols are converted with the pre-increment streak, in the same order as the
                // main spin path.
                turnSymbolsToWild(resultSet);
                ++m_currentWinningStreak;
            }
            else
            {
                m_currentWinningStreak = 0;
            }

            updateOddsIdentifier();

            // Reports the stored streak, not a separate reported value as in the main spin path.
            resultSet.AddSideExperienceResultData(new ConsecutiveWinsSideExperienceResultData(m_currentWinningStreak, m_inFreeSpins));
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.addSideExperienceInitialData(resultSet);
            }
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.OnAddedFreeSpins(freeSpins);
            }
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.OnAddFlyingSackToSpinResult(spinresult);
            }
        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.OnAddBonusToSpinResult(spinresult);
            }
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.onSpinEnded(spinResult);
            }
        }

        public int GetAdditionalFreeSpins()
        {
            if (m_currentWinningStreak > m_target)
            {
                return m_wildPathSideExperience.GetAdditionalFreeSpins();
            }
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.onGambleEnd(gambleWin, gambleBet);
            }
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        /// <summary>
        /// Returns the symbols whose threshold the streak has reached. Thresholds 2 and 4 with a
        /// streak of 3 give only the first symbol. The list is stored in every symbol's side data.
        /// </summary>
        List<OddsData.SYMBOLS> listOfAvailableSymbolsToWild()
        {
            var list = new List<OddsData.SYMBOLS>();
            foreach (ConsecutiveWinsSymbols consecutiveWinSymbol in m_symbolsToWildList)
            {
                if (m_currentWinningStreak >= consecutiveWinSymbol.numberOfWins)
                {
                    list.Add(consecutiveWinSymbol.symbol);
                }
            }
            return list;
        }

        /// <summary>
        /// Adds build-up data to symbols of any entry whose threshold equals the current streak,
        /// without changing identifiers. Each matching entry adds its own data object.
        /// </summary>
        void turnSymbolsToWildNextWin(ResultSet resultSet)
        {
            var symArray = resultSet.actualSymbols;
            foreach (ConsecutiveWinsSymbols self in m_symbolsToWildList)
            {
                for (int i = 0; i < symArray.Length; ++i)
                {
                    for (int j = 0; j < symArray[i].Length; ++j)
                    {
                        if (symArray[i][j].symbolIdentifier == (int)self.symbol && m_currentWinningStreak == self.numberOfWins)
                        {
                            symArray[i][j].AddSideExperienceData(new ConsecutiveWinsSideExperienceSymbolData(symArray[i][j].symbolIdentifier, symArray[i][j].itemIdentifier, null, false, true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each list entry every board cell gets one data object, so k entries give k objects
        /// per cell. Matching cells are flagged and turned wild; the rest are flagged unchanged. A
        /// cell changed by an earlier entry no longer matches later entries, because its
        /// symbolIdentifier has been replaced.
        /// </summary>
        void turnSymbolsToWild(ResultSet resultSet)
        {
            var availableSymbolsList = listOfAvailableSymbolsToWild();
            var symArray = resultSet.actualSymbols;

            foreach (ConsecutiveWinsSymbols self in m_symbolsToWildList)
            {
                for (int i = 0; i < symArray.Length; ++i)
                {
                    for (int j = 0; j < symArray[i].Length; ++j)
                    {
                        if (symArray[i][j].symbolIdentifier == (int)self.symbol && m_currentWinningStreak >= self.numberOfWins)
                        {
                            symArray[i][j].AddSideExperienceData(new ConsecutiveWinsSideExperienceSymbolData(symArray[i][j].symbolIdentifier, symArray[i][j].itemIdentifier, availableSymbolsList, true));
                            // The original identifiers were saved in the side data just above,
                            // before being overwritten here.
                            symArray[i][j].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                            symArray[i][j].symbolIdentifier = 10;
                        }
                        else
                        {
                            symArray[i][j].AddSideExperienceData(new ConsecutiveWinsSideExperienceSymbolData(symArray[i][j].symbolIdentifier, symArray[i][j].itemIdentifier, availableSymbolsList, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Later entries overwrite earlier ones, so with ascending thresholds the highest symbol
        /// reached picks the table. With entries A at 2 and B at 4 and a streak of 5, the result is
        /// B_odds_table. Reaching the target replaces it with feature_odds_table. A streak below
        /// every threshold leaves null.
        /// </summary>
        void updateOddsIdentifier()
        {
            odds.OddsIdentifier = null;

            foreach (ConsecutiveWinsSymbols self in m_symbolsToWildList)
            {
                if (m_currentWinningStreak >= self.numberOfWins)
                {
                    odds.OddsIdentifier = self.symbol.ToString() + "_odds_table";
                }
            }
            if (m_currentWinningStreak >= m_target)
            {
                odds.OddsIdentifier = "feature_odds_table";
            }
        }

        #region ABI

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            
        }

        #endregion ABI
    }
}
