/*
 * Raises configured trigger events when the visible reels show given symbol patterns. Before each
 * spin's wins are calculated, it checks every configured state by comparing the listed symbols of
 * each described reel with the result's item identifiers. It adds a TriggerResultData for each
 * state that matches. Every other hook does nothing, and it supplies no odds parser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class DetectReelStateExperience : ISideExperience
    {
        private DetectReelStateConfiguration m_Configuration;

        public DetectReelStateExperience( DetectReelStateConfiguration config )
        {
            m_Configuration = config;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        public bool canCompleteExperience()
        {
            return false;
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

        }

        public void OnBeforeResultSetOddsGeneration()
        {

        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            var resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            // States are checked independently, so several can fire on one spin. A state with no
            // reel states always matches.
            foreach (var state in m_Configuration.states)
            {
                bool allMatch = true;
                foreach (var reelState in state.reelStates)
                {
	                // Compares only as many positions as both the reel and the pattern have. A
	                // pattern shorter than the reel checks just the leading positions, and extra
	                // pattern entries are ignored.
	                for (int symbolIndex = 0; symbolIndex < resultSymbols[reelState.reelIndex].Length && symbolIndex < reelState.symbols.Length; ++symbolIndex)
                    {
                        // reelIndex must be a valid reel index of the visible result, or the
                        // lookup throws.
                        var resultSymbol = resultSymbols[reelState.reelIndex][symbolIndex];
                        
                        // Ordinal comparison: item identifiers must match exactly, case included.
                        if (string.CompareOrdinal(resultSymbol.itemIdentifier, reelState.symbols[symbolIndex]) != 0)
                        {
                            allMatch = false;
                            // This break only leaves the current reel. Later reels are still
                            // scanned, but allMatch stays false.
                            break;
                        }
                    }
                }
                if (allMatch == true)
                {
					resultSet.AddSideExperienceResultData(new TriggerResultData(state.triggerEvent));
                }
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {

        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet,  long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {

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
            // Null: this experience provides no odds.
            return null;
        }
    }
}
