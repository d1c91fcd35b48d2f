/*
 * Runs a collect-bar side feature with sticky wilds in free spins, working on each spin's
 * ResultSet before wins are calculated. ModifyResultSetBeforeCalculation first turns remembered
 * wild cells into wilds during free spins. It then runs the result calculator to find scatters,
 * marks FIRST_SCATTER cells as future wilds, and tags every BOUNUS_NORMAL symbol as collectable
 * while growing the bar. When the bar reaches 100 steps it rolls a multiplier and a pick count,
 * reports analytics and zeroes the bar; getReward then returns that spin's payout. Bar state and
 * the per-machine spin and bet counters are saved to player preferences after every spin, and are
 * restored by the constructor and addSideExperienceInitialData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class NightOfTheWolfSideExperience : ISideExperience
	{
        /// <summary>
        /// Running sum of total bets since the last completed bar, persisted under the machine tag
        /// and sent with the BAR_COMPLETED event before being zeroed.
        /// </summary>
        private long m_TotalBetsSum = 0;
        /// <summary>
        /// Spins counted since the last completed bar; persisted and reported alongside
        /// m_TotalBetsSum.
        /// </summary>
        private int m_NumberOfSpins = 0;
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;
        /// <summary>
        /// Preference keys: the first two hold bar state under a null tag, and the last two hold
        /// counters under the machine tag; the last two also serve as analytics parameter names.
        /// </summary>
        private const string COLLECT_VALUE = "nightOfTheWolfCollectValue";
        private const string BAR_VALUE = "nightOfTheWolfBarValue";
        private const string SUM_TOTAL_BETS = "sum_coins_bets";
        private const string SPINS_COUNT = "cnt_spins";
        /// <summary>
        /// Relative weights for multipliers 1 to 20: getPickingMultiplier adds one to the chosen
        /// index, so the weight at index 0 belongs to multiplier 1 and the last one to multiplier
        /// 20.
        /// </summary>
        private int[] weightsOfMultipliers = new int[20] {10, 12, 12, 11, 5, 3, 6, 7, 4, 8, 2, 3, 3, 4, 2, 2, 2, 1, 1, 1 };

        /// <summary>
        /// Machine tag, used as the preference tag for the spin and bet counters.
        /// </summary>
        private string m_RequestTag = string.Empty;

        // Object that calulates a result set and returns an instance of the SpinResult class
        SpinResultsCalcualtor resultCalculator;

        // Matrix that defines which symbols are wild
        bool[][] wildsArray;
        /// <summary>
        /// Free spins still owed. Scatter wins add spinResult.freeSpins to it, and each free spin
        /// takes one off at its start; remembered wilds are reapplied while it is above zero.
        /// </summary>
        int freeSpinsCounter;

        MachineSettings machineSettings;

		// bar progression
		int barProgression = 0;

		NightOfTheWolfSideExperienceResultData spinResultData;
		/// <summary>
		/// Accumulated bar value in coins; each collectable symbol adds one hundredth of the spin's
		/// total bet.
		/// </summary>
		float collectedBarValue;

		/// <summary>
		/// Payout base, multiplier and pick count for the current spin. All three are reset to zero
		/// at the start of every spin and set only on the spin that completes the bar.
		/// </summary>
		long spinReward;
		int numberOfPicks;
		int pickingMultiplier;

		public NightOfTheWolfSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator)
		{
            m_RequestTag = machineSettings.MACHINE_TAG;

			this.machineSettings = machineSettings;
			this.resultCalculator = resultCalculator;

			// Six reels by four rows. updateWildsForResult indexes actualSymbols with the same
			// coordinates, so the result grid must be at least this size.
			wildsArray = new bool[6][];
			for (int i = 0; i < wildsArray.Length; i++) {
				wildsArray [i] = new bool[4];
			}
            
            // Restore the per-machine counters only when they were saved before; otherwise both
            // start at zero.
            if (PlayerPreferencesWriter.HasKey(SPINS_COUNT, m_RequestTag))
            {
                m_NumberOfSpins = PlayerPreferencesWriter.GetInt(SPINS_COUNT, m_RequestTag);
            }

            if (PlayerPreferencesWriter.HasKey(SUM_TOTAL_BETS, m_RequestTag))
            {
                m_TotalBetsSum = PlayerPreferencesWriter.GetLong(SUM_TOTAL_BETS, m_RequestTag);
            }
        }

		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// initializing values
			spinReward = 0;
			numberOfPicks = 0;
			pickingMultiplier = 0;


			bool wasFreeSpins = false;
			// if in free spins, apply current wilds
			spinResultData = new NightOfTheWolfSideExperienceResultData();

            // Total bet for the spin. For example, 2 coins per line on 25 lines gives 50, which
            // makes each collectable symbol worth 0.5.
            long currentBetSum = betInCoins * (int)machineSettings.NUMBER_OF_LINES;
            m_TotalBetsSum += currentBetSum;
            m_NumberOfSpins += 1;

            // Sticky wilds are applied before the calculator runs so they take part in this spin's
            // result. The counter is decremented here, and wasFreeSpins records that this spin
            // used one.
            if (freeSpinsCounter > 0)
            {
                updateWildsForResult(resultSet);

                freeSpinsCounter--;
                wasFreeSpins = true;

			}

			ResultSymbolData [][] resultSymbols = resultSet.actualSymbols;


			// Tell the ResultCalculator to calculate a win with very low parameters so the maximum possible
			// matching symbols combination will be found, inlcuding special combinations
			SpinResult spinResult = resultCalculator.calculate( resultSet, JACKPOT_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 
				0f, machineSettings.data.winThresholdConfiguration, new Jackpot( 1L, 1L, JACKPOT_FOR_DUMMY_RESULT_CALC), resultSet.SackWin);

			// Process the winning combinations returned back from the result calculator
			if (spinResult.hasScatter) {
				freeSpinsCounter += spinResult.freeSpins;
				// Scatter cells whose item id contains FIRST_SCATTER are marked as wilds. Because
				// updateWildsForResult already ran for this spin, they take effect only from the
				// next spin.
				foreach (WinningSymbolsCombination combination in spinResult.specialWins) {
					if (combination.symbolType == OddsData.SYMBOLS.SCATTER) {
						foreach (Vector2 vector in combination.winningSymbols) {
							ResultSymbolData resultSymbol = resultSymbols [(int)vector.x] [(int)vector.y];

                            if (resultSymbol.itemIdentifier.Contains("FIRST_SCATTER"))
                            {
                                NightOfTheWolfSideExperienceSymbolData symbolData = new NightOfTheWolfSideExperienceSymbolData();
                                symbolData.shouldTurnWild = true;
                                wildsArray[(int)vector.x][(int)vector.y] = true;
                                resultSymbol.AddSideExperienceData(symbolData);
                            }
                        }
					}
				}

			}
			// Clear the sticky wilds after the final free spin. A scatter on that spin adds free
			// spins above, so the counter stays above zero and the wilds survive.
			if (freeSpinsCounter == 0 && wasFreeSpins) {
				spinResultData.isLastFreeSpin = true;
				for (int i = 0; i < wildsArray.Length; i++) {
					for (int j = 0; j < wildsArray [0].Length; j++) {
						wildsArray [i] [j] = false;
					}
				}
			}

			// Every BOUNUS_NORMAL symbol on the grid adds one bar step and a hundredth of the
			// total bet, so several such symbols on one spin advance the bar several steps.
			for (int indxReel = 0; indxReel < resultSymbols.Length; indxReel++) {

				for (int indxRow = 0; indxRow < resultSymbols [0].Length; indxRow++) {
					ResultSymbolData resultSymbol = resultSymbols [indxReel] [indxRow];

                    if (resultSymbol.symbolIdentifier == (int)OddsData.SYMBOLS.BOUNUS_NORMAL) {
						NightOfTheWolfSideExperienceSymbolData symbolData = new NightOfTheWolfSideExperienceSymbolData ();
						symbolData.isCollectable = true;
                        collectedBarValue += currentBetSum / 100f;
                        symbolData.collectValueForSymbol = currentBetSum/100f;
                        barProgression+=1 ;
						resultSymbol.AddSideExperienceData (symbolData);
					}
				}
			}
            spinResultData.collectValue = collectedBarValue;
			spinResultData.barProgression = barProgression;

			// The bar completes at 100 or more steps. Several symbols on the last spin can push it
			// past 100, and the reset below discards the excess.
			if (barProgression >= 100) {
				// Rounds up to the next whole coin: 12.3 gives 12.3 + (1 - 0.3) = 13, and an exact
				// 12.0 gives 12 + 1 = 13.
				spinReward = (long)(collectedBarValue + ((1 - collectedBarValue % (long)collectedBarValue)));
                // The multiplier is drawn first because getNumberOfPicks caps its range by it.
                pickingMultiplier = getPickingMultiplier  ();
                numberOfPicks = getNumberOfPicks  ();
                // Reported before the reset so the event carries the finished bar's totals and the
                // reward from getReward.
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED",
                    new Dictionary<string, string>() {
                    {SUM_TOTAL_BETS, m_TotalBetsSum.ToString() },
                    {SPINS_COUNT, m_NumberOfSpins.ToString() },
                    {"cnt_symbols", barProgression.ToString() },
                    {"progressive_value", collectedBarValue.ToString() },
                    {"picking_multiplier",  pickingMultiplier.ToString() },
                    {"win_amount", getReward().ToString() }
                });


                m_TotalBetsSum = 0;
                m_NumberOfSpins = 0;
                barProgression = 0;
				collectedBarValue = 0f;
			}
			// spinReward is non-zero only on a bar-completing spin, so the result data carries
			// reward fields only then.
			if (spinReward != 0) {
				spinResultData.spinReward = spinReward;
				spinResultData.numberOfPicks = numberOfPicks;
				spinResultData.pickingMultiplier = pickingMultiplier;

			}


			resultSet.AddSideExperienceResultData (spinResultData);
			// Saved after any reset, so a completed bar is stored as zero.
			saveProgress (collectedBarValue,barProgression);
		}
		/// <summary>
		/// Swaps each remembered cell to WILD and clears its secondary symbols. The original ids
		/// are kept in side data, and the cell is flagged to keep its normal look.
		/// </summary>
		private void updateWildsForResult(ResultSet resultSet){
			for (int indxReel = 0; indxReel < wildsArray.Length; indxReel++) {
				for (int indxRow = 0; indxRow < wildsArray [0].Length; indxRow++) {
					if (wildsArray [indxReel] [indxRow]) {
						ResultSymbolData resultSymbolData = resultSet.actualSymbols [indxReel] [indxRow];
						NightOfTheWolfSideExperienceSymbolData symbolData = new NightOfTheWolfSideExperienceSymbolData ();
						symbolData.originalItemIdentifier = resultSymbolData.itemIdentifier;
						symbolData.originalSymbolIdentifier = resultSymbolData.symbolIdentifier;
						resultSymbolData.itemIdentifier = OddsData.SYMBOLS.WILD.ToString ();
						resultSymbolData.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
						resultSymbolData._secondarySymbols.Clear ();
						symbolData.isWildButShouldLookNormal = true;
						resultSymbolData.AddSideExperienceData (symbolData);
					}
				}
			}
		}
		/// <summary>
		/// Base payout times multiplier, for example 13 × 5 = 65. It is zero on any spin without a
		/// completed bar, because both factors are reset at spin start.
		/// </summary>
		public long getReward(){
			return spinReward  * pickingMultiplier;

		}
		private int getNumberOfPicks(){
            // Unity's integer Range excludes the upper bound. A multiplier of 5 gives 1 to 4
            // picks, and any multiplier of 11 or more gives 1 to 10.
            return UnityEngine.Random.Range(1,Mathf.Min(11,pickingMultiplier));//10 is max switches allowed
		}
		private int getPickingMultiplier (){
		
			return Tools.getRandomIndexFromWeightsArray(weightsOfMultipliers) + 1;


		}


		/// <summary>
		/// Restores saved bar state into the fields and passes it on as initial result data.
		/// Nothing is restored unless the collect value key exists.
		/// </summary>
		public void addSideExperienceInitialData(ResultSet resultSet) {
			if (PlayerPreferencesWriter.HasKey (COLLECT_VALUE, null)) {
				NightOfTheWolfSideExperienceResultData sideExperienceData = new NightOfTheWolfSideExperienceResultData ();
				sideExperienceData.barProgression = PlayerPreferencesWriter.GetInt (BAR_VALUE, null);
				sideExperienceData.collectValue = PlayerPreferencesWriter.GetFloat (COLLECT_VALUE, null);

				barProgression = sideExperienceData.barProgression;
				collectedBarValue = sideExperienceData.collectValue;

				resultSet.AddSideExperienceResultData (sideExperienceData);
			}
		}

		/// <summary>
		/// Bar state is written with a null tag and the counters with the machine tag; Save is
		/// called only while the application is playing.
		/// </summary>
		private void saveProgress(float collectedBarValue, int barProgression){
			PlayerPreferencesWriter.SetFloat (COLLECT_VALUE, collectedBarValue, null);
			PlayerPreferencesWriter.SetInt (BAR_VALUE, barProgression, null);


            PlayerPreferencesWriter.SetInt(SPINS_COUNT, m_NumberOfSpins, m_RequestTag);
            PlayerPreferencesWriter.SetLong(SUM_TOTAL_BETS, m_TotalBetsSum, m_RequestTag);
            if (Application.isPlaying)
            {
                PlayerPreferencesWriter.Save();
            }
        }
        /// <summary>
        /// True only on a spin whose reward is positive, which is the spin that completed the bar.
        /// </summary>
        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)   {
            return (0 < getReward());
        }
        public bool canCompleteExperience() {
            return true;
        }
        public bool canCompleteExperienceInCascade() {
            return true;
        }
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) {
        }
        public void SetOddsData(List<OddsData> oddsData) {
        }

        public void Reset() {
		}

		public void OnBeforeResultSetOddsGeneration () {
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{     
			
		}

		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			
		}
        public bool hasFollowUpSpin()
        {
            return false;
        }
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData>  cascadedSymbols) {
        }
        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {
        }

        public bool shouldRewardScatter(ResultSet resultSet) {
            return false;
        }
        public void OnAddedFreeSpins (int freeSpins)
        {
        }
        
		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult)
        {
        }
        
		public void OnAddBonusToSpinResult (ISpinResult spinresult)
        {
        }
        public void onSpinEnded(ISpinResult spinResult) {
        }
        public int GetAdditionalFreeSpins() {
			return 0;
		}
        public void onGambleEnd(long gambleWin, long gambleBet) {
        }

        public ISideExperienceOdds getSideExperinceOddsParser() {
            return null;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }
    }
}
