/*
 * Pays a reward when enough copies of a configured symbol land. After each spin's calculation it
 * counts the matching symbols, tags them, draws one reward from the configured list and turns it
 * into either a coin amount based on bet per line or a number of free spins. The engine reads the
 * outcome through canCompleteExperience, getReward, GetAdditionalFreeSpins and
 * shouldRewardScatter. The drawn reward is also published to the result set. The remaining hooks
 * do nothing or return fixed values.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RewardFromSymbolSideExperience : ISideExperience
    {
        [Serializable]
        public class RewardProperty : IWeightedProperty
        {
            public int weight;
            public RewardType type;
            public int Value;

            /// <summary>
            /// Filled by the constructor with the reward's position in the rewards array, and
            /// hidden in the Inspector.
            /// </summary>
            [HideInInspector]
            public int index;

            public int Weight
            {
                get { return weight; }
            }
        }

        public enum RewardType
        {
            BET_MULTIPLIER,
			FREE_SPINS,
			/// <summary>
			/// COINS shares BET_MULTIPLIER's underlying value, so a COINS reward compares equal to
			/// BET_MULTIPLIER and is paid as a multiple of the bet per line.
			/// </summary>
			COINS = BET_MULTIPLIER
        }

        #region Interface Members

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

		public bool canCompleteExperience()
        {
            return m_FreeSpins > 0 || m_WinAmount > 0;
        }

		public bool canCompleteExperienceInCascade()
		{
			return m_FreeSpins > 0 || m_WinAmount > 0;
		}

        public long getReward()
        {
            return m_WinAmount;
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
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // The previous spin's state is cleared first, so a spin below the threshold reports no
            // reward and canCompleteExperience returns false.
            m_SymbolCount = 0;
            symbolsList.Clear();
            m_WinAmount = 0;
			m_FreeSpins = 0;
            var resultSymbolsList = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
			// Integer division: a totalBet of 250 over 25 lines gives 10, and 260 also gives 10.
			var betPerLine = totalBet / m_numberOfLines;
            foreach (var symbol in resultSymbolsList)
            {
                // Only item identifiers are compared, and every match that
                // getResultSymbolsListWithinDimensions returns is counted.
                if (symbol.itemIdentifier == m_SymbolItemIdenrifier)
                {
                    m_SymbolCount++;
                    symbolsList.Add(symbol);
                }
            }
            
            // Below the threshold, no symbol is tagged and no result data is published.
            if (m_SymbolCount >= m_MinimumSymbolAppearance)
            {
                foreach (var symbol in symbolsList)
                {
                    symbol.AddSideExperienceData(new RewardFromSymbolSideExperienceSymbolData());
                }

                var reward = Tools.getRandomProperty(m_Configurations.rewards);

               if (reward.type == RewardType.BET_MULTIPLIER)
                {
                    // Example: a bet per line of 10 and a Value of 4 give 40.
                    m_WinAmount = betPerLine * reward.Value;
                }
                else if (reward.type == RewardType.FREE_SPINS)
                {
                    // A free-spins reward leaves m_WinAmount at 0, so whether the experience
                    // completes depends on Value being positive.
                    m_FreeSpins = reward.Value;
                }

			    // The bet per line is cast to int here and passed along with the chosen reward and
			    // the full rewards array.
			    resultSet.AddSideExperienceResultData(new RewardFromSymbolSideExperienceResultData(reward, m_Configurations.rewards, m_WinAmount, (int)betPerLine));
            }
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

        public bool shouldRewardScatter(ResultSet resultSet)
        {   
            return m_FreeSpins > 0;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)  { }
        
        public void OnAddedFreeSpins(int freeSpins) { }
        
        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
        
        public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
        
        public void onSpinEnded(ISpinResult spinResult) { }
        
		public int GetAdditionalFreeSpins()
        {
            return m_FreeSpins;
        }
        
        public void onGambleEnd(long gambleWin, long gambleBet) { }
        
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

        #endregion
        #region Private Members

        private long m_WinAmount;
        private int m_FreeSpins;

        private RewardFromSymbolSideExperienceConfiguration m_Configurations;

        private string m_SymbolItemIdenrifier;
        private string m_SymboIdenrifier;

        private int m_numberOfLines = 1;

        private int m_SymbolCount;
        private int m_MinimumSymbolAppearance;

        private List<ResultSymbolData> symbolsList;
        #endregion

        public RewardFromSymbolSideExperience(RewardFromSymbolSideExperienceConfiguration configurations, int numberOfLines)
        {
            m_Configurations = configurations;
            m_SymbolItemIdenrifier = configurations.symbolToCollectItemIdentifier;
            m_MinimumSymbolAppearance = configurations.minimumSymbolAppearance;
            symbolsList = new List<ResultSymbolData>();

            m_numberOfLines = numberOfLines;

            // The index is stamped on the configuration's own reward objects, so it is visible to
            // anything else holding that configuration.
            for (int i = 0; i < configurations.rewards.Length; i++)
            {
                configurations.rewards[i].index = i;
            }
        }
    }
}
