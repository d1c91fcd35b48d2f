/*
 * Turns ordinary symbols into wilds along straight lines that start at each path symbol, before
 * wins are calculated. ModifyResultSetBeforeCalculation clears a per-spin grid of wild marks and
 * calls assignWildsToSymbols. That method works in two passes: first every path symbol picks a
 * direction that points into the grid and marks the eligible cells it crosses, then every marked
 * cell is converted. The shared fields wildLocations, resultSymbols, columnMax and rowMax are
 * filled at the start of each spin, and the path helpers read them. Each path symbol gets a record
 * listing every visited cell in walk order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Will turn wild path symbol into wilds according to paths they point to
    /// </summary>
    public class WildPathSideExperience : ISideExperience
    {
        /// <summary>
        /// the identifier for the symbol that will turn into 'WILD' with the path dictating the random wild placement
        /// </summary>
        private string specialPathSymbol;

        /// <summary>
        /// the direction in that the path should go
        /// </summary>
        private int[] possibleDegrees = new int[] {0, 45, 90, 135, 180, 225, 270, 315};

        /// <summary>
        /// Stored from the constructor; no method of this class reads it.
        /// </summary>
        private MachineSettings machineSettings;

        /// <summary>
        /// Indexed [column][row]; a true entry means at least one path crossed that cell and it
        /// will become a wild in the second pass.
        /// </summary>
        private bool[][] wildLocations;
        /// <summary>
        /// Cached by assignWildsToSymbols so that tryToAssignWild can test cells without getting
        /// the result set passed in.
        /// </summary>
        private ResultSymbolData[][] resultSymbols;
        /// <summary>
        /// Column count taken from the outer array, and row count taken from the first column, so
        /// every column is assumed to have the same length.
        /// </summary>
        private int columnMax;
        private int rowMax;

        public WildPathSideExperience(MachineSettings machineSettings)
        {
            specialPathSymbol = machineSettings.data.sideExperiencesConfiguration.wildPathSpecialSymbol;
            this.machineSettings = machineSettings;
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }


        /// <summary>
        /// Runs before win calculation, so the wilds it creates count toward this spin's wins;
        /// getReward stays 0 because the extra value comes only through those wins.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins,
            long betInCoins, int currentFreeSpins)
        {
            // Built fresh on every spin so marks from the previous spin never carry over; its
            // width comes from the first column, like rowMax.
            wildLocations = new bool[resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length][];
            for (int i = 0; i < resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length; i++)
            {
                wildLocations[i] = new bool[resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions()[0].Length];
            }

            assignWildsToSymbols(resultSet);
        }

        /// <summary>
        /// Symbols that got swapped into wilds will recieve the additional WildPathSideExperienceSymbolData
        /// </summary>
        /// <param name="resultSet"></param>
        private void assignWildsToSymbols(ResultSet resultSet)
        {
            resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            rowMax = resultSymbols[0].Length;
            columnMax = resultSymbols.Length;
            ResultSymbolData symbolData;

            //run on each symbol and if it's the chosen symbol, runs the path
            for (int reelIndex = 0; reelIndex < columnMax; reelIndex++)
            {
                // Pass one only marks cells. Symbols keep their original identifiers until pass
                // two, so each path sees the real symbols, including other path symbols it runs
                // into.
                for (int symbol = 0; symbol < rowMax; symbol++)
                {
                    symbolData = resultSymbols[reelIndex][symbol];
                    // Matches on the string item identifier, so a cell already turned wild by an
                    // earlier spin's data would not start a path.
                    if (symbolData.itemIdentifier.Equals(specialPathSymbol))
                    {
                        runPathOnSymbol(reelIndex, symbol, symbolData);
                    }
                }
            }

            //transform all the symbols that need to be wild
            for (int column = 0; column < wildLocations.Length; column++)
            {
                for (int row = 0; row < wildLocations[0].Length; row++)
                {
                    // A cell crossed by several paths is still converted once, because the mark is
                    // a single bool.
                    if (wildLocations[column][row])
                    {
                        symbolData = resultSymbols[column][row];
                        // The record is attached before the identifiers are overwritten, so it
                        // still captures the original numeric symbol identifier.
                        symbolData.AddSideExperienceData(new WildPathSideExperienceSymbolData(symbolData.symbolIdentifier, false,
                            column, row));
                        // Both the item string and the numeric symbol identifier are replaced, so
                        // lookups by either one see a wild.
                        symbolData.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                        symbolData.symbolIdentifier = 10;
                    }
                }
            }
        }

        /// <summary>
        /// If we see symbol that we already swapped to Wild, no need to swap again
        /// </summary>
        /// <param name="resultSymbolData"></param>
        /// <returns></returns>
        private bool isNotASpecialSymbol(ResultSymbolData resultSymbolData)
        {
            // Bonus, scatter, wild, jackpot and path symbols are never converted; a path passes
            // over them, and they are still recorded in its walk.
            if (resultSymbolData.itemIdentifier.Equals(OddsData.SYMBOLS.BONUS.ToString()) ||
                resultSymbolData.itemIdentifier.Equals(OddsData.SYMBOLS.SCATTER.ToString()) ||
                resultSymbolData.itemIdentifier.Equals(OddsData.SYMBOLS.WILD.ToString()) ||
                resultSymbolData.itemIdentifier.Equals(OddsData.SYMBOLS.JACKPOT.ToString()) ||
                resultSymbolData.itemIdentifier.Equals(specialPathSymbol))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes directions that would step off the grid at once. For example, cell (0, 0) loses
        /// 225, 270 and 315 as the left column, and 315, 0 and 45 as the top row, leaving 90, 135
        /// and 180.
        /// </summary>
        private int getPossibleDegreesForSymbol(int column, int row)
        {
            List<int> dirrections = new List<int>();
            for (int i = 0; i < possibleDegrees.Length; i++)
            {
                dirrections.Add(possibleDegrees[i]);
            }

            // List.Remove quietly does nothing when the value is already gone, so corners, where
            // two edge rules remove the same direction, are handled without extra checks.
            if (column == 0)
            {
                //most left column 270, 225, 315
                dirrections.Remove(270);
                dirrections.Remove(315);
                dirrections.Remove(225);
            }

            if (column == columnMax - 1)
            {
                //most Right column : 90,45,135
                dirrections.Remove(45);
                dirrections.Remove(90);
                dirrections.Remove(135);
            }

            if (row == 0)
            {
                //most upper row : 45,0,315
                dirrections.Remove(315);
                dirrections.Remove(0);
                dirrections.Remove(45);
            }

            if (row == rowMax - 1)
            {
                //most lower row : 135,180,225
                dirrections.Remove(135);
                dirrections.Remove(180);
                dirrections.Remove(225);
            }

            // Unity's integer Random.Range excludes the upper bound, so each remaining direction
            // is equally likely.
            return dirrections[UnityEngine.Random.Range(0, dirrections.Count)];
        }

        /// <summary>
        /// Going from the serial symbols into a certain direction.
        /// On each one, adds a wild path data pack  to the sideExperienceData for when we will need to transorm to wild
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="symbolData"></param>
        private void runPathOnSymbol(int column, int row, ResultSymbolData symbolData)
        {
             // This record marks the path origin (isWildPathSymbol true) and will hold every cell
             // the path visits.
             WildPathSideExperienceSymbolData sideExperienceData = new WildPathSideExperienceSymbolData(symbolData.symbolIdentifier, true,
                column, row);
            sideExperienceData.setReelDimensions(columnMax, rowMax);

            // Walk position, used as the dictionary key: 0 is the origin, and each step adds 1, so
            // keys never collide within one path.
            int indexer = 0; //for wildSwapVectorShouldSwap

            // Because only inward directions remain, every path covers at least the origin and one
            // neighbour.
            int directionAdvanceOnSymbol = getPossibleDegreesForSymbol(column, row);
            sideExperienceData.degrees = directionAdvanceOnSymbol;
            // Directions are degrees: 0 is up (row decreasing), 90 is right (column increasing),
            // 180 is down and 270 is left, with the diagonals in between. Each walk starts at the
            // origin itself and stops when it leaves the grid.
            switch (directionAdvanceOnSymbol)
            {
                // The parameters row and column are local copies, so moving them here does not
                // affect the caller's loop.
                case 0:
                    for (; row >= 0; row--)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                // Example on 5 columns by 3 rows from column 1, row 2: visits (1,2), (2,1) and
                // (3,0), then stops when row reaches −1.
                case 45:
                    for (; row >= 0 && column <= columnMax - 1; row--, column++)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                case 90:
                    for (; column <= columnMax - 1; column++)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                // Down-right diagonal; it stops at whichever edge, right or bottom, it reaches
                // first.
                case 135:
                    for (; column <= columnMax - 1 && row <= rowMax - 1; row++, column++)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                case 180:
                    for (; row <= rowMax - 1; row++)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                // Down-left diagonal; column decreases while row increases.
                case 225:
                    for (; row <= rowMax - 1 && column >= 0; column--, row++)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                case 270:
                    for (; column >= 0; column--)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
                // Up-left diagonal; both indices decrease until either one drops below 0.
                case 315:
                    for (; column >= 0 && row >= 0; row--, column--)
                    {
                        tryToAssignWild(column, row, sideExperienceData, indexer);
                        indexer++;
                    }

                    break;
            }

            // Attached after the walk, so the record already holds the full path when it is stored
            // on the origin symbol.
            symbolData.AddSideExperienceData(sideExperienceData);
        }

        /// <summary>
        /// Every visited cell is logged with whether it converts. Ineligible cells do not end the
        /// path, and the origin itself is always logged as false.
        /// </summary>
        private void tryToAssignWild(int column, int row, WildPathSideExperienceSymbolData sideExperienceData, int indexer)
        {
            if (isNotASpecialSymbol(resultSymbols[column][row]))
            {
                // Only marks the cell; the actual conversion waits for the second pass in
                // assignWildsToSymbols.
                wildLocations[column][row] = true;
                sideExperienceData.addVectorToSwappingDict(indexer,
                    new WildPathDataPack(new Vector2(column, row), true));
            }
            else
            {
                sideExperienceData.addVectorToSwappingDict(indexer,
                    new WildPathDataPack(new Vector2(column, row), false));
            }
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        /// <summary>
        /// Always true, since this experience has no reward threshold of its own.
        /// </summary>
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
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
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

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds,
            long winAmount,
            long totalBet, long totalBetWithFeatureTax)
        {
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

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
        }

        /// <summary>
        /// Returns null because this experience has no odds of its own to parse.
        /// </summary>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins,
            List<ResultSymbolData> cascadedSymbols)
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
        
        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }
    }
}
