namespace MelriRia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The specific experience's logic
    /// </summary>
    public class TeslaSideExperience : ISideExperience
    {

        #region Constants and Fields

        /// <summary>
        /// current place on the tesla coil, index of number value
        /// </summary>
        private int currentBar;

        /// <summary>
        /// charge value per bet value
        /// </summary>
        private int[] barToValueArray;

        /// <summary>
        /// list of possible valid bets allowd for voltage reward, from AppSettingsManager
        /// </summary>
        private List<int> betList;

        /// <summary>
        /// all machine settings
        /// </summary>
        private MachineSettings settings;

        /// <summary>
        /// What the maximum bar value will be
        /// </summary>
        private const int MAX_TESLA_BAR_VALUE = 10;

        #endregion

        #region ISideExperience

        /// <summary>
        /// There is one charge counter per entry in the premium bet list, and each starts at zero.
        /// </summary>
        public TeslaSideExperience(MachineSettings machineSettings)
        {
            this.settings = machineSettings;
            this.betList = AppSettingsManager.Instance.CompletePremiumBetList;

            this.barToValueArray = new int[this.betList.Count];
            for (int i = 0; i < this.barToValueArray.Length; i++)
            {
                this.barToValueArray[i] = 0;
            }
        }

        /// <summary>
        /// setting the current bas for the bet value
        /// </summary>
        /// <param name="bet"></param>
        private void setCurrentBar(long bet)
        {
            // The bet is turned into a premium coin count to find its entry, e.g. bet 10, 20 lines
            // and coin value 40 give 10*20/40 = 5. Integer division drops remainders.
            int valueToCheck = (int)(bet * (int)this.settings.NUMBER_OF_LINES / this.settings.data.premiumCoinConfigurations.PremiumCoinValueInCoins);
            // When no entry matches, currentBar keeps its last value, so the charge goes to the
            // previously used bet.
            for (int i = 0; i < this.betList.Count; i++)
            {
                if (this.betList[i] == valueToCheck)
                {
                    this.currentBar = i;
                }
            }
        }

        /// <summary>
        /// Modifies the result set before calculating the wins.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // The bar must be chosen before charging, because both steps below index
            // barToValueArray by currentBar.
            this.setCurrentBar(betInCoins);

            ResultSymbolData[][] fullResultSymbolDataArray = resultSet.actualSymbols;

            List<ResultSymbolData> resultSymbols = new List<ResultSymbolData>();
            for (int i = 0; i < fullResultSymbolDataArray.Length; i++)
            {
                // Every reel is assumed to have the same length as reel 0.
                for (int j = 0; j < fullResultSymbolDataArray[0].Length; j++)
                {
                    resultSymbols.Add(fullResultSymbolDataArray[i][j]);
                }
            }

            // Charging comes before wild selection so that the sparks from this spin can already
            // be spent on this spin.
            this.chargeBarAndAssignParticles(resultSymbols);

            this.setSymbolsToWild(resultSymbols);
        }

        /// <summary>
        /// Called before a follow up calculation that the base game sends to the server to be made.
        /// This function is used in order to set the reels and the wild for the cascade or tumble
        /// calculation on each side experience.
        /// </summary>
        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            for (int i = 0; i < resultSet.actualSymbols.Length; i++)
            {
                for (int j = 0; j < resultSet.actualSymbols[0].Length; j++)
                {
                    // Earlier tesla data is removed before charging, so cells from the previous
                    // step do not keep stale particle or wild flags.
                    resultSet.actualSymbols[i][j].ClearSideExperienceData();
                }
            }

            // Only the cascaded symbols add charge, while wilds may be placed anywhere on the
            // grid.
            this.chargeBarAndAssignParticles(cascadedSymbols);

            ResultSymbolData[][] fullResultSymbolDataArray = resultSet.actualSymbols;

            List<ResultSymbolData> resultSymbols = new List<ResultSymbolData>();
            for (int i = 0; i < fullResultSymbolDataArray.Length; i++)
            {
                for (int j = 0; j < fullResultSymbolDataArray[0].Length; j++)
                {
                    resultSymbols.Add(fullResultSymbolDataArray[i][j]);
                }
            }

            this.setSymbolsToWild(resultSymbols);
        }

        /// <summary>
        /// Modifies the result set after calculating the wins.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

        private void chargeBarAndAssignParticles(List<ResultSymbolData> symbolList)
        {
            foreach(ResultSymbolData symbol in symbolList)
            {
                // Each NORMAL_8 symbol adds one unit to the charge of the current bet and is
                // marked to shoot particles.
                if(symbol.itemIdentifier == "NORMAL_8")
                {
                    this.barToValueArray[this.currentBar]++;

                    // add tesla side ecperiece symbol with the shoot particle over
                    symbol.AddSideExperienceData(new TeslaSideExperienceSymbolData(true, false));
                }
            }
        }

        private void setSymbolsToWild(List<ResultSymbolData> symbolsList)
        {
            List<ResultSymbolData> validSymbols = new List<ResultSymbolData>();

            foreach (ResultSymbolData sym in symbolsList)
            {
                // Special symbols and symbols that are already wild are never picked.
                if (sym.itemIdentifier != "SCATTER"
                    && sym.itemIdentifier != "BONUS"
                    && sym.itemIdentifier != "JACKPOT"
                    && sym.itemIdentifier != "WILD")
                {
                    validSymbols.Add(sym);
                }
            }

            // With no charge nothing turns wild, and the charge stays at zero.
            if(this.barToValueArray[this.currentBar] == 0)
            {
                return;
            }

            //Case #1: Total Spark Value is 1-9 (Normal Behavior)
            //----
            if(this.barToValueArray[this.currentBar] < MAX_TESLA_BAR_VALUE)
            {
                //turn one random normal symbol to wild.
                if(validSymbols.Count > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so the index
                    // always falls inside the list.
                    ResultSymbolData chosen = validSymbols[UnityEngine.Random.Range(0, validSymbols.Count)];
                    this.setSymbolWild(chosen);

                    // One wild costs one unit of charge. If no symbol is valid, the charge is kept
                    // for later.
                    this.barToValueArray[this.currentBar]--;
                }               
            }
            //Case #2: Total Spark Value is 10 or more (Minigame Behavior)
            //Turn up to 10 random normal symbols to wild.
            else
            {
                // With more than 10 valid symbols, random ones are removed until exactly 10 are
                // left, e.g. 15 valid gives 5 removals. The charge is first capped at 10.
                if(validSymbols.Count > MAX_TESLA_BAR_VALUE)
                {
                    this.barToValueArray[this.currentBar] = MAX_TESLA_BAR_VALUE;

                    for(int i = validSymbols.Count - MAX_TESLA_BAR_VALUE; i > 0; i--)
                    {
                        validSymbols.RemoveAt(UnityEngine.Random.Range(0, validSymbols.Count));
                    }
                }

                foreach(ResultSymbolData sym in validSymbols)
                {
                    this.setSymbolWild(sym);
                }

                // The charge is reduced by the number of wilds placed. With 10 or fewer valid
                // symbols, any leftover charge carries over.
                this.barToValueArray[this.currentBar] -= validSymbols.Count;
            }
        }

        /// <summary>
        /// Update the passed Result symbol to be a wild symbol
        /// </summary>
        /// <param name="symbolToTurnWild"> The symbol to be turned into a wild </param>
        private void setSymbolWild(ResultSymbolData symbolToTurnWild)
        {
            // A cell that already carries tesla data from charging has that entry updated, so it
            // never holds two tesla entries.
            bool hasTeslaSideExpererience = false;

            // set Wild shoot particle to true for tesla tower coils
            foreach (ISideExperienceSymbolData sideExpData in symbolToTurnWild.sideExperiences)
            {
                if (sideExpData.type == SideExperienceDataType.TESLA_DATA)
                {
                    hasTeslaSideExpererience = true;
                    ((TeslaSideExperienceSymbolData)sideExpData).shouldTurnWild = true;
                    ((TeslaSideExperienceSymbolData)sideExpData).originalItemIdentifier = symbolToTurnWild.itemIdentifier;
                    ((TeslaSideExperienceSymbolData)sideExpData).originalSymbolIdentifier = symbolToTurnWild.symbolIdentifier;
                }
            }

            if (!hasTeslaSideExpererience)
            {
                // add tesla side ecperiece symbol with the shoot particle over
                TeslaSideExperienceSymbolData teslaData = new TeslaSideExperienceSymbolData(false, true);
                teslaData.originalItemIdentifier = symbolToTurnWild.itemIdentifier;
                teslaData.originalSymbolIdentifier = symbolToTurnWild.symbolIdentifier;
                symbolToTurnWild.AddSideExperienceData(teslaData);
            }

            // The identifiers are replaced only after the originals have been copied into the
            // symbol data above.
            symbolToTurnWild.itemIdentifier = "WILD";
            symbolToTurnWild.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
        }

        public bool canCompleteExperienceInCascade() { return true; }

        #endregion


        public bool canCompleteExperience()
        {
            return true;
        }

        /// <summary>
        /// Modifies the result set after calculating the wins.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }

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
        /// Called before we have apply the resultset odds generation of the side experience.
        /// </summary>
        public void OnBeforeResultSetOddsGeneration() { }

        /// <summary>
        /// Called when a re-calucation for a result set is needed, required after a sideExperience has modified a result.
        /// </summary>
        /// <param name="lineWins"></param>
        /// <param name="specialWins"></param>
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        { }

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
    }
}
