using MelriRia;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Tornado side experience. Every spin turns the centre cell [2][2] into a wild. One NORMAL_1
    /// outside free spins starts a run of reshuffle follow-up spins, one per NORMAL_1 counted; two
    /// or more make the centre WILD_SCATTER and turn each NORMAL_1 into NORMAL_1_STICKY.
    /// </summary>
    public class TornadoSlotsSideExperience : ISideExperience
    {
        //numbers to constract a new result set according to new odds
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;

        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;

        //The default array position of SymbolData
        private const int SYMBOL_DATA_ARRAY_POSITION = 0;

        //A calculator to construct a new result set according to new odds
        private SpinResultsCalcualtor resultCalculator;

        //The side experience odds data object
        private TornadoSlotsSideExperienceOdds oddsParser = new TornadoSlotsSideExperienceOdds();

        //the tornado state machine
        private bool isWhirlwindExperienceRunning = false;

        //holds how many experiences of tornado are left
        private int numberOfWhirlwindsRemaining = 0;

        //list of empty result positions to refill
        private List<Vector2> resultPositionsToRefill = new List<Vector2>();

        //list of symbol data to reposition according to shuffle
        private List<ResultSymbolData> symbolsDataToReposition = new List<ResultSymbolData>();

        //flag to decide if we are entering a free spin during the experiece and need to complete it after the free spin
        private bool hasTornadoFollowUpSpin = false;

        //hold a result set result for reuse in sequential spins
        private ResultSet resultSetForReuse = null;

        /// <summary>
        /// The constructor to Tornado experience
        /// </summary>
        /// <param name="resultCalculator"></param>
        public TornadoSlotsSideExperience(SpinResultsCalcualtor resultCalculator)
        {
            // The calculator is stored here, but no method in this class reads it.
            this.resultCalculator = resultCalculator;
        }

        /// <summary>
        /// Modify result set before calculation
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="spinCount"></param>
        /// <param name="stickyWilds"></param>
        /// <param name="inFreeSpins"></param>
        /// <param name="betInCoins"></param>
        /// <param name="currentFreeSpins"></param>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            //modify middle symbol to be wild
            modifyMiddleSymbolToBeWild(resultSet);

            //hold the state of tornado experimance during several spins
            if (!isWhirlwindExperienceRunning && !inFreeSpins)
            {
                // A new run can only start when none is running and the spin is not a free spin.
                // While a run is active, the else-if branch handles every spin, free or not.
                bool isTornadoExpTime = checkForWhirlwindExperience(resultSet);
                if (isTornadoExpTime)
                {
                    //change the state
                    this.isWhirlwindExperienceRunning = true;

                    //set the amount of sequential spins needed to be used
                    numberOfWhirlwindsRemaining = getNumOfWhirlWindSymbols(resultSet);

                    //set the initial data for sequential spins
                    setDataForShuffleSpin(resultSet);

                    //save the result of this spin to be used in sequential spins
                    this.resultSetForReuse = resultSet;
                }
                else if (getNumOfWhirlWindSymbols(resultSet) >= 2)
                {
                    // The centre was already made WILD above. This call clears that side data
                    // before it records the centre again as WILD_SCATTER.
                    modifyMiddleSymbolToBeWildAndScatter(resultSet);
                    changeTornadosToStickyVersion(resultSet);
                }
            }
            else if (this.isWhirlwindExperienceRunning)
            {
                //create new result set based on previous result just making it shuffle
                generateNewResultSetAccordingToPrevious(resultSet);

                //count the number of sequential spins left
                numberOfWhirlwindsRemaining--;

                //reset the state when tornado is done
                if (this.numberOfWhirlwindsRemaining == 0)
                {
                    // The flag is cleared only when the count reaches exactly 0. It stays 0 until
                    // a new run sets it.
                    this.isWhirlwindExperienceRunning = false;
                }
            }

            // The reposition list must be empty before the next shuffle fills it. Otherwise the
            // next shuffle would draw from stale symbols and k would index past this spin's
            // entries.
            symbolsDataToReposition.Clear();

            // The enforced odds id is sent only while follow-up spins remain. It is evaluated
            // after the decrement, so the last shuffle spin turns it off for the spin that
            // follows.
            if (numberOfWhirlwindsRemaining > 0)
            {
                oddsParser.useEnforceOdds = true;
            }
            else
            {
                oddsParser.useEnforceOdds = false;
            }
        }

        /// <summary>
        /// Debug Result Set
        /// </summary>
        /// <param name="resultSet"></param>
        private void debugResultSet(ResultSet resultSet)
        {
            // There are ten counters, one for each identifier below. Any other identifier is not
            // counted.
            int[] symbolAmounts = new int[10];

            foreach (ResultSymbolData[] curArray in resultSet.actualSymbols)
            {
                foreach (ResultSymbolData data in curArray)
                {
                    if (data.itemIdentifier == "NORMAL_1")
                    {
                        symbolAmounts[0]++;
                    }
                    if (data.itemIdentifier == "NORMAL_2")
                    {
                        symbolAmounts[1]++;
                    }
                    if (data.itemIdentifier == "NORMAL_3")
                    {
                        symbolAmounts[2]++;
                    }
                    if (data.itemIdentifier == "NORMAL_4")
                    {
                        symbolAmounts[3]++;
                    }
                    if (data.itemIdentifier == "NORMAL_5")
                    {
                        symbolAmounts[4]++;
                    }
                    if (data.itemIdentifier == "NORMAL_6")
                    {
                        symbolAmounts[5]++;
                    }
                    if (data.itemIdentifier == "NORMAL_7")
                    {
                        symbolAmounts[6]++;
                    }
                    if (data.itemIdentifier == "NORMAL_8")
                    {
                        symbolAmounts[7]++;
                    }
                    if (data.itemIdentifier == "WILD")
                    {
                        symbolAmounts[8]++;
                    }
                    if (data.itemIdentifier == "NORMAL_1_STICKY")
                    {
                        symbolAmounts[9]++;
                    }

                    if (data._secondarySymbols.Count > 0)
                    {
                        Debug.LogError(data.itemIdentifier + "has added symbol identifier: " + data._secondarySymbols[0]);
                    }
                }
            }

            Debug.LogError("ResultSetAmounts: ");
            Debug.LogError("Normal 1:  " + symbolAmounts[0]);
            Debug.LogError("Normal 2:  " + symbolAmounts[1]);
            Debug.LogError("Normal 3:  " + symbolAmounts[2]);
            Debug.LogError("Normal 4:  " + symbolAmounts[3]);
            Debug.LogError("Normal 5:  " + symbolAmounts[4]);
            Debug.LogError("Normal 6:  " + symbolAmounts[5]);
            Debug.LogError("Normal 7:  " + symbolAmounts[6]);
            Debug.LogError("Normal 8:  " + symbolAmounts[7]);
            Debug.LogError("Wild:  " + symbolAmounts[8]);
            Debug.LogError("NORMAL_1_STICKY: " + symbolAmounts[9]);
        }

        /// <summary>
        /// Checks if tornado symbols occurred 1 time, and return true if in that case
        /// </summary>
        /// <param name="resultSet"></param>
        /// <returns></returns>
        private bool checkForWhirlwindExperience(ResultSet resultSet)
        {
            // The count is taken after the centre is made wild, so a NORMAL_1 that landed in the
            // centre is not counted.
            int numOfWhirlwindSymbols = getNumOfWhirlWindSymbols(resultSet);

            if (numOfWhirlwindSymbols == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return number of tornados in the result set
        /// </summary>
        /// <param name="resultSet"></param>
        /// <returns></returns>
        private int getNumOfWhirlWindSymbols(ResultSet resultSet)
        {
            int numOfWhirlwindSymbols = 0;
            // This assumes every row of actualSymbols and its itemIdentifier are non-null. A null
            // itemIdentifier would throw on Equals.
            foreach (ResultSymbolData[] curArray in resultSet.actualSymbols)
            {
                foreach (ResultSymbolData data in curArray)
                {
                    if (data.itemIdentifier.Equals("NORMAL_1"))
                    {
                        numOfWhirlwindSymbols++;
                    }
                }
            }
            return numOfWhirlwindSymbols;
        }

        /// <summary>
        /// returns true if there is a follow up spin
        /// </summary>
        /// <returns></returns>
        public bool hasFollowUpSpin()
        {
            // The caller uses this to ask for another spin. It returns true only while at least
            // one shuffle spin is left.
            if (numberOfWhirlwindsRemaining > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// adding Wild symbol data to middle symbol of a result set
        /// </summary>
        /// <param name="resultSet"></param>
        private void modifyMiddleSymbolToBeWild(ResultSet resultSet)
        {
            // The identifiers are captured before the overwrite so the side data can record what
            // the centre cell held originally.
            string originalItemIdentifier = resultSet.actualSymbols[2][2].itemIdentifier;
            int symbolIdentifier = resultSet.actualSymbols[2][2].symbolIdentifier;

            resultSet.actualSymbols[2][2].itemIdentifier = "WILD";
            // The symbolIdentifier is written together with itemIdentifier as 10; the same pairing
            // is used in WildDragonSideExperience.
            resultSet.actualSymbols[2][2].symbolIdentifier = 10;

            TornadoSlotsMiddleSymbolData newData = new TornadoSlotsMiddleSymbolData(symbolIdentifier, originalItemIdentifier, false);
            resultSet.actualSymbols[2][2].AddSideExperienceData(newData);
        }

        /// <summary>
        /// adding Wild/Scatter symbol data to middle symbol of a result set
        /// </summary>
        /// <param name="resultSet"></param>
        private void modifyMiddleSymbolToBeWildAndScatter(ResultSet resultSet)
        {
            // This drops the plain-wild side data added earlier in the same spin, so the centre
            // carries only one middle-symbol record.
            resultSet.actualSymbols[2][2].ClearSideExperienceData();

            // By this point itemIdentifier is already WILD, so the original recorded here is the
            // wild and not the symbol that landed.
            string originalItemIdentifier = resultSet.actualSymbols[2][2].itemIdentifier;
            int symbolIdentifier = resultSet.actualSymbols[2][2].symbolIdentifier;

            resultSet.actualSymbols[2][2].itemIdentifier = "WILD_SCATTER";
            resultSet.actualSymbols[2][2].symbolIdentifier = 10;
            resultSet.actualSymbols[2][2]._secondarySymbols.Add(OddsData.SYMBOLS.SCATTER);

            TornadoSlotsMiddleSymbolData newData = new TornadoSlotsMiddleSymbolData(symbolIdentifier, originalItemIdentifier, true);
            resultSet.actualSymbols[2][2].AddSideExperienceData(newData);
        }

        /// <summary>
        /// change tornado symbols to Sticky version
        /// </summary>
        /// <param name="resultSet"></param>
        private void changeTornadosToStickyVersion(ResultSet resultSet)
        {
            foreach (ResultSymbolData[] curArray in resultSet.actualSymbols)
            {
                foreach (ResultSymbolData data in curArray)
                {
                    if (data.itemIdentifier.Equals("NORMAL_1"))
                    {
                        data.itemIdentifier = "NORMAL_1_STICKY";
                        TornadoSlotsStickyTransitionSymbolData newStickySideExperienceData = new TornadoSlotsStickyTransitionSymbolData();
                        data.AddSideExperienceData(newStickySideExperienceData);
                    }
                }
            }
        }

        /// <summary>
        /// Create a result set based on previous symbols artificialy just to refill the symbols as in silde show
        /// </summary>
        /// <param name="resultSet"></param>
        private void generateNewResultSetAccordingToPrevious(ResultSet resultSet)
        {
            // On the last remaining whirlwind, reel movement is no longer flagged to stop. This
            // matches hasFollowUpSpin becoming false after the decrement.
            bool hasFollowUpSpin = true;
            if (numberOfWhirlwindsRemaining == 1)
            {
                hasFollowUpSpin = false;
            }

            for (int i = 0; i < resultSetForReuse.actualSymbols.Length; i++)
            {
                // Both grids are assumed to be rectangular and the same size as this one. The
                // column count comes from row 0.
                for (int j = 0; j < resultSetForReuse.actualSymbols[0].Length; j++)
                {
                    // The centre is left out of both the pool and the refill, so the wild stays
                    // fixed and the pool has one entry per remaining cell. For example, a 5x5 grid
                    // gives 24 entries.
                    if (i == 2 & j == 2)
                    {
                        //skip adding the wild
                        continue;
                    }
                    else
                    {
                        // References to the previous spin's cells are stored. Their identifiers
                        // are read before those cells are written, so a reused grid still copies
                        // the correct values.
                        symbolsDataToReposition.Add(resultSetForReuse.actualSymbols[i][j]);
                    }
                }
            }

            shuffleSymbolsList();

            int k = 0;
            for (int i = 0; i < resultSet.actualSymbols.Length; i++)
            {
                for (int j = 0; j < resultSet.actualSymbols[0].Length; j++)
                {
                    if (i == 2 & j == 2)
                    {
                        //skip adding the wild
                        continue;
                    }
                    ResultSymbolData curSymbol = resultSet.actualSymbols[i][j];
                    // The side data records the previous spin's symbol and this spin's own
                    // identifier before the cell is overwritten. The order matters:
                    // curSymbol.itemIdentifier is replaced just below.
                    ResultSymbolData oldSymbol = resultSetForReuse.actualSymbols[i][j];
                    TornadoSlotsSymbolData newData = new TornadoSlotsSymbolData(oldSymbol.symbolIdentifier, oldSymbol.itemIdentifier, curSymbol.itemIdentifier, hasFollowUpSpin, true);
                    curSymbol.AddSideExperienceData(newData);

                    //copy new symbol identifiers for new shuffled symbol
                    curSymbol.itemIdentifier = symbolsDataToReposition[k].itemIdentifier;
                    curSymbol.symbolIdentifier = symbolsDataToReposition[k].symbolIdentifier;

                    k++;
                }
            }

            // The shuffled grid becomes the source for the next follow-up spin, so every shuffle
            // continues from the last one.
            resultSetForReuse = resultSet;
        }

        /// <summary>
        /// Shuffle Symbols List
        /// </summary>
        private void shuffleSymbolsList()
        {
            // This is a Fisher-Yates shuffle. Range(int, int) excludes its upper bound, so each
            // index swaps with itself or a later one. An empty list does nothing.
            for (int i = 0; i < symbolsDataToReposition.Count; i++)
            {
                ResultSymbolData temp = symbolsDataToReposition[i];
                int randomIndex = UnityEngine.Random.Range(i, symbolsDataToReposition.Count);
                symbolsDataToReposition[i] = symbolsDataToReposition[randomIndex];
                symbolsDataToReposition[randomIndex] = temp;
            }
        }

        /// <summary>
        /// Sets data for the first spin of sequentioal spins
        /// </summary>
        /// <param name="resultSet"></param>
        private void setDataForShuffleSpin(ResultSet resultSet)
        {
            foreach (ResultSymbolData[] curArray in resultSet.actualSymbols)
            {
                foreach (ResultSymbolData data in curArray)
                {
                    // Every cell, the centre included, gets a marker that stops the reels for the
                    // run's first spin. The marker holds no original symbol and no shuffle.
                    TornadoSlotsSymbolData newData = new TornadoSlotsSymbolData(0, string.Empty, string.Empty, true, false);
                    data.AddSideExperienceData(newData);
                }
            }
        }

        /// <summary>
        /// Returns the Odds Parser for this side experience
        /// </summary>
        /// <returns></returns>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return oddsParser;
        }

        /// <summary>
        /// if experience can be completed (for instant side experiences)
        /// </summary>
        /// <returns></returns>
        public bool canCompleteExperience()
        {
            // This returns true unconditionally; the experience never holds back completion.
            return true;
        }

        /// <summary>
        /// if experience can be completed in cascade
        /// </summary>
        /// <returns></returns>
        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        /// <summary>
        ///  Set the reward of the experience.
        /// </summary>
        /// <returns></returns>
        public long getReward()
        {
            return 0;
        }

        /// <summary>
        /// Modifies the result generation odds.
        /// </summary>
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }

        /// <summary>
        /// Sets the odds data used in the result generation.
        /// </summary>
        /// <param name="oddsData"></param>
        public void SetOddsData(List<OddsData> oddsData) { }

        /// <summary>
        /// Resets the experience.
        /// </summary>
        public void Reset() { }

        /// <summary>
        /// Called before result set is generated.
        /// </summary>
        public void OnBeforeResultSetOddsGeneration() { }

        /// <summary>
        /// Can add scatter to the winning symbols
        /// </summary>
        /// <param name="lineWins"></param>
        /// <param name="specialWins"></param>
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }

        /// <summary>
        /// Modifies the result set before each slots completion.
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="spentTotalBet"></param>
        /// <param name="stickyWilds"></param>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {

        }
        /// <summary>
        /// decide if to recalcuate the result for big win after odds modification
        /// </summary>
        /// <param name="resultSet"></param>
        /// <returns></returns>
        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        /// <summary>
        /// Modifies the resultset after cascade finishes
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="cascadedSymbols"></param>
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        /// <summary>
        /// returns true if in this experiance Scatter can be rewarded
        /// </summary>
        /// <returns></returns>
        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        /// <summary>
        /// Add inital data of tornado experience data to a result set
        /// </summary>
        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        /// <summary>
        /// Called when free spins were added
        /// </summary>
        /// <param name="freeSpins"></param>
        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        /// <summary>
        /// Add fly sack ids before the sack appear animation
        /// </summary>
        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
        }

        /// <summary>
        /// Add extra coins before the bonus game starts
        /// </summary>
        /// <param name="spinresult"></param>
        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
        }

        /// <summary>
        /// Called when main game or free spins were ended
        /// </summary>
        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        /// <summary>
        /// Return the additional free spins awarded by this experience
        /// </summary>
        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        /// <summary>
        /// Call back for gamble ended
        /// </summary>
        public void onGambleEnd(long gambleWin, long gambleBet)
        {
        }

        /// <summary>
        /// Modifies the result set before cascade check.
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="betInCoins"></param>
        /// <param name="cascadedSymbols"></param>
        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        /// <summary>
        /// Checks of should change bet for the next spin or go on with the current bet
        /// </summary>
        /// <returns></returns>
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        /// <summary>
        /// Returns the new bet the machine should use in the followup spin
        /// </summary>
        /// <param name="bet"></param>
        /// <returns></returns>
        public long getNewBet(long bet)
        {
            return 0;
        }
    }
}
