/*
 * Runs a second-strike follow-up spin after a winning spin. Once line wins are known, the distinct
 * non-wild winning symbol types are stored. After the result is calculated, one of them is picked
 * at random. With about a one-in-five chance, 3 to 5 other eligible cells are then tagged to
 * become that type and a follow-up spin is requested. Before that follow-up is calculated, its
 * grid is rebuilt from the stored previous result, and the tagged cells get the picked symbol's
 * dimensions. Pending flags link these calls, so within a spin the win hook must run before
 * ModifyResultSetAfterCalculation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class SecondStrikeSideExperience : ISideExperience
    {
        /// <summary>
        /// Used as the winning type in the result data when the strike fails; it matches none of
        /// the candidate types.
        /// </summary>
        public static readonly int LOSING_SYMBOL_TYPE = -1;

        /// <summary>
        /// Inclusive bounds on how many cells a successful strike tags; fewer are tagged when there
        /// are not enough eligible cells.
        /// </summary>
        public static readonly int MIN_WIN_COUNT = 3;
        public static readonly int MAX_WIN_COUNT = 5;

        /// <summary>
        /// Set when the last line wins held at least one non-wild type, then read and cleared by
        /// ModifyResultSetAfterCalculation.
        /// </summary>
        private bool m_PendingStrike;
        private int m_PendingWinningSymbolType;
        /// <summary>
        /// True from a successful strike until the next ModifyResultSetAfterCalculation; it drives
        /// hasFollowUpSpin and the grid rebuild in ModifyResultSetBeforeCalculation.
        /// </summary>
        private bool m_PendingNextSpin;

        private int[] m_PendingWinningSymbolTypes;
        /// <summary>
        /// The last result set that received strike data, whether the strike succeeded or not; the
        /// follow-up spin copies its grid.
        /// </summary>
        private ResultSet m_LastResultSet;
        private MachineSettings m_MachineSettings;

        public SecondStrikeSideExperience(MachineSettings machine_settings)
        {
            m_MachineSettings = machine_settings;
        }

        public bool canCompleteExperience()
        {
            return false;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public long getReward()
        {
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            if (m_PendingNextSpin)
            {
                // Takes the first configured dimensions for the picked type; the list must not be
                // empty, or indexing [0] throws.
                SymbolDimensions dimensions = m_MachineSettings.HEIGHT_CONFIGURATION.getAllSymbolsWithType((OddsData.SYMBOLS)m_PendingWinningSymbolType)[0];
                // Both grids are walked using the column count of row 0, so the current and stored
                // result sets must be rectangular and the same shape.
                for (int i = 0; i < resultSet.actualSymbols.Length; i++)
                {
                    for (int j = 0; j < resultSet.actualSymbols[0].Length; j++)
                    {
                        var symbol_data = resultSet.actualSymbols[i][j];
                        var last_symbol_data = m_LastResultSet.actualSymbols[i][j];
                        var second_strike_data = last_symbol_data.sideExperiences.Find(match => match.type == SideExperienceDataType.SECOND_STRIKE_DATA) as SecondStrikeSymbolData;
                        // A cell tagged in the previous spin becomes the picked symbol and every
                        // other cell keeps its previous dimensions, so the follow-up shows the
                        // same grid with only the tagged cells changed.
                        if (second_strike_data != null && second_strike_data.isPlacedSymbol)
                        {
                            symbol_data.setSymbolDimensions(dimensions);
                        }
                        else
                        {
                            symbol_data.setSymbolDimensions(last_symbol_data);
                        }
                    }
                }
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            // Skipped during a follow-up spin so its wins cannot start another strike. This relies
            // on m_PendingNextSpin still being set, that is, on this call coming before
            // ModifyResultSetAfterCalculation clears it.
            if (lineWins != null && lineWins.Count > 0 && !m_PendingNextSpin)
            {
                List<int> pending_winning_symbol_types = new List<int>();
                for (int i = 0; i < lineWins.Count; i++)
                {
                    WinningSymbolsCombination line_win = lineWins[i];
                    // Keeps each type only once and drops wilds; for example, wins on types 3, 3,
                    // 7 and WILD give [3, 7].
                    if (!pending_winning_symbol_types.Exists(match => match == (int)line_win.symbolType) && line_win.symbolType != OddsData.SYMBOLS.WILD)
                    {
                        pending_winning_symbol_types.Add((int)line_win.symbolType);
                    }
                }
                // Can be empty when every line win is wild; the strike is then not flagged.
                m_PendingWinningSymbolTypes = pending_winning_symbol_types.ToArray();
                m_PendingStrike = m_PendingWinningSymbolTypes.Length > 0;
            }
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Cleared first, so a follow-up is requested only by a strike won in this same call.
            m_PendingNextSpin = false;
            if (m_PendingStrike)
            {
                // Defaults to losing and changes only if the roll below succeeds.
                m_PendingWinningSymbolType = LOSING_SYMBOL_TYPE;
                int picked_symbol_type = m_PendingWinningSymbolTypes[UnityEngine.Random.Range(0, m_PendingWinningSymbolTypes.Length)];
                // Eligible cells are visible symbols that are not the picked type, wild, scatter
                // or bonus.
                List<ResultSymbolData> non_winning_symbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions().FindAll
                (match => match.symbolIdentifier != picked_symbol_type && match.symbolIdentifier != (int)OddsData.SYMBOLS.WILD && match.symbolIdentifier != (int)OddsData.SYMBOLS.SCATTER && match.symbolIdentifier != (int)OddsData.SYMBOLS.BONUS);
                // With no eligible cell, no result data is attached and m_LastResultSet keeps its
                // old value.
                if (non_winning_symbols.Count > 0)
                {
                    List<SecondStrikeSymbolData> placed_symbols = new List<SecondStrikeSymbolData>();

                    // A Range(0f, 1f) value below .2f gives about a one-in-five chance of success.
                    var won = UnityEngine.Random.Range(0f, 1f) < .2f;
                    if (won)
                    {
                        m_PendingWinningSymbolType = picked_symbol_type;
                        m_PendingNextSpin = true;
                        // Integer Range excludes its upper bound, hence the + 1 so that 5 can be
                        // drawn.
                        int placed_symbol_count = UnityEngine.Random.Range(MIN_WIN_COUNT, MAX_WIN_COUNT + 1);
                        int symbol_count = placed_symbol_count > non_winning_symbols.Count ? non_winning_symbols.Count : placed_symbol_count;
                        for (int i = 0; i < symbol_count; i++)
                        {
                            int random_index = UnityEngine.Random.Range(0, non_winning_symbols.Count);
                            var random_symbol = non_winning_symbols[random_index];
                            SecondStrikeSymbolData symbol_data = new SecondStrikeSymbolData(true);
                            placed_symbols.Add(symbol_data);
                            random_symbol.AddSideExperienceData(symbol_data);
                            // Removing the chosen cell prevents repeats, so each tagged cell is
                            // distinct.
                            non_winning_symbols.RemoveAt(random_index);
                        }
                    }
                    // After a success this lists the other candidate types; for example, picking 7
                    // from [3, 7] gives [3]. After a failure the winning type is -1, so all
                    // candidates are listed.
                    int[] other_symbols = Array.FindAll(m_PendingWinningSymbolTypes, match => match != m_PendingWinningSymbolType);
                    SecondStrikeResultData second_strike_data = new SecondStrikeResultData(m_PendingWinningSymbolType, placed_symbols.ToArray(), other_symbols);
                    resultSet.AddSideExperienceResultData(second_strike_data);

                    // Stored after both success and failure, but only a success sets the follow-up
                    // flag that causes it to be read.
                    m_LastResultSet = resultSet;
                }
            }
            // Cleared whether or not a strike was attempted, so the next spin's wins decide the
            // next strike afresh.
            m_PendingStrike = false;
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool hasFollowUpSpin()
        {
            // True only between a successful strike and the next ModifyResultSetAfterCalculation.
            return m_PendingNextSpin;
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
    }
}
