/*
 * Runs the symbol odds scatter change side experience on the result side. Before each result is
 * calculated, it runs a dummy calculation to see whether a scatter landed. On a scatter with at
 * most one free spin left, it draws a symbol by weight, records it in the result set, then counts
 * the awarded free spins. During free spins it attaches the chosen symbol to the result symbols
 * and, through ModifyOddsData, swaps that symbol's odds for the configured increase.
 * selectedSymbolIndex is 1-based and is shifted down by one wherever it meets OddsData.SYMBOLS or
 * symbol data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MelriRia
{
	public class SymbolOddsScatterChangeSideExperience : ISideExperience
	{
		/// <summary>
		/// Fixed bet, line and jackpot values for the dummy calculation; only its scatter flag and
		/// free spin count are read.
		/// </summary>
		private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
		private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
		private const int BET_FOR_DUMMY_RESULT_CALC = 1;

		private SpinResultsCalcualtor calculator;
		private MachineSettings machineSettings;
		private SideExperiencesConfiguration sideExperienceConfig;
		
		private SymbolOddsScatterChangeSideExperienceOdds odds;
		private bool inFreeSpins = false;
		/// <summary>
		/// The 1-based draw from calculateSymbolIndexToShow, kept between spins so that free spins
		/// reuse it.
		/// </summary>
		private int selectedSymbolIndex;
		/// <summary>
		/// Free spins still owed: raised by each scatter's award and lowered once per free spin
		/// result.
		/// </summary>
		private int freeSpinCouner = 0;

		public SymbolOddsScatterChangeSideExperience(SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings)
		{	
			odds = new SymbolOddsScatterChangeSideExperienceOdds(machineSettings);
			calculator = resultCalculator;
			this.machineSettings = machineSettings;
			sideExperienceConfig = machineSettings.data.sideExperiencesConfiguration;
		}

		#region ISideExperience implementation
		public void OnBeforeResultSetOddsGeneration() {}

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}
		
		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) {}

		public int GetAdditionalFreeSpins()
		{			
			return 0;
		}

		public void onGambleEnd(long gambleWin, long gambleBet) {}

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
		
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins)
		{
			modifyOdds(oddsData, inFreeSpins);			
		}

		public void SetOddsData(List<OddsData> oddsData){}

		public void Reset()
		{
		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) {}

		public void addSideExperienceInitialData(ResultSet resultSet) {}

		public void OnAddedFreeSpins(int freeSpins) {}

		public void onSpinEnded(ISpinResult spinResult)
		{
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) {}

		public void OnAddBonusToSpinResult(ISpinResult spinresult) {}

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
			return odds;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			//Lets make a dummy calculation to see if we have a scatter
			SpinResult spinResult = calculator.calculate(
				resultSet,
				BET_FOR_DUMMY_RESULT_CALC,
				LINES_FOR_DUMMY_RESULT_CALC,
				0.0f,
				machineSettings.data.winThresholdConfiguration,
				new Jackpot(JACKPOT_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC),
				resultSet.SackWin);

			if(spinResult.hasScatter)
			{
				// A new symbol is drawn only when one or no free spin remains counted, so a
				// scatter in the middle of a run keeps the current symbol. For example, a 10-spin
				// award sets the counter to 10, and later scatters leave the choice alone until it
				// drops to 1.
				if(freeSpinCouner <= 1)
				{
					selectedSymbolIndex = calculateSymbolIndexToShow();

					SymbolOddsScatterChangeSideExperienceResultData resultData = new SymbolOddsScatterChangeSideExperienceResultData();
					resultData.OddsIncreaseForChosenSymbol = (int)odds.oddsIncreaseForChosenSymbol;
					resultData.ChosenSymbol = selectedSymbolIndex;
					resultSet.AddSideExperienceResultData(resultData);
				}
				
				// Added after the check, so the award that triggered the draw does not block it.
				freeSpinCouner += spinResult.freeSpins;
			}
			
			if(inFreeSpins)
			{				
				freeSpinCouner --;
				
				this.inFreeSpins = inFreeSpins;
				
				// The same data instance goes onto the first entry of actualSymbols 0 to 4, with
				// the index shifted to 0-based, in the form SymbolOddsScatterChangeReelSystem
				// looks for.
				SymbolOddsScatterChangeSideExperienceSymbolData data = new SymbolOddsScatterChangeSideExperienceSymbolData(selectedSymbolIndex - 1, (int)odds.oddsIncreaseForChosenSymbol);
				resultSet.actualSymbols[0][0].AddSideExperienceData(data);
				resultSet.actualSymbols[1][0].AddSideExperienceData(data);
				resultSet.actualSymbols[2][0].AddSideExperienceData(data);
				resultSet.actualSymbols[3][0].AddSideExperienceData(data);
				resultSet.actualSymbols[4][0].AddSideExperienceData(data);
			}
		}

		/// <summary>
		/// Only in free spins, each non-null entry gets the chosen symbol's odds set to the
		/// configured increase under the name "&lt;symbol&gt;_sod", and then setOddForSymbol sets
		/// that symbol to 0.
		/// </summary>
		private void modifyOdds(List<OddsData> oddsData, bool inFreeSpins)
		{
			if(inFreeSpins)
			{
				for(int i = 0; i < oddsData.Count; i ++)
				{
					OddsData odd = oddsData[i];
					if(odd != null)
					{
						odd.setOddsForSymbol((OddsData.SYMBOLS)(selectedSymbolIndex - 1), ((OddsData.SYMBOLS)(selectedSymbolIndex - 1)).ToString() + "_sod", (int)odds.oddsIncreaseForChosenSymbol);
						odd.setOddForSymbol((OddsData.SYMBOLS)(selectedSymbolIndex - 1), 0);
					}	
				}
			}
		}

		/// <summary>
		/// Weighted draw over oddsPerSymbol that returns a 1-based index. With weights 3, 1, 6 the
		/// total is 10, and a roll of 0–2 gives 1, 3 gives 2 and 4–9 gives 3. With empty or
		/// all-zero weights, Range(0, 0) returns 0, no sum exceeds it, and the result is 1.
		/// </summary>
		private int calculateSymbolIndexToShow()
		{
			int totalOdds = 0;
			for(int i = 0; i < odds.oddsPerSymbol.Length; i ++)
			{
				totalOdds += odds.oddsPerSymbol[i];
			}
			int random = UnityEngine.Random.Range(0, totalOdds);
			totalOdds = 0;
			for(int i = 0; i < odds.oddsPerSymbol.Length; i ++)
			{
				totalOdds += odds.oddsPerSymbol[i];
				if(totalOdds > random)
				{
					return i + 1;
				}
			}
			return 1;			
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {}

		public bool hasFollowUpSpin() {return false;}

		#endregion

		/// <summary>
		/// Maps an OddsData.SYMBOLS name to its integer value by exact string match, or returns -1
		/// when no name matches.
		/// </summary>
		private int getSymbolIdentifierFromItemIdentifier(string itemIdentifier)
		{
			foreach(OddsData.SYMBOLS symbol in Enum.GetValues(typeof(OddsData.SYMBOLS)))
			{
				if(symbol.ToString().Equals(itemIdentifier))
				{
					return (int)symbol;
				}
			}
			return -1;
		}

		#region unimplemented_interface_methods

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {}
		#endregion
	}
}
