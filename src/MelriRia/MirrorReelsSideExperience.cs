/*
 * Mirror reels side experience. Before each spin is calculated, it copies the left half of the
 * grid onto the right half in mirror order. A random roll may then fill the middle column with a
 * tall wild. After a probe calculation, it counts free spins from scatters and puts the middle
 * wild back on each of those later spins. The initial grid is mirrored and always gets the middle
 * wild. The remaining hooks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class MirrorReelsSideExperience : ISideExperience
    {
        const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        const int BET_FOR_DUMMY_RESULT_CALC = 1;

        private MirrorReelsConfiguration mirrorConfiguration;
        private SpinResultsCalcualtor calculator;
        /// <summary>
        /// Spins still to receive the middle wild. It grows by the free spins a scatter awards and
        /// drops by one on each spin that places the wild.
        /// </summary>
        private int freespins;
        public MirrorReelsSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator)
        {
            mirrorConfiguration = machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration;
            calculator = spinResultsCalculator;
        }

        /// <summary>
        /// Mirroring comes first, so the middle column stays unchanged. The probe calculation then
        /// sees the mirrored grid, plus the wild if the random roll placed it.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            mirrorResultSet(resultSet);

            if (shouldRunMirrorWild())
            {
                setMirrorSymbol(resultSet);
            }

            var fakeSpin = calculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0f, new WinThresholdConfiguration(),
                new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1), resultSet.SackWin);

            // Applied after the probe calculation, so that calculation's scatter check does not
            // see a wild placed here.
            if (freespins > 0)
            {
                setMirrorSymbol(resultSet); // Wild should appear in the same place again
                freespins--;
            }

            // The free spins are counted on the spin where the probe finds a scatter. For example,
            // an award of 10 gives the wild to the next 10 spins through the branch above.
            if (fakeSpin.hasScatter)
            {
                freespins += fakeSpin.freeSpins;
            }
        }

        private void setMirrorSymbol(ResultSet resultSet)
        {
            // Integer division picks the centre column: 2 for five columns, 3 for six. Every row
            // uses the height of column 0.
            int columnToSetSymbols = resultSet.actualSymbols.Length / 2;
            for (int i = 0; i < resultSet.actualSymbols[0].Length; i++)
            {
                resultSet.actualSymbols[columnToSetSymbols][i].itemIdentifier = "TALL_WILD";
                resultSet.actualSymbols[columnToSetSymbols][i].symbolIdentifier = 10;
            }
        }

        /// <summary>
        /// Copies column i onto column Length-1-i for each row. With five columns, 0 goes to 4 and
        /// 1 goes to 3, and column 2 is untouched. The copies are made on the existing symbol
        /// objects by writing their fields.
        /// </summary>
        private void mirrorResultSet(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbols;
            for (int i = 0; i < symbols.Length / 2; i++)
            {
                for (int j = 0; j < symbols[0].Length; j++)
                {
                    ResultSymbolData firstReelSymbol = symbols[i][j];
                    ResultSymbolData mirrorFirstSymbol = symbols[symbols.Length - 1 - i][j];
                    mirrorFirstSymbol.itemIdentifier = firstReelSymbol.itemIdentifier;
                    mirrorFirstSymbol.symbolIdentifier = firstReelSymbol.symbolIdentifier;
                }
            }
        }

        /// <summary>
        /// Passes when a uniform roll in [0,1] falls below mirrorWildOdds. An odds value of 0 never
        /// places the wild.
        /// </summary>
        private bool shouldRunMirrorWild()
        {
            var diceRes = UnityEngine.Random.Range(0.0f, 1.0f);
            if (diceRes < mirrorConfiguration.mirrorWildOdds)
                return true;
            return false;
        }

		/// <summary>
		/// Unlike a normal spin, the starting grid gets the middle tall wild with no roll.
		/// </summary>
		public void addSideExperienceInitialData(ResultSet resultSet)
		{
            mirrorResultSet(resultSet);

            var middleColunmIndex = resultSet.actualSymbols.Length / 2;

            for (int j = 0; j < resultSet.actualSymbols[0].Length; j++)
            {
                resultSet.actualSymbols[middleColunmIndex][j].itemIdentifier = "TALL_WILD";
                resultSet.actualSymbols[middleColunmIndex][j].symbolIdentifier = 10;
            }
        }

		public bool canCompleteExperience()
		{
			return true;
		}

		public bool canCompleteExperienceInCascade()
		{
			return true;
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

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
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
        /// No odds parser, so this experience's odds come only from machine configuration.
        /// </summary>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
        public long getNewBet(long bet) { return 0; }
    }
}
