/*
 * Side experience that turns a wild landing on a configured reel into a full column of wilds
 * before wins are calculated. ModifyResultSetBeforeCalculation walks the visible grid, which it
 * caches in a field so the private helpers can edit the same cells. When a wild lands on an
 * allowed column, setAllSymbolInColumnToWild tags each cell with its previous symbol. With
 * disableOtherWilds, wilds on other columns become normal symbols drawn from that column's odds.
 * SetOddsData must be called first for odds-based replacement; without it a fixed fallback symbol
 * is used. addSideExperienceInitialData applies the same wild removal to an initial result set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
    public class ExpandedWildSideExperience : ISideExperience
    {
        /// <summary>
        /// Reels where a wild may expand; the constructor replaces this list with the inReels it
        /// receives.
        /// </summary>
        private List<int> m_ExpandedColumns = new List<int>(){1,2,3};
        /// <summary>
        /// Symbols counted as plain: a column holding anything else except a wild is not expanded,
        /// and replacement wilds are drawn only from these.
        /// </summary>
        private List<string> m_PossibleNormalSymbolsToReplace = new List<string>(){ "NORMAL_1", "NORMAL_2" , "NORMAL_3" , "NORMAL_4" , "NORMAL_5" , "NORMAL_6" , "NORMAL_7" , "NORMAL_8" , "NORMAL_9" , "NORMAL_10" , "NORMAL_11" };

        /// <summary>
        /// One flag per reel, rebuilt every qualifying spin, so each column expands at most once
        /// per spin.
        /// </summary>
        private bool[] m_ChangedColumn;
        /// <summary>
        /// Grid for the current spin, indexed [reel][row]; shared by the loop and the private
        /// helpers.
        /// </summary>
        private ResultSymbolData[][] resultSymbols;
        /// <summary>
        /// Per-reel odds, indexed by column in changeWildToNormal; null until SetOddsData is
        /// called.
        /// </summary>
        private List<OddsData> m_OddsData;
        private bool m_DisableOtherWilds;

        private SymbolsGenerator m_SymbolsGenerator;

        private bool m_isOnlyDuringFreeSpins;

        public int[] m_ExcludedReels;


        /// <summary>
        /// The generator is cast to the concrete SymbolsGenerator, so passing another
        /// ISymbolsGenerator implementation throws InvalidCastException here.
        /// </summary>
        public ExpandedWildSideExperience(ISymbolsGenerator i_SymbolsGenerator,bool isOnlyDuringFreeSpins,int[] inReels,bool disableOtherWilds)
        {
            m_isOnlyDuringFreeSpins = isOnlyDuringFreeSpins;
            m_SymbolsGenerator = (SymbolsGenerator)i_SymbolsGenerator;
            // Copies inReels, so later changes to the caller's array do not affect which reels
            // expand.
            m_ExpandedColumns = new List<int>(inReels);
            m_DisableOtherWilds = disableOtherWilds;            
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

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins,List<WinningSymbolsCombination> specialWins)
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

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            this.m_OddsData = oddsData;
        }

        public void onSpinEnded(ISpinResult spinResult)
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

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public void Reset()
        {
        }

        public long getReward()
        {
            return 0;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Equivalent to "not free-spins-only, or currently in free spins".
            if ((m_isOnlyDuringFreeSpins && inFreeSpins) || !m_isOnlyDuringFreeSpins)
            {
                // Added to the result set with no fields set here; its presence alone marks that
                // an expansion happened.
                WildExpandedSideExperienceResultData resultData = new WildExpandedSideExperienceResultData();
                bool hasExpandedWild = false;

                resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

                m_ChangedColumn = new bool[resultSymbols.Length];

                for (int x = 0; x < resultSymbols.Length; x++)// x  reels
                {
                    for (int y = 0; y < resultSymbols[x].Length; y++)// y  linePositions
                    {
                        // Identifier 10 is the wild; setAllSymbolInColumnToWild writes 10 together
                        // with "WILD".
                        if (resultSymbols[x][y].symbolIdentifier.Equals(10))
                        {
                            //expand
                            if (m_ExpandedColumns.Contains(x))
                            {
                                // Once a column is expanded, later rows of that column also read
                                // 10 and call this again; the m_ChangedColumn guard turns those
                                // calls into no-ops.
                                setAllSymbolInColumnToWild(x);
                                // Set even when the column held a special symbol and was left
                                // unexpanded; only its wilds were replaced in that case.
                                hasExpandedWild = true;
                            }
                            //Disable other wilds
                            else if (m_DisableOtherWilds)
                            {
                                // Only wilds outside m_ExpandedColumns reach this branch.
                                changeWildToNormal(resultSymbols[x][y], x);
                            }
                        }
                    }
            }

                if (hasExpandedWild)
                {
                    resultSet.AddSideExperienceResultData(resultData);
                }
            }

        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }

        public void ModifyResultSetAfterMoreCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
            
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            // Reads resultSymbols directly rather than the within-dimensions grid, and replaces
            // every wild outside the allowed reels whether or not m_DisableOtherWilds is set.
            for (int x = 0; x < resultSet.actualSymbolsArray.resultSymbols.Length; x++) // x  reels
            {
                for (int y = 0; y < resultSet.actualSymbolsArray.resultSymbols[x].Length; y++) // y  linePositions
                {
                    if (resultSet.actualSymbolsArray.resultSymbols[x][y].symbolIdentifier.Equals(10) && !m_ExpandedColumns.Contains(x))//if Wild && illegal reel
                    {
                        changeWildToNormal(resultSet.actualSymbolsArray.resultSymbols[x][y], x);
                    }
                }
            }

        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet,List<ResultSymbolData> cascadedSymbols)
        {
        }

        private void setAllSymbolInColumnToWild(int i_Column)
        {
            // Middle row by integer division: 3 rows give index 1, 4 rows give index 2.
            int originalCenterIndex = resultSymbols[i_Column].Length / 2;

            if (!m_ChangedColumn[i_Column])
            {
                // Checked before any cell changes, so wilds already in the column do not affect
                // the result.
                bool hasSpecialSymbolInColumn = this.hasSpecialSymbolInColumn(i_Column);
                m_ChangedColumn[i_Column] = true;

                for (int y = 0; y < resultSymbols[i_Column].Length; y++)
                {
                    string previousSymbolItemIdentifier = resultSymbols[i_Column][y].itemIdentifier;
                    int previousSymbolIdentifier = resultSymbols[i_Column][y].symbolIdentifier;

                    // Expansion needs a column of only normal symbols and wilds; otherwise the
                    // column is kept and only its wilds become normal symbols.
                    if (!hasSpecialSymbolInColumn)
                    {
                        resultSymbols[i_Column][y].itemIdentifier = "WILD";
                        resultSymbols[i_Column][y].symbolIdentifier = 10;

                        // Marks the cell at the middle row, so the symbol data can tell that cell
                        // apart from the rest of the column.
                        bool boool = y == originalCenterIndex;
                        // Records each cell's previous item and symbol identifiers, so the
                        // original column can be reconstructed for display.
                        resultSymbols[i_Column][y].AddSideExperienceData(new WildExpandedSideExperienceSymbolData(previousSymbolItemIdentifier,previousSymbolIdentifier,boool,i_Column));
                    }
                    else
                    {
                        if (resultSymbols[i_Column][y].symbolIdentifier.Equals(10))
                        {
                            changeWildToNormal(resultSymbols[i_Column][y], i_Column); //replace other wilds
                        }
                    }

                }
            }
        }

        private void changeWildToNormal(ResultSymbolData i_wild,int i_Column)
        {
            // With no odds data, every replaced wild becomes the same fixed symbol.
            if (m_OddsData==null)//In case of bonus, new symbols does not have odds
            {
                i_wild.itemIdentifier = OddsData.SYMBOLS.NORMAL_8.ToString();
                i_wild.symbolIdentifier = 7;
            }
            else
            {
                // Odds are looked up by column, so m_OddsData needs an entry for each reel that
                // can hold a wild.
                SymbolOddsData normalSymbol =m_SymbolsGenerator.GetNormalSymbolByOdds(m_OddsData[i_Column],m_PossibleNormalSymbolsToReplace);
                i_wild.itemIdentifier = normalSymbol.itemIdentifier;
                i_wild.symbolIdentifier =(int) normalSymbol.symbolType;
            }

        }

        /// <summary>
        /// Returns true on the first cell whose item identifier is not in
        /// m_PossibleNormalSymbolsToReplace and whose symbol identifier is not 10. For example, a
        /// column of NORMAL_2, WILD, NORMAL_5 returns false.
        /// </summary>
        private bool hasSpecialSymbolInColumn(int i_Column)
        {
            bool res = false;

            for (int y = 0; y < resultSymbols[i_Column].Length; y++)
            {
                if (!m_PossibleNormalSymbolsToReplace.Contains(resultSymbols[i_Column][y].itemIdentifier))
                {
                    if (!resultSymbols[i_Column][y].symbolIdentifier.Equals(10))
                    {
                        res = true;
                        break;
                    }
                }

            }
            return res;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {
        }

        public void OnAddBonusToSpinResult(ISpinResult spinResult)
        {
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins,List<ResultSymbolData> cascadedSymbols)
        {
        }
    }
}
