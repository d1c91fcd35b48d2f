/*
 * Decides each spin, before the win calculation, whether to apply one of three changes to the reel
 * grid, and then applies it. A random roll may force a losing grid from a generator. Otherwise the
 * grid is scored once with a fixed bet and line count to see whether it wins, and a weighted roll
 * may turn a few symbols into wilds. If no regular wilds were chosen and the grid is winless, a
 * larger burst of 6, 9 or 12 wilds can fire, limited by a spin cooldown. Probabilities come from a
 * MatchAnySideExperienceOdds object that starts from machine configuration and is handed out
 * through getSideExperinceOddsParser. Each converted cell gets a MatchAnySideExperienceSymbolData
 * record holding its original identifiers, so that later stages can find and animate it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class MatchAnySideExperience : ISideExperience
    {
        /// <summary>
        /// Fixed inputs for the probe calculation. Only whether it produces a win matters here, not
        /// the amount the player would receive.
        /// </summary>
        const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        const int JACKPOT_FOR_DUMMY_RESULT_CALS = 1;
        const int BET_FOR_DUMMY_RESULT_CALC = 1;

        /// <summary>
        /// Spins left before the dragon fire burst may fire again. It drops by one on every spin,
        /// whichever branch runs, and is reset to the configured cooldown when the burst fires.
        /// </summary>
        private int dragonFireExperienceCooldownPeriod;

        /// <summary>
        /// Maps a weight index to a wild count, so weight i picks i+1 wilds. Odds parsing accepts
        /// exactly six weights to match these six entries.
        /// </summary>
        private int[] regularWildTransformationNumberOfWilds = new int[6] { 1, 2, 3, 4, 5, 6 };

        /// <summary>
        /// Grid of the current spin, cached by assignWildsToSymbols. validateWildAllocation reads
        /// it, so it is only valid during an assignment.
        /// </summary>
        private ResultSymbolData[][] resultSymbols;

        private SpinResultsCalcualtor resultCalculator;
        private MatchAnyForceLoseGenerator loseGenerator;
        private MatchAnySideExperienceOdds odds;

        /// <summary>
        /// Copies the machine's side experience settings into the odds defaults, then loads them as
        /// the working odds, so the rolls have values even if odds parsing never runs. The lose
        /// generator gets each symbol's identifier as a string.
        /// </summary>
        public MatchAnySideExperience(SpinResultsCalcualtor resultCalculator, SymbolDimensions[] symbolDimensions, MachineSettings machineSettings)
        {
            odds = new MatchAnySideExperienceOdds();
            var sideExperiencesConfig = machineSettings.data.sideExperiencesConfiguration;

            odds.defaultForceLoseOdds = sideExperiencesConfig.matchAnyLoseOdds;
            odds.defaultGenieExperienceOdds = sideExperiencesConfig.matchAnyGenieOdds;
            odds.defaultGenieExperienceSpinCooldown = sideExperiencesConfig.matchAnyGenieCooldown;
            odds.defaultRegularWildTranformationWeights = sideExperiencesConfig.matchAnyWildsWeights;
            odds.defaultShouldWildExperienceBeActive = sideExperiencesConfig.matchAnyIsWildActive;
            odds.defaultWildExperienceOdds = sideExperiencesConfig.matchAnyWildOdds;

            odds.LoadDefaultOdds();

            this.resultCalculator = resultCalculator;
            string[] symbolIDs = new string[symbolDimensions.Length];

            for (int i = 0; i < symbolDimensions.Length; i++)
                symbolIDs[i] = symbolDimensions[i].symbolIdentifier.ToString();

            loseGenerator = new MatchAnyForceLoseGenerator(symbolIDs);
        }

        #region Implemented

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
        public long getNewBet(long bet) { return 0L; }
        public void OnBeforeResultSetOddsGeneration() { }
        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
        public bool shouldRewardScatter(ResultSet resultSet) { return false; }
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
        public int GetAdditionalFreeSpins() { return 0; }
        public void onGambleEnd(long gambleWin, long gambleBet) { }
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false) { }
        public void SetOddsData(List<OddsData> oddsData) { }
        public void addSideExperienceInitialData(ResultSet resultSet) { }
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
        public long getReward() { return 0L; }
        public void Reset() { }
        public bool canCompleteExperience() { return true; }
        public bool canCompleteExperienceInCascade() { return true; }
        public void OnAddedFreeSpins(int freeSpins) { }
        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult) { }
        public void OnAddBonusToSpinResult(ISpinResult spinResult) { }
        public void onSpinEnded(ISpinResult spinResult) { }
        public ISideExperienceOdds getSideExperinceOddsParser() { return odds; }
        public bool hasFollowUpSpin() { return false; }

        /// <summary>
        /// The steps depend on each other. The forced lose roll comes first, and only a grid that
        /// was not forced is scored and may get regular wilds. Dragon fire is considered only when
        /// regular wilds were not chosen and the grid is winless, either forced or scoring zero. If
        /// both flags were set, dragon fire would win, but the guard at the second check keeps that
        /// from happening.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            var winGenerated = 0L;

            bool shouldActivateRegularWildExperience = false;
            bool shouldActivateDragonFireExperience = false;

            bool shouldActivateWinlessExperience = false;

            // Counting down before the roll means that a cooldown of 3 set on spin s allows the
            // burst again on spin s+3, when the value reaches 0.
            dragonFireExperienceCooldownPeriod--;

            shouldActivateWinlessExperience = tryToForceALose();

            if (shouldActivateWinlessExperience)
            {
                runForceLoseExperience(resultSet);
            }
            else
            {
                // Scores the grid with bet 1 and 25 lines only to find out whether it wins. The
                // forced lose branch skips this step and leaves winGenerated at 0.
                var calculatorResult = resultCalculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0f, new WinThresholdConfiguration(), new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALS, 1), resultSet.SackWin);
                winGenerated = calculatorResult.winAmount;
            }

            if (shouldActivateWinlessExperience == false)
                shouldActivateRegularWildExperience = shouldRunRegularWildTransformation();

            if (shouldActivateRegularWildExperience == false)
                if (shouldActivateWinlessExperience || winGenerated == 0) // If the result prior to the run of dragonfire was winless
                    shouldActivateDragonFireExperience = shouldRunDragonFireExperience();

            if (shouldActivateDragonFireExperience)
                runDragonFireExperience(resultSet);
            else if (shouldActivateRegularWildExperience)
                runRegularWildExperience(resultSet);
        }

        #endregion

        /// <summary>
        /// The dice is rolled even while the cooldown is active, but it can only pass once the
        /// cooldown has reached 0 or below. Success restarts the cooldown from
        /// genieExperienceSpinCooldown.
        /// </summary>
        private bool shouldRunDragonFireExperience()
        {
            var diceRes = UnityEngine.Random.Range(0.0f, 1.0f);
            if (diceRes < odds.genieExperienceOdds && dragonFireExperienceCooldownPeriod <= 0)
            {
                dragonFireExperienceCooldownPeriod = odds.genieExperienceSpinCooldown;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes only when the wild experience is switched on and the uniform roll falls below
        /// wildExperienceOdds. For example, with odds of 0.1 about one spin in ten converts.
        /// </summary>
        private bool shouldRunRegularWildTransformation()
        {
            var diceRes = UnityEngine.Random.Range(0.0f, 1.0f);
            if (diceRes < odds.wildExperienceOdds && odds.shouldWildExperienceBeActive)
                return true;
            return false;
        }

        private bool tryToForceALose()
        {
            var diceRes = UnityEngine.Random.Range(0.0f, 1.0f);
            if (diceRes < odds.forceLoseOdds)
                return true;
            return false;
        }

        private void runForceLoseExperience(ResultSet resultSet)
        {
            // Replaces the whole grid with a pattern from the lose generator instead of editing
            // single cells.
            resultSet.setActualSymbols(loseGenerator.getResultPattern());
        }

        private void runDragonFireExperience(ResultSet resultSet)
        {
            // Special wilds use a uniform pick of 6, 9 or 12 wilds, not the configured weights.
            assignWildsToSymbols(getRandomWildNumToSpawnSpecialExperience(), resultSet, MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD);
        }
        private void runRegularWildExperience(ResultSet resultSet)
        {
            assignWildsToSymbols(getRandomWildNumToSpawnRegularExperience(), resultSet, MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD);
        }


        /// <summary>
        /// Not part of this experience; cascades leave the grid as it is.
        /// </summary>
        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        /// <summary>
        /// Accepts a cell only if all of these hold: no match-any record is already on it, it is
        /// not a bonus, scatter, wild or jackpot symbol, and none of its four orthogonal neighbours
        /// is marked in allocationArray. Diagonal neighbours are allowed. Because placed cells
        /// become WILD, the same cell can never be chosen twice. Depends on resultSymbols having
        /// been set by assignWildsToSymbols.
        /// </summary>
        private bool validateWildAllocation(ResultSet resultSet, bool[][] allocationArray, int column, int row)
        {
            bool doesntContainExistingSideExperience = true;
            bool symbolCombinabilityValid = true;
            bool isLocationPassingNeighborsRestrictions = true;

            foreach (var sideExperience in resultSymbols[column][row].sideExperiences)
            {
                if (sideExperience.type.Equals(SideExperienceDataType.MATCH_ANY_EXPERIENCE))
                {
                    doesntContainExistingSideExperience = false;
                    break;
                }
            }
            if (resultSet.actualSymbols[column][row].itemIdentifier.Equals(OddsData.SYMBOLS.BONUS.ToString())
            || resultSet.actualSymbols[column][row].itemIdentifier.Equals(OddsData.SYMBOLS.SCATTER.ToString())
            || resultSet.actualSymbols[column][row].itemIdentifier.Equals(OddsData.SYMBOLS.WILD.ToString())
            || resultSet.actualSymbols[column][row].itemIdentifier.Equals(OddsData.SYMBOLS.JACKPOT.ToString()))
            {
                symbolCombinabilityValid = false;
            }
            // The bounds checks come before each neighbour lookup, so edge cells skip the missing
            // side instead of indexing outside the array.
            if (allocationArray[column].Length != row + 1)
                if (allocationArray[column][row + 1])
                    isLocationPassingNeighborsRestrictions = false;
            if (row > 0)
                if (allocationArray[column][row - 1])
                    isLocationPassingNeighborsRestrictions = false;
            if (allocationArray.Length != column + 1)
                if (allocationArray[column + 1][row])
                    isLocationPassingNeighborsRestrictions = false;
            if (column > 0)
                if (allocationArray[column - 1][row])
                    isLocationPassingNeighborsRestrictions = false;
            return doesntContainExistingSideExperience && symbolCombinabilityValid && isLocationPassingNeighborsRestrictions;
        }

        /// <summary>
        /// Weighted pick. With weights {5,3,2,0,0,0} the sum is 10 and the dice falls in 1..10. A
        /// roll of 7 minus 5 leaves 2, then minus 3 leaves -1, so index 1 is chosen and 2 wilds
        /// spawn.
        /// </summary>
        private int getRandomWildNumToSpawnRegularExperience()
        {
            int sumWeights = 0;
            for (int i = 0; i < odds.regularWildTransformationWeights.Length; i++)
                sumWeights += odds.regularWildTransformationWeights[i];

            int diceRes = UnityEngine.Random.Range(1, sumWeights + 1);

            for (int i = 0; i < odds.regularWildTransformationWeights.Length; i++)
            {
                diceRes -= odds.regularWildTransformationWeights[i];
                if (diceRes <= 0)
                    return regularWildTransformationNumberOfWilds[i];
            }
            // Reached when the weights sum to 0. Unity's Range(1,1) then returns 1, no subtraction
            // ever reaches 0, and one wild is used.
            return 1;
        }

        private int getRandomWildNumToSpawnSpecialExperience()
        {
            // The integer overload of Range excludes the upper bound, so each of 0, 1 and 2 comes
            // up with about one third chance.
            int randRaw = UnityEngine.Random.Range(0, 3);
            switch (randRaw)
            {
                case 0:
                    return 6;
                case 1:
                    return 9;
                case 2:
                default:
                    return 12;
            }
        }

        /// <summary>
        /// First marks every cell that is already wild, so that new wilds also keep clear of
        /// existing ones. Then it places wilds one at a time at random cells that pass
        /// validateWildAllocation.
        /// </summary>
        private void assignWildsToSymbols(int numberOfWildsToSpawn, ResultSet resultSet, MatchAnySideExperienceSymbolData.matchExperienceType experienceType)
        {
            resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            bool[][] resultAllocationArray = new bool[resultSet.actualSymbols.Length][];
            for (int i = 0; i < resultSet.actualSymbols.Length; i++)
            {
                resultAllocationArray[i] = new bool[resultSet.actualSymbols[i].Length];
                for (int j = 0; j < resultAllocationArray[i].Length; j++)
                {
                    if (resultSet.actualSymbols[i][j].itemIdentifier.Equals(OddsData.SYMBOLS.WILD.ToString()))
                    {
                        resultAllocationArray[i][j] = true;
                        continue;
                    }
                    resultAllocationArray[i][j] = false;
                }
            }

            // Each wild gets at most 200 random tries. When none is valid, that wild is skipped
            // and the loop moves on, so crowded grids can receive fewer wilds than requested.
            for (int i = 0; i < numberOfWildsToSpawn; i++)
            {
                bool assignedIdentifier = false;
                var secBreak = 200;
                while (!assignedIdentifier)
                {
                    secBreak--;
                    bool isCurrentAssignationLocationValid = true;
                    int randColumn = UnityEngine.Random.Range(0, resultSymbols.Length);
                    // The row range comes from the first column, so every column is taken to have
                    // the same height.
                    int randRow = UnityEngine.Random.Range(0, resultSymbols[0].Length);

                    isCurrentAssignationLocationValid = validateWildAllocation(resultSet, resultAllocationArray, randColumn, randRow);

                    if (isCurrentAssignationLocationValid)
                    {
                        // The record is added before the identifiers are overwritten, so it keeps
                        // the cell's original item and symbol identifiers for the display.
                        resultSymbols[randColumn][randRow].AddSideExperienceData(new MatchAnySideExperienceSymbolData(resultSymbols[randColumn][randRow].itemIdentifier, resultSymbols[randColumn][randRow].symbolIdentifier, experienceType));
                        resultSet.actualSymbols[randColumn][randRow].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                        resultSet.actualSymbols[randColumn][randRow].symbolIdentifier = 10;
                        // Marking the new wild makes later placements in this same call respect
                        // the adjacency rule around it.
                        resultAllocationArray[randColumn][randRow] = true;
                        assignedIdentifier = true;
                    }

                    if (secBreak == 0)
                        break;
                }
            }
        }
    }
}
