/*
 * Forces chosen symbols onto reels in one of two modes, selected by useWithTriggers. In the random
 * mode, OnBeforeResultSetOddsGeneration counts down a spin cooldown and rolls against
 * oddsForEnforceExperience. On success it arms a one-shot flag and points the shared oddsParser at
 * a weighted-random enforced odds id, and ModifyResultSetBeforeCalculation then overwrites the
 * configured reel positions and disarms both. In the trigger mode,
 * ModifyResultSetBeforeCalculation overwrites reels for each configured event that matches a
 * TRIGGER entry already on the result set. It tags each changed symbol with its original symbol
 * identifier and adds an EnforceReelStateResultData marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /*
     * The enforce reel state are responsible for 2 things:
     * part 1: There is a chance to force to prechosen state onb the reels on spin. The state is defined in configuration in the form:
     *          "enforceReelStateConfiguration": {
                 "enableSideExperience": true,
                 "spinsCooldown": 0,
                 "oddsForEnforceExperience": 0.015625,
                 "reelsConfig":[
                      {"index": 2, "symbols": [14, 14, 14]}, // -> on reel index 2, 14 index symbol is the first reset
                      {"index": 3, "symbols": [14, 14, 14]},
                      {"index": 4, "symbols": [14, 14, 14]}
                  ],
                  "enforcedOddsIDArray": ["EF_3x3_14_LEFT_SPECIAL_EL_PE_BUG_ALL"], // the enforcement spin would use those odds,
                  "oddsIDWeightsArray": [1.0], // weights for picking one of the enforced odds ids
                  "excludedSymbols": [] // a list of symbol items which cannot be enforced
             }, 
             
             part 2 : trigger a spin result is set, here we replace any symbol with any other by identifier. Configuration example :
             "triggeredStates": [ { "triggerEvent" : "FG_TRIGGERED", "reelStates" : [{"reelIndex" : 2, "symbols" : [9, 9, 10]}, {"reelIndex" : 3, "symbols" : [9, 9, 10]}, {"reelIndex" : 3, "symbols" : [9, 8, 10]}] }],
             
             
            USE CASES : This SideExperience is very complex and has a lot of options
             * The specific use case for Mystic Saga -> replace scatters with 9 and 10 only.
             
         */
    public class EnforceReelStateSideExperience : ISideExperience
    {
        /// <summary>
        /// Read from the settings once in the constructor; every enforcement decision uses it.
        /// </summary>
        private EnforceReelStateConfiguration m_Configuration;
        private MachineSettings m_MachineSettings;
        
        /// <summary>
        /// Counts spins during the cooldown; reset to 0 only when an enforcement is armed.
        /// </summary>
        private int m_SpinsCount;
        /// <summary>
        /// One-shot flag armed in OnBeforeResultSetOddsGeneration; cleared by
        /// ModifyResultSetBeforeCalculation, or by getEnforcementID when no id can be picked.
        /// </summary>
        private bool shouldEnforceResultOnSpin;
        /// <summary>
        /// getSideExperinceOddsParser returns this same instance, so setting its fields here
        /// changes which odds id it reports.
        /// </summary>
        private EnforeReelSideExperienceOdds oddsParser = new EnforeReelSideExperienceOdds();
        
        public EnforceReelStateSideExperience(MachineSettings settings) 
        {
            m_MachineSettings = settings;
            m_Configuration = settings.data.sideExperiencesConfiguration.enforceReelStateConfiguration;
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
            // A cooldown of 0 skips this check. With a cooldown of 3, the first three calls only
            // raise the count to 3 and the fourth is the first to roll; a failed roll leaves the
            // count in place, so every later spin rolls until one succeeds.
            if (m_Configuration.spinsCooldown != 0 && m_SpinsCount < m_Configuration.spinsCooldown)
            {
                m_SpinsCount++;
                return;
            }

            // The float overload of Random.Range returns a value from 0 to 1 inclusive.
            // Enforcement is armed when the roll is at or below the odds, e.g. odds of 0.25 arm it
            // on a roll of 0.2 but not on 0.3.
            if(UnityEngine.Random.Range(0f,1f) > m_Configuration.oddsForEnforceExperience)
            {
                return;
            }

            // The flags are set before getEnforcementID runs, because it clears them again when no
            // weighted index is found; in that case the cooldown count still restarts from 0.
            m_SpinsCount = 0;
            shouldEnforceResultOnSpin = true;
            oddsParser.useEnforceOdds = true;
            oddsParser.enforeOddsID = getEnforcementID();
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

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) 
        {
            // Indexed by configured reel index and then row; every configured reel index must fall
            // inside this array.
            ResultSymbolData[][] symbolDatas = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            // In trigger mode the random-mode flag is never consumed here, even if
            // OnBeforeResultSetOddsGeneration armed it.
            if(m_Configuration.useWithTriggers)
            {
                bool triggerHasChanged = false; 
                
                foreach (ISideExperienceResultData data in resultSet.GetSideExperiencesResultData())
                {
                    if(data.type == SideExperienceDataType.TRIGGER)
                    {
                        TriggerResultData triggerData = (TriggerResultData) data;
                        
                        // Every config whose triggerEvent matches is applied in turn, so when two
                        // configs target the same reel the later one's symbols win.
                        foreach(ResultStateConfiguration triggerConfig in m_Configuration.triggeredStates)
                        {
                            if(triggerConfig.triggerEvent == triggerData.trigger)
                            {

                                foreach(ResultStateConfiguration.ReelStateConfiguration reelConfig in triggerConfig.reelStates)
                                {
                                    // Stops at the shorter of the reel's rows and the configured
                                    // symbols, e.g. 3 rows with 2 configured symbols change only
                                    // rows 0 and 1.
                                    for(int i = 0; i < symbolDatas[reelConfig.reelIndex].Length && i < reelConfig.symbols.Length ; i ++ )
                                    {
                                        EnforceReelStateSymbolData symbolData = new EnforceReelStateSymbolData();

                                        ResultSymbolData resultData = symbolDatas[reelConfig.reelIndex][i];
                                        // - We have 8 as SPECIAL item and 9,10, 80, etc. For mystic we use the item indenifier as 9,10
                                        // - Mystic also requests to replace any scatter with 9 or 10 with symbolIdentifier equaling 12
                                        // - since the odds data provider can break if we set the item identifier to 9,10,80,etc => they return a true symbol id which is 8
                                        // - we do the swap inside and keep track of the swap.  
                                        symbolData.origSymbolIdentifier = resultData.symbolIdentifier;
                                        // Attached before either identifier changes, so the symbol
                                        // keeps its original symbol identifier on record.
                                        resultData.AddSideExperienceData(symbolData);
                                        
                                        // With replaceOnlySymbolIdentifier set, itemIdentifier is
                                        // left alone, except on symbols whose symbol identifier is
                                        // 8, which get the configured replacement item id.
                                        if (!m_MachineSettings.data.sideExperiencesConfiguration.enforceReelStateConfiguration.replaceOnlySymbolIdentifier)
                                        {
                                            resultData.itemIdentifier = reelConfig.symbols[i];
                                        }
                                        else
                                        {
                                            if (resultData.symbolIdentifier == 8)
                                            {
                                                resultData.itemIdentifier = m_MachineSettings.data.sideExperiencesConfiguration.enforceReelStateConfiguration.replaceSpecialSymbolItemIdentifiersTo;
                                            }
                                        }

                                        // In both cases the new symbol identifier is looked up
                                        // from the configured item id through
                                        // HEIGHT_CONFIGURATION.
                                        resultData.symbolIdentifier =  (int)m_MachineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(reelConfig.symbols[i]).symbolIdentifier;
                                    }
                                }

                                // Set once any config matches, even if its loops change nothing;
                                // it only decides whether the marker below is added.
                                triggerHasChanged = true;
                            }
                        }
                    }
                }
                
                if(triggerHasChanged)
                {
                    // One marker per call no matter how many configs matched; its resultSet field
                    // is not set here.
                    EnforceReelStateResultData enforceResultData =  new EnforceReelStateResultData();
                    resultSet.AddSideExperienceResultData(enforceResultData);
                }

            }
            else
            {
                if(shouldEnforceResultOnSpin)
                {
                    // Disarming before the overwrite makes this a single-spin effect, and the odds
                    // parser goes back to reporting null.
                    oddsParser.useEnforceOdds = false;
                    shouldEnforceResultOnSpin = false;
                    foreach(EnforceReelStateConfiguration.EnforceReelStateReelConfiguration reelConfig in m_Configuration.reelsConfig)
                    {
                        // Bounded like the trigger loop, by the shorter of the reel's rows and the
                        // configured symbols.
                        for(int i = 0; i < symbolDatas[reelConfig.index].Length && i < reelConfig.symbols.Length; i++)
                        {
                            ResultSymbolData resultData = symbolDatas[reelConfig.index][i];

                            // A position whose current item id is excluded keeps its symbol.
                            if(m_Configuration.excludedSymbols.Contains(resultData.itemIdentifier))
                            {
                                continue;
                            }

                            EnforceReelStateSymbolData symbolData = new EnforceReelStateSymbolData();
                            symbolData.origSymbolIdentifier = resultData.symbolIdentifier;

                            resultData.itemIdentifier = reelConfig.symbols[i];
                            // The item id is replaced with the configured one, and the symbol
                            // identifier is derived from it through HEIGHT_CONFIGURATION.
                            resultData.symbolIdentifier = (int)m_MachineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(resultData.itemIdentifier).symbolIdentifier;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Picks an index from oddsIDWeightsArray and returns the odds id at the same position in
        /// enforcedOddsIDArray, so the two arrays must line up index for index. A result of -1
        /// disarms enforcement and returns an empty string.
        /// </summary>
        private string getEnforcementID()
        {
            int index = Tools.getRandomIndexFromWeightsArray(m_Configuration.oddsIDWeightsArray);
            if (index == -1) 
            {
                oddsParser.useEnforceOdds = false;
                shouldEnforceResultOnSpin = false;
                return string.Empty;
            }
            return m_Configuration.enforcedOddsIDArray[index];
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) 
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) 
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

        /// <summary>
        /// Returns the shared parser, so the odds id set in OnBeforeResultSetOddsGeneration is what
        /// this parser reports.
        /// </summary>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return oddsParser;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) 
        { 
        }
    }

    /// <summary>
    /// Attached to a symbol to remember its symbol identifier from before enforcement changed it.
    /// </summary>
    public class EnforceReelStateSymbolData : ISideExperienceSymbolData
    {
        public int origSymbolIdentifier;
        public Symbol symbol;
        public Reel reel;

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.ENFORCE_REEL_STATE; }
        }
    }
    
    /// <summary>
    /// Marker added once in trigger mode when any trigger config matched.
    /// </summary>
    public class EnforceReelStateResultData : ISideExperienceResultData
    {
        public ResultSet resultSet;
        
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.ENFORCE_REEL_STATE; }
        }
    }
    
    /// <summary>
    /// Odds parser whose only job is to report an enforced odds id; Parse does nothing and the
    /// unique name is empty.
    /// </summary>
    public class EnforeReelSideExperienceOdds : ISideExperienceOdds
    {
        public bool useEnforceOdds;
        public string enforeOddsID = string.Empty;
        public void Parse(JSONObject jsonObject)
        {
        }

        public string getOddsUniqueName()
        {
            return string.Empty;
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.ENFORCED_ODDS_DATA;
        }

        public string getOddsIdentifier()
        {
            // Null unless enforcement is armed and an id is set, so an empty id from a failed pick
            // also gives null.
            return useEnforceOdds && !string.IsNullOrEmpty(enforeOddsID) ? enforeOddsID : null;
        }
    }
}
