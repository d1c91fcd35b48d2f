/*
 * Overwrites every other row of each reel with a configured blank symbol, so regular symbols and
 * blanks alternate down the column. For each reel, a random draw against that reel's probability
 * chooses whether the blanks go on even rows or odd rows. Spins use the configured probabilities.
 * The initial result uses a zero for each reel, which almost always puts the blanks on odd rows.
 * All other hooks do nothing, and no odds parser is provided.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class BlankSymbolsPadding : ISideExperience
    {
        /// <summary>
        /// Its enum name becomes the item identifier and its numeric value becomes the symbol id of
        /// every blank cell.
        /// </summary>
        private OddsData.SYMBOLS m_blankSymbol;
        /// <summary>
        /// One probability per reel that the blanks start on row 0 instead of row 1.
        /// </summary>
        private List<float> m_reelOdds;

        public BlankSymbolsPadding(OddsData.SYMBOLS blankSymbol, List<float> reelOdds)
        {
            m_reelOdds = reelOdds;
            m_blankSymbol = blankSymbol;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0L;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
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
            return 0L;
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

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Changes the result before wins are calculated, so blank cells take part in the
            // calculation as ordinary symbols.
            var resultActualSymboles = resultSet.actualSymbols;
            insertBlankSymbols(resultActualSymboles, m_reelOdds);
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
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

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            var resultActualSymbols = resultSet.actualSymbols;

            // rand <= 0 only when the draw is exactly 0, so the initial layout nearly always
            // blanks rows 1, 3 and so on.
            List<float> reelOdds = new List<float>();
            for (var i = 0; i < m_reelOdds.Count; ++i)
                reelOdds.Add(0);

            insertBlankSymbols(resultActualSymbols, reelOdds);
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

        public void insertBlankSymbols(ResultSymbolData[][] resultSymbolData, List<float> reelOdds)
        {
            for (var reel = 0; reel < resultSymbolData.Length; ++reel)
            {
                // Defaults: blanks on odd rows, with a 50% chance of even rows for reels beyond
                // the probability list.
                int startIndex = 1;
                float curr_reelOdds = 0.5f;

                // The bound comes from the field's count, and both callers pass a list of that
                // same length.
                if (reel < m_reelOdds.Count)
                    curr_reelOdds = reelOdds[reel];

                // Unity's float Range includes both ends. With a probability of 0.3, a draw of 0.2
                // blanks rows 0, 2 and 4, while 0.7 blanks rows 1 and 3.
                float rand = Random.Range(0f, 1f);
                if (rand <= curr_reelOdds)
                    startIndex = 0;

                // The row count is taken from the first reel and used for every reel.
                for (var row = 0; row < resultSymbolData[0].Length; ++row)
                {
                    if (row % 2 == startIndex)
                    {
                        // Secondary symbols are removed so nothing stays layered on a blank cell.
                        resultSymbolData[reel][row]._secondarySymbols.Clear();
                        resultSymbolData[reel][row].itemIdentifier = m_blankSymbol.ToString();
                        resultSymbolData[reel][row].symbolIdentifier = (int)m_blankSymbol;
                    }
                }
            }
        }

       public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }
    }

}
