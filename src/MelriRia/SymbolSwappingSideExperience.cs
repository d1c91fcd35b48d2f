/*
 * Decides on each spin whether reel symbols get marked for a symbol-swap animation, and which
 * ones, by attaching SymbolSwappingSideExperienceSymbolData packs to result symbols.
 * ModifyResultSetBeforeCalculation runs first and sets the per-spin free-spin, respin and disable
 * flags. ModifyResultSetAfterCalculation then picks the configured method for that state, rolls
 * the odds and hands the grid to the uniform, non-uniform or singular routine. Those routines
 * share the resultSymbols grid and the rows and columns counts, which are set only in
 * ModifyResultSetAfterCalculation. Most other interface members are empty or return fixed values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia{
	public class SymbolSwappingSideExperience : ISideExperience{
		/// <summary>
		/// Fixed bet, line and jackpot values for a throwaway calculation whose only use is finding
		/// out whether the spin has a scatter.
		/// </summary>
		private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
		private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
		private const int BET_FOR_DUMMY_RESULT_CALC = 1;
		/// <summary>
		/// Raises the run chance of the singular method during respins; for example, odds of 0.2
		/// become 0.34.
		/// </summary>
		private const float ODDS_MULTIPLIER_FOR_SINGULAR = 1.7f;
	
		private ResultSymbolData[][] resultSymbols;
		private SpinResultsCalcualtor calculator;
		private bool shouldDisableExperience = false;
		private MachineSettings machineSettings;
		private SideExperiencesConfiguration sideExperienceConfig;
		/// <summary>
		/// Counts the spins still treated as respins; see ModifyResultSetBeforeCalculation.
		/// </summary>
		private int respinCounter = 0;
		private SymbolSwappingSideExperienceOdds odds;
		private SymbolsGenerator symbolGenerator;
		private int columns;
		private int rows;
		private bool isInFreespins = false;
		private bool isInRespins = false;
		private string singularSymbolToChange;
		private SymbolDimensions[] machineNormalSymbols;
		/// <summary>
		/// Item identifiers of the machine's regular symbols, which are the pool that random swap
		/// symbols are drawn from; getSymbolToSwapTo can remove entries from it permanently.
		/// </summary>
		private List<string> machineNormalSymbolsAsStrings = new List<string>();
		private SymbolSwappingConfiguration symbolSwapConfig;
		/// <summary>
		/// Method chosen for the current spin in ModifyResultSetAfterCalculation and read by
		/// shouldExperienceRun.
		/// </summary>
		private e_swappingMethod stateToCheck;

		public SymbolSwappingSideExperience(SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings, 
		                                    ISymbolsGenerator symbolsGenerator){
			odds = new SymbolSwappingSideExperienceOdds(machineSettings);
			symbolSwapConfig = machineSettings.data.sideExperiencesConfiguration.symbolSwappingConfiguration;
			// The cast requires the generator passed in to be a SymbolsGenerator; otherwise it
			// throws InvalidCastException.
			symbolGenerator = (SymbolsGenerator)symbolsGenerator;
			calculator = resultCalculator;
			this.machineSettings = machineSettings;
			sideExperienceConfig = machineSettings.data.sideExperiencesConfiguration;
			singularSymbolToChange = symbolSwapConfig.singularSymbolToChange;
			respinCounter = 0;
			machineNormalSymbols = machineSettings.HEIGHT_CONFIGURATION.regularSymbols;
			for(int i = 0; i < machineNormalSymbols.Length; i++){
				machineNormalSymbolsAsStrings.Add(machineNormalSymbols[i].itemIdentifier);
			}
		}

		public void OnBeforeResultSetOddsGeneration(){

		}

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{

		}

		public int GetAdditionalFreeSpins ()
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
		
		public void onGambleEnd(long gambleWin, long gambleBet)
		{
			
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
		{
			
		}

		public void onSpinEnded(ISpinResult spinResult)
		{

		}

		public void SetOddsData(List<OddsData> oddsData){

		}

		public void Reset ()
		{

		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols){

		}

		public void addSideExperienceInitialData (ResultSet resultSet)
		{
			
		}

		public void OnAddedFreeSpins(int freeSpins)
		{
			
		}

		public void OnAddFlyingSackToSpinResult (ISpinResult spinResult)
		{
			
		}
		
		public void OnAddBonusToSpinResult(ISpinResult spinResult)
		{
			
		}
		
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}
		
		public long getNewBet(long bet)
		{
			return 0;
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return odds;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// The flags are reset on every spin, so they reflect only this spin's result and the
			// respin counter.
			shouldDisableExperience = false;
			isInRespins = false;
			isInFreespins = false;
			
			// Only hasScatter is read from this result.
			ISpinResult dummyResult = calculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0, machineSettings.data.winThresholdConfiguration, 
			                                                                     new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1), resultSet.SackWin);
			
			bool hasScatter = dummyResult.hasScatter;
			
			if(inFreeSpins || hasScatter){
				// When sticky symbols are set to run on scatters, swapping is switched off for
				// free spins and scatter spins.
				if(sideExperienceConfig.hasStickySymbolsSideExperience && sideExperienceConfig.runStickyOnScatters){
					shouldDisableExperience = true;
				}
				isInFreespins = true;
			}

			// A respin sets the counter to 2 and at once drops it to 1, so the next spin also
			// counts as a respin. For example, a spin with the respin flag goes 2 to 1 and is a
			// respin; the next spin without the flag goes 1 to 0 and is still a respin; the spin
			// after that is not.
			if(resultSet.hasRespin || respinCounter > 0){
				if(resultSet.hasRespin){
					respinCounter = 2;
				}
				respinCounter--;
				isInRespins = true;
			}

			// && binds before ||, so the test is (respins and respin method NONE) or (free spins
			// and scatter method NONE).
			if(isInRespins && symbolSwapConfig.swappingRespinType.Equals(e_swappingMethod.NONE) || isInFreespins && symbolSwapConfig.swappingScatterType.Equals(e_swappingMethod.NONE)){
				shouldDisableExperience = true;
			}
		}

		/// <summary>
		/// Picks a random entry from the regular symbol pool; Random.Range with int bounds excludes
		/// the maximum, so every index can come out. With shouldExcludeSymbols, the excluded
		/// identifiers are removed from the shared list itself, so they stay out of every later
		/// call, including calls without exclusion.
		/// </summary>
		private string getSymbolToSwapTo(bool shouldExcludeSymbols = false){
			if(shouldExcludeSymbols){
				foreach(string s in symbolSwapConfig.symbolsToExcludeFromSingularTransition){
					machineNormalSymbolsAsStrings.Remove(s);
				}
			}
			return machineNormalSymbolsAsStrings[Random.Range(0, machineNormalSymbolsAsStrings.Count)];
		}

		/// <summary>
		/// Looks in actualSymbols[0] for a near-complete run: either all entries but the last are
		/// equal, or all but the first are. It returns the rows-1 matching entries taken from
		/// resultSymbols[0], or null when all entries are equal or neither pattern holds. For
		/// example, A,A,B matches the first pattern, B,A,A matches the second, and A,A,A or A,B,C
		/// give null.
		/// </summary>
		private ResultSymbolData[] getSymbolsForAlmostExperience(ResultSet resultSet){
			int col = 1;
			int j = 0;
			int i = 0;
			int h = 2;
			int spinLength = resultSet.actualSymbols[i].Length;
			string[] symbols = new string[spinLength];
			bool isInExperience = true;
			// Relies on rows, which ModifyResultSetAfterCalculation sets before any swap routine
			// runs.
			int resultLength = rows - 1;
			for(int k = 0; k < symbols.Length; k++){
				string itemID = resultSet.actualSymbols[0][k].itemIdentifier;
				symbols[k] = itemID;
			}
			int previousCol = symbols.Length - 1;
			int previousColM1 = previousCol - 1;
			// The loop stops before the last element, so it checks that entries 0 through length-2
			// are equal.
			for(int k = col; k < previousCol; k++){
				string symbolInFocus = symbols[k];
				string symbolBefore = symbols[k - 1];
				if(!symbolInFocus.Equals(symbolBefore)){
					isInExperience = false;
				}
			}
			if(isInExperience){
				//check last symbol
				if(symbols[previousCol].Equals(symbols[previousColM1])){
					return null;
				}

				ResultSymbolData[] result = new ResultSymbolData[resultLength];
				for(int k = 0; k < resultLength; k++){
					ResultSymbolData symbol = resultSymbols[i][k];
					result[k] = symbol;
				}
				return result;
			}
			isInExperience = true;
			// Starts at 2, so it checks that entries 1 through the last are equal.
			for(int k = h; k < symbols.Length; k++){
				string symbolInFocus = symbols[k];
				string symbolBefore = symbols[k - 1];
				if(!symbolInFocus.Equals(symbolBefore)){
					isInExperience = false;
				}
			}
			if(isInExperience){
				if(symbols[j].Equals(symbols[col])){
					return null;
				}
				ResultSymbolData[] result = new ResultSymbolData[resultLength];
				for(int k = col; k < spinLength; k++){
					ResultSymbolData symbol = resultSymbols[i][k];
					// Shifted by one, so the copied run starts at index 0 of the result.
					result[k-1] = symbol;
				}
				return result;
			}
			return null;
		}
		/// <summary>
		/// Visits every cell and marks each one whose item identifier equals identifier with a
		/// UNIFORM pack; if no cell matches, nothing is marked.
		/// </summary>
		private void addDataPacksForChangedSymbols(string identifier){
			for(int col = 0; col < resultSymbols[0].Length; col++){
				for(int row = 0; row < resultSymbols.Length; row++){
					ResultSymbolData symbolData= resultSymbols[row][col];
					if(symbolData.itemIdentifier.Equals(identifier)){
						symbolData.AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, symbolData.itemIdentifier, symbolData.symbolIdentifier, e_swappingMethod.UNIFORM));
					}
				}
			}
		}
		
		/// <summary>
		/// Marks cells with NON_UNIFORM packs. When the count equals rows-1 and the roll is 0.25 or
		/// more, either the first or the last rows-1 entries of resultSymbols[0] are marked, each
		/// with even chance; otherwise that case marks nothing. Any other count picks that many
		/// random cells.
		/// </summary>
		private void runNonUniformSymbolSwap(int numberOfSymbolsToChange){
			if(numberOfSymbolsToChange == rows - 1){
				if(Random.Range(0f, 1f) >= 0.25f){
					if(Random.Range(0, 2) == 1){
						for(int row = 0; row < rows - 1; row++){
							resultSymbols[0][row].AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[0][row].itemIdentifier, resultSymbols[0][row].symbolIdentifier, 
							                                                                                       e_swappingMethod.NON_UNIFORM));
						}
					}else{
						for(int row = 1; row < rows; row++){
							resultSymbols[0][row].AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[0][row].itemIdentifier, resultSymbols[0][row].symbolIdentifier, 
							                                                                                       e_swappingMethod.NON_UNIFORM));
						}
					}
					return;
				}
			}else{
				for(int i = 0; i < numberOfSymbolsToChange; i ++){
					bool shouldRun = false;
					int randomColumn = Random.Range(0, columns);
					int randomRow = Random.Range(0, rows);
					// A cell that already has a swap pack is skipped without a new draw, so
					// repeated picks leave fewer marks. For example, 3 draws that hit one cell
					// twice mark 2 cells.
					foreach(ISideExperienceSymbolData dataPackage in resultSymbols[randomColumn][randomRow].sideExperiences){
						if(dataPackage.type.Equals(SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE)){
							shouldRun = true;
						}
					}
					if(shouldRun){
						continue;
					}
					resultSymbols[randomColumn][randomRow].AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[randomColumn][randomRow].itemIdentifier, resultSymbols[randomColumn][randomRow].symbolIdentifier, 
					                                                                                       e_swappingMethod.NON_UNIFORM));
				}
			}
		}
		
		/// <summary>
		/// Runs only with the sticky-symbols experience. It finds the first cell whose symbol
		/// identifier, read as an OddsData.SYMBOLS name, equals singularSymbolToChange and whose
		/// sticky pack has shouldBecomeSticky set, and it marks only that cell with a SINGULAR
		/// pack.
		/// </summary>
		private void runSingularSymbolSwap(){
			if(sideExperienceConfig.hasStickySymbolsSideExperience){
				for(int col = 0; col < resultSymbols[0].Length; col++){
					for(int row = 0; row < resultSymbols.Length; row++){
						ResultSymbolData symbolData= resultSymbols[row][col];
						if(((OddsData.SYMBOLS)symbolData.symbolIdentifier).ToString().Equals(singularSymbolToChange)){
							foreach(ISideExperienceSymbolData dataPackage in symbolData.sideExperiences){
								if(dataPackage.type.Equals(SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE)){
									StickySymbolsSideExperienceSymbolData stickyData = (StickySymbolsSideExperienceSymbolData)dataPackage;
									if(stickyData.shouldBecomeSticky){
										bool got = false;
										
										SymbolSwappingSideExperienceSymbolData singularSwapping = new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[row][col].itemIdentifier, resultSymbols[row][col].symbolIdentifier, 
										                                                                               e_swappingMethod.SINGULAR);
										
										// The target is drawn with exclusions, which also shrinks
										// the shared pool.
										singularSwapping.setSingularSymbolToTurnTo(getSymbolToSwapTo(true));
										// If the sticky symbol name matches an added symbol, that
										// symbol's identifier as a string becomes the end symbol;
										// otherwise the name itself is used. The animation
										// controller parses this string with Enum.Parse, which
										// accepts either a member name or a number.
										foreach(SymbolDimensions sym in this.machineSettings.data.heightConfiguration.addedSymbols){
											if(sym.itemIdentifier.Equals(stickyData.symbolName)){
												singularSwapping.setSymbolToGoBackToAfterTransition(sym.symbolIdentifier.ToString());
												got = true;
												break;
											}
										}
										
										if(!got)
										{
											singularSwapping.setSymbolToGoBackToAfterTransition(stickyData.symbolName);
										}
										symbolData.AddSideExperienceData(singularSwapping);
										return;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// First marks every cell showing the symbol of a near-complete run. Failing that, and
		/// unless all entries of actualSymbols[0] are equal, it marks every cell showing a randomly
		/// drawn regular symbol.
		/// </summary>
		private void runUniformSymbolSwap(ResultSet resultSet){
			ResultSymbolData[] symbolsToTurn = getSymbolsForAlmostExperience(resultSet);
			if(symbolsToTurn != null){
				string symbol = symbolsToTurn[0].itemIdentifier;
				addDataPacksForChangedSymbols(symbol);
			}else{
				bool hasAllSymbolsOnSameColumn = true;
				int col = resultSet.actualSymbols[0].Length - 1;
				for(int i = 0; i < col; i ++){
					if(!resultSet.actualSymbols[0][i].itemIdentifier.Equals(resultSet.actualSymbols[0][i+1].itemIdentifier)){
						hasAllSymbolsOnSameColumn = false;
					}
				}

				if(hasAllSymbolsOnSameColumn){
					 return;
				}
				addDataPacksForChangedSymbols(getSymbolToSwapTo());
			}
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, 
		                                            long winAmount, long totalBet, long totalBetWithFeatureTax){
			// Respins take priority over free spins, which take priority over normal spins.
			if(isInRespins){
				stateToCheck = symbolSwapConfig.swappingRespinType;
			}else if(isInFreespins){
				stateToCheck = symbolSwapConfig.swappingScatterType;
			}else{
				stateToCheck = symbolSwapConfig.swappingNormalType;
			}

			// Marks are added only when the odds roll succeeds and the spin is not disabled;
			// otherwise the result set is left unchanged.
			if(shouldExperienceRun() && !shouldDisableExperience){
				resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
				// The count is drawn for every method, but only NON_UNIFORM uses it.
				int numberOfSymbolsToChange = getNumberOfSymbolsToSwap();
				// columns and rows are set here, before the switch, because the swap routines read
				// them.
				columns = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length;
				rows = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions()[0].Length;

				switch(stateToCheck){
					case e_swappingMethod.NONE:
						break;
					case e_swappingMethod.NON_UNIFORM:
						runNonUniformSymbolSwap(numberOfSymbolsToChange);
						break;
					case e_swappingMethod.SINGULAR:
						runSingularSymbolSwap();
						break;
					case e_swappingMethod.UNIFORM:
						runUniformSymbolSwap(resultSet);
						break;
				}
			}
		}

		public bool hasFollowUpSpin ()
		{
			return false;
		}

		/// <summary>
		/// Rolls a float in [0,1] against the configured odds; singular swaps during respins use
		/// the odds multiplied by 1.7.
		/// </summary>
		private bool shouldExperienceRun(){
			if(stateToCheck.Equals(e_swappingMethod.SINGULAR)){
				if(isInRespins){
					return Random.Range(0f, 1f) <= odds.symbolSwappingOdds * ODDS_MULTIPLIER_FOR_SINGULAR ? true : false;
				}
			}
			return Random.Range(0f, 1f) <= odds.symbolSwappingOdds ? true : false;
		}

		/// <summary>
		/// Does a linear search over the OddsData.SYMBOLS names and returns -1 when no name
		/// matches.
		/// </summary>
		private int getSymbolIdentifierFromItemIdentifier(string itemIdentifier){
			foreach(OddsData.SYMBOLS symbol in System.Enum.GetValues(typeof(OddsData.SYMBOLS))){
				if(symbol.ToString().Equals(itemIdentifier)){
					return (int)symbol;
				}
			}
			return -1;
		}

		/// <summary>
		/// Makes a weighted draw of how many symbols to swap, where index i means i+1 symbols. For
		/// example, with weights 5,3,2 the sum is 10 and a roll of 7 goes 7-5=2, then 2-3=-1, so 2
		/// is returned. If no weight brings rand to zero, 1 is returned.
		/// </summary>
		private int getNumberOfSymbolsToSwap(){
			int sum = 0;
			for(int i = 0; i < odds.oddsPerNumberOfSymbols.Length; i++){
				sum += odds.oddsPerNumberOfSymbols[i];
			}
			int rand = Random.Range(1, sum + 1);
			for(int i = 0; i < odds.oddsPerNumberOfSymbols.Length; i++){
				rand -= odds.oddsPerNumberOfSymbols[i];
				if(rand <= 0){
					return i + 1;
				}
			}
			return 1;
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{

		}
	}
}
