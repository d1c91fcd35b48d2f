using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    /// <summary>
    /// Wild Dragon side experience. Once per Buildup phase it may fire and turn random NORMAL_1..8
    /// cells into wilds. After firing it stays Completed until Reset.
    /// </summary>
    public class WildDragonSideExperience : ISideExperience
    {
        private enum State
        {
            Buildup,
            Completed
        }

        private MachineSettings settings;
        private WildDragonSideExperienceOdds odds;

        private long _spinCount;
        private State _currState;

        /// <summary>
        /// These are the only identifiers that can become a wild. Their names must parse as
        /// OddsData.SYMBOLS, because ModifyResultSetAfterCalculation converts them with Enum.Parse.
        /// </summary>
        private List<string> _possibleSymbolsToReplace = new List<string>()
        {
            "NORMAL_1",
            "NORMAL_2",
            "NORMAL_3",
            "NORMAL_4",
            "NORMAL_5",
            "NORMAL_6",
            "NORMAL_7",
            "NORMAL_8"
        };

        public WildDragonSideExperience(MachineSettings machineSettings)
        {
            settings = machineSettings;
            odds = new WildDragonSideExperienceOdds(machineSettings);
            Reset();
        }

        /// <summary>
        /// Called before result set is generated.
        /// </summary>
        public void OnBeforeResultSetOddsGeneration()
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
        /// decide if to recalcuate the result for big win after odds modification
        /// </summary>
        /// <param name="resultSet"></param>
        /// <returns></returns>
        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        /// <summary>
        /// Not used by this experience.
        /// </summary>
        /// <param name="lineWins"></param>
        /// <param name="specialWins"></param>
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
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
        /// Modifies the result generation odds.
        /// </summary>
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false) { }

        /// <summary>
        /// Called when main game or free spins were ended
        /// </summary>
        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        /// <summary>
        /// Sets the odds data used in the result generation.
        /// </summary>
        /// <param name="oddsData"></param>
        public void SetOddsData(List<OddsData> oddsData) { }

        /// <summary>
        /// Returns experience odds.
        /// </summary>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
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

        /// <summary>
        /// Returns if experience has a followup spin.
        /// </summary>
        /// <returns></returns>
        public bool hasFollowUpSpin()
        {
            return false;
        }

        /// <summary>
        /// Returns if the experience can be completed.
        /// </summary>
        /// <returns></returns>
        public bool canCompleteExperience()
        {
            // Completion is allowed only after the experience has fired in
            // ModifyResultSetBeforeCalculation.
            return (_currState == State.Completed);
        }

        /// <summary>
        /// Returns if the experience can be completed in cascade
        /// </summary>
        /// <returns></returns>
        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        /// <summary>
        /// Resets the experience.
        /// </summary>
        public void Reset()
        {
            _currState = State.Buildup;
        }

        /// <summary>
        /// Returns the reward of the experience.
        /// </summary>
        /// <returns></returns>
        public long getReward()
        {
            return 0;
        }

        /// <summary>
        /// Modifies the result set before calculation.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            _spinCount = spinCount;

            // With sticky wilds active and the flag set, the spin is left untouched, state
            // included.
            if (odds.DisableDuringStickyWilds && stickyWilds) { return; }

            float symbolReplaceOdds = odds.SymbolReplaceOdds;
            float experienceDisplayOdds = odds.ExperienceDisplayOdds;
            // Free spins use their own pair of odds in place of the base-game values.
            if (inFreeSpins)
            {
                symbolReplaceOdds = odds.FreeSpinSymbolReplaceOdds;
                experienceDisplayOdds = odds.FreeSpinExperienceDisplayOdds;
            }

            switch (_currState)
            {
                case State.Buildup:
                    // Random.Range(float, float) can return 1, so an odds value of 1 still fires
                    // almost every time. An odds value of 0 never fires.
                    float rand = Random.Range(0f, 1f);
                    bool shouldPop = (rand < experienceDisplayOdds);
                    if (shouldPop)
                    {
                        _currState = State.Completed;
                        // Result data with true tells consumers that this spin completed the
                        // experience.
                        resultSet.AddSideExperienceResultData(new WildDragonSideExperienceResultData(true));
                    }
                    else
                    {
                        return;
                    }
                    break;

                // Once Completed, no further wilds are placed until Reset is called.
                case State.Completed:
                    return;
            }

            ResultSymbolData[][] reelSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            int symbolCount = 0;
            for (int j = 0; j < reelSymbols.Length; j++)
            {
                for (int k = 0; k < reelSymbols[j].Length; k++)
                {
                    if (_possibleSymbolsToReplace.Contains(reelSymbols[j][k].itemIdentifier))
                    {
                        // A cell is skipped when the roll is above the odds, so each eligible cell
                        // becomes wild with probability symbolReplaceOdds. For example, 0.2 over
                        // 10 eligible cells gives about 2 wilds.
                        if (Random.Range(0f, 1f) > symbolReplaceOdds) { continue; }

                        string origItemIdentifier = reelSymbols[j][k].itemIdentifier;
                        int origSymbolIdentifier = reelSymbols[j][k].symbolIdentifier;

                        reelSymbols[j][k].itemIdentifier = "WILD";
                        reelSymbols[j][k].symbolIdentifier = 10;
                        symbolCount++;

                        // The original symbol is kept in side data, so the presentation can show
                        // the change.
                        reelSymbols[j][k].AddSideExperienceData(new WildDragonSideExperienceSymbolData(origItemIdentifier, origSymbolIdentifier));
                    }
                }
            }

            {
                // The analytics event is sent even when no cell was replaced; in that case
                // numberOfWilds is "0".
                Dictionary<string, string> paramsDictionary =
                new Dictionary<string, string>()
                {
                    {"numberOfWilds", symbolCount.ToString()},
                    {"phase", _currState.ToString()}
                };

                AnalyticsManager.sharedManager().reportEventWithStandardParameters("WILD_DRAGON", paramsDictionary);
            }
        }

        /// <summary>
        /// Modifies the result set after before slots completion.
        /// </summary>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Unlike the before-calculation step, this returns on sticky wilds whatever
            // DisableDuringStickyWilds is set to.
            if (stickyWilds) { return; }

            // During Buildup, a separate roll can tag one existing wild with a random normal
            // symbol. The grid itself is not changed.
            if (_currState == State.Buildup && Random.Range(0f, 1f) < odds.BuildupDisplayOdds)
            {
                ResultSymbolData[][] reelSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                List<ResultSymbolData> symbolsWildList = new List<ResultSymbolData>();
                for (int j = 0; j < reelSymbols.Length; j++)
                {
                    for (int k = 0; k < reelSymbols[j].Length; k++)
                    {
                        if (reelSymbols[j][k].itemIdentifier == "WILD")
                        {
                            symbolsWildList.Add(reelSymbols[j][k]);
                        }
                    }
                }

                // A tag is added only when a WILD is already on the grid. Range(int, int) excludes
                // its upper bound, so both picks stay within their lists.
                if (symbolsWildList.Count > 0)
                {
                    string symID = _possibleSymbolsToReplace[Random.Range(0, _possibleSymbolsToReplace.Count)];
                    ResultSymbolData randWild = symbolsWildList[Random.Range(0, symbolsWildList.Count)];
                    int symIntID = (int)System.Enum.Parse(typeof(OddsData.SYMBOLS), symID);
                    randWild.AddSideExperienceData(new WildDragonSideExperienceSymbolData(symID, symIntID));
                    // Result data with false marks a buildup display, as opposed to the experience
                    // firing.
                    resultSet.AddSideExperienceResultData(new WildDragonSideExperienceResultData(false));

                    Dictionary<string, string> paramsDictionary =
                    new Dictionary<string, string>()
                    {
                        {"numberOfWilds", "1"},
                        {"phase", _currState.ToString()}
                    };

                    AnalyticsManager.sharedManager().reportEventWithStandardParameters("WILD_DRAGON", paramsDictionary);
                }
            }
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
        /// Modifies the result set before cascade check.
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="betInCoins"></param>
        /// <param name="cascadedSymbols"></param>
        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        /// <summary>
        /// Add inital data of side experience data to a result set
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
        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {
        }

        /// <summary>
        /// Add extra coins before the bonus game starts
        /// </summary>
        /// <param name="spinresult"></param>
        public void OnAddBonusToSpinResult(ISpinResult spinResult)
        {
        }
    }
}
