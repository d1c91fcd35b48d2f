using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The OnReelsWildSideExperience should be used to check the games results for onreels wild transfomers. This
	/// experience will generate all the initial data needed for this type of side experience.
	/// </summary>
	public class OnReelsWildSideExperience : ISideExperience
	{

		/// <summary>
		/// This becomes true once a free-spin result set is modified, and stays true until Reset.
		/// </summary>
		bool canComplete = false;

		SpinResultsCalcualtor m_resultCalculator;

		public OnReelsWildSideExperience(SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings)
		{
			m_resultCalculator = resultCalculator;
		}

		/// <summary>
		/// Ons the result set odds generation.
		///
		/// Generic function that is empty on this experience.
		/// </summary>
		public void OnBeforeResultSetOddsGeneration () {
		}

		/// <summary>
		/// Shoulds the recalculat.
		///
		/// Used to signal resultset.recalculateAfterCalculation
		/// that is set to true.
		/// </summary>
		/// <returns><c>true</c>, if recalculat was shoulded, <c>false</c> otherwise.</returns>
		/// <param name="resultSet">Result set.</param>
		public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet) {
			return false;
		}

		/// <summary>
		/// Shoulds the reward scatter.
		///
		/// Used to disable free spins award when scatter lands
		/// on the same result where an experience completes
		/// </summary>
		/// <returns><c>true</c>, if reward scatter was shoulded, <c>false</c> otherwise.</returns>
		/// <param name="resultSet">Result set.</param>
		public bool shouldRewardScatter (ResultSet resultSet) {
			return false;
		}

		/// <summary>
		/// Raises the gamble end event.
		/// </summary>
		/// <param name="gambleWin">Gamble win.</param>
		/// <param name="gambleBet">Gamble bet.</param>
		public void onGambleEnd (long gambleWin, long gambleBet) {

		}

		/// <summary>
		/// Determines if experience can complete
		/// 
		/// This function is used in our internal logic to check if an experience should
		/// complete or expire during play
		/// </summary>
		/// <returns>true if this instance can complete experience; otherwise, <c>false</c>.</returns>
		public bool canCompleteExperience() {
			return canComplete;
		}

		public bool canCompleteExperienceInCascade()
		{
			return canComplete;
		}

		/// <summary>
		/// Raises the spin ended event.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		public void onSpinEnded(ISpinResult spinResult)
		{
		}

		public bool hasFollowUpSpin () {
			return false;
		}

		/// <summary>
		/// Gets the reward.
		/// </summary>
		/// <returns>The reward.</returns>
		public long getReward()
		{
			return 0;
		}

		/// <summary>
		/// Modifies the odds data.
		/// </summary>
		/// <param name="oddsData">Odds data.</param>
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
		{
		}

		/// <summary>
		/// Sets the odds data.
		/// </summary>
		/// <param name="oddsData">Odds data.</param>
		public void SetOddsData(List<OddsData> oddsData)
		{
		}

		/// <summary>
		/// Reset base spin or reset at any point.
		/// </summary>
		public void Reset()
		{
			canComplete = false;
		}

		/// <summary>
		/// Modifies the line wins.
		/// </summary>
		/// <param name="lineWins">Line wins.</param>
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
	
		}

		/// <summary>
		/// Modifies the result set before calculation.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="spinCount">Spin count.</param>
		/// <param name="stickyWilds">If set to <c>true</c> sticky wilds.</param>
		/// <param name="inFreeSpins">If set to <c>true</c> in free spins.</param>
		/// <param name="betInCoins">Bet in coins.</param>
		/// <param name="currentFreeSpins">Current free spins.</param>
		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
			// In base spins nothing is added. During free spins, one shared data instance is
			// attached to row 0 of each of the five columns.
			if (inFreeSpins) {
				OnReelsWildSymbolData sideExperienceData = new OnReelsWildSymbolData(true);

				// The reel system reads results[0] for this data, so the row-0 position here must
				// stay in step with it.
				resultSet.actualSymbols[0][0].AddSideExperienceData(sideExperienceData);
				resultSet.actualSymbols[1][0].AddSideExperienceData(sideExperienceData);
				resultSet.actualSymbols[2][0].AddSideExperienceData(sideExperienceData);
				resultSet.actualSymbols[3][0].AddSideExperienceData(sideExperienceData);
				resultSet.actualSymbols[4][0].AddSideExperienceData(sideExperienceData);

				// This is set on every free spin. Both completion checks then report true until
				// Reset clears the flag.
				canComplete = true;
			}
		}

		/// <summary>
		/// Modifies the result set after calculation.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="spentTotalBet">Spent total bet.</param>
		/// <param name="stickyWilds">If set to <c>true</c> sticky wilds.</param>
		/// <param name="winAmount">Win amount.</param>
		/// <param name="totalBet">Total bet.</param>
		/// <param name="totalBetWithFeatureTax">Total bet with feature tax.</param>
		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {
		}

		/// <summary>
		/// Modifies the result set after cascade.
		/// </summary>
		/// <returns>The result set after cascade.</returns>
		/// <param name="resultSet">Result set.</param>
		/// <param name="cascadedSymbols">Cascaded symbols.</param>
		public void ModifyResultSetAfterCascade(ResultSet resultSet,  List<ResultSymbolData> cascadedSymbols)
		{
		}

		/// <summary>
		/// Adds the side experience initial data.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		public void addSideExperienceInitialData(ResultSet resultSet)
		{
		}

		/// <summary>
		/// Gets the additional free spins.
		/// </summary>
		/// <returns>The additional free spins.</returns>
		public int GetAdditionalFreeSpins()
		{
			return 0;
		}

		/// <summary>
		/// Raises the added free spins event.
		/// </summary>
		/// <param name="freeSpins">Free spins.</param>
		public void OnAddedFreeSpins(int freeSpins)
		{
		}

		/// <summary>
		/// Gets the side experince odds parser.
		/// </summary>
		/// <returns>The side experince odds parser.</returns>
		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		/// <summary>
		/// Raises the add flying sack to spin result event.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
		{
		}

		/// <summary>
		/// Raises the add bonus to spin result event.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		public void OnAddBonusToSpinResult(ISpinResult spinResult)
		{
		}

		/// <summary>
		/// Modifies the result before cascade calculation.
		/// </summary>
		/// <returns>The result set before cascade calculation.</returns>
		/// <param name="resultSet">Result set.</param>
		/// <param name="betInCoins">Bet in coins.</param>
		/// <param name="cascadedSymbols">Cascaded symbols.</param>
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}

		/// <summary>
		/// Does this experience modify bet to change the game's current's bet
		/// </summary>
		/// <returns><c>true</c>, if change bet, <c>false</c> otherwise.</returns>
		/// <param name="bet">Bet.</param>
		/// <param name="followUpSpinType">Follow up spin type.</param>
		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
			return false;
		}

		/// <summary>
		/// Gets the new bet that will be switched in.
		/// </summary>
		/// <returns>The new bet.</returns>
		/// <param name="bet">Bet.</param>
		public long getNewBet (long bet) {
			return 0L;
		}
	}
}
