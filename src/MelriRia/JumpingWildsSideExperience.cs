/*
 * Turns a random number of ordinary symbols into wilds before each spin's result is calculated.
 * The count comes from one of two weighted tables in the machine's side-experience configuration:
 * one for free spins and one for the base game. Each converted symbol keeps its former identifiers
 * in attached symbol data, so the client can show what it replaced.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;

	public class JumpingWildsSideExperience : ISideExperience
	{
		private MachineSettings m_MachineSettings;
		private JumpingWildsSideExperienceConfiguration m_Configuration;

		public JumpingWildsSideExperience(MachineSettings machinesettings)
		{
			m_MachineSettings = machinesettings;
			m_Configuration = machinesettings.data.sideExperiencesConfiguration.jumpingWildsSideExperienceConfiguration;
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}

		public void OnBeforeResultSetOddsGeneration() { }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		public int GetAdditionalFreeSpins()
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

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }

		public void SetOddsData(List<OddsData> oddsData) { }

		public void Reset() { }

		/// <summary>
		/// Wild, scatter, bonus and jackpot symbols are dropped from the candidates so they are
		/// never overwritten. Picks are made without replacement, so no cell is converted twice.
		/// The loop stops early once the candidates run out.
		/// </summary>
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			List <ResultSymbolData> resultSymbolsList = resultSet.actualSymbolsArray.getResultSymbolsList(); 
			resultSymbolsList.RemoveAll(match => match.symbolIdentifier == (int)OddsData.SYMBOLS.WILD ||
											     match.symbolIdentifier == (int)OddsData.SYMBOLS.SCATTER ||
												 match.symbolIdentifier == (int)OddsData.SYMBOLS.BONUS ||
												 match.symbolIdentifier == (int)OddsData.SYMBOLS.JACKPOT);
			int numOfWilds = getNumOfWilds(inFreeSpins);
			for (int i = 0; i < numOfWilds; i++)
			{				
				if (resultSymbolsList.Count > 0)
				{
					int index = UnityEngine.Random.Range(0, resultSymbolsList.Count);
					ResultSymbolData symbol_data = resultSymbolsList[index];
					resultSymbolsList.RemoveAt(index);
					setSymbolAsJumpingWild(symbol_data);
				}
				else
				{
					break;
				}				
			}
		}

		/// <summary>
		/// Receives the inFreeSpins flag from the caller. A single entry is returned without any
		/// random draw.
		/// </summary>
		private int getNumOfWilds(bool inScatter)
		{
			WeightedValue[] array = inScatter ? m_Configuration.amountInScatter : m_Configuration.amountDefault;
			if (array.Length==1)
			{
				return array[0].value;
			}

			int totalWeight = 0;
			for (int i = 0; i < array.Length; i++)
			{
				totalWeight += array[i].weight;
			}

			// Weighted pick: with weights 3 and 1 for values 1 and 2, the total is 4, rand 0 to 2
			// gives 1, and rand 3 gives 2. If every weight is zero, the loop bound is zero and the
			// first value is returned.
			int rand = UnityEngine.Random.Range(0, totalWeight);
            int currentWeight = 0;
			for (int i = 0; i < totalWeight; i++)
			{
				currentWeight += array[i].weight;
				if (rand < currentWeight)
				{
					return array[i].value;			
				}
			}

			return array[0].value;
		}

        /// <summary>
        /// The old identifiers are copied before being overwritten with WILD; in the other order,
        /// the stored values would already read WILD.
        /// </summary>
        private void setSymbolAsJumpingWild(ResultSymbolData symbol_data)
        {
            JumpingWildsSideExperienceSymbolData data = new JumpingWildsSideExperienceSymbolData();
            data.preItemIdentifier = symbol_data.itemIdentifier;
            data.preSymbolIdentifier = symbol_data.symbolIdentifier;
            symbol_data.AddSideExperienceData(data);
            symbol_data.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
            symbol_data.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }

		public bool hasFollowUpSpin()
		{
			return false;
		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

		public void addSideExperienceInitialData(ResultSet resultSet) { }

		public void OnAddedFreeSpins(int freeSpins) { }

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }

		public void onGambleEnd(long gambleWin, long gambleBet) { }

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}
	}

	/// <summary>
	/// Carries the replaced symbol's former identifiers for a converted cell. The symbol field is
	/// not set in this class.
	/// </summary>
	public class JumpingWildsSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string preItemIdentifier; 
		public int preSymbolIdentifier;
		public Symbol symbol;
		public SideExperienceDataType type { get { return SideExperienceDataType.JUMPING_WILDS_EXPERIENCE; } }
	}
}
