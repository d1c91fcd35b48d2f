/*
 * Turns one whole reel of the result into wilds on a spin. The reel is picked at random using the
 * per-reel weights in its odds object, and the item name written to the reel comes from the
 * configuration for that reel. When configuration.onlyInScatter is set, the reel is changed only
 * during free spins, using the scatter name list, and the initial result is left alone. The other
 * interface hooks do nothing and return false or 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class AllWaysWildSideExperience : ISideExperience
    {
        private AllWaysWildConfiguration configuration;
        /// <summary>
        /// The same instance is returned by getSideExperinceOddsParser, so parsing into it changes
        /// the weights getRandomReel reads.
        /// </summary>
        private AllWaysWildSideExperienceOdds odds = new AllWaysWildSideExperienceOdds();

        public AllWaysWildSideExperience(MachineSettings machine_settings)
        {
            configuration = machine_settings.data.sideExperiencesConfiguration.allWaysWildConfiguration;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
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

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {
        }

        public void onSpinEnded(ISpinResult spinResult)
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

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public long getReward()
        {
            return 0;
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void Reset()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // In scatter-only mode, base-game spins keep their symbols.
            if(configuration.onlyInScatter)
                if (!inFreeSpins)
                    return;

            var reelIndex = getRandomReel();
            // The reel index picks both the column to change and the name to write into it.
            var symbol_name = configuration.onlyInScatter ? getSymbolNameInScatterPerReel(reelIndex) : getSymbolNamePerReel(reelIndex);
            changeReelSymbolsToWild(resultSet.actualSymbols[reelIndex], symbol_name);
        }

        string getSymbolNamePerReel(int reel)
        {
            return configuration.itemIdentifiersForReel[reel];
        }

        string getSymbolNameInScatterPerReel(int reel)
        {
            // The scatter list is indexed one below the reel. With the default weights only reels
            // 1 to 3 can be picked, which map to entries 0 to 2.
            return configuration.itemIdentifiersForReelScatter[reel - 1];
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds,
            long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            // In scatter-only mode the initial result gets no wild reel.
            if (configuration.onlyInScatter)
                return;

            var reelIndex = getRandomReel();
            changeReelSymbolsToWild(resultSet.actualSymbols[reelIndex], getSymbolNamePerReel(reelIndex));
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {
        }

        public void OnAddBonusToSpinResult(ISpinResult spinResult)
        {
        }

        /// <summary>
        /// Every cell of the column gets the configured item name but the WILD symbol id. A marker
        /// is appended to its side-experience list each time, so repeated calls on a cell add more
        /// markers.
        /// </summary>
        void changeReelSymbolsToWild(ResultSymbolData[] columnToChange, string symbol_name)
        { 
            foreach (var symbol in columnToChange)
            {
                symbol.itemIdentifier = symbol_name;
                symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                symbol.sideExperiences.Add(new AllWaysWildSideExperienceSymbolData());
            }
        }
            
        /// <summary>
        /// Weighted pick over the per-reel weights. With {0, 4, 7, 10, 0} the total is 21 and
        /// random is 0 to 20. Values 0 to 3 pick reel 1, 4 to 10 pick reel 2, and 11 to 20 pick
        /// reel 3. A reel with weight 0 is never chosen.
        /// </summary>
        int getRandomReel()
        {
            int max = 0;
            for (int i = 0; i < odds.AllWaysWildReelOdds.Length; ++i)
                max += odds.AllWaysWildReelOdds[i];

            int random = Random.Range(0, max);
            int sum = 0;
            for (int i = 0; i < odds.AllWaysWildReelOdds.Length; ++i)
            {
                sum += odds.AllWaysWildReelOdds[i];

                if (random < sum)
                {
                    return i;
                }
            }

            // Reached only if no cumulative sum exceeds random, such as when all weights are 0.
            // Unity then returns 0 from Range(0, 0), so reel 0 is used.
            return 0;
        }

    }
}
