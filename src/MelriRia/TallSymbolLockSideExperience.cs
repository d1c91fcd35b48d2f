namespace MelriRia
{
    using System.Collections.Generic;

    /// <summary>
    /// The specific experience's logic
    /// </summary>
    public class TallSymbolLockSideExperience : ISideExperience
    {
        #region Constants and Fields

        /// <summary>
        ///  List of locked reels
        /// </summary>
        private List<int> m_lockedReels;

        /// <summary>
        /// List of newly locked reels
        /// </summary>
        private List<int> m_newlockedReels;

        /// <summary>
        /// The symbol that causes the reel to lock
        /// </summary>
        private OddsData.SYMBOLS m_symbolToChange;

        /// <summary>
        /// Key: reel index, Value: symbol item identifier
        /// </summary>
        private Dictionary<int, string> reelSymbolIdentifierDict;

        #endregion

        public TallSymbolLockSideExperience(OddsData.SYMBOLS symbolToChange)
        {
            this.m_lockedReels = new List<int>();
            this.m_newlockedReels = new List<int>();

            this.m_symbolToChange = symbolToChange;

            this.reelSymbolIdentifierDict = new Dictionary<int, string>();
        }

        /// <summary>
        /// Called before we have apply the resultset odds generation of the side experience.
        /// </summary>
        public void OnBeforeResultSetOddsGeneration() { }

        /// <summary>
        /// Determines if can complete experience.
        /// </summary>
        /// <returns></returns>
        public bool canCompleteExperience()
        {
            return false;
        }

        /// <summary>
        /// Determines if can complete experience in cascade.
        /// </summary>
        /// <returns></returns>
        public bool canCompleteExperienceInCascade() { return false; }

        /// <summary>
        /// Gets the reward.
        /// </summary>
        /// <returns></returns>
        public long getReward() { return 0; }

        /// <summary>
        /// Modifies the odds data.
        /// </summary>
        /// <param name="oddsData">The odds data.</param>
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }

        /// <summary>
        /// Sets the odds data.
        /// </summary>
        /// <param name="oddsData">The odds data.</param>
        public void SetOddsData(List<OddsData> oddsData) { }

        /// <summary>
        /// Resets the symbols odds to undefine.
        /// </summary>
        public void Reset() { }

        /// <summary>
        /// Modifies the result set before calculating the wins.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Outside free spins both the locked reels and their item identifiers are cleared, so
            // a new free spin round always starts with no locked reels.
            if (inFreeSpins)
            {
                ResultSymbolData[][] resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                for (int reelIndex = 0; reelIndex < resultSymbols.Length; reelIndex++)
                {
                    for (int symbolIndex = 0; symbolIndex < resultSymbols[reelIndex].Length; symbolIndex++)
                    {
                        // A reel locks on the first match only; later matches on the same reel or
                        // a reel already locked are skipped by the check below.
                        if (resultSymbols[reelIndex][symbolIndex].symbolIdentifier == (int)this.m_symbolToChange)
                        {
                            if (m_lockedReels.Contains(reelIndex) || m_newlockedReels.Contains(reelIndex))
                                continue;

                            // Dictionary.Add throws on a duplicate key, so the Contains guard
                            // above must stay before it to keep each reel added once.
                            m_newlockedReels.Add(reelIndex);
                            // The item identifier of the first matching cell is kept for the reel,
                            // so every later spin paints the whole reel with that same item.
                            reelSymbolIdentifierDict.Add(reelIndex, resultSymbols[reelIndex][symbolIndex].itemIdentifier);
                        }
                    }
                }

                // updateReels moves the new reels into m_lockedReels, so they must be gathered in
                // full before this call and cleared only after it.
                updateReels(resultSymbols);

                m_newlockedReels.Clear();

                // A copy of the list is passed, so later spins that add locked reels do not change
                // the result data already attached to this result set.
                resultSet.AddSideExperienceResultData(new TallSymbolLockSideExperienceResultData(new List<int>(this.m_lockedReels)));
            }
            else
            {
                m_lockedReels.Clear();
                reelSymbolIdentifierDict.Clear();
            }
        }

        /// <summary>
        /// Called when a re-calucation for a result set is needed, required after a sideExperience has modified a result.
        /// </summary>
        /// <param name="lineWins"></param>
        /// <param name="specialWins"></param>
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        { }

        /// <summary>
        /// Modifies the result set after calculating the wins.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }

        /// <summary>
        /// Should the result set be recalculated for the big wins.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <returns><b>true</b> if yes, otherwise <b>false</b>.</returns>
        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }

        /// <summary>
        /// Determines whether [has follow up spin].
        /// </summary>
        /// <returns></returns>
        public bool hasFollowUpSpin() { return false; }

        /// <summary>
		/// Modifies the result set after calculating the wins.
		/// </summary>
		/// <param name="resultSet">The result set.</param>
		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) {}

        /// <summary>
        /// Should the experience add scatter or rewards
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <returns></returns>
        public bool shouldRewardScatter(ResultSet resultSet) { return false; }

        /// <summary>
        /// Adds the side experience initial data.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public void addSideExperienceInitialData(ResultSet resultSet) { }

        /// <summary>
        /// Called when free spins are added
        /// </summary>
        /// <param name="freeSpins"></param>
        public void OnAddedFreeSpins(int freeSpins) { }

        /// <summary>
        /// Called when the spin data is creeted and the flying sack calculation is done.
        /// </summary>
        /// <param name="spinresult"></param>
        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

        /// <summary>
        /// Called when the spin data is creeted and the bonus calculation is done.
        /// </summary>
        /// <param name="spinresult"></param>
        public void OnAddBonusToSpinResult(ISpinResult spinresult) { }

        /// <summary>
        /// Called when the server has finish to preform all the calculation, and move the reels/achivements/money.
        /// </summary>
        /// <param name="spinresult"></param>
        public void onSpinEnded(ISpinResult spinResult) { }

        /// <summary>
        /// Gets the additional free spins.
        /// </summary>
        /// <returns></returns>
        public int GetAdditionalFreeSpins() { return 0; }

        /// <summary>
        /// Called when the gamble card game was over
        /// </summary>
        /// <param name="gambleWin"></param>
        public void onGambleEnd(long gambleWin, long gambleBet) { }

        /// <summary>
        /// Returns the sde experiece odds parser.
        /// </summary>
        /// <returns></returns>
        public ISideExperienceOdds getSideExperinceOddsParser() { return null; }

        /// <summary>
		/// Modifies the result set before calculating the wins.
		/// </summary>
		/// <param name="resultSet">The result set.</param>
		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {}

        /// <summary>
        /// Should the server send the bet on the follow up spin or should the client.
        /// </summary>
        /// <returns>true is yes false otherwise</returns>
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }

        /// <summary>
        /// New bet to be used for coin reward spin
        /// </summary>
        /// <param name="bet"></param>
        /// <returns></returns>
        public long getNewBet(long bet) { return 0; }

        /// <summary>
        /// Updates the reels on the result 
        /// </summary>
        /// <returns></returns>
        private void updateReels(ResultSymbolData[][] resultSymbols)
        {
            // Reels locked on earlier spins are overwritten completely and get no symbol data,
            // because their original symbols were already recorded on the spin that locked them.
            foreach (int reel in m_lockedReels)
            {
                for (int symbolIndex = 0; symbolIndex < resultSymbols[reel].Length; symbolIndex++)
                {
                    resultSymbols[reel][symbolIndex].symbolIdentifier = (int)m_symbolToChange;
                    resultSymbols[reel][symbolIndex].itemIdentifier = reelSymbolIdentifierDict[reel];
                }
            }

            foreach (int reel in m_newlockedReels)
            {
                for (int symbolIndex = 0; symbolIndex < resultSymbols[reel].Length; symbolIndex++)
                {
                    // The original identifiers are stored before the overwrite below, so each cell
                    // of a newly locked reel keeps what it showed before the lock.
                    resultSymbols[reel][symbolIndex].AddSideExperienceData(new TallSymbolLockSideExperienceSymbolData(resultSymbols[reel][symbolIndex].itemIdentifier, resultSymbols[reel][symbolIndex].symbolIdentifier));
                    resultSymbols[reel][symbolIndex].symbolIdentifier = (int)m_symbolToChange;

                    // Cells that already hold the recorded item keep it; every other cell gets the
                    // recorded item of the reel as its item identifier.
                    if (resultSymbols[reel][symbolIndex].itemIdentifier != reelSymbolIdentifierDict[reel])
                    {
                        resultSymbols[reel][symbolIndex].itemIdentifier = reelSymbolIdentifierDict[reel];
                    }
                }
            }

            // This runs last so the first loop does not handle the new reels a second time on the
            // spin where they lock.
            this.m_lockedReels.AddRange(this.m_newlockedReels);
        }
    }
}
