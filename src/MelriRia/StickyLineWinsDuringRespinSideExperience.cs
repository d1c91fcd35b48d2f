/*
 * Runs a respin feature in which cells that won on a line stay in place across respins. It is
 * triggered in one of two ways: a wild lands in the centre cell of the visible grid under the
 * WILD_ON_MIDDLE_OFF trigger, or onSpinEnded finds a RESPINS reward from the reward-on-trigger
 * experience. On each triggered spin, ModifyResultSetBeforeCalculation writes last spin's winning
 * symbols and the sticky wilds back into the grid and runs a line-win calculation. It then records
 * newly winning cells as sticky and, while respins remain, marks the result set for a respin and
 * gives every visible cell the non-paying symbol identifier. ModifyResultSetAfterCalculation then
 * either counts respinsLeft down and reports a follow-up spin, or marks the experience as
 * completable when the result set has no respin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class StickyLineWinsDuringRespinSideExperience : ISideExperience
    {
        /// <summary>
        /// Set by either trigger path and cleared only by Reset; every grid change and the respin
        /// countdown depend on it.
        /// </summary>
        private bool experienceIsTriggered;
        /// <summary>
        /// Becomes true on a triggered spin whose result set has no respin; canCompleteExperience
        /// returns it.
        /// </summary>
        private bool m_CanCompleteExperience;
        private bool m_hasFollowUpSpin;
        private bool m_IsFirstRespin;
        private MachineSettings m_MachineSettings;
        private SpinResultsCalcualtor m_ResultCalculator;
        /// <summary>
        /// Line wins from the latest triggered calculation; on the next spin their cells are
        /// rewritten with each line's symbol type.
        /// </summary>
        private List<WinningSymbolsCombination> winningSymbolsCombinationList;
        /// <summary>
        /// Every cell tagged sticky during the run, so a cell gets the suffix and wild check only
        /// once; x indexes the outer array of actualSymbols and y the inner one.
        /// </summary>
        private List<Vector2> allStickyPositions;
        /// <summary>
        /// Cells forced to a sticky wild on every triggered spin; seeded with the centre cell when
        /// the experience triggers.
        /// </summary>
        private List<Vector2> allWildPositions;
        private OddsData.SYMBOLS nonPayingSymbol;
        private int respinsLeft;
        private StickyLineWinsDuringRespinSideExperienceConfiguration.eStickyLineWinsTrigger trigger;
        /// <summary>
        /// Respin count granted by the centre-wild trigger, taken from config.numOfRespins.
        /// </summary>
        private int NUM_OF_RESPINS;

        public StickyLineWinsDuringRespinSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator, StickyLineWinsDuringRespinSideExperienceConfiguration config)
        {
            // With sticky symbols disabled in the machine data, the constructor logs and returns
            // before any field is assigned, so every field keeps its default.
            if (!machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
            {
                LogManager.sharedManager.LogError("StickySymbolsSideExperience is disabled, not creating StickyLineWinsDuringRespinSideExperience");
                return;
            }
            trigger = config.Trigger;
            NUM_OF_RESPINS = config.numOfRespins;
            nonPayingSymbol = config.nonPayingSymbol;
            winningSymbolsCombinationList = new List<WinningSymbolsCombination>();
            allStickyPositions = new List<Vector2>();
            allWildPositions = new List<Vector2>();
            m_MachineSettings = machineSettings;
            m_ResultCalculator = resultCalculator;
        }

        public bool canCompleteExperience()
        {
            return m_CanCompleteExperience;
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
            // onSpinEnded calls this before seeding a reward-triggered run, so that run starts
            // with no positions or counters left over from an earlier one.
            winningSymbolsCombinationList.Clear();
            allStickyPositions.Clear();
            allWildPositions.Clear();
            experienceIsTriggered = false;
            m_CanCompleteExperience = false;
            m_hasFollowUpSpin = false;
            m_IsFirstRespin = false;
            respinsLeft = 0;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            var resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            var middle = resultSymbols[resultSymbols.Length / 2][resultSymbols[0].Length / 2];

            // The trigger check comes first, so a centre wild landing on this spin activates the
            // experience for this same spin.
            triggerSideExperience(resultSet);

            if (experienceIsTriggered)
            {
                // Last spin's winners and the wilds are restored before calculating, so they take
                // part in this spin's line wins.
                changeResultSetToMatchSticky(resultSet);

                // The calculation uses bet 1 over all configured lines; only which lines pay
                // (winAmount > 0) and which cells they cover are used here.
                var result = m_ResultCalculator.calculate(resultSet, 1, (int) m_MachineSettings.NUMBER_OF_LINES, 0, m_MachineSettings.data.winThresholdConfiguration, null, resultSet.SackWin);

                changeResultSetToMatchNewSticky(resultSet, result);

                // The list is replaced rather than extended, so the next rewrite uses only this
                // spin's lines, while allStickyPositions keeps every cell tagged so far.
                winningSymbolsCombinationList.Clear();

                winningSymbolsCombinationList.AddRange(result.lineWinsList);

                if (respinsLeft > 0)
                {
                    resultSet.setRespinForResultSet(respinsLeft);

                    // Only a centre-wild trigger sets m_IsFirstRespin, so only that path reports a
                    // first respin; a reward-triggered run always reports false.
                    if (m_IsFirstRespin)
                    {
                        resultSet.AddSideExperienceResultData(new RespinsLeftResultData(respinsLeft, true));
                        m_IsFirstRespin = false;
                    }
                    else
                    {
                        resultSet.AddSideExperienceResultData(new RespinsLeftResultData(respinsLeft, false));
                    }

                    // Every visible cell gets the non-paying symbol identifier after the sticky
                    // calculation has run; itemIdentifier, including any _STICKY suffix, is left
                    // untouched.
                    var respinExpSymbolResultData = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();

                    foreach (var symbolData in respinExpSymbolResultData)
                    {
                        symbolData.symbolIdentifier = (int) nonPayingSymbol;
                    }
                }
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Example: with respinsLeft 3, the spin before this call marked a respin, and the
            // count drops to 2 here; once a spin starts with respinsLeft 0, this class adds no
            // respin mark to it.
            if (experienceIsTriggered)
            {
                if (!resultSet.hasRespin)
                {
                    m_CanCompleteExperience = true;
                }
                else
                {
                    respinsLeft--;
                    m_hasFollowUpSpin = true; 
                }
            }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool hasFollowUpSpin()
        {
            return m_hasFollowUpSpin;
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
            // Scans this spin's result data for a reward-on-trigger entry that grants respins.
            foreach (var data in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if (data.type.Equals(SideExperienceDataType.REWARD_ON_TRIGGER))
                {
                    var result = (RewardOnTriggerSideExperienceResultData) data;
                    if (result.Reward != null && result.Reward.type == RewardOnTriggerSideExperience.RewardType.RESPINS)
                    {
                        // Reset runs for each matching entry, so if several match, only the last
                        // one's respins and centre wild remain.
                        Reset();
                        
                        var resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                        // The centre cell, indexed by the outer length over 2 and the inner length
                        // over 2, becomes the first sticky wild of the run.
                        allWildPositions.Add(new Vector2(resultSymbols.Length / 2, resultSymbols[0].Length / 2));
                        experienceIsTriggered = true;
                        m_IsFirstRespin = false;
                        // Reset has just set respinsLeft to 0, so a reward of 4 leaves 3.
                        respinsLeft += result.Reward.Value - 1;
                    }
                }
            }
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
        /// Rewrites the grid from last spin's wins: each winning cell gets the _STICKY suffix once
        /// and takes its line's symbol type.
        /// </summary>
        private void changeResultSetToMatchSticky(ResultSet resultSet)
        {
            foreach (var winningSymbolsCombination in winningSymbolsCombinationList)
            {
                foreach (var winningSymbol in winningSymbolsCombination.winningSymbols)
                {
                    var resultSymbol = resultSet.actualSymbols[(int) winningSymbol.x][(int) winningSymbol.y];

                    if (!resultSymbol.itemIdentifier.EndsWith("_STICKY"))
                    {
                        resultSymbol.itemIdentifier += "_STICKY";
                    }

                    resultSymbol.symbolIdentifier = (int) winningSymbolsCombination.symbolType;
                }
            }

            // The wild loop runs after the line loop, so a wild cell that was also part of a line
            // ends up as a wild again.
            foreach (var winningSymbol in allWildPositions)
            {
                var resultSymbol = resultSet.actualSymbols[(int) winningSymbol.x][(int) winningSymbol.y];

                if (resultSymbol.itemIdentifier != OddsData.SYMBOLS.WILD.ToString() + "_STICKY")
                {
                    resultSymbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString() + "_STICKY";
                }

                resultSymbol.symbolIdentifier = (int) OddsData.SYMBOLS.WILD;
            }
        }

        /// <summary>
        /// Only paying lines add cells; a cell is recorded once, and it joins the wild list if its
        /// identifier is wild after the restore step, which includes forced wilds.
        /// </summary>
        private void changeResultSetToMatchNewSticky(ResultSet resultSet, SpinResult result)
        {
            foreach (var winningSymbolsCombination in result.lineWinsList)
            {
                if (winningSymbolsCombination.winAmount > 0)
                {
                    foreach (var winningSymbol in winningSymbolsCombination.winningSymbols)
                    {
                        if (!allStickyPositions.Contains(winningSymbol))
                        {
                            allStickyPositions.Add(winningSymbol);
                            var resultSymbol = resultSet.actualSymbols[(int) winningSymbol.x][(int) winningSymbol.y];

                            if (resultSymbol.symbolIdentifier == (int) OddsData.SYMBOLS.WILD &&
                                !allWildPositions.Contains(winningSymbol))
                            {
                                allWildPositions.Add(winningSymbol);
                            }

                            if (!resultSymbol.itemIdentifier.EndsWith("_STICKY"))
                            {
                                resultSymbol.itemIdentifier += "_STICKY";
                            }
                        }
                    }
                }
            }
        }

        private void triggerSideExperience(ResultSet resultSet)
        {
            // Only the WILD_ON_MIDDLE_OFF trigger is checked here, and a running experience is not
            // restarted. On a 5 by 3 grid the middle cell is [2][1].
            if (trigger == StickyLineWinsDuringRespinSideExperienceConfiguration.eStickyLineWinsTrigger.WILD_ON_MIDDLE_OFF)
            {
                var resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                var middle = resultSymbols[resultSymbols.Length / 2][resultSymbols[0].Length / 2];

                if (middle.symbolIdentifier == (int) OddsData.SYMBOLS.WILD && !experienceIsTriggered)
                {
                    allWildPositions.Add(new Vector2(resultSymbols.Length / 2, resultSymbols[0].Length / 2));
                    experienceIsTriggered = true;
                    m_IsFirstRespin = true;
                    respinsLeft = NUM_OF_RESPINS;
                }
            }
        }

    }
}
