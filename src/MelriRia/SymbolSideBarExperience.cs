/*
 * Runs a per-machine collection bar. Each spin, symbols that match the current target count toward
 * a goal, and each one adds a reward based on the bet. Progress, reward, and spin and bet totals
 * are kept in player preferences under keys suffixed with the machine tag.
 * ModifyResultSetBeforeCalculation records the free-spin flag. ModifyResultSetAfterCalculation and
 * ModifyResultSetAfterCascade gather matching symbols and pass them to one of two resolve methods,
 * which update the counters, persist them and attach a snapshot to the result set. Once progress
 * reaches 1, canCompleteExperience reports true, getReward zeroes the stored counters and returns
 * the reward, and Reset reloads state from preferences; a combination mode instead requires every
 * configured symbol to appear together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolSideBarSideExperience:ISideExperience
	{
		/// <summary>
		/// Key prefixes. Each is joined with machineTag so that every machine keeps its own bar in
		/// preferences.
		/// </summary>
		public static readonly string CURRENT_GOAL = "current_goal";
		public static readonly string NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING = "number_of_currently_collected_symbols";
		public static readonly string CURRENT_REWARD_STRING = "current_reward";
		public static readonly string CURRENT_SYMBOL_TO_COLLECT = "current_symbol_to_collect";
		public static readonly string CURRENT_NUMBER_OF_SPINS = "current_number_of_spins";
		public static readonly string CURRENT_TOTAL_BETS = "current_total_bets";
		public static readonly string CURRENT_BETS_REWARD = "current_bets_reward";
		/// <summary>
		/// Unlike the other keys, this one is passed with machineTag as a separate argument, and it
		/// also serves as an analytics parameter name.
		/// </summary>
		private const string SUM_TOTAL_BETS = "sum_coins_bets";
		//Setup values
		private int numberOfSymbolsToCollect=100;
		/// <summary>
		/// Divisor that turns a spent total bet into a per-line bet for m_CurrentTotalBets. The
		/// constructor replaces this default.
		/// </summary>
		private int m_NumberOfLines = 25;
		/// <summary>
		/// Fallback target names, used when the supplied list is empty. It is also the lookup table
		/// for matching by numeric identifier: identifier 0 maps to the first entry, and
		/// identifiers of 8 or more never match this way.
		/// </summary>
		private List<string> optionalSymbolsToCollect = new List<string> {
			"item_01",
			"item_02",
			"item_03",
			"item_04",
			"item_05",
			"item_06",
			"item_07",
			"item_08"
		};
		//Current values to set
		//Stuff to collect
		private int numberOfSymbolsCurrentlyCollected;
		private long currentReward;
		private string symbolToCollect;
		/// <summary>
		/// Last non-zero spent bet. It stands in for spins that spent nothing, so rewards still
		/// scale with a bet.
		/// </summary>
		private long previousTotalBet=25; // default to first totalbet
		private bool m_ShouldCollectCombination;
		private bool m_IsInFreeSpins;
		/// <summary>
		/// Sum of per-line bets and count of paid spins. Combination mode uses them to derive an
		/// average bet per spin, and resolveCombinationSymbolSideExperience persists them.
		/// </summary>
		private long m_CurrentTotalBets;
		private long m_CurrentNumberOfSpins;
		private long m_CurrentBetsReward;
		/// <summary>
		/// Running sum of paid-spin total bets, reported with the completion event. It is loaded in
		/// the constructor and zeroed in preferences by getReward.
		/// </summary>
		private long m_TotalBetsSum;

		private SymbolSideBarConfiguration.SymbolCombinationSideBarConfiguration m_CombinationSideBarConfig;
		private SymbolSideBarSideExperienceOdds odds;
		private string machineTag;
		List<string> possibleSymbolsToCollect;

		/// <summary>
		/// Win multiplier picked when a combination bar completes; it stays 1 when none applies.
		/// </summary>
		private int m_Multiplier;

		public SymbolSideBarSideExperience (string machineTag, List<string> listOfPossibleSymbolsToCollect,SymbolSideBarConfiguration symbolSideBarConfiguration,int numberOfLines)
		{
			odds = new SymbolSideBarSideExperienceOdds (symbolSideBarConfiguration);
			this.machineTag = machineTag;
			possibleSymbolsToCollect = listOfPossibleSymbolsToCollect;
			m_NumberOfLines = numberOfLines;
			m_CombinationSideBarConfig = symbolSideBarConfiguration.SymbolCombinationSideBarConfig;
			m_ShouldCollectCombination = m_CombinationSideBarConfig.ShouldCollectCombination;

			// odds, machineTag and possibleSymbolsToCollect must be set before this call, because
			// Reset reads odds.goal, builds keys from machineTag and may draw a random symbol from
			// the list.
			Reset();

			if(PlayerPreferencesWriter.HasKey(SUM_TOTAL_BETS, machineTag))
			{
				m_TotalBetsSum = PlayerPreferencesWriter.GetLong(SUM_TOTAL_BETS, machineTag);
			}


		}

		#region ISideExperience implementation
		public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet)
		{
			return false;
		}

		public int GetAdditionalFreeSpins ()
		{
			return 0;
		}

		public void SetOddsData (List<OddsData> oddsData)
		{
			//Odds data is not used within this side experience.
		}

		public bool hasFollowUpSpin ()
		{
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			//not used in this side experience.
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet,long spentTotalBet,bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// A spin that spent zero reuses the last remembered bet, and any other value becomes
			// the new remembered bet. For example, spins of 250 then 0 both count as 250.
			if (spentTotalBet == 0) {
				spentTotalBet = previousTotalBet;
			} else {
				previousTotalBet = spentTotalBet;
			}

			// Only paid spins add to the bet totals and the spin count. The flag comes from the
			// latest ModifyResultSetBeforeCalculation call, so that hook must run first in each
			// spin.
			if(!m_IsInFreeSpins)
			{
				// Per-line bet: 250 spent over 25 lines adds 10.
				m_CurrentTotalBets += spentTotalBet/m_NumberOfLines;
				m_CurrentNumberOfSpins ++;

				long lTotalBet = totalBet;

				// The tax-inclusive bet is used only when it exceeds the spent bet; otherwise the
				// plain total bet is added. For example, spent 250 with taxed 300 adds 300.
				if(totalBetWithFeatureTax > spentTotalBet)
				{
					lTotalBet = totalBetWithFeatureTax;
				}

				m_TotalBetsSum += lTotalBet;
			}

			SymbolsArray symbols  = resultSet.actualSymbolsArray;
			List<ResultSymbolData> symbolList = symbols.getResultSymbolsListWithinDimensions ();

            List <ResultSymbolData> validSymbols = new List<ResultSymbolData> ();

			if (m_ShouldCollectCombination) {

				// Returning here skips the resolve step, so no counters, preferences or result
				// data change for this spin.
				if (m_CombinationSideBarConfig.ShouldDisableDuringFreeSpins && m_IsInFreeSpins) {
					return;
				}
				validSymbols =  getCombinationValidSymbolsList (resultSet);

				resolveCombinationSymbolSideExperience (resultSet, validSymbols);

			} else {

				// Matches first by numeric identifier through the fallback name table. Only when
				// that finds nothing does it compare item identifiers case-insensitively, so
				// "Item_03" matches "item_03".
				validSymbols = symbolList.FindAll (symbolData => symbolData.symbolIdentifier < optionalSymbolsToCollect.Count && optionalSymbolsToCollect [symbolData.symbolIdentifier].Equals (symbolToCollect));
				if (validSymbols != null && validSymbols.Count == 0)
					validSymbols = symbolList.FindAll (x => x.itemIdentifier.ToLower().Equals (symbolToCollect.ToLower ()));

				resolveSymbolSideExperience (resultSet, validSymbols);
			}

		}

		public void onGambleEnd(long gambleWin, long gambleBet)
		{
		}

		public void ModifyResultSetAfterCascade (ResultSet resultSet,List<ResultSymbolData> cascadedSymbols)
		{
			List <ResultSymbolData> validSymbols =new List<ResultSymbolData> ();

			if (m_ShouldCollectCombination) {
				validSymbols =  getCombinationValidSymbolsList (resultSet);
			}
			else{
				// Scans only the passed cascaded symbols, not the whole grid, using the same
				// two-step match as the post-calculation path.
				validSymbols = cascadedSymbols.FindAll (symbolData => symbolData.symbolIdentifier < optionalSymbolsToCollect.Count && optionalSymbolsToCollect [symbolData.symbolIdentifier].Equals (symbolToCollect));
				if(validSymbols != null && validSymbols.Count==0)
					validSymbols = cascadedSymbols.FindAll (x => x.itemIdentifier.ToLower().Equals(symbolToCollect.ToLower()));
				resolveSymbolSideExperience (resultSet,validSymbols);
			}

		}

		private void resolveSymbolSideExperience(ResultSet resultSet,List<ResultSymbolData> validSymbols)
		{
			// Every matching symbol adds the same amount, ceil(totalBetModifier ×
			// previousTotalBet). A modifier of 0.02 on a bet of 250 gives 5, so three symbols add
			// 15, and each symbol's data records its 5.
			long rewardFromBet= (long)Mathf.Ceil(odds.totalBetModifier * previousTotalBet);
			foreach (ResultSymbolData symbolData in validSymbols) {
				symbolData.AddSideExperienceData (new SymbolSideBarSideExperienceData (rewardFromBet));
				currentReward += rewardFromBet;
				numberOfSymbolsCurrentlyCollected++;
			}
			// Clamped to the goal so progress cannot exceed 1 however many symbols land. The
			// reward is not clamped, so surplus symbols still pay.
			numberOfSymbolsCurrentlyCollected = Mathf.Clamp (numberOfSymbolsCurrentlyCollected, 0, numberOfSymbolsToCollect);
			PlayerPreferencesWriter.SetString (NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, string.Empty + numberOfSymbolsCurrentlyCollected);
			PlayerPreferencesWriter.SetString (CURRENT_REWARD_STRING + machineTag, string.Empty + currentReward);
			string nextSymbol = symbolToCollect;
			// On completion the next target is drawn and stored, but symbolToCollect keeps the old
			// value until Reset reloads it. The snapshot below therefore carries both the old and
			// the next symbol.
			if(getProgress() == 1){
				nextSymbol = getNewRandomSymbolToCollect(symbolToCollect);
				PlayerPreferencesWriter.SetString(CURRENT_SYMBOL_TO_COLLECT+machineTag,nextSymbol);

				// Report BAR_COMPLETED
				Dictionary<string, string> extraParams = new Dictionary<string, string> ();
				extraParams.Add (SUM_TOTAL_BETS, m_TotalBetsSum.ToString ());
				extraParams.Add ("cnt_spins", m_CurrentNumberOfSpins.ToString());
				extraParams.Add ("cnt_symbols", numberOfSymbolsCurrentlyCollected.ToString ());
				extraParams.Add ("win_amount", currentReward.ToString());

				AnalyticsManager.sharedManager ().reportEventWithStandardParameters ("BAR_COMPLETED", extraParams);
			}
			// The snapshot passes odds.goal as the next goal, and multiplier 0 in this mode.
			resultSet.AddSideExperienceResultData (new SymbolSideBarSideExperienceResultData (new SymbolSideExperienceData (currentReward, getProgress (),numberOfSymbolsCurrentlyCollected,numberOfSymbolsToCollect,odds.goal,symbolToCollect,nextSymbol,0)));
		}

		public void ModifyResultSetBeforeCalculation (ResultSet resultSet,long spinCount,bool stickyWilds,bool inFreeSpins,long betInCoins,int currentFreeSpins)
		{
			// This flag is the only state the hook keeps; the later after-calculation call reads
			// it.
			m_IsInFreeSpins = inFreeSpins;
		}

		private float getProgress()
		{
			// Fraction of the goal, clamped to 0..1, so 40 of 100 gives 0.4. The completion checks
			// compare it to exactly 1, which is reachable because the counter is clamped to the
			// goal.
			return Mathf.Clamp ((float)numberOfSymbolsCurrentlyCollected / (float)numberOfSymbolsToCollect, 0, 1);
		}

		public bool canCompleteExperience ()
		{
			if (getProgress () == 1)
				return true;
			return false;

		}

		public bool canCompleteExperienceInCascade()
		{
			return canCompleteExperience ();
		}

		/// <summary>
		/// Stores the next cycle's starting values (a new goal from odds, zeroed counters and a
		/// zeroed bet sum) and returns the finished cycle's reward. The in-memory counters keep
		/// their values until Reset re-reads the zeroed keys.
		/// </summary>
		public long getReward ()
		{
			//set values for next goal
			numberOfSymbolsToCollect = odds.goal;
			PlayerPreferencesWriter.SetString(CURRENT_GOAL+machineTag,string.Empty + numberOfSymbolsToCollect);
			PlayerPreferencesWriter.SetString(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING+machineTag,"0");
			PlayerPreferencesWriter.SetString(CURRENT_REWARD_STRING+machineTag,"0");

			PlayerPreferencesWriter.SetString(CURRENT_TOTAL_BETS+machineTag,"0");
			PlayerPreferencesWriter.SetString(CURRENT_NUMBER_OF_SPINS+machineTag,"0");
			PlayerPreferencesWriter.SetString(CURRENT_BETS_REWARD+machineTag,"0");

			PlayerPreferencesWriter.SetLong(SUM_TOTAL_BETS, 0, machineTag);

			return currentReward;
		}

		/// <summary>
		/// Loads every counter from preferences, writing defaults for any missing key first. A
		/// stored value that fails to parse leaves its field at 0. The collected count is then
		/// clamped in case the stored goal is smaller.
		/// </summary>
		public void Reset()
		{
			symbolToCollect = getAndSetIfNull (CURRENT_SYMBOL_TO_COLLECT+machineTag,getNewRandomSymbolToCollect ());
			int.TryParse (getAndSetIfNull (CURRENT_GOAL+machineTag, string.Empty + odds.goal), out numberOfSymbolsToCollect);
			int.TryParse (getAndSetIfNull (NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING+machineTag, "0"), out numberOfSymbolsCurrentlyCollected);
			long.TryParse (getAndSetIfNull (CURRENT_REWARD_STRING+machineTag, "0"), out currentReward);

			long.TryParse (getAndSetIfNull (CURRENT_TOTAL_BETS+machineTag, "0"), out m_CurrentTotalBets);
			long.TryParse (getAndSetIfNull (CURRENT_NUMBER_OF_SPINS+machineTag, "0"), out m_CurrentNumberOfSpins);
			long.TryParse (getAndSetIfNull (CURRENT_BETS_REWARD+machineTag, "0"), out m_CurrentBetsReward);

			numberOfSymbolsCurrentlyCollected = Mathf.Clamp (numberOfSymbolsCurrentlyCollected, 0, numberOfSymbolsToCollect);
		}

		/// <summary>
		/// Draws a target that differs from currentSymbol by rerolling. The fallback list has eight
		/// distinct names, so a different one always exists. A supplied list of one entry skips the
		/// reroll and can return the same symbol, and the empty default matches no name, so the
		/// first draw stands.
		/// </summary>
		private string getNewRandomSymbolToCollect(string currentSymbol ="")
		{
			//If there is not list for possible symbols to collect use the side experience optional list
			string newSymbol;
			if (possibleSymbolsToCollect.Count == 0) {
				newSymbol = optionalSymbolsToCollect [Random.Range (0, optionalSymbolsToCollect.Count)];
				while( newSymbol.Equals(currentSymbol))
				{
					newSymbol = optionalSymbolsToCollect [Random.Range (0, optionalSymbolsToCollect.Count)];
				}
			} else {
				newSymbol = possibleSymbolsToCollect [Random.Range (0, possibleSymbolsToCollect.Count)];
				if (possibleSymbolsToCollect.Count > 1) {
					while (newSymbol.Equals (currentSymbol)) {
						newSymbol = possibleSymbolsToCollect [Random.Range (0, possibleSymbolsToCollect.Count)];
					}
				}
			}
			return newSymbol;
		}

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		/// <summary>
		/// Returns the string stored under key. If the key is absent, it stores defaultVal and
		/// returns it, so defaults persist from the first load.
		/// </summary>
		public string getAndSetIfNull (string key, string defaultVal)
		{
			if (PlayerPreferencesWriter.HasKey (key)) {
				return PlayerPreferencesWriter.GetString (key);
			} else {
				PlayerPreferencesWriter.SetString (key, defaultVal);
				return defaultVal;
			}
		}

		public void addSideExperienceInitialData(ResultSet resultSet)
		{
			// Nothing has advanced yet, so the initial snapshot repeats the current goal as the
			// next goal and the current symbol as the next symbol.
			resultSet.AddSideExperienceResultData (new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward,getProgress(),numberOfSymbolsCurrentlyCollected,numberOfSymbolsToCollect,numberOfSymbolsToCollect,symbolToCollect,symbolToCollect,0)));
		}

		public void ModifyOddsData (List<OddsData> oddsData,bool inFreeSpin = false)
		{
			//Doesn't use odds
		}

		public ISideExperienceOdds getSideExperinceOddsParser ()
		{
			return odds;
		}

		public void OnAddedFreeSpins (int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
		{
		}
		
		public void OnAddBonusToSpinResult(ISpinResult spinResult)
		{
		}

		public void onSpinEnded (ISpinResult spinResult)
		{
		}

		public void OnBeforeResultSetOddsGeneration ()
		{
		}

		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet (long bet)
		{
			return 0;
		}

		#endregion
		/// <summary>
		/// All-or-nothing: gathers every grid instance of each configured symbol, but if any one
		/// symbol is missing the list is emptied. With A and B configured, two A and one B give
		/// three entries, while no B gives none.
		/// </summary>
		private List<ResultSymbolData> getCombinationValidSymbolsList(ResultSet resultSet)
		{

			SymbolsArray symbols  = resultSet.actualSymbolsArray;
			List<ResultSymbolData> grandList = symbols.getResultSymbolsListWithinDimensions ();
			List <ResultSymbolData> symbolList = new List <ResultSymbolData> ();
			foreach (OddsData.SYMBOLS symbol in m_CombinationSideBarConfig.SymbolsToCollect) {

				List<ResultSymbolData> symbolsFound = null; 
				
				symbolsFound = grandList.FindAll (symbolData => symbolData.symbolIdentifier == (int)symbol);


				if (symbolsFound != null && symbolsFound.Count > 0) {
					symbolList.AddRange (symbolsFound);
				} else {

					symbolList.Clear ();
					break;
				}


			}
			return symbolList;

		}
		private void resolveCombinationSymbolSideExperience(ResultSet resultSet, List<ResultSymbolData> validSymbols)
		{

			// Average-bet mode recomputes the reward each spin instead of adding per symbol. The
			// bar advances by one for each spin with a full combination, however many symbols it
			// holds.
			if (m_CombinationSideBarConfig.HasAvgBetRewardPerSpin) {
				// Long division, so the average is in whole coins: 250 over 3 spins gives 83, and
				// zero spins gives 0.
				long avgBetFromSpin = m_CurrentNumberOfSpins > 0 ? (long)Mathf.Ceil(m_CurrentTotalBets / m_CurrentNumberOfSpins) : 0;

				// The bet-based part grows on every call, whether or not a combination landed.
				m_CurrentBetsReward += (long)Mathf.Ceil (odds.totalBetModifier * previousTotalBet); 

				// For example, an average of 100 with AvgBetMultiplier 2 and an accumulated 30
				// gives 230.
				currentReward = (long)(avgBetFromSpin * m_CombinationSideBarConfig.AvgBetMultiplier + m_CurrentBetsReward);

				if (validSymbols.Count > 0) {
					numberOfSymbolsCurrentlyCollected ++;
				}

				foreach (ResultSymbolData symbolData in validSymbols) {
					// Symbols are marked with zero reward because this mode pays per spin rather
					// than per symbol.
					symbolData.AddSideExperienceData (new SymbolSideBarSideExperienceData (0));
				}
			} else {
				long rewardFromBet= (long)Mathf.Ceil(odds.totalBetModifier * previousTotalBet);

				foreach (ResultSymbolData symbolData in validSymbols) {
					symbolData.AddSideExperienceData (new SymbolSideBarSideExperienceData (rewardFromBet));
					currentReward += rewardFromBet;
					numberOfSymbolsCurrentlyCollected ++;
				}
			}



			numberOfSymbolsCurrentlyCollected = Mathf.Clamp (numberOfSymbolsCurrentlyCollected, 0, numberOfSymbolsToCollect);
			PlayerPreferencesWriter.SetString (NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, string.Empty + numberOfSymbolsCurrentlyCollected);
			PlayerPreferencesWriter.SetString (CURRENT_REWARD_STRING + machineTag, string.Empty + currentReward);

			PlayerPreferencesWriter.SetString (CURRENT_TOTAL_BETS + machineTag, string.Empty + m_CurrentTotalBets);
			PlayerPreferencesWriter.SetString (CURRENT_NUMBER_OF_SPINS + machineTag, string.Empty + m_CurrentNumberOfSpins);
			PlayerPreferencesWriter.SetString (CURRENT_BETS_REWARD + machineTag, string.Empty + m_CurrentBetsReward);
			string nextSymbol = symbolToCollect;

			// Reset on every call so that a multiplier from an earlier completion is not reported
			// again.
			m_Multiplier = 1;

			if(getProgress() == 1)
			{

				// Reward before any multiplier, reported alongside the multiplied win.
				long progressValue = currentReward;

				nextSymbol = getNewRandomSymbolToCollect(symbolToCollect);

				if (m_CombinationSideBarConfig.shouldMultiplyWin) {
					// Weighted draw from the configured multiplier values. A multiplier of 3 turns
					// 230 into 690.
					m_Multiplier = m_CombinationSideBarConfig.multiplierValues.getRandomProperty<WeightedValue>().value;
					currentReward *= m_Multiplier;
				}

				Dictionary<string, string> extraParams = new Dictionary<string, string>();
				extraParams.Add(SUM_TOTAL_BETS, m_TotalBetsSum.ToString ());
				extraParams.Add("cnt_spins", m_CurrentNumberOfSpins.ToString());
				extraParams.Add("cnt_symbols", numberOfSymbolsCurrentlyCollected.ToString());
				extraParams.Add("win_amount", currentReward.ToString());
				extraParams.Add("picking_multiplier", m_Multiplier.ToString());
                extraParams.Add("progressive_value", progressValue.ToString());

                AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED", extraParams);
			}
			resultSet.AddSideExperienceResultData (new SymbolSideBarSideExperienceResultData (new SymbolSideExperienceData (currentReward, getProgress (),numberOfSymbolsCurrentlyCollected,numberOfSymbolsToCollect,odds.goal,symbolToCollect,nextSymbol,m_Multiplier)));
		}
	}

	#region classes

	/// <summary>
	/// Marker attached to each collected symbol, holding the reward that symbol added (0 in
	/// average-bet mode).
	/// </summary>
	public class SymbolSideBarSideExperienceData : ISideExperienceSymbolData
	{
		public Symbol symbol;
		public long addedReward;

		public SideExperienceDataType type{get{return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;}}

		public SymbolSideBarSideExperienceData(long addedReward)
		{
			this.addedReward = addedReward;
		}


	}

	/// <summary>
	/// Wraps a bar snapshot so it can be attached to a result set under the side bar type.
	/// </summary>
	public class SymbolSideBarSideExperienceResultData : ISideExperienceResultData
	{
		public SideExperienceDataType type{get{return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;}}
		public SymbolSideExperienceData data{ get; private set; }
		public SymbolSideBarSideExperienceResultData(SymbolSideExperienceData data)
		{
			this.data = data;
		}

	}

	/// <summary>
	/// Snapshot of bar state at one moment: current and next symbol and goal, collected count,
	/// progress fraction, reward and multiplier. Only progressComplete has a public setter.
	/// </summary>
	public class SymbolSideExperienceData
	{
		public bool progressComplete{get;set;}
		public string symbolToCollect{get;private set;}
		public string nextSymbolToCollect{ get; private set;}
		public long currentReward{get;private set;}
		public float progress{get;private set;}
		public int numberOfSymbolsCollected{ get; private set; }
		public int numberOfSymbolsToCollect { get; private set; }
		public int nextNumberOfSymbolsToCollect{ get ; private set; }
		public int multiplier{ get ; private set; }
		public SymbolSideExperienceData(long currentReward, float progress,int numberOfSymbolsCollected,int numberOfSymbolsToCollect,int nextNumberOfSymbolsToCollect,string symbolToCollect,string nextSymbolToCollect,int multiplier)
		{
			this.currentReward = currentReward;
			this.progress = progress;
			this.numberOfSymbolsCollected = numberOfSymbolsCollected;
			this.numberOfSymbolsToCollect = numberOfSymbolsToCollect;
			this.nextNumberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
			this.symbolToCollect = symbolToCollect;
			this.nextSymbolToCollect = nextSymbolToCollect;
			this.multiplier = multiplier;
		}
		
	}
	
	#endregion
}
