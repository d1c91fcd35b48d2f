/*
 * Carries cascade patterns from a shared CascadePatternExtension into the result set, where later
 * stages can read them. ModifyResultSetBeforeCalculation copies the free-spins flag into the
 * extension. ModifyResultSetAfterCalculation and ModifyResultSetAfterCascade then each attach a
 * DragonChiliSideExperienceData holding the extension's current pattern list and that flag, but
 * only when the list has entries. Every other ISideExperience member does nothing or returns
 * false, 0 or null, so this experience never changes bets, rewards, odds or free spins.
 * DragonChiliSideExperienceData is the read-only carrier, tagged DRAGON_CHILI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class DragonChiliSideExperience : ISideExperience 
    {
        /// <summary>
        /// Public and shared: whatever code fills currentPatternsToCascade does so on this
        /// instance, and the flag written here before calculation is the one later copied into each
        /// result data.
        /// </summary>
        public CascadePatternExtension patternExtension = new CascadePatternExtension();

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
            // Must run before the after-calculation and after-cascade hooks, which read this flag
            // back as useBigDragon; e.g. a free-spins spin yields data with useBigDragon true.
            patternExtension.useFreeSpinsCascade = inFreeSpins;
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) 
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) 
        {
            // Skips an empty pattern list, so a spin with no patterns adds no DRAGON_CHILI entry
            // here.
            if (0 < patternExtension.currentPatternsToCascade.Count)
            {
                resultSet.AddSideExperienceResultData(new DragonChiliSideExperienceData(patternExtension.currentPatternsToCascade, patternExtension.useFreeSpinsCascade));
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
            if (0 < patternExtension.currentPatternsToCascade.Count)
            {
                // Runs once per cascade step, so each step whose pattern list is non-empty adds
                // its own DRAGON_CHILI entry.
                resultSet.AddSideExperienceResultData(new DragonChiliSideExperienceData(patternExtension.currentPatternsToCascade, patternExtension.useFreeSpinsCascade));
            }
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
            // Null means this experience supplies no odds parser of its own.
            return null;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) 
        { 
        }
    }

    //class that holds the result data for this side experience 
    public class DragonChiliSideExperienceData : ISideExperienceResultData 
    {
        /// <summary>
        /// Stores the list reference it is given, not a copy, so the data shares its pattern list
        /// with the extension.
        /// </summary>
        public DragonChiliSideExperienceData(List<List<CascadePatternExtension.CascadePoint>> cascadePatterns, bool useBigDragon)
        {
            this.cascadePatterns = cascadePatterns;
            this.useBigDragon = useBigDragon;
        }

        public List<List<CascadePatternExtension.CascadePoint>> cascadePatterns { get; private set; }

        /// <summary>
        /// Receives the extension's useFreeSpinsCascade flag under this name.
        /// </summary>
        public bool useBigDragon { get; private set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.DRAGON_CHILI; }
        }
    }
}
