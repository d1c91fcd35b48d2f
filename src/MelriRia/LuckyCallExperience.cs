/*
 * Gives each spin a small chance of an instant prize once the "luckycall" asset bundle no longer
 * needs downloading. A winning roll stores totalBet times the multiplier as the pending reward,
 * marks a win and adds LuckyCallData to the result set. getReward and canCompleteExperience expose
 * that to the caller, and Reset clears it. Odds and multiplier come from LuckyCallOdds, which
 * parsed JSON can override and a debug call can force to always win.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Result payload holding the prize amount for the client.
	/// </summary>
	public class LuckyCallData : ISideExperienceResultData
	{
		public LuckyCallData(long win)
		{
			this.win = win;
		}

		public long win { get; private set; }

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.LUCKY_CALL_DATA; }
		}
	}

	public class LuckyCallExperience : ISideExperience
	{
		public static readonly string BUNDLE_NAME = "luckycall";
		private IPlayer m_Player;
		private long m_PendingReward;
		private bool m_DidWin;
		private LuckyCallOdds m_Odds;

		private bool m_IsDownloaded;

        public LuckyCallExperience(IPlayer player)
		{
			m_Player = player;
			m_Odds = new LuckyCallOdds();
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}

		public bool canCompleteExperience()
		{
			return m_DidWin;
		}

		public bool canCompleteExperienceInCascade()
		{
			return m_DidWin;
		}

		public long getReward()
		{
			return m_PendingReward;
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
		{
		}

		public void SetOddsData(List<OddsData> oddsData) { }

		public void Reset()
		{
			m_PendingReward = 0;
			m_DidWin = false;
		}

		public void OnBeforeResultSetOddsGeneration() { }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// The bundle check is skipped once it has passed, since the flag is never set back to
			// false.
			if (!m_IsDownloaded)
			{
				if (!AssetBundleManager.instance.needToDownloadAssetBundle(BUNDLE_NAME))
				{
					m_IsDownloaded = true;
				}
			}

			// With the default odds of 0.00002, about one roll in 50,000 wins, and a 1000 bet with
			// multiplier 500 pays 500000. A losing roll leaves the earlier reward and win flag
			// unchanged, so only Reset clears them.
			if (Random.Range(0f, 1f) < m_Odds.odds && m_IsDownloaded)
			{
				m_PendingReward = totalBet * m_Odds.multiplier;
				m_DidWin = true;
				resultSet.AddSideExperienceResultData(new LuckyCallData(m_PendingReward));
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
			return false;
		}

		public void addSideExperienceInitialData(ResultSet resultSet) { }

		public void OnAddedFreeSpins(int freeSpins) { }

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }

		public int GetAdditionalFreeSpins()
		{
			return 0;
		}

		public void onGambleEnd(long gambleWin, long gambleBet) { }

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return m_Odds;
		}
	}

	/// <summary>
	/// Holds the win probability and payout multiplier, starting at 0.00002 and 500.
	/// </summary>
	public class LuckyCallOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		private float defaultOdds = 0.00002f;
		private int defaultMultiplier = 500;

		public LuckyCallOdds()
		{
			odds = defaultOdds;
			multiplier = defaultMultiplier;
		}

		public float odds { get; private set; }
		public int multiplier { get; private set; }

		/// <summary>
		/// Values apply only when the JSON type equals the LUCKY_CALL_DATA name. The multiplier is
		/// truncated to int and raised to at least 1, so 0.4 becomes 1. odds and multiplier are
		/// reassigned from the stored defaults in every case, which also undoes a debug override.
		/// </summary>
		public void Parse(JSONObject jsonObject)
		{
			if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) &&
				jsonObject.GetField("type").str == getOddsUniqueName())
			{
				if (jsonObject.hasFieldOfType("odds", JSONObject.Type.NUMBER))
				{
					defaultOdds = jsonObject["odds"].f;
				}

				if (jsonObject.hasFieldOfType("multiplier", JSONObject.Type.NUMBER))
				{
					defaultMultiplier = (int)jsonObject["multiplier"].n;
					if (defaultMultiplier < 1)
					{
						defaultMultiplier = 1;
					}
				}
			}
			odds = defaultOdds;
			multiplier = defaultMultiplier;
		}

		public string getOddsUniqueName()
		{
			return SideExperienceDataType.LUCKY_CALL_DATA.ToString();
		}

		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.LUCKY_CALL_DATA;
		}

		public string getOddsIdentifier()
		{
			return null;
		}

		/// <summary>
		/// Forces a win on almost every roll. ResetOddsToOriginal restores the last parsed or
		/// built-in odds. The multiplier is untouched in both.
		/// </summary>
		public void SetOddsToDebug()
		{
			odds = 1;
		}

		public void ResetOddsToOriginal()
		{
			odds = defaultOdds;
		}
	}
}
