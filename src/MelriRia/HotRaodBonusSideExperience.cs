/*
 * Keeps a bar that persists between sessions and goes up by one on each scatter that lands in the
 * base game, or when the current free-spin count is zero. Each such scatter also draws a random
 * reward. A FREE_SPINS reward adds extra spins to the scatter's win amount. When the bar reaches
 * its target, the code takes the average bet since the last fill, switches to the larger
 * super-bonus spin count, reports analytics and clears the counters. During the super bonus's
 * scatter spins, shouldChangeBet and getNewBet replace the bet with that average. The bar count,
 * bet sums and spin count are read in the constructor and written after each rewarded scatter.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;

	public class HotRaodBonusSideExperience : ISideExperience
	{
		private const string HOT_ROAD_KEY = "hotroadmachine";
		private const string CURRENT_COLLECTED_KEY = "currentCollected";

		private const string SUM_TOTAL_BETS = "sum_coins_bets";
		private const string SPINS_COUNT = "cnt_spins";
		private const string BET_SUM = "totalBet";

		private bool m_InFreeSpins;
		private MachineSettings m_MachineSettings;
		private SpinResultsCalcualtor m_SpinResultsCalculator;
		private HotRoadExperienceConfigutarions m_Config;
		private int m_BaseBonusFreeSpins = 5;
		private int m_BaseSuperBonusFreeSpins = 15;
		private int m_AdditionalFreeSpins;
		private int m_BarCollectionTarget;
		private int m_BarCurrentCollected;
		private WinningSymbolsCombination m_ScatterWinningSymbolsCombination;
		private long m_TotalBetsSum = 0;
		private int m_NumberOfSpins = 0;
		private long m_BetSum = 0;
		private int m_CurrentFreeSpins;
		private bool m_IsSuperBonus = false;
		private long m_AvgBet;
		private string m_RequestTag = string.Empty;

		public HotRaodBonusSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator, HotRoadExperienceConfigutarions config)
		{
			m_RequestTag = machineSettings.MACHINE_TAG;
			m_Config = config;
			m_MachineSettings = machineSettings;
			m_SpinResultsCalculator = spinResultsCalculator;
			m_BarCollectionTarget = config.BarCollectionTarget;
			m_BaseBonusFreeSpins = config.BaseBonusFreeSpins;
			m_BaseSuperBonusFreeSpins = config.BaseSuperBonusFreeSpins;
			loadBarCollection();
		}

		/// <summary>
		/// Only NO_FOLLOW spins add to the bet average. A scatter spin while the super bonus is
		/// active returns true, so the caller asks getNewBet, which returns m_AvgBet whatever bet
		/// it is given.
		/// </summary>
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			if (followUpSpinType == FOLLOW_UP_SPIN_TYPE.NO_FOLLOW)
			{
				m_BetSum += bet;
				m_NumberOfSpins++;
			}
			else if (followUpSpinType == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN && m_IsSuperBonus)
			{
				return true;
			}

			return false;
		}

		public long getNewBet(long bet)
		{
			return m_AvgBet;
		}

		/// <summary>
		/// True only while extra free spins from the drawn reward or the super-bonus top-up are
		/// pending.
		/// </summary>
		public bool canCompleteExperience()
		{
			return m_AdditionalFreeSpins > 0;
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

		/// <summary>
		/// Clears only the pending extra spins. The bar, bet sums and spin count survive so the bar
		/// keeps filling across spins.
		/// </summary>
		public void Reset()
		{
			m_AdditionalFreeSpins = 0;
		}

		public void OnBeforeResultSetOddsGeneration() { }

		/// <summary>
		/// Caches the free-spin state and count that ModifyResultSetAfterCalculation reads later in
		/// the same spin.
		/// </summary>
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_InFreeSpins = inFreeSpins;
			m_CurrentFreeSpins = currentFreeSpins;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			// Keeps the scatter combination so the free spins granted in
			// ModifyResultSetAfterCalculation can be added to its winAmount. This hook must
			// therefore run before that one in each spin.
			m_ScatterWinningSymbolsCombination = specialWins.Find(x => x.symbolType == OddsData.SYMBOLS.SCATTER);
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Only base-game spins add to m_TotalBetsSum. On the first base spin after a super
			// bonus, the code sends the current bar (already reset) as start-of-spin data and then
			// clears the super flag.
			if (!m_InFreeSpins)
			{ 
				m_TotalBetsSum += totalBetWithFeatureTax;
				if (m_IsSuperBonus)
				{
					resultSet.AddSideExperienceResultData(new HotRoadExperienceResultData(0, m_BarCurrentCollected, 0, SideExperienceWinPosition.AT_SPIN_START));
				}

				m_IsSuperBonus = false;
			}			

			if (!m_InFreeSpins || m_CurrentFreeSpins == 0)
			{
				if (resultSet.hasScatter)
				{
					int baseBonus = m_BaseBonusFreeSpins;
					int extraFreeSpins = 0;
					m_BarCurrentCollected++;
					int currentBarsCollected = m_BarCurrentCollected;

					// When the drawn reward is not FREE_SPINS, m_AdditionalFreeSpins keeps its
					// previous value, which is zero after Reset.
					RewardFromSymbolSideExperience.RewardProperty property = Tools.getRandomProperty(m_Config.rewards);
					if (property.type == RewardFromSymbolSideExperience.RewardType.FREE_SPINS)
					{
						m_AdditionalFreeSpins = property.Value;
						extraFreeSpins = m_AdditionalFreeSpins;
					}

					// A count at or above the target triggers, and the bar is reset here each time.
					if (m_BarCurrentCollected >= m_BarCollectionTarget)
					{
						m_IsSuperBonus = true;
						// The average is taken in float and floored, with a floor of 1: 1000 bet
						// over 3 spins gives 333.33, which becomes 333.
						m_AvgBet = Mathf.Max(1, Mathf.FloorToInt(m_BetSum / (float)m_NumberOfSpins));
						baseBonus = m_BaseSuperBonusFreeSpins;
						AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED", new Dictionary<string, string>
						{
							{ SUM_TOTAL_BETS, m_TotalBetsSum.ToString() },
							{ SPINS_COUNT,  m_NumberOfSpins.ToString()},
							{ "cnt_symbols", m_BarCurrentCollected.ToString() },
							{ "additional_free_spins_bonus", extraFreeSpins.ToString() },
							{ "base_free_spins", baseBonus.ToString() },
							{ "total_free_spins", (extraFreeSpins + baseBonus).ToString() },
						});

						m_TotalBetsSum = 0;
						m_NumberOfSpins = 0;
						m_BetSum = 0;
						m_BarCurrentCollected = 0;
						// With base counts 5 and 15, this adds 10, so the amount added to the
						// scatter win covers the gap to the super-bonus count as well as any drawn
						// extra spins.
						m_AdditionalFreeSpins += m_BaseSuperBonusFreeSpins - m_BaseBonusFreeSpins;
					}
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("SCATTER_PICKING_BONUS", new Dictionary<string, string>
					{
						{ "total_free_spins", (extraFreeSpins + baseBonus).ToString() },
						{ "additional_free_spins_bonus", extraFreeSpins.ToString() },
						{ "base_free_spins", baseBonus.ToString() },
					});

					// The scatter combination's winAmount is used here as a free-spin count and is
					// copied back into m_CurrentFreeSpins.
					m_ScatterWinningSymbolsCombination.winAmount += m_AdditionalFreeSpins;
					m_CurrentFreeSpins = (int)m_ScatterWinningSymbolsCombination.winAmount;
					// currentBarsCollected was captured before the reset, so a filled bar with
					// target 10 is reported as 10 while the stored value becomes 0.
					resultSet.AddSideExperienceResultData(new HotRoadExperienceResultData(extraFreeSpins, currentBarsCollected, baseBonus, SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY));
					// State is written only on rewarded scatters. Bet and spin tallies added by
					// shouldChangeBet in between stay in memory until the next write.
					saveBarCollection();
				}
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

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return m_AdditionalFreeSpins > 0;
		}

		public void addSideExperienceInitialData(ResultSet resultSet)
		{
			resultSet.AddSideExperienceResultData(new HotRoadExperienceResultData(0, m_BarCurrentCollected, 0, SideExperienceWinPosition.AT_SPIN_START));
		}

		public void OnAddedFreeSpins(int freeSpins) { }

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }

		public void onSpinEnded(ISpinResult spinResult)
		{
		}

		public int GetAdditionalFreeSpins()
		{
			return m_AdditionalFreeSpins;
		}

		public void onGambleEnd(long gambleWin, long gambleBet) { }

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		/// <summary>
		/// The bar count is stored as a string field inside JSON under a key with no machine tag.
		/// The spin count and both bet sums are stored per machine tag. Missing keys leave the
		/// field defaults in place, and a failed parse sets the bar to 0.
		/// </summary>
		private void loadBarCollection()
		{
			if (PlayerPreferencesWriter.HasKey(HOT_ROAD_KEY, null))
			{
				string json = PlayerPreferencesWriter.GetString(HOT_ROAD_KEY, null);
				var roadDataJson = new JSONObject(json);
				if (roadDataJson.HasField(CURRENT_COLLECTED_KEY))
				{
					int.TryParse(roadDataJson.GetField(CURRENT_COLLECTED_KEY).str, out m_BarCurrentCollected);
				}
			}

			if (PlayerPreferencesWriter.HasKey(SPINS_COUNT, m_RequestTag))
			{
				m_NumberOfSpins = PlayerPreferencesWriter.GetInt(SPINS_COUNT, m_RequestTag);
			}

			if (PlayerPreferencesWriter.HasKey(SUM_TOTAL_BETS, m_RequestTag))
			{
				m_TotalBetsSum = PlayerPreferencesWriter.GetLong(SUM_TOTAL_BETS, m_RequestTag);
			}

			if (PlayerPreferencesWriter.HasKey(BET_SUM, m_RequestTag))
			{
				m_BetSum = PlayerPreferencesWriter.GetLong(BET_SUM, m_RequestTag);
			}
		}

		/// <summary>
		/// Mirrors loadBarCollection's layout. Save is called only while the application is
		/// playing; otherwise the values are only set.
		/// </summary>
		private void saveBarCollection()
		{
			JSONObject objToSave = new JSONObject();
			objToSave.AddField(CURRENT_COLLECTED_KEY, m_BarCurrentCollected.ToString());
			PlayerPreferencesWriter.SetString(HOT_ROAD_KEY, objToSave.ToString(), null);

			PlayerPreferencesWriter.SetInt(SPINS_COUNT, m_NumberOfSpins, m_RequestTag);
			PlayerPreferencesWriter.SetLong(SUM_TOTAL_BETS, m_TotalBetsSum, m_RequestTag);
			PlayerPreferencesWriter.SetLong(BET_SUM, m_BetSum, m_RequestTag);

			if (Application.isPlaying)
			{
				PlayerPreferencesWriter.Save();
			}
		}
	}

	/// <summary>
	/// Payload handed to the result set: drawn extra spins, bar count, base spin count and the
	/// point at which the client should use it.
	/// </summary>
	public class HotRoadExperienceResultData: ISideExperienceResultData
	{
		public HotRoadExperienceResultData(int freeSpins, int currentCollected, int baseFreeSpins, SideExperienceWinPosition winPosition)
		{
			FreeSpinWon = freeSpins;
			BaseFreeSpins = baseFreeSpins;
			CurrentCollected = currentCollected;
			WinPosition = winPosition;
		}

		public int FreeSpinWon { get; set; }

		public int CurrentCollected { get; set; }

		public int BaseFreeSpins { get; set; }

		public SideExperienceWinPosition WinPosition { get; set; }

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.HOT_ROAD_DATA; }
		}
	}
}
