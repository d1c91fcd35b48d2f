/*
 * Runs a free-spin feature. When a scatter starts free spins, a weighted feature symbol and its
 * reel set are chosen. During the free spins, a spin that shows that symbol on enough reels to pay
 * schedules a follow-up spin, and that spin's grid is rewritten to feature and non-paying symbols.
 * ModifyResultSetAfterCalculation counts free spins, detects scatters and schedules the rewrite.
 * ModifyResultSetBeforeCalculation applies it on the next spin,
 * ModifyWinningSymbolsCombinationWinsAfterCalculation widens that spin's line wins, and the next
 * after-calculation call copies the scheduling spin's symbols back. The flags, counters and
 * m_ReelToExpandIndices carry state between these calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ThunderCatSideExperience : ISideExperience
    {
        //---------------------------------------------
        // Inner Member Vairables
        //---------------------------------------------
        private MachineSettings m_MachineSettings;
        /// <summary>
        /// Weighted candidates from the configuration; one is drawn each time a scatter starts free
        /// spins.
        /// </summary>
        private ThunderCatFeatureSymbol[] m_ThunderCatSideFeatureSymbols;
        private SymbolsGeneratorConstReel m_SymbolsGenerator;
        private SpinResultsCalcualtor m_SpinResultsCalculator;

        /// <summary>
        /// Returned by hasFollowUpSpin; set together with m_ShouldChangeReels and cleared when the
        /// rewrite is applied.
        /// </summary>
        private bool m_HasFollowUpSpin;
        /// <summary>
        /// Set in ModifyResultSetAfterCalculation when a free spin pays for the feature symbol; the
        /// next ModifyResultSetBeforeCalculation consumes it.
        /// </summary>
        private bool m_ShouldChangeReels;
        /// <summary>
        /// True from the rewrite until the next ModifyResultSetAfterCalculation, which restores the
        /// stored symbols and skips free-spin counting for that spin.
        /// </summary>
        private bool m_IsResultSetWasChanged;

        private OddsData.SYMBOLS m_FeatureSymbol;
        private OddsData.SYMBOLS m_NonPayingSymbol;
        private PayTable m_PayTable;
        private string m_FeatureReel;
        private int m_NumberOfReelsToChange;
        /// <summary>
        /// Free spins left; raised by OnAddedFreeSpins and by a scatter, and lowered by one per
        /// ordinary after-calculation call while positive.
        /// </summary>
        private int m_FreeSpins;

        /// <summary>
        /// Result set of the spin that scheduled the rewrite. Its symbols are copied into the
        /// rewritten spin's result afterwards, and it is always set before m_IsResultSetWasChanged
        /// can become true.
        /// </summary>
        private ResultSet m_LastResultSet;
        /// <summary>
        /// Reels where the feature symbol was found. getNumberOfFeatureSymbolOnDifferentReels
        /// appends to it without clearing. It is cleared when no rewrite happens and at the end of
        /// ModifyWinningSymbolsCombinationWinsAfterCalculation.
        /// </summary>
        private List<int> m_ReelToExpandIndices;

        private LineDefinitions m_LineDefinitions;



        //---------------------------------------------
        // Constructor
        //---------------------------------------------
        public ThunderCatSideExperience(SpinResultsCalcualtor spinResultsCalculator, ISymbolsGenerator symbolsGenerator, MachineSettings machineSettings,
                                        ThunderCatSideExperienceConfigurations thunderCatSideExperienceConfigurations)
        {
            this.m_ThunderCatSideFeatureSymbols = thunderCatSideExperienceConfigurations.m_FeatureSymbols;
            this.m_NonPayingSymbol = thunderCatSideExperienceConfigurations.NonPayingSymbol;
            this.m_MachineSettings = machineSettings;

            // The cast throws InvalidCastException unless the generator is a
            // SymbolsGeneratorConstReel, which is needed to switch reel sets by tag and to reset
            // them.
            this.m_SymbolsGenerator = (SymbolsGeneratorConstReel)symbolsGenerator;
            this.m_SpinResultsCalculator = spinResultsCalculator;

            this.m_PayTable = new PayTable(machineSettings, false);

            this.m_ReelToExpandIndices = new List<int>();
            this.m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);
        }

        //---------------------------------------------
        // ISideExperience
        //---------------------------------------------
        public bool canCompleteExperience() { return false; }
        public bool canCompleteExperienceInCascade() { return false; }
        public long getReward() { return 0; }
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
        public void SetOddsData(List<OddsData> oddsData) { }
        public void Reset() { }
        public void OnBeforeResultSetOddsGeneration() { }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            if (m_ShouldChangeReels)
            {
                ResultSymbolData[][] resultSymbolDataArray = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

                // Rewrites the grid before wins are calculated, so this spin is paid on feature
                // and non-paying symbols.
                expandFeatureSymbol(resultSymbolDataArray, m_NumberOfReelsToChange);

                m_ShouldChangeReels = false;
                m_HasFollowUpSpin = false;
                m_IsResultSetWasChanged = true;
                m_NumberOfReelsToChange = 0;
                // ShouldAnimateReels is false here, unlike the scatter case in
                // ModifyResultSetAfterCalculation.
                resultSet.AddSideExperienceResultData(new ThunderCatSideExperienceResultData(false, m_FeatureSymbol));
            }
            else
            {
                // No rewrite this spin, so indices left from an earlier count are dropped.
                m_ReelToExpandIndices.Clear();
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            if (m_IsResultSetWasChanged)
            {
                foreach (WinningSymbolsCombination lineWin in lineWins)
                {
                    // Each win's positions are replaced with every position of its line. Positions
                    // on reels not in m_ReelToExpandIndices are also marked to be skipped when the
                    // line is drawn.
                    Vector2[] lineDefinition = m_LineDefinitions.lines[lineWin.winningLine];

                    for (int i = 0; i < lineDefinition.Length; i++)
                    {
                        Vector2 symbolPosition = new Vector2(lineDefinition[i].x, lineDefinition[i].y);

                        // Existing entries are overwritten in place and the rest appended, so a
                        // three-symbol win on a line defined over five positions ends with five
                        // positions.
                        if (lineWin.winningSymbols.Count > i)
                        {
                            lineWin.winningSymbols[i] = symbolPosition;
                        }
                        else
                        {
                            lineWin.winningSymbols.Add(symbolPosition);
                        }

                        // The x of each line position is compared with reel indices.
                        if (!m_ReelToExpandIndices.Contains((int)lineDefinition[i].x))
                        {
                            lineWin.winningSymbolsToIgnoreOnLineDrawing.Add(symbolPosition);
                        }
                    }
                }
            }

            // Cleared on every call, whether or not the grid was changed.
            m_ReelToExpandIndices.Clear();
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount,
                                                    long totalBet, long totalBetWithFeatureTax)
        {
            if (m_IsResultSetWasChanged)
            {
                // Wins were already calculated on the rewritten grid; this copies the scheduling
                // spin's item and symbol identifiers back into this result.
                copyResultSymbolDataArrayToLastResult(resultSet.actualSymbols);

                m_IsResultSetWasChanged = false;

                // The reel set goes back to the original only when the rewrite came after the last
                // free spin.
                if (m_FreeSpins == 0)
                {
                    m_SymbolsGenerator.resetReelToOriginalReel();
                }

                // Returning here keeps the follow-up spin from using a free spin or being checked
                // for a scatter.
                return;
            }

            if (m_FreeSpins > 0)
            {
                m_FreeSpins--;

                ResultSymbolData[][] resultSymbolDataArray = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                // Example: the feature symbol on reels 1 and 3 gives 2, so the pay table is read
                // at index 1.
                int numberOfFeatureSymbolOnDifferentReels = getNumberOfFeatureSymbolOnDifferentReels(resultSymbolDataArray);

                if (numberOfFeatureSymbolOnDifferentReels > 0)
                {
                    long payTableValue = m_PayTable.getPayTableValue(m_FeatureSymbol, PayTableValue.PayTableValueType.BET_MULTIPLIER, numberOfFeatureSymbolOnDifferentReels - 1);

                    // Only a positive bet multiplier schedules the rewrite.
                    if (payTableValue > 0)
                    {
                        m_ShouldChangeReels = true;
                        m_HasFollowUpSpin = true;
                        m_NumberOfReelsToChange = numberOfFeatureSymbolOnDifferentReels;
                        // Kept for copyResultSymbolDataArrayToLastResult after the rewritten spin.
                        m_LastResultSet = resultSet;
                    }
                }
            }

            // Reached outside free spins and also on the call that spends the last one: with 1
            // free spin left, the decrement above brings it to 0 and this block runs in the same
            // call.
            if (m_FreeSpins == 0)
            {
                m_FreeSpins = 0;
                // Recalculates the spin to learn whether it holds a scatter and how many free
                // spins it grants; spentTotalBet is narrowed to int.
                SpinResult spinResult = m_SpinResultsCalculator.calculate(resultSet, (int)spentTotalBet, (int)m_MachineSettings.NUMBER_OF_LINES, 0f, m_MachineSettings.data.winThresholdConfiguration, (IJackpot)null, resultSet.SackWin);
                m_SymbolsGenerator.resetReelToOriginalReel();

                if (spinResult.hasScatter)
                {
                    // A scatter cancels any rewrite just scheduled on the last free spin and
                    // starts a new round with a newly drawn feature symbol.
                    m_ShouldChangeReels = false;
                    m_HasFollowUpSpin = false;
                    m_NumberOfReelsToChange = 0;
                    m_FreeSpins = spinResult.freeSpins;
                    generateFeatureSymbolAndChangeReels();
                    resultSet.AddSideExperienceResultData(new ThunderCatSideExperienceResultData(true, m_FeatureSymbol));
                }
            }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
        public bool hasFollowUpSpin() { return m_HasFollowUpSpin; }
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }

        public bool shouldRewardScatter(ResultSet resultSet) { return false; }

        public void addSideExperienceInitialData(ResultSet resultSet) { }

        /// <summary>
        /// Adds to the counter rather than replacing it, so grants accumulate.
        /// </summary>
        public void OnAddedFreeSpins(int freeSpins) { m_FreeSpins += freeSpins; }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

        public void OnAddBonusToSpinResult(ISpinResult spinresult) { }

        public void onSpinEnded(ISpinResult spinResult) { }

        public int GetAdditionalFreeSpins() { return 0; }

        public void onGambleEnd(long gambleWin, long gambleBet) { }

        public ISideExperienceOdds getSideExperinceOddsParser() { return null; }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }

        public long getNewBet(long bet) { return 0; }



        //---------------------------------------------
        // private functions members
        //---------------------------------------------
        private void generateFeatureSymbolAndChangeReels()
        {
            // Draws one configured entry through Tools.getRandomProperty, with each entry
            // supplying a Weight, then switches the generator's constant reels to that entry's
            // tag.
            ThunderCatFeatureSymbol thunderCatFeatureSymbol = Tools.getRandomProperty(m_ThunderCatSideFeatureSymbols);
            m_FeatureSymbol = thunderCatFeatureSymbol.m_Symbol;
            m_FeatureReel = thunderCatFeatureSymbol.m_FeatureReel;
            m_SymbolsGenerator.SetConstantReelsDefinitionsByTag(m_FeatureReel);
        }

        /// <summary>
        /// Counts each reel once if at least one of its cells holds the feature symbol, and appends
        /// that reel's index to m_ReelToExpandIndices.
        /// </summary>
        private int getNumberOfFeatureSymbolOnDifferentReels(ResultSymbolData[][] resultSymbolDataArray)
        {
            int numberOfReels = 0;

            for (int reelIndex = 0; reelIndex < resultSymbolDataArray.Length; reelIndex++)
            {
                if (isSymbolAppearsOnReel(m_FeatureSymbol, resultSymbolDataArray[reelIndex]))
                {
                    numberOfReels++;
                    m_ReelToExpandIndices.Add(reelIndex);
                }
            }

            return numberOfReels;
        }

        private bool isSymbolAppearsOnReel(OddsData.SYMBOLS symbol, ResultSymbolData[] reel)
        {
            // Returns at the first matching cell; an empty reel gives false.
            foreach (ResultSymbolData resultSymbolData in reel)
            {
                if (resultSymbolData.symbolIdentifier == (int)m_FeatureSymbol)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tags every cell with ShouldExpand set for reels listed in m_ReelToExpandIndices. It then
        /// rewrites the leftmost numberOfReels reels to the feature symbol and all later reels to
        /// the non-paying symbol. Example: feature found on reels 1 and 3 of five gives
        /// numberOfReels 2, so reels 0 and 1 become the feature symbol and reels 2 to 4 the
        /// non-paying one, while ShouldExpand is true on reels 1 and 3.
        /// </summary>
        private void expandFeatureSymbol(ResultSymbolData[][] resultSymbolDataArray, int numberOfReels)
        {
            for (int reelIndex = 0; reelIndex < resultSymbolDataArray.Length; reelIndex++)
            {
                foreach (ResultSymbolData resultSymbolData in resultSymbolDataArray[reelIndex])
                {
                    ThunderCatSideExperienceSymbolData thunderCatSymbolData = null;

                    if (m_ReelToExpandIndices.Contains(reelIndex))
                    {
                        thunderCatSymbolData = new ThunderCatSideExperienceSymbolData(true);
                    }
                    else
                    {
                        thunderCatSymbolData = new ThunderCatSideExperienceSymbolData(false);
                    }

                    // The item identifier is the enum member name from ToString().
                    thunderCatSymbolData.NewItemIdentifier = m_FeatureSymbol.ToString();
                    thunderCatSymbolData.NewSymbolIdentifier = (int)m_FeatureSymbol;

                    resultSymbolData.AddSideExperienceData(thunderCatSymbolData);
                }
            }

            for(int i = 0; i < numberOfReels; i++)
            {
                foreach(ResultSymbolData resultSymbolData in resultSymbolDataArray[i])
                {
                    resultSymbolData.itemIdentifier = m_FeatureSymbol.ToString();
                    resultSymbolData.symbolIdentifier = (int)m_FeatureSymbol;
                    // Secondary symbols are cleared so no extra symbol data remains on the
                    // rewritten cells.
                    resultSymbolData._secondarySymbols.Clear();
                }
            }

            for(int i = numberOfReels; i < resultSymbolDataArray.Length; i++)
            {
                foreach(ResultSymbolData resultSymbolData in resultSymbolDataArray[i])
                {
                    resultSymbolData.itemIdentifier = m_NonPayingSymbol.ToString();
                    resultSymbolData.symbolIdentifier = (int)m_NonPayingSymbol;
                    resultSymbolData._secondarySymbols.Clear();
                }
            }
        }

        /// <summary>
        /// Copies item and symbol identifiers from m_LastResultSet's grid into the passed array.
        /// The row count of reel 0 is used for every reel, so both grids need at least that many
        /// rows on each reel.
        /// </summary>
        private void copyResultSymbolDataArrayToLastResult(ResultSymbolData[][] resultSymbolDataArray)
        {
            ResultSymbolData[][] lastResultSymbolDataArray = m_LastResultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            for (int i = 0; i < resultSymbolDataArray.Length; i++)
            {
                for (int j = 0; j < resultSymbolDataArray[0].Length; j++)
                {
                    resultSymbolDataArray[i][j].itemIdentifier = lastResultSymbolDataArray[i][j].itemIdentifier;
                    resultSymbolDataArray[i][j].symbolIdentifier = lastResultSymbolDataArray[i][j].symbolIdentifier;
                }
            }
        }
    }
}
