/*
 * Grants free spins when enough target symbols land. ModifyResultSetBeforeCalculation records
 * whether the spin is a free spin, and ModifyResultSetAfterCalculation counts target items; on
 * reaching the configured amount it sets a flag and attaches result data. That flag drives
 * canCompleteExperience and shouldRewardScatter until Reset clears it, while
 * GetAdditionalFreeSpins reports the configured count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
public class SymbolsRewardFreeSpinsSideExperience:ISideExperience
{
	//Side Experience values
	private List<string> targetSymbols;
	private int targetCount;
	private int rewardFreespins;
	
	
	//side experience result
	private bool rewardScatter;
    /// <summary>
    /// Set by the before-calculation hook and read after calculation, so the hooks must run in that
    /// order for the check to reflect the current spin.
    /// </summary>
    private bool isInFreeSpins;
    /// <summary>
    /// When true, symbols are counted only while the spin is a free spin.
    /// </summary>
    private bool limitToFreeSpins;
	
	public SymbolsRewardFreeSpinsSideExperience (MachineSettings machine_settings)
	{
		SymbolsRewardFreeSpinsConfiguration config = machine_settings.data.sideExperiencesConfiguration.symbolsRewardFreeSpinsConfiguration;
		targetCount = config.targetAmount;
		rewardFreespins = config.freespinsReward;
		// Copies the configured symbols into a list used for membership checks.
		targetSymbols = new List<string> (config.targetSymbols);
        limitToFreeSpins = config.limitToFreeSpins;
	}

	#region ISideExperience implementation
	public void OnBeforeResultSetOddsGeneration ()
	{
	}

	public bool canCompleteExperience ()
	{
		return rewardScatter;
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
		//Doesn't modify odds data
	}

	public void SetOddsData (List<OddsData> oddsData)
	{
		//doesn't use odds data
	}

	public void Reset ()
	{
		rewardScatter = false;
	}

	public void ModifyResultSetBeforeCalculation (ResultSet resultSet,long spinCount,bool stickyWilds,bool inFreeSpins,long betInCoins,int currentFreeSpins)
	{
		isInFreeSpins = inFreeSpins;
	}

	public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
	{
		//not used in this side experience.
	}

	public void ModifyResultSetAfterCalculation(ResultSet resultSet,long spentTotalBet,bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
	{

        // Skips counting entirely, leaving rewardScatter as it was.
        if (limitToFreeSpins && !isInFreeSpins)
        {
            return;
        }

		// Counts every symbol whose item identifier is in the target list, using an exact,
		// case-sensitive match. With targets A and B and an amount of 3, two A and one B reach 3
		// and trigger.
		int count=0;
		foreach (ResultSymbolData symbolData in resultSet.actualSymbolsArray.getResultSymbolsList()) {
			if (targetSymbols.Contains (symbolData.itemIdentifier)) {
				count ++;
			}
		}
		if (count >= targetCount) {
			// A later miss does not clear this; it stays set until Reset.
			rewardScatter = true;
			resultSet.AddSideExperienceResultData (new SymbolsRewardFreeSpinsData(true));
		}
	}

	public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet)
	{
		return false;
	}

	public bool hasFollowUpSpin ()
	{
		return false;
	}

	public void ModifyResultSetAfterCascade (ResultSet resultSet,List<ResultSymbolData> cascadedSymbols)
	{
		//not used in this side experience.
	}

	public bool shouldRewardScatter (ResultSet resultSet)
	{
		return rewardScatter;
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
		// Returns the configured amount whether or not rewardScatter is set.
		return rewardFreespins;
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
}
}
