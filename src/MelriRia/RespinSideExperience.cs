/*
 * Decides on the logic side when a respin feature starts, how many respins it lasts and how each
 * respin result is rewritten. Outside a run, ModifyResultSetBeforeCalculation uses a trial
 * calculation to decide whether to start, either by a random roll or because the first reel is
 * full of trigger symbols. During a run it removes special symbols, fills the first reel with the
 * respin symbol, adds a few more at random and counts the respins down. It attaches respin data to
 * the result set and to each reel's top symbol. hasFollowUpSpin reports whether another respin is
 * due.
 */
using System.Collections.Generic;

namespace MelriRia
{
    using System;
    using UnityEngine;

    public class RespinSideExperience : ISideExperience
    {
        /// <summary>
        /// These fixed values feed only the trial calculation. Only its scatter, bonus, jackpot and
        /// free-spin fields are read, not its wins.
        /// </summary>
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;
        private const int SYMBOL_DATA_ARRAY_POSITION = 0;

        /// <summary>
        ///     used for odds control.
        /// </summary>
        private RespinSideExperienceOdds mExperienceOdds;

        /// <summary>
        /// Used only for the trial calculation that checks for triggers.
        /// </summary>
        private SpinResultsCalcualtor resultCalculator;

        /// <summary>
        ///     used to know that we are in side experience
        /// </summary>
        private bool isExperienceRunning;

        private MachineSettings machineSettings;

        /// <summary>
        /// Set to the rewarded respin count on the triggering spin and lowered by one on each later
        /// spin of the run. The run ends when it reaches zero.
        /// </summary>
        private int respinCounter;

        /// <summary>
        /// The first index is the reel and the second is the row.
        /// </summary>
        private ResultSymbolData[][] resultSymbols;

        //this is the identifier of the symbol that should replace the first reel's symbols
        private string symbolToChangeToIdentifier;
        /// <summary>
        /// Taken from the chosen config's symbolToTurnInto and passed on in the result data.
        /// </summary>
        private string symbolTriggerIdentifier;

        private WeightedSymbol[] m_RespinSymbolWeights;
        
        /// <summary>
        /// This flag and the next are reset at the start of each call, and set again only on the
        /// trigger spin and on the final spin.
        /// </summary>
        private bool isFirstSpinOfExperience;
        private bool isLastSpinOfExperience;
        
        /// <summary>
        /// Built in the constructor. The second list leaves out every symbol that triggers any
        /// respin config, so a replacement drawn from it cannot complete a trigger.
        /// </summary>
        private List<string> machineNormalSymbolsAsStrings = new List<string>();
        private List<string> machineNormalSymbolsWithoutRespinTriggerAsStrings = new List<string>();
        /// <summary>
        /// Needs an entry per reel before it is indexed: disableSpecialSymbols reads it by reel,
        /// and the trigger-breaking path reads entry 0.
        /// </summary>
        private List<OddsData> oddsData = new List<OddsData>();

        private SymbolsGenerator symbolGenerator;
        private SymbolDimensions[] machineNormalSymbols;
        /// <summary>
        /// Counts the spins still to pass after a scatter awarded free spins; while it is positive,
        /// no respin can start.
        /// </summary>
        private int scatterSpinsToSkip = 0;

        private int numberOfRespins = 0;
        private RespinSideExperienceConfiguration m_Configuration;

        private string m_CurrentOddsTableTag;

        public RespinSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator, ISymbolsGenerator symbolGenerator)
        {
            m_Configuration = machineSettings.data.sideExperiencesConfiguration.respinSideExperienceConfiguration;

            // The odds object holds an odds table only while a run is active; the table is cleared
            // on the final spin.
            this.mExperienceOdds = new RespinSideExperienceOdds(m_Configuration);
            
            this.isExperienceRunning = false;

            this.machineSettings = machineSettings;
            this.resultCalculator = resultCalculator;
            this.symbolGenerator = (SymbolsGenerator) symbolGenerator;

            machineNormalSymbols = machineSettings.HEIGHT_CONFIGURATION.regularSymbols;
            
            for (int i = 0; i < machineNormalSymbols.Length; i++)
            {
                machineNormalSymbolsAsStrings.Add(machineNormalSymbols[i].itemIdentifier);

                bool add = true;
                // A symbol that any config lists as a trigger stays in the full list but is left
                // out of the second. For example, if one config lists "A" and "B", both are left
                // out.
                foreach (RespinSymbolConfiguration config in m_Configuration.symbolConfigs)
                {
                    if (Array.Exists(config.triggeringSymbols, (string match) =>
                    {
                        return match == machineNormalSymbols[i].itemIdentifier;
                    }))
                    {
                        add = false;
                        break;
                    }
                }

                if (add)
                {
                    machineNormalSymbolsWithoutRespinTriggerAsStrings.Add(machineNormalSymbols[i].itemIdentifier);
                }
            }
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

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(
            List<WinningSymbolsCombination> lineWins,
            List<WinningSymbolsCombination> specialWins)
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

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public long getReward()
        {
            return 0;
        }

        public void Reset()
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }
        
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds,
            bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            // During a run the result set is tagged with the count before this spin's decrement,
            // except when that count is 1, which is the final respin. For example, a counter of 3
            // tags the set with 3 and then drops to 2 below.
            if (isExperienceRunning && respinCounter - 1 != 0)
            {
                resultSet.setRespinForResultSet(respinCounter);
            }

            isFirstSpinOfExperience = false;
            isLastSpinOfExperience = false;
            
            // Every reel is assumed to have the same length as reel 0.
            int reelLength = resultSymbols[0].Length;
            int reelCount = resultSymbols.Length;

            if (!isExperienceRunning)
            {
                // Create dummy result to check the triggers
                var dummyResult = resultCalculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC,
                    LINES_FOR_DUMMY_RESULT_CALC, 0, machineSettings.data.winThresholdConfiguration, new Jackpot(1, 1, JACKPOT_FOR_DUMMY_RESULT_CALC),
                    resultSet.SackWin);
                
                // While spins are being skipped, the method only updates the counter and breaks up
                // a first reel full of trigger symbols, then returns without starting a run.
                if (scatterSpinsToSkip > 0)
                {
                    scatterSpinsToSkip = scatterSpinsToSkip - 1;
                    if (dummyResult.hasScatter)
                    {
                        // A scatter during the skip window adds its free spins to the window.
                        scatterSpinsToSkip = scatterSpinsToSkip + dummyResult.freeSpins;
                    }

                    if (scatterSpinsToSkip >= 0)
                    {
                        foreach (var config in m_Configuration.symbolConfigs)
                        {
                            int symbolNum = 0;
                            for (var symbolIndex = 0; symbolIndex < resultSymbols[0].Length; symbolIndex++)
                            {
                                var symbol = resultSymbols[0][symbolIndex];
                                if (Array.Exists(config.triggeringSymbols, (string match) =>
                                {
                                    return match == symbol.itemIdentifier;
                                }))
                                {
                                    symbolNum++;
                                }
                            }
                            
                            // Check for respin trigger symbols
                            if (symbolNum == resultSymbols[0].Length)
                            {
                                // One random row of reel 0 is swapped for a non-trigger normal
                                // symbol drawn with the odds of entry 0, so the reel no longer
                                // counts as full. For example, on a three-row reel of trigger
                                // symbols, one of the three is replaced.
                                var rIndex = resultSymbols[0][UnityEngine.Random.Range(0, resultSymbols[0].Length)];
                                var pickedSymbol = symbolGenerator.GetNormalSymbolByOdds(oddsData[0],
                                    machineNormalSymbolsWithoutRespinTriggerAsStrings);
                                rIndex.itemIdentifier = pickedSymbol.itemIdentifier;
                                rIndex.symbolIdentifier = (int) pickedSymbol.symbolType;
                            }
                        }
                    }
                    
                    return;
                }

                // Reached only outside the skip window. On a scatter, shouldRunRespin also opens a
                // new window with the awarded free spins.
                if (shouldRunRespin(dummyResult))
                {
                    isExperienceRunning = true;
                    isFirstSpinOfExperience = true;
                    isLastSpinOfExperience = false;

                    // Set up experience
                    var randomSymbolConfig = Tools.getRandomProperty(m_Configuration.symbolConfigs);

                    symbolToChangeToIdentifier = randomSymbolConfig.respinSymbol;
                    symbolTriggerIdentifier = randomSymbolConfig.symbolToTurnInto;
                    // One of the config's respin rewards is drawn at random, and its value becomes
                    // the respin count.
                    respinCounter = Tools.getRandomProperty(randomSymbolConfig.respinsRewards).value;
                    mExperienceOdds.oddsTable = randomSymbolConfig.oddsTable;
                    
                    resultSet.setRespinForResultSet(respinCounter);
                } else if (!dummyResult.hasScatter && !dummyResult.hasBonus)
                {
                    foreach (var config in m_Configuration.symbolConfigs)
                    {
                        int symbolNum = 0;
                        for (var symbolIndex = 0; symbolIndex < resultSymbols[0].Length; symbolIndex++)
                        {
                            var symbol = resultSymbols[0][symbolIndex];
                            if (Array.Exists(config.triggeringSymbols, (string match) =>
                            {
                                return match == symbol.itemIdentifier;
                            }))
                            {
                                symbolNum++;
                            }
                        }

                        // Every row of reel 0 has to match a single config; with 3 rows, symbolNum
                        // must reach 3. The first config that matches is used.
                        if (symbolNum == resultSymbols[0].Length)
                        {
                            symbolToChangeToIdentifier = config.respinSymbol;
                            symbolTriggerIdentifier = config.symbolToTurnInto;
                            mExperienceOdds.oddsTable = config.oddsTable;
                            respinCounter = Tools.getRandomProperty(config.respinsRewards).value;
                            resultSet.setRespinForResultSet(respinCounter);
                            
                            isFirstSpinOfExperience = true;
                            isLastSpinOfExperience = false;
                            isExperienceRunning = true;
                            
                            break;
                        }
                    }
                }
            }
            
            // This also runs on the trigger spin, so the triggering result already shows the
            // respin symbols.
            if (isExperienceRunning)
            {
                if (!isFirstSpinOfExperience)
                {
                    // The trigger spin keeps the full count and each later spin takes one off. For
                    // example, a reward of 3 gives the counter 3, 2, 1 and 0 over four spins, and
                    // the last of these ends the run.
                    respinCounter--;
                }

                // Bonus, jackpot and scatter symbols are removed from the whole grid before the
                // respin symbols are written.
                disableSpecialSymbols(resultSet, OddsData.SYMBOLS.BONUS, OddsData.SYMBOLS.JACKPOT, OddsData.SYMBOLS.SCATTER);

                for (int j = 0; j < reelLength; j++)
                {
                    // Every row of the first reel becomes the respin symbol, with its id looked up
                    // from the item identifier.
                    resultSet.actualSymbols[0][j].itemIdentifier = symbolToChangeToIdentifier; 
                    resultSet.actualSymbols[0][j].symbolIdentifier = getSymbolIdentifierFromItemIdentifier(symbolToChangeToIdentifier);
                }

                // The loop bound is drawn again from 0 to 3 on every check, so the number of
                // attempts varies between zero and three.
                for (int i = 0; i < UnityEngine.Random.Range(0, 4); i++)
                {
                    var rowIndex = UnityEngine.Random.Range(0, reelLength);
                    // Columns start at 1, so the first reel keeps the fill from above. An attempt
                    // converts its cell only when the roll is at or below secondarySymbolOddss.
                    var colIndex = UnityEngine.Random.Range(1, reelCount);
                    if (UnityEngine.Random.Range(0.0f, 1.0f) <= m_Configuration.secondarySymbolOddss)
                    {
                        resultSet.actualSymbols[colIndex][rowIndex].itemIdentifier = symbolToChangeToIdentifier; 
                        resultSet.actualSymbols[colIndex][rowIndex].symbolIdentifier = getSymbolIdentifierFromItemIdentifier(symbolToChangeToIdentifier);
                    }
                }

                // When the count reaches zero this spin is the last one: the run stops, and
                // hasFollowUpSpin then returns false.
                if (respinCounter == 0)
                {
                    isLastSpinOfExperience = true;
                    isExperienceRunning = false;
                    mExperienceOdds.oddsTable = null;
                }
                
                // Added on every spin of a run, including the first and the last, carrying the
                // count after this spin's update.
                resultSet.AddSideExperienceResultData(new RespinSideExperienceResultData(
                    symbolToChangeToIdentifier,
                    respinCounter,
                    symbolTriggerIdentifier));

                for (int i = 0; i < reelCount; i++)
                {
                    // Only the top-row symbol of each reel carries the data, so the reel side
                    // reads the first and last flags once per reel.
                    resultSymbols[i][0].AddSideExperienceData(new RespinSideExperienceSymbolData(isFirstSpinOfExperience, isLastSpinOfExperience, respinCounter));
                }
            }
        }

        public bool hasFollowUpSpin()
        {
            // Whether the experience is still running
            return isExperienceRunning;
        }
        
        /// <summary>
        /// Outside the special cases, returns true when a uniform roll is at or below
        /// m_Configuration.odds; for example, 0.05 gives about one respin in twenty eligible spins.
        /// </summary>
        private bool shouldRunRespin(SpinResult spinResult)
        {
            // Scatter, jackpot and bonus results never trigger a respin
            if (spinResult.hasScatter || spinResult.hasJackpot || spinResult.hasBonus)
            {
                if (spinResult.hasScatter)
                {
                    // This replaces the skip window rather than adding to it.
                    scatterSpinsToSkip = spinResult.freeSpins;
                }
                return false;
            }

            return UnityEngine.Random.Range(0.0f, 1.0f) <= m_Configuration.odds;
        }

        private int getSymbolIdentifierFromItemIdentifier(string itemIdentifier)
        {
            // The item identifier has to exist in the height configuration.
            return (int) machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(itemIdentifier)
                .symbolIdentifier;
        }

        private void disableSpecialSymbols(ResultSet resultSet, params OddsData.SYMBOLS[] disabled_symbols)
        {
            var symbolsArray = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            for (int i = 0; i < symbolsArray.Length; i++)
            {
                for (int j = 0; j < symbolsArray[i].Length; j++)
                {
                    var rIndex = symbolsArray[i][j];

                    foreach (var symbol in disabled_symbols)
                    {
                        if (rIndex.symbolIdentifier == (int) symbol)
                        {
                            // oddsData starts as an empty list, so the fallback applies only when
                            // SetOddsData was given null; otherwise the list needs an entry for
                            // every reel.
                            if (oddsData != null)
                            {
                                var pickedSymbol =
                                    symbolGenerator.GetNormalSymbolByOdds(oddsData[i], machineNormalSymbolsAsStrings);
                                rIndex.itemIdentifier = pickedSymbol.itemIdentifier;
                                rIndex.symbolIdentifier = (int) pickedSymbol.symbolType;
                            }
                            else
                            {
                                // The fallback is always the first regular symbol.
                                rIndex.itemIdentifier = machineNormalSymbols[0].itemIdentifier;
                                rIndex.symbolIdentifier = (int) machineNormalSymbols[0].symbolIdentifier;
                            }
                        }
                    }
                }
            }
        }
        
        public void SetOddsData(List<OddsData> oddsData)
        {
            this.oddsData = oddsData;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            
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

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }
        
        public long getNewBet(long bet)
        {
            return 0;
        }
        
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            // The returned object's odds table is set while a run is active and is null otherwise.
            return mExperienceOdds;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }
    }
}
