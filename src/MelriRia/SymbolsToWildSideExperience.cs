/*
 * Turns one randomly chosen symbol type into wilds before wins are calculated.
 * ModifyResultSetBeforeCalculation picks an entry from the configured symbols and rewrites the
 * numeric and item identifiers of every matching grid symbol to WILD. It tags each converted
 * symbol with its former numeric type and adds result data naming the chosen symbol. The other
 * hooks are empty or return a neutral value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
public class SymbolsToWildSideExperience:ISideExperience
{

	WeightedSymbol[] weightedSymbols;

	public SymbolsToWildSideExperience (MachineSettings settings)
	{
		weightedSymbols = settings.data.sideExperiencesConfiguration.symbolsToWildConfiguration.weightedSymbols;
	}

	#region ISideExperience implementation
	public void OnBeforeResultSetOddsGeneration ()
	{
	}

	public bool shouldRewardScatter (ResultSet resultSet)
	{
		return false;
	}

	public bool canCompleteExperience ()
	{
		return false;
	}

	public bool canCompleteExperienceInCascade()
	{
		return false;
	}
	
	public long getReward ()
	{
		return 0;
	}

	public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false)
	{
	}

	public void SetOddsData (List<OddsData> oddsData)
	{
	}

	public void Reset ()
	{
	}

	public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet)
	{
		return false;
	}

	public void ModifyResultSetBeforeCalculation (ResultSet resultSet,long spinCount,bool stickyWilds,bool inFreeSpins,long betInCoins,int currentFreeSpins)
	{

		// get all symbols that have to be transformed to wild symbols, then transform them and attach to them the SymbolsToWildSideExperienceSymbolData.

		List<ResultSymbolData> symbols = resultSet.actualSymbolsArray.getResultSymbolsList();
		// Drawn once per spin, so all converted symbols share one original type.
		string symbolType = getSymbolType();
		foreach (ResultSymbolData symbol in symbols) {
			// String equality, so the case must match exactly for a symbol to convert.
			if ( symbol.itemIdentifier == symbolType){
				SymbolsToWildSideExperienceSymbolData symbolData = new SymbolsToWildSideExperienceSymbolData();
				// Saved before overwriting, so the original type stays known after the symbol
				// becomes wild.
				symbolData.preSymbolType = symbol.symbolIdentifier;
				// Both identifiers change, so lookups by number or by name now see WILD.
				symbol.symbolIdentifier = (int) OddsData.SYMBOLS.WILD;
				symbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
				symbol.AddSideExperienceData(symbolData);
			}
		}

		// Added even when no symbol matched, so every spin's result names the chosen tag.
		SymbolsToWildSideExperienceResultData resultData = new SymbolsToWildSideExperienceResultData();
		resultData.sharedSymbolTag = symbolType;
		resultSet.AddSideExperienceResultData (resultData );
	}

	public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
	{
	}

	public void ModifyResultSetAfterCalculation(ResultSet resultSet,long spentTotalBet,bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
	{
		
	}

	public bool hasFollowUpSpin ()
	{
		return false;
	}

	public void ModifyResultSetAfterCascade (ResultSet resultSet,List<ResultSymbolData> cascadedSymbols)
	{
		//not used in this side experience.
	}

	public void addSideExperienceInitialData(ResultSet resultSet)
	{
	}

	public void OnAddedFreeSpins(int freeSpins)
	{
	}

	public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
	{
	}
	
	public void OnAddBonusToSpinResult(ISpinResult spinresult)
	{
	}

	public void onSpinEnded (ISpinResult spinResult)
	{
	}

	public int GetAdditionalFreeSpins()
	{
		return 0;
	}

	public void onGambleEnd(long gambleWin, long gambleBet)
	{
	}

	public ISideExperienceOdds getSideExperinceOddsParser()
	{
		return null;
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



	private string getSymbolType()
	{
		
		// Picks an index uniformly at random. Integer Random.Range excludes its upper bound, so
		// every entry from 0 to Length - 1 is reachable.
		return weightedSymbols[Random.Range(0,weightedSymbols.Length)].symbol;
	}
}
/// <summary>
/// Result-level record of which symbol tag was converted during this spin.
/// </summary>
public class SymbolsToWildSideExperienceResultData:ISideExperienceResultData
{
	// asset tag used to identify used symbols to wild
	public string sharedSymbolTag;

	public SideExperienceDataType type {
		get {
			return SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE;
		}
	}
}
/// <summary>
/// Marker on each converted wild; preSymbolType holds the numeric identifier from before the
/// conversion.
/// </summary>
public class SymbolsToWildSideExperienceSymbolData : ISideExperienceSymbolData
{
	public Symbol symbol;
	public Reel reel;
	public int preSymbolType;
	public SideExperienceDataType type {
		get {
			return SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE;
		}
	}
}
}
