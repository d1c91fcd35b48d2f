/*
 * Keeps chosen symbols fixed on the grid during free-spin runs started by scatters and during
 * respin runs. On each spin, ModifyResultSetBeforeCalculation calculates two result sets. A clone
 * with the stickies applied gives the scatter and free-spin counts, and the real set gives the
 * respin flag. From these it updates the run counters and, while a run is active, records newly
 * landed sticky symbols and writes every recorded sticky back into the grid.
 * ModifyResultSetAfterCalculation adds the spin's win to a run total reported through
 * StickySymbolResultData and can fill win amounts into the sticky data after a respin run ends. It
 * resets the run state on the last spin, and the next spin rebuilds the sticky table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class StickySymbolsSideExperience : ISideExperience
    {
        /// <summary>
        /// Line count for the detection calculations; only flags such as hasScatter and hasRespin
        /// and the freeSpins count are read from their results.
        /// </summary>
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1; 
        private const int BET_FOR_DUMMY_RESULT_CALC = 1; 
        /// <summary>
        /// Marks a cell in stickyLocations that holds no sticky symbol.
        /// </summary>
        private const string CELL_NOT_SET = "empty";

        /// <summary>
        /// True on the first spin ever and again after each run ends; the next spin then rebuilds
        /// stickyLocations from the current grid size.
        /// </summary>
        private bool firstInitialization = true;
        /// <summary>
        /// Free spins left in the scatter run; each later spin takes one off, and reaching 0 ends
        /// the run.
        /// </summary>
        private int numOfFreeSpins;
        private bool startedScatterSpinsSequence;
        private bool startedRespinSequence;
        /// <summary>
        /// Set when the respin run's last spin gives sticky cells the respin symbol; it makes the
        /// after-calculation step fill in win amounts.
        /// </summary>
        private bool shouldAddWinAmount;

        /// <summary>
        /// Sum of winAmount over every spin of the current run, cleared by reInitializeExperience.
        /// </summary>
        private long m_PendingWinSum;
        private StickySymbolsSideExperienceOdds odds;
        private SpinResultsCalcualtor resultCalculator;
        private List<string> stickySymbols;
        private ResultSymbolData[][] resultSymbols;
        /// <summary>
        /// True only on a spin that rebuilt the sticky table; with m_ExcludeFirstSpin, no new
        /// stickies are recorded on that spin.
        /// </summary>
        private bool m_IsFirstSpin;
        private bool m_ExcludeFirstSpin;
        private bool stickySideExperienceIsRunning;
        private bool shouldEndExperience;
        /// <summary>
        /// Per cell, indexed like getResultSymbolsWithinDimensions, the item identifier stuck
        /// there, or CELL_NOT_SET.
        /// </summary>
        private string[][] stickyLocations;
        private SpinResult spinResultClone;
        private MachineSettings machineSettings;
        private int freespinBet;
        private bool shouldRunExperienceOnScatters;
        private bool shouldChangeSymbolIdentifiers;

        public StickySymbolsSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator)
        {
            stickySymbols = machineSettings.data.sideExperiencesConfiguration.stickySymbolsToStick;
            shouldRunExperienceOnScatters = machineSettings.data.sideExperiencesConfiguration.runStickyOnScatters;
            this.resultCalculator = resultCalculator;
            this.machineSettings = machineSettings;
            // Inverted config flag: true means stickies may not be recorded on the spin that
            // rebuilds the table.
            m_ExcludeFirstSpin = !machineSettings.data.sideExperiencesConfiguration.stickyOnFirstScatterSpin;
            shouldChangeSymbolIdentifiers =
                machineSettings.data.sideExperiencesConfiguration.shouldChangeSymbolsIdentifierDurnigStickyExperience;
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

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public long getReward()
        {
            return 0;
        }

        public void Reset()
        {
        }

        public bool canCompleteExperience()
        {
            return true;
        }
        
        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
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

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Cleared on every spin and set again below only when the table is rebuilt.
            m_IsFirstSpin = false;

            if(firstInitialization)
            {
                stickyLocations = new string[resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length][];

                for (int i = 0; i < resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length; i++)
                {
                    stickyLocations[i] = new string[resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions()[0].Length];
                }

                createStickyTable(resultSet);

                m_IsFirstSpin = true;
                firstInitialization = false;
            }

            // Stickies are applied to a clone before calculating, so scatter and free-spin
            // detection sees the grid as it will look with stickies held.
            ResultSet clone = resultSet.Clone();
            changeResultSetToMatchStickies(clone);

            spinResultClone = resultCalculator.calculate(clone, 1, LINES_FOR_DUMMY_RESULT_CALC, 0, machineSettings.data.winThresholdConfiguration, new Jackpot(1, 1, 1) /* dummyJackpot */, resultSet.SackWin);

            SpinResult dummyResult = resultCalculator.calculate(resultSet, 1, LINES_FOR_DUMMY_RESULT_CALC, 0, machineSettings.data.winThresholdConfiguration, new Jackpot(1, 1, 1) /* dummyJackpot */, resultSet.SackWin);

            // Example: a scatter spin adds 10 free spins without counting down, since the sequence
            // had not started; the next 10 spins take it to 0, and the last of them ends the run.
            if (startedScatterSpinsSequence)
            {
                numOfFreeSpins -= 1;
                if (numOfFreeSpins == 0)
                {
                    shouldEndExperience = true;
                }
            }

            // A respin run ends on the first spin after it started whose landed grid gives no
            // respin.
            if (startedRespinSequence && !dummyResult.hasRespin)
            {
                shouldEndExperience = true;
            }

            // Taken before the scatter update, so the check below can tell the spin that starts a
            // scatter run from later ones.
            bool scatterSequenceAlreadyStarted = startedScatterSpinsSequence;
            if (spinResultClone.hasScatter && shouldRunExperienceOnScatters)
            {
                numOfFreeSpins += spinResultClone.freeSpins;
                startedScatterSpinsSequence = true;
            }

            if (dummyResult.hasRespin)
            {
                startedRespinSequence = true;
            }

            // The run starts once free spins remain or this spin has a respin; only
            // reInitializeExperience or the first-scatter rule below turns it off.
            if (numOfFreeSpins > 0 || dummyResult.hasRespin)
            {
                if (!stickySideExperienceIsRunning)
                {
                    stickySideExperienceIsRunning = true;
                }
            }

			// When stickies are not allowed on the first scatter spin, the spin that starts the
			// scatter run does not run the experience.
			if (!machineSettings.STICKY_ON_FIRST_SCATTER_SPIN)
			{
				if (dummyResult.hasScatter && !scatterSequenceAlreadyStarted)
				{
					stickySideExperienceIsRunning = false;
				}
			}
			
		    if (stickySideExperienceIsRunning)
            {
                // New stickies are recorded first; the rewrite then skips those cells because they
                // already carry sticky data, so a symbol that just landed is not also treated as
                // an earlier sticky.
                setDataForSymbols(resultSet);
                changeResultSetToMatchStickies(resultSet);

                if (shouldEndExperience)
                {
                    // On the last spin of a respin run, the sticky cells take the identifier of
                    // the respin experience's triggering symbol.
                    if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience && startedRespinSequence)
                    {
                        changeValuesOfSymbolsToRespinSymbol(resultSet);
                    }
                }
            }

            resultSet.actualSymbolsArray.UpdateSecondaryIdentifiers();
        }

        private void setDataForSymbols(ResultSet resultSet)
        {
            // Skipped on a spin that rebuilt the table when stickies on the first scatter spin are
            // disabled.
            if (m_ExcludeFirstSpin && m_IsFirstSpin) return;

            resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            for (int row = 0; row < resultSymbols.Length; row++)
            {
                for (int col = 0; col < resultSymbols[0].Length; col++)
                {
                    bool shouldBecomeSticky = false;
                    shouldBecomeSticky = stickySymbols.Contains(resultSet.actualSymbols[row][col].itemIdentifier);
                    // A cell becomes sticky only if its symbol is in the configured list and the
                    // cell is still empty, so the first sticky symbol to land in a cell keeps it
                    // for the whole run.
                    bool shouldAddSticky = shouldBecomeSticky && stickyLocations[row][col].Equals(CELL_NOT_SET);
                    ResultSymbolData thisSymbol = resultSymbols[row][col];

                    if (shouldAddSticky
                        && !containsStickySideExperience(thisSymbol))
                    {
                        stickyLocations[row][col] = thisSymbol.itemIdentifier;
                        // The data carries the outer index as row and the inner index as column,
                        // plus whether this spin ends the run.
                        thisSymbol.AddSideExperienceData(new StickySymbolsSideExperienceSymbolData(true, thisSymbol.itemIdentifier, 0, false, false, col, row, shouldEndExperience));
                    }
                }
            }
        }

        private void createStickyTable(ResultSet resultSet)
        {
            // Runs right after stickyLocations is allocated, marking every cell empty before any
            // sticky is recorded.
            for (int row = 0; row < resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length; row++)
            {
                for (int col = 0; col < resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions()[0].Length; col++)
                {
                    stickyLocations[row][col] = CELL_NOT_SET;
                }
            }
        }

        /// <summary>
        /// For each recorded cell without sticky data, the data is built from the landed symbol's
        /// identifier before itemIdentifier is overwritten, so it keeps what actually landed there.
        /// </summary>
        private void changeResultSetToMatchStickies(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            for (int row = 0; row < symbols.Length; row++)
            {
                for (int col = 0; col < symbols[0].Length; col++)
                {
                    string stickySymbol = stickyLocations[row][col];
                    bool shouldWeSticky = !stickySymbol.Equals(CELL_NOT_SET);
                    ResultSymbolData thisSymbol = resultSet.actualSymbols[row][col];

                    if (shouldWeSticky
                        && !containsStickySideExperience(thisSymbol))
                    {
                        thisSymbol.AddSideExperienceData(new StickySymbolsSideExperienceSymbolData(false, stickySymbol, getSymbolIdentifierFromItemIdentifier(thisSymbol.itemIdentifier), true, true, col, row, shouldEndExperience));
                        thisSymbol.itemIdentifier = stickySymbol;

                        // symbolIdentifier follows the sticky only when the config asks for it or
                        // on the run's last spin; otherwise only itemIdentifier changes.
                        if (shouldChangeSymbolIdentifiers || shouldEndExperience)
                        {
                            thisSymbol.symbolIdentifier = getSymbolIdentifierFromItemIdentifier(thisSymbol.itemIdentifier);
                        }
                    }
                }
            }
        }

        private bool containsStickySideExperience(ResultSymbolData resultSymbolData)
        {
            ISideExperienceSymbolData containsData = resultSymbolData.sideExperiences.Find(sideExpData => sideExpData.type == SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE);
            return (containsData != null) ? true : false;
        }

        private int getSymbolIdentifierFromItemIdentifier(string itemIdentifier)
        {
            // Looks up the symbol identifier for an item identifier through the machine's height
            // configuration.
            SymbolDimensions dimensions = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(itemIdentifier);
            return ((int) dimensions.symbolIdentifier);
        }

        private void changeValuesOfSymbolsToRespinSymbol(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            for(int row = 0; row < stickyLocations.Length; row++)
            {
                for(int col = 0; col < stickyLocations[0].Length; col++)
                {
                    if (!stickyLocations[row][col].Equals(CELL_NOT_SET))
                    {
                        ResultSymbolData thisSymbol = resultSet.actualSymbols[row][col];
                        // The triggering symbol comes from this spin's respin result data; only
                        // symbolIdentifier changes, and itemIdentifier keeps the sticky name.
                        RespinSideExperienceResultData data = (resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.RESPIN_EXPERIENCE) as RespinSideExperienceResultData);
                        string respinSymbol = data.triggeringSymbol;
                        thisSymbol.symbolIdentifier = getSymbolIdentifierFromItemIdentifier(respinSymbol);
                    }
                }
            }
            shouldAddWinAmount = true;
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            if(stickySideExperienceIsRunning)
            {
                // Example: spin wins of 20, 0 and 50 report running totals of 20, 20 and 70, with
                // lastSpin true only on the spin that ends the run.
                m_PendingWinSum += winAmount;
                resultSet.AddSideExperienceResultData(new StickySymbolResultData(m_PendingWinSum, shouldEndExperience));
                // Called again after calculation; cells already recorded or already carrying
                // sticky data are skipped, so nothing is added twice.
                setDataForSymbols(resultSet);
            }

            if(stickySideExperienceIsRunning && spentTotalBet > 0)
            {
                // Example: spentTotalBet 250 over 25 lines gives a line bet of 10; integer
                // division truncates, and the value is kept from the last spin that spent a bet.
                freespinBet = (int) (spentTotalBet / (int) machineSettings.NUMBER_OF_LINES);
            }

            if(shouldAddWinAmount)
            {
                // Recalculates with the stored line bet; when lines pay, each sticky cell's data
                // gets that line win and the run total, using the last sticky entry in the cell's
                // list.
                SpinResult result = resultCalculator.calculate(resultSet, freespinBet, (int) machineSettings.NUMBER_OF_LINES, 0, machineSettings.data.winThresholdConfiguration, new Jackpot(1, 1, 1) /* dummyJackpot */, resultSet.SackWin);
                if (result.lineWinAmount > 0)
                {
                    ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                    for (int row = 0; row < stickyLocations.Length; row++)
                    {
                        for (int col = 0; col < stickyLocations[0].Length; col++)
                        {
                            if (!stickyLocations[row][col].Equals(CELL_NOT_SET))
                            {
                                StickySymbolsSideExperienceSymbolData data = null;
                                foreach (var experience in symbols[row][col].sideExperiences)
                                {
                                    if (experience.type.Equals(SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE))
                                    {
                                        data = experience as StickySymbolsSideExperienceSymbolData;
                                    }
                                }
                                if (data != null)
                                {                                
                                    data.winAmount = result.lineWinAmount;
                                    data.accumulatedExperienceWin = m_PendingWinSum;
                                }
                            }
                        }
                    }
                }
            }
            if (shouldEndExperience)
            {
                // stickyLocations is not cleared here; firstInitialization makes the next spin
                // rebuild it.
                reInitializeExperience();
            }
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }


        private void reInitializeExperience()
        {
            m_PendingWinSum = 0;
            shouldAddWinAmount = false;
            shouldEndExperience = false;
            stickySideExperienceIsRunning = false;
            startedScatterSpinsSequence = false;
            startedRespinSequence = false;
            firstInitialization = true;
            numOfFreeSpins = 0;
        }

    }
}
