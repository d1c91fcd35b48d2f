using System;
using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// Class contains logic that changes odds dictionary when accumulating
	/// free spins
	///
	/// This is to synchronize odds played on the client side with odds
	/// on the server to make sure no there is odds discrepancies present.
	///
	/// Currently experience has not evolved more then wild experience so
	/// base functions in the interface will change once more functionalities are introduced
	/// in this class.
	///
	/// generic function that is empty on this experience but is used for experiences like
	/// expanded reel system / reel system modifiers to check if more spins can be played
	/// </summary>
	public class OddsTableChangeForFreeSpinsSideExperience : ISideExperience {
		OddsTableChangeForFreeSpinsSettings m_Settings;
		OddsTableChangeForFreeSpinsOdds m_Odds;
		int m_ActiveFreeSpins;

		OddsTableFreeSpinsDefinition m_PickedTableDefinition;

		public OddsTableChangeForFreeSpinsSideExperience(MachineSettings machineSettings) {
			m_Settings = machineSettings.data.sideExperiencesConfiguration.oddsTableChangeForFreeSpinsSettings;
			this.m_Odds = new OddsTableChangeForFreeSpinsOdds();
		}

		public bool canCompleteExperience() {
			return false;
		}

		public bool canCompleteExperienceInCascade() {
			return false;
		}

		/// <summary>
		/// Gets the reward.
		/// </summary>
		/// <returns>The reward.</returns>
		public long getReward () {
			return 0;
		}

		/// <summary>
		/// Modifies the odds data.
		///
		/// Executes when a spin is requested.
		/// </summary>
		/// <param name="oddsData">Odds data.</param>
		/// <param name="inFreeSpins">If set to <c>true</c> in free spins.</param>
		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false) {
		}

		/// <summary>
		/// Sets the odds data.
		/// </summary>
		/// <param name="oddsData">Odds data.</param>
		public void SetOddsData (List<OddsData> oddsData) {
		}

		/// <summary>
		/// Reset base spin or reset at any point.
		/// 
		/// Currently empty for this experience.
		/// </summary>
		public void Reset () {
		}

		/// <summary>
		/// Ons the result set odds generation.
		///
		/// Generic function that is empty on this experience.
		/// </summary>
		public void OnBeforeResultSetOddsGeneration () {
		}

		/// <summary>
		/// Modifies the result set before calculation.
		///
		/// This function is called when result set is calculated
		/// before win calculations.
		///
		/// Currently empty for this experience.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="spinCount">Spin count.</param>
		/// <param name="stickyWilds">If set to <c>true</c> indicates that 
		/// this next result set requires sticky wilds.
		/// </param>
		/// <param name="inFreeSpins">If set to <c>true</c> in free spins.</param>
		/// <param name="betInCoins">Bet in coins.</param>
		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
		}

		/// <summary>
		/// Modifies the line wins.
		/// </summary>
		/// <param name="lineWins">Line wins.</param>
		/// <param name="specialWins">Special wins.</param>
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) {
		}

		/// <summary>
		/// Modifies the result set after calculation.
		///
		/// Executed on free spins that expires - should execute something done
		/// after free spins end.
		///
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="spentTotalBet">Spent total bet.</param>
		/// <param name="stickyWilds">If set to <c>true</c> has sticky wilds.</param>
		/// <param name="winAmount">Win amount.</param>
		/// <param name="totalBet">Total bet.</param>
		/// <param name="totalBetWithFeatureTax">Total bet with feature tax.</param>
		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {
			// The counter counts down one spin at a time. On the last remaining spin (value 1 or
			// less) it resets to 0 and the table override is cleared, so the last free spin does
			// not get the tag.
			if (m_ActiveFreeSpins > 1) {
				m_ActiveFreeSpins--;
				if (m_PickedTableDefinition != null) {
					// Only row 0 of each of the five columns is tagged. This assumes at least 5
					// reels, and every call adds new data to those symbols.
					resultSet.actualSymbols[0][0].AddSideExperienceData(new OddsTableChangeForFreeSpinsSymbolData(m_PickedTableDefinition));
					resultSet.actualSymbols[1][0].AddSideExperienceData(new OddsTableChangeForFreeSpinsSymbolData(m_PickedTableDefinition));
					resultSet.actualSymbols[2][0].AddSideExperienceData(new OddsTableChangeForFreeSpinsSymbolData(m_PickedTableDefinition));
					resultSet.actualSymbols[3][0].AddSideExperienceData(new OddsTableChangeForFreeSpinsSymbolData(m_PickedTableDefinition));
					resultSet.actualSymbols[4][0].AddSideExperienceData(new OddsTableChangeForFreeSpinsSymbolData(m_PickedTableDefinition));
				}
			} else {
				m_ActiveFreeSpins = 0;
				this.m_Odds.currentOddsTableId = null;
			}
		}

		/// <summary>
		/// Shoulds the recalculat - base game or free spins
		/// don't have any effect on this function in this experience.
		/// </summary>
		/// <returns><c>true</c>, if recalculat was shoulded, <c>false</c> otherwise.</returns>
		/// <param name="resultSet">Result set.</param>
		public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet) {
			return false;
		}

		/// <summary>
		/// Determines if this instance has follow up spin.
		/// 
		/// Always false in this experience.
		/// </summary>
		public bool hasFollowUpSpin () {
			return false;
		}
		/// <summary>
		/// Modifies the result set after cascade - meant for experiences
		/// that is affected after cascades - and modify cascades as
		/// part of the experince.
		///
		/// Can be used for experiences that completes after doin special
		/// cascade calculations.
		/// </summary>
		/// <returns>The result set after cascade.</returns>
		/// <param name="resultSet">Result set.</param>
		/// <param name="cascadedSymbols">Cascaded symbols.</param>
		public void ModifyResultSetAfterCascade(ResultSet resultSet,  List<ResultSymbolData> cascadedSymbols) {
		}

		/// <summary>
		/// Modifies the result before cascade calculation.
		///
		/// Called before we call cascade calculation for experience to modify
		/// the current set of symbols on reels.
		///
		/// </summary>
		/// <returns>The result set before cascade calculation.</returns>
		/// <param name="resultSet">Result set.</param>
		/// <param name="betInCoins">Bet in coins.</param>
		/// <param name="cascadedSymbols">Cascaded symbols.</param>
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {
		}

		/// <summary>
		/// Shoulds the reward scatter - no effect in this experience.
		///
		/// Scatter is not changed so we just return false on this instance.
		/// </summary>
		/// <returns><c>true</c> if this instance should reward scatter; otherwise, <c>false</c>.</returns>
		/// <param name="resultSet">Result set.</param>
		public bool shouldRewardScatter (ResultSet resultSet) {
			return false;
		}


		/// <summary>
		/// Adds the side experience initial data to a normal & features side experience.
		/// 
		/// Not implemented on this side experience.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		public void addSideExperienceInitialData(ResultSet resultSet) {
		}

		/// <summary>
		/// Finds the right result based on free spins count that will hold
		/// a new odds_table_id we need to signal this changed for future spins until
		/// we have a new odds table.
		///
		/// Uses the MachineSettings configuration data that holds a list of odds table and freespins
		/// count to signal table change.
		/// </summary>
		/// <returns>The odds table from free spins.</returns>
		/// <param name="free_spins">Free spins.</param>
		OddsTableFreeSpinsDefinition getOddsTableFromFreeSpins (int free_spins) {
			// Only an exact match on the free-spin count is accepted, with no range matching. The
			// first matching entry wins, and null is returned if there is no match.
			OddsTableFreeSpinsDefinition foundRule = Array.Find (this.m_Settings.oddsTableFreeSpinsPairDefinitions, match => match.freeSpinsToTrigger == free_spins);// Search through the oddsTableFreeSpinsPair array and find a key that matches 'free_spins'
			return foundRule;


		}

		/// <summary>
		/// Raises the added free spins event.
		///
		/// Signal all odds table change available between these changes
		/// odds_table_id should not change but free spins should accumulate.
		///
		/// Cannot switch until current spins has finished.
		/// </summary>
		/// <param name="freeSpins">Free spins.</param>
		public void OnAddedFreeSpins (int freeSpins) {
			// The table is picked only when no free spins are active. Spins added during an active
			// run are added to the count but never change the table.
			if (freeSpins > 0 && m_ActiveFreeSpins == 0) {
				this.m_PickedTableDefinition = getOddsTableFromFreeSpins (freeSpins);
				this.m_Odds.currentOddsTableId = this.m_PickedTableDefinition != null ? this.m_PickedTableDefinition.tableId : null;
			} 
			// Adding zero or a negative number of spins still changes the counter. A negative
			// value can end the current run early.
			m_ActiveFreeSpins += freeSpins;
		}

		/// <summary>
		/// Raises the add flying sack to spin result event.
		/// </summary>
		/// <param name="spinresult">Spinresult.</param>
		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult) {

		}

		/// <summary>
		/// Raises the add bonus to spin result event.
		/// </summary>
		/// <param name="spinresult">Spinresult.</param>
		public void OnAddBonusToSpinResult (ISpinResult spinresult) {

		}

		/// <summary>
		/// Raises the spin ended event.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		public void onSpinEnded (ISpinResult spinResult) {

		}

		/// <summary>
		/// Gets the additional free spins.
		/// </summary>
		/// <returns>The additional free spins.</returns>
		public int GetAdditionalFreeSpins () {
			return 0;
		}

		/// <summary>
		/// Raises the gamble end event.
		/// </summary>
		/// <param name="gambleWin">Gamble win.</param>
		/// <param name="gambleBet">Gamble bet.</param>
		public void onGambleEnd (long gambleWin, long gambleBet) {

		}

		/// <summary>
		/// Gets the side experince odds parser.
		/// Used to modify odds on local machine.
		///
		/// In this instance we will alter odds_table_id that will
		/// signal client to fetch a different table that is retreieved from
		/// server since we have an additional table for free spins only.
		/// </summary>
		/// <returns>The side experince odds parser.</returns>
		public ISideExperienceOdds getSideExperinceOddsParser () {
			return this.m_Odds;
		}

		/// <summary>
		/// Does this experience modify bet to change the game's current's bet
		///
		/// Used by reelsystem modifiers.
		/// </summary>
		/// <returns><c>true</c>, if change bet, <c>false</c> otherwise.</returns>
		/// <param name="bet">Bet.</param>
		/// <param name="followUpSpinType">Follow up spin type.</param>
		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
			return false;
		}

		/// <summary>
		/// Gets the new bet that will be switched in.
		/// Used by reelsystem modifiers.
		/// </summary>
		/// <returns>The new bet.</returns>
		/// <param name="bet">Bet.</param>
		public long getNewBet (long bet) {
			return 0L;
		}
	}


}
