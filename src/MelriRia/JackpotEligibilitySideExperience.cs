/*
 * Tags every symbol on the result grid with whether this spin's per-line bet meets the machine's
 * jackpot eligibility minimum. The per-line bet is worked out once after calculation and kept in
 * m_bet. After each cascade the same flag is applied again, so symbols that fell in carry it too.
 * The other hooks return fixed values or do nothing.
 */
namespace MelriRia
{
    using System.Collections.Generic;

    public class JackpotEligibilitySideExperience : ISideExperience
	{
		private MachineSettings m_machineSettings;
		private int m_bet;

		public JackpotEligibilitySideExperience(MachineSettings machineSettings)
		{
			m_machineSettings = machineSettings;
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

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }

		public int GetAdditionalFreeSpins()
		{
			return 0;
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

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }

		public void SetOddsData(List<OddsData> oddsData) { }

		public void Reset() { }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Integer division per line: a total of 2500 over 25 lines gives 100, and 2510 also
			// gives 100. The result is compared with MINIMUM_BET_JACKPOT_ELIGIBILITY.
			m_bet = (int)(totalBet / (int)m_machineSettings.data.numberOfLines);
			setDataToJacpot(resultSet, m_bet >= m_machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY);
		}

		public bool hasFollowUpSpin()
		{
			return false;
		}

		/// <summary>
		/// Reuses m_bet from the last calculation, so this relies on
		/// ModifyResultSetAfterCalculation having run first in the same spin.
		/// </summary>
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			setDataToJacpot(resultSet, m_bet >= m_machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY);
		}

		public void addSideExperienceInitialData(ResultSet resultSet) { }

		public void OnAddedFreeSpins(int freeSpins) { }

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		public void onGambleEnd(long gambleWin, long gambleBet) { }

		/// <summary>
		/// Walks rows, then columns, taking the column count from the first row, so every row is
		/// expected to be at least that long. Each call attaches a new data object to every cell.
		/// </summary>
		private void setDataToJacpot(ResultSet resultSet, bool isEligible)
		{
			ResultSymbolData[][] actualSymbols = resultSet.actualSymbols;
			for (int i = 0; i < actualSymbols.Length; i++) //i - Reelsize
			{
				for (int j = 0; j < actualSymbols[0].Length; j++) //j - ReelsAmount
				{
					actualSymbols[i][j].AddSideExperienceData(new JackpotEligibilitySideExperienceSymbolData(isEligible));
				}
			}
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}
	}

	/// <summary>
	/// Per-symbol flag read by the client to decide jackpot eligibility for that cell.
	/// </summary>
	public class JackpotEligibilitySideExperienceSymbolData : ISideExperienceSymbolData
	{
		private bool m_isEligible;

		public JackpotEligibilitySideExperienceSymbolData(bool isEligible)
		{
			m_isEligible = isEligible;
		}

		public bool IsEligible
		{
			get { return m_isEligible; }
		}

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.JACKPOT_ELIGIBILITY; }
		}
	}
}
