/*
 * Tracks collectible items during free spins and changes the reels as the count crosses configured
 * thresholds. On each free spin, ModifyResultSetBeforeCalculation counts collectible items on the
 * grid into itemCount and tags them. On a spin where the count crosses a threshold, symbols whose
 * _WILD item name has been unlocked are turned into wilds. Outside free spins the count goes back
 * to zero. In free spins, ModifyOddsData switches the const-reel symbol generator to the reel tag
 * of the highest threshold reached. Every spin also gets a dummy calculation to detect scatters,
 * and a found scatter is flagged in the result set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SelectConstReelByItemSideExperience : ISideExperience
    {
        /// <summary>
        /// Fixed bet, line and jackpot values for the scatter-detection calculation.
        /// </summary>
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;
        private SpinResultsCalcualtor calculator;
        private MachineSettings machineSettings;
        private SelectConstReelByItemSideExperienceOdds odds;
        private SymbolsGeneratorConstReel m_symbolsGenerator;
        /// <summary>
        /// Items collected so far in the current run of free spins; any non-free spin resets it to
        /// 0.
        /// </summary>
        private int itemCount;
        /// <summary>
        /// Set by ModifyReel's counting pass when a threshold is crossed and cleared at its end, so
        /// wild conversion happens only on that spin.
        /// </summary>
        private bool justChangedThreshold;

        /// <summary>
        /// Both dictionaries use the same item-count thresholds as keys. One gives the reel tag to
        /// switch to, the other the _WILD item name unlocked at that threshold.
        /// </summary>
        private Dictionary<int, string> reelTagsDictionary;
        private Dictionary<int, string> symbolsToWildDictionary;
        private SymbolsGeneratorConstReel m_currentSymbolsGeneratorConstReel;

        public SelectConstReelByItemSideExperience(SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings, ISymbolsGenerator symbolsGenerator)
        {
            calculator = resultCalculator;
            this.machineSettings = machineSettings;
            // The generator must be a SymbolsGeneratorConstReel; any other ISymbolsGenerator
            // throws InvalidCastException here.
            m_symbolsGenerator = (SymbolsGeneratorConstReel)symbolsGenerator;
            odds = new SelectConstReelByItemSideExperienceOdds(machineSettings);
            reelTagsDictionary = new Dictionary<int, string>();
            symbolsToWildDictionary = new Dictionary<int, string>();
            // Pairs the arrays by index and skips thresholds that have no reel tag.
            // ItemsToAnimateEndOfFreeSpinNames must be at least as long, and a repeated threshold
            // makes Dictionary.Add throw ArgumentException.
            for (int i = 0; i < odds.thresholdsToChangeReelTag.Length; i++)
            {
                if (odds.reelTags.Length > i)
                {
                    reelTagsDictionary.Add(odds.thresholdsToChangeReelTag[i], odds.reelTags[i]);
                    symbolsToWildDictionary.Add(odds.thresholdsToChangeReelTag[i], odds.ItemsToAnimateEndOfFreeSpinNames[i]);
                }
            }
        }

        //-------------------
        //  ModifyResultSet API
        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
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

        public bool canCompleteExperience()
        {
            return true;
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public long getReward()
        {
            return 0;
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {
            // Reel definitions change only in free spins, based on the count left by earlier
            // spins.
            if (inFreeSpin)
            {
                setReelByItemCount();
            }
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Only hasScatter is read from this calculation; the rest of its result is discarded.
            SpinResult result = calculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0.0f, machineSettings.data.winThresholdConfiguration, new Jackpot(JACKPOT_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1), resultSet.SackWin);
            if (result.hasScatter)
            {
                resultSet.AddSideExperienceResultData(new SelectConstReelByItemSideExperienceResultData(true));
            }

            if (inFreeSpins)
            {
                ModifyReel(resultSet);
            }
            else
            {
                // Any non-free spin restarts the collection, so the count carries over only while
                // free spins continue.
                itemCount = 0;
            }
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }

        private void ModifyReel(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            // Both passes start at outer index 1, so items at index 0 are neither counted nor
            // converted.
            for (int i = 1; i < symbols.Length; i++)
            {
                for (int j = 0; j < symbols[i].Length; j++)
                {
                    ResultSymbolData symbol = symbols[i][j];
                    foreach (string itemIdentifier in odds.itemsToCollectNames)
                    {
                        if (symbol.itemIdentifier == itemIdentifier)
                        {
                            // Comparing the highest reached threshold before and after each
                            // increment detects a crossing; for example, with thresholds 5 and 10,
                            // going from 4 to 5 items moves it from 0 to 5.
                            int itemThresholdBeforeIncrease = lastItemThresholdReached();
                            itemCount++;
                            int itemThresholdAfterIncrease = lastItemThresholdReached();

                            if (itemThresholdBeforeIncrease != itemThresholdAfterIncrease)
                            {
                                justChangedThreshold = true;
                            }
                            // Each match adds one to the count and one tag, so a name listed twice
                            // in itemsToCollectNames counts the symbol twice.
                            symbols[i][j].AddSideExperienceData(new SelectConstReelByItemSideExperienceSymbolData(symbols[i][j], true, true));
                        }
                    }
                }
            }

            // Runs after all items are counted, so conversion uses the spin's final count.
            for (int i = 1; i < symbols.Length; i++)
            {
                for (int j = 0; j < symbols[i].Length; j++)
                {
                    ResultSymbolData symbol = symbols[i][j];
                    foreach (string itemIdentifier in odds.ItemsToAnimateEndOfFreeSpinNames)
                    {
                        if (justChangedThreshold)
                        {
                            // When a threshold was crossed, a symbol becomes wild if its item name
                            // plus _WILD equals this unlocked name and that name's threshold is
                            // reached. For example, at count 5 with {5: A_WILD, 10: B_WILD}, an A
                            // converts but a B does not.
                            string wildVersion = symbol.itemIdentifier + "_WILD";
                            bool isWildVersion = wildVersion == itemIdentifier;
                            bool isInThresHold = isItemInThreshold(wildVersion);

                            if (isWildVersion && isInThresHold)
                            {
                                symbol.itemIdentifier = wildVersion;
                                symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                            }
                        }
                        // A symbol converted just above now matches as well, so it receives this
                        // data in the same iteration.
                        if (symbol.itemIdentifier == itemIdentifier)
                        {
                            symbol.AddSideExperienceData(new SelectConstReelByItemSideExperienceSymbolData(symbol, false, true));
                        }
                    }
                }
            }
            // Reset so that later spins convert nothing until another threshold is crossed.
            justChangedThreshold = false;
        }

        /// <summary>
        /// Finds the threshold of the given _WILD name, using 999999 when the name is absent so the
        /// check never passes, and compares it with the highest threshold the count has reached.
        /// </summary>
        private bool isItemInThreshold(string itemIdentifier)
        {
            int lastThresholdReached = 0;
            int itemThreshold = 999999;
            foreach (KeyValuePair<int, string> symbolToWild in symbolsToWildDictionary)
            {
                if (symbolToWild.Value == itemIdentifier)
                {
                    itemThreshold = symbolToWild.Key;
                }
                bool isValidThreshold = itemCount >= symbolToWild.Key;
                bool isHigherThanLastThresholdReached = symbolToWild.Key > lastThresholdReached;
                if (isValidThreshold && isHigherThanLastThresholdReached)
                {
                    lastThresholdReached = symbolToWild.Key;
                }
            }

            return itemThreshold <= lastThresholdReached;
        }

        /// <summary>
        /// Returns the highest threshold not above itemCount, or 0 if none is reached; a threshold
        /// of 0 therefore looks the same as none reached.
        /// </summary>
        private int lastItemThresholdReached()
        {
            int lastThresholdReached = 0;
            foreach (KeyValuePair<int, string> reelTag in reelTagsDictionary)
            {
                bool isValidThreshold = itemCount >= reelTag.Key;
                bool isHigherThanLastThresholdReached = reelTag.Key > lastThresholdReached;
                if (isValidThreshold && isHigherThanLastThresholdReached)
                {
                    lastThresholdReached = reelTag.Key;
                }
            }
            return lastThresholdReached;
        }

        private void setReelByItemCount()
        {
            int lastThresholdReached = lastItemThresholdReached();

            // 0 means no threshold has been reached, so the generator keeps its current reel
            // definitions.
            if (lastThresholdReached != 0)
            {
                string reelTag = reelTagsDictionary[lastThresholdReached];
                m_symbolsGenerator.SetConstantReelsDefinitionsByTag(reelTag);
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
            return null;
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

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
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
    }
}
