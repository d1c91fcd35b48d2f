/*
 * Grants a reward when a respin sequence ends, and can extend play with more respins. Before each
 * spin's calculation it detects the start of respins, optionally tagging the centre symbol, and
 * detects their end, at which point it draws a reward. A respins reward is queued and fed into
 * result sets one spin at a time, signalled through hasFollowUpSpin. After calculation, a bet or
 * win multiplier reward becomes a coin amount and the reward is published. State persists in the
 * instance across spins; Reset clears the trigger flags, the drawn reward and the amount.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    public class RewardOnTriggerSideExperience : ISideExperience
    {
        [System.Xml.Serialization.XmlType("RewardOnTriggerRewardType")]
        public enum RewardType
        {
            WIN_MULTIPLIER,
            BET_MULTIPLIER,
            RESPINS
        }

        [Serializable]
        public class RewardItem : IWeightedProperty
        {
            public int weight;

            public RewardType type;
            public int Value;
            public int Weight
            {
                get { return weight; }
            }
        }

        #region ISideExperience
        public bool canCompleteExperience()
        {
            return m_CanComplete;
        }

        public bool canCompleteExperienceInCascade()
        {
            return m_CanComplete;
        }

        public long getReward()
        {
            return m_RewardAmount;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
            m_CanComplete = false;
            m_RewardAmount = 0;
            m_AdditionalFreeSpins = 0;
			m_RespinHasStarted = false;
            m_IsExperienceEnded = false;
			m_Reward = null;
			m_IsExperienceStarted = false;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            startSideExperience(resultSet);
            endSideExperience(resultSet);

            // m_IsExperienceEnded is cleared only by Reset, so until then a reward is drawn on
            // every call.
            if (m_IsExperienceEnded)
            {
                m_Reward = Tools.getRandomProperty(m_Rewards);
				// With this option on, a WIN_MULTIPLIER draw is redrawn for as long as the
				// previously recorded reward was RESPINS.
				if (m_disableWinMultiplierAfterRespinsReward)
				{
					while (lastReward != null && lastReward.type == RewardType.RESPINS && m_Reward.type == RewardType.WIN_MULTIPLIER)
					{
						m_Reward = Tools.getRandomProperty(m_Rewards);
					}
				}

                // Example: a RESPINS reward with Value 3 sets 3 respins here and raises the queue
                // from 0 to 3; the block below then sets 3 again, lowers the queue to 2 and
                // reports a follow-up spin.
                if (m_Reward.type == RewardType.RESPINS)
                {
                	lastReward = m_Reward;
                    resultSet.setRespinForResultSet(m_Reward.Value);
                    
					m_NumOfRespins += m_Reward.Value;
                }
            }

			// Each call consumes one queued respin after setting the count that includes the
			// current spin, so a queue of 2 sets 2 and leaves 1; with an empty queue,
			// hasFollowUpSpin becomes false.
			if (m_NumOfRespins > 0)
			{
				resultSet.setRespinForResultSet(m_NumOfRespins);
				m_NumOfRespins--;
				m_HasFollowUpSpin = true;
			}
			else
			{
				m_HasFollowUpSpin = false;
			}
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Runs only once the end trigger has fired; a RESPINS reward matches no case and
            // leaves m_RewardAmount unchanged.
            if (m_IsExperienceEnded)
            {
                switch (m_Reward.type)
                {
                    case RewardType.BET_MULTIPLIER:
                        lastReward = m_Reward;
                        // Integer division, then truncation to int: a totalBet of 500 over 25
                        // lines gives 20, and a Value of 3 pays 60.
                        int betPerLine = (int) (totalBet / m_NumberOfLines); 
                        m_RewardAmount = betPerLine*m_Reward.Value;
                        break;
                    case RewardType.WIN_MULTIPLIER:
                        lastReward = m_Reward;
                        // Pays Value minus one times the spin's win, on top of that win: a win of
                        // 200 with Value 3 adds 400, for 600 in total.
                        m_RewardAmount = winAmount*(m_Reward.Value-1);
                        break;
                }

                // Set for RESPINS rewards too, so canCompleteExperience is true whenever the end
                // trigger has fired.
                m_CanComplete = true;

				resultSet.AddSideExperienceResultData(new RewardOnTriggerSideExperienceResultData(m_Reward, m_RewardAmount));
            }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool hasFollowUpSpin()
        {
			return m_HasFollowUpSpin;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return m_AdditionalFreeSpins > 0;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)  { }
        
        public void OnAddedFreeSpins(int freeSpins) { }
        
        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
        
        public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
        
        public void onSpinEnded(ISpinResult spinResult) { }
        
        public int GetAdditionalFreeSpins()
        {
            return m_AdditionalFreeSpins;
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

        private int m_NumberOfLines = 25;
        private bool m_CanComplete;
        private long m_RewardAmount;
        private int m_AdditionalFreeSpins;
        private int m_NumOfRespins;
		private bool m_RespinHasStarted;
        private bool m_IsExperienceEnded;
        private bool m_IsExperienceStarted;
        private RewardItem m_Reward;
        /// <summary>
        /// The most recent reward recorded as RESPINS, BET_MULTIPLIER or WIN_MULTIPLIER; Reset does
        /// not clear it.
        /// </summary>
        private RewardItem lastReward;

        private bool m_HasFollowUpSpin;
		private bool m_disableWinMultiplierAfterRespinsReward;

        private RewardOnTriggerSideExperienceConfiguration.eRewardTrigger m_StartTrigger;
        private RewardOnTriggerSideExperienceConfiguration.eRewardTrigger m_EndTrigger;
        private RewardItem[] m_Rewards;

        private MachineSettings m_MachineSettings;

        private void startSideExperience(ResultSet resultSet)
        {
            // With any other start trigger nothing starts, and since m_RespinHasStarted is set
            // only here, the end check cannot fire either.
            if (m_StartTrigger == RewardOnTriggerSideExperienceConfiguration.eRewardTrigger.BEFORE_RESPINS)
            {
                ResultSymbolData[][] data = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

                // m_IsExperienceStarted makes this run once per sequence, and only Reset clears
                // it.
                if (resultSet.hasRespin && !m_IsExperienceStarted)
                {
					List<RewardOnTriggerSideExperienceSymbolData> symbols = new List<RewardOnTriggerSideExperienceSymbolData>();

					bool hasStickyLineWins = m_MachineSettings.data.sideExperiencesConfiguration.stickyLineWinsDuringRespinSideExperienceConfiguration.hasStickyLineWinsDuringRespinSideExperience;
					bool wildInTheMiddle = m_MachineSettings.data.sideExperiencesConfiguration.stickyLineWinsDuringRespinSideExperienceConfiguration.Trigger == StickyLineWinsDuringRespinSideExperienceConfiguration.eStickyLineWinsTrigger.WILD_IN_THE_MIDDLE;

					if (hasStickyLineWins && wildInTheMiddle)
					{
						// Takes the middle of both grid dimensions, rounding down: an outer length
						// of 5 and an inner length of 3 give data[2][1], and an even length of 4
						// gives index 2.
						ResultSymbolData data2 = data[data.Length / 2][data[0].Length / 2];
						var symbolData = new RewardOnTriggerSideExperienceSymbolData();
						data2.AddSideExperienceData(symbolData);
						symbols.Add(symbolData);
					}
					// The start result data is published even when no symbol was tagged, in which
					// case the list is empty.
					resultSet.AddSideExperienceResultData(new RewardOnTriggerSideExperienceResultData(true, symbols));

                    m_RespinHasStarted = true;
                    m_IsExperienceStarted = true;
                }
            }
        }

        private void endSideExperience(ResultSet resultSet)
        {
            // Fires on the first spin without a respin after the sequence started, and clearing
            // m_RespinHasStarted keeps it to once per start.
            if (m_EndTrigger == RewardOnTriggerSideExperienceConfiguration.eRewardTrigger.END_OF_RESPINS && m_RespinHasStarted && !resultSet.hasRespin)
            {
                m_RespinHasStarted = false;

                m_IsExperienceEnded = true;
            }
        }

        #endregion

        public RewardOnTriggerSideExperience(MachineSettings machineSettings, RewardOnTriggerSideExperienceConfiguration config)
        {
            m_StartTrigger = config.startTrigger;
            m_EndTrigger = config.endTrigger;
            m_Rewards = config.rewards;
            m_NumberOfLines = (int)machineSettings.NUMBER_OF_LINES;
            m_disableWinMultiplierAfterRespinsReward = config.disableMultiplierRewardAfterRespinsReward;
            m_MachineSettings = machineSettings;
        }
    }
}
