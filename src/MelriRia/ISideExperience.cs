/*
 * Defines a side experience that hooks into spin evaluation. It can change odds data, the result
 * set before and after win calculation and around cascades, the calculated line and special wins,
 * and the bet. It reports its reward, extra free spins, follow-up spins and whether big wins need
 * recalculating. Further hooks let it react to free spins being added, flying sack and bonus
 * results, gamble ends and spin end.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public interface ISideExperience
	{
		bool canCompleteExperience();
		bool canCompleteExperienceInCascade();
		long getReward();
		void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false);
		void SetOddsData(List<OddsData> oddsData);
		void Reset();
		void OnBeforeResultSetOddsGeneration();
		void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds,bool inFreeSpins, long betInCoins, int currentFreeSpins);
		void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins);
		/// <summary>
		/// The after-calculation hook receives the spent total bet, the win amount, the total bet
		/// and the total bet with feature tax as separate longs.
		/// </summary>
		void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax);
		bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet);
		bool hasFollowUpSpin();
		void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols);
		void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols);
		bool shouldRewardScatter(ResultSet resultSet);
		void addSideExperienceInitialData(ResultSet resultSet);
		void OnAddedFreeSpins(int freeSpins);
		void OnAddFlyingSackToSpinResult(ISpinResult spinresult);
		void OnAddBonusToSpinResult(ISpinResult spinresult);
		void onSpinEnded(ISpinResult spinResult);
		int GetAdditionalFreeSpins();
		void onGambleEnd(long gambleWin, long gambleBet);
		/// <summary>
		/// Deciding whether to change the bet and computing the new bet are two separate calls,
		/// both given the current bet.
		/// </summary>
		bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType);
		long getNewBet(long bet);
		ISideExperienceOdds getSideExperinceOddsParser();
	}
}
