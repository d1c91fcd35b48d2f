/*
 * Pays an occasional lump reward based on the total bet spent. After each spin's wins are
 * calculated, the spent bet is recorded. With a chance of one in onceEveryXSpins, and only if the
 * reward is at least 100, the experience is marked complete, a result entry is added and an
 * analytics event is reported. getReward derives the amount from the recorded bet and the odds
 * multiplier. Reset clears both the bet and the completion flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class CoinRainSideExperience : ISideExperience
    {
        /// <summary>
        /// Last spent total bet, replaced rather than summed on every spin.
        /// </summary>
        private long totalBets;
        private bool experienceComplete;

        private CoinRainSideExperienceOdds coinRainOdds;

        public CoinRainSideExperience()
        {
            coinRainOdds = new CoinRainSideExperienceOdds();
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        #region Odds

        public void OnBeforeResultSetOddsGeneration()
        {

        }

        #endregion Odds

        #region ResultSet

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

        #endregion ResultSet

        #region Features

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {

        }

        #endregion Features

        #region OddsData

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {

        }

        public void SetOddsData(List<OddsData> oddsData)
        {

        }

        #endregion OddsData

        #region UI

        public bool hasFollowUpSpin()
        {
            return false;
        }

        #endregion UI

        #region Flow

        public bool canCompleteExperience()
        {
            // Stays true after a trigger until Reset.
            return experienceComplete;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public long getReward()
        {
            // The multiplied value is truncated to whole coins and then rounded down to a multiple
            // of 10. A bet of 1234 with modifier 3 gives 3702, then 3700.
            long reward = (long)(totalBets * coinRainOdds.totalBetModifier);
            reward -= reward % 10;
            return reward;
        }

        public void Reset()
        {
            totalBets = 0;
            experienceComplete = false;
        }

        #endregion Flow

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {

        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet,  long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Recorded before the reward check, because getReward reads it.
            totalBets = spentTotalBet;
            // Random.Range(0, 300) returns 0 to 299, so the default odds trigger about once per
            // 300 spins. Bets whose reward falls under 100 never trigger.
            if (UnityEngine.Random.Range(0, coinRainOdds.onceEveryXSpins) == 0 && getReward() >= 100)
            {
                if (UnityEngine.Random.Range(0, 0) == 0)
                {
                    experienceComplete = true;
                    resultSet.AddSideExperienceResultData(new CoinRainSideExperienceResultData(getReward()));
                    // The reported amount is recomputed from the same bet, so it matches the
                    // amount in the result data.
                    AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_RAIN", new Dictionary<string, string>
                    {
                        {"winAmount", getReward().ToString()}
                    });
                }
            }
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {

        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {

        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return coinRainOdds;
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

        public void onSpinEnded(ISpinResult spinResult)
        {

        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            
        }
    }
}
