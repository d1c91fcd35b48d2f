/*
 * Randomly turns some symbols of an otherwise non-paying spin into wilds before wins are
 * calculated, and records what each changed symbol was. ModifyResultSetBeforeCalculation counts
 * spins since the last trigger and asks shouldCalculateSideExperience whether this spin qualifies.
 * If it does, every visible symbol is tagged with genie symbol data, genie result data is added,
 * and a random number of non-special symbols become WILD. Triggering resets the counter, reports
 * an analytics event and lets canCompleteExperience return true until Reset clears it. Most other
 * interface members are empty or return fixed values.
 */
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class GenieSideExperience : ISideExperience
	{
		GenieSideExperienceOdds odds = new GenieSideExperienceOdds();
		private SpinResultsCalcualtor m_resultCalculator;
		private int m_numOfLines;
		/// <summary>
		/// Spins counted since the last trigger, compared against odds.spinsCoolDown.
		/// </summary>
		private int m_coolDownCounter; 
		private bool canComplete = false;
		/// <summary>
		/// Symbols never replaced by a wild; checked in isValidToChange.
		/// </summary>
		private List<OddsData.SYMBOLS> specialSymbols = new List<OddsData.SYMBOLS>{
			
			OddsData.SYMBOLS.WILD,
			
			OddsData.SYMBOLS.SCATTER,
			
			OddsData.SYMBOLS.BONUS,
			
			OddsData.SYMBOLS.MYSTERY_BOX,
			
			OddsData.SYMBOLS.JACKPOT
		};
		
		public GenieSideExperience(SpinResultsCalcualtor resultCalculator, int numOfLines)
		{
			m_numOfLines = numOfLines;
			m_resultCalculator = resultCalculator;
		}

		public void OnBeforeResultSetOddsGeneration()
		{ }
		
		public bool shouldRewardScatter(ResultSet resultSet)
		{ 
			return false; 
		}
		
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) 
		{ 
			return false; 
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{ }
		
		public int GetAdditionalFreeSpins() 
		{ 
			return 0; 
		}
		
		public void onGambleEnd(long gambleWin, long gambleBet)
		{ }

		public bool canCompleteExperience()
		{
			return canComplete;
		}
		
		public bool canCompleteExperienceInCascade()
		{
			return canComplete;
		}
		
		public void onSpinEnded(ISpinResult spinResult)
		{ }

		public bool hasFollowUpSpin()
		{
			return false;
		}
		
		public long getReward()
		{ 
			return 0; 
		}
		
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
		{ }

		public void SetOddsData(List<OddsData> oddsData)
		{ }
		
		public void Reset() 
		{
			canComplete = false;
		}
		
		#region ISideExperience implementation
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet , long spinCount , bool stickyWilds , bool inFreeSpins , long betInCoins, int currentFreeSpins)
		{
			// Counted before the eligibility check, so every call advances the cooldown whether or
			// not the genie triggers.
			m_coolDownCounter++;	

			if(!shouldCalculateSideExperience(stickyWilds, resultSet))
				return;

			List<ResultSymbolData> resultSymbolsList = new List<ResultSymbolData>();
			ResultSymbolData[][] symbolData = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			// The int overload of UnityEngine.Random.Range excludes the max, so with min 2 and max
			// 5 the count is 2, 3 or 4.
			int numOfWilds = UnityEngine.Random.Range(odds.minNumOfWildsToChange, odds.maxNumOfWildsToChange);
			int originalNumOfWilds = numOfWilds;
			// Every visible symbol gets genie symbol data, changed or not, and joins the candidate
			// pool.
			for(int i = 0; i < symbolData.Length ; i++)
			{
				for(int j = 0 ; j < symbolData[i].Length; j++)
				{
					resultSymbolsList.Add(symbolData[i][j]);
					symbolData[i][j].AddSideExperienceData(new GenieSideExperienceSymbolData());
				}
			}
			resultSet.AddSideExperienceResultData(new GenieSideExperienceResultData());
			
			// Each pick is removed from the pool, so no symbol is drawn twice; special symbols are
			// drawn and discarded without counting toward numOfWilds.
			while(numOfWilds > 0)
			{
				ResultSymbolData resultSymbolData = resultSymbolsList[UnityEngine.Random.Range(0 , resultSymbolsList.Count)];
				resultSymbolsList.Remove(resultSymbolData);                                                                                         
				if(isValidToChange(resultSymbolData))
				{
					// Keeps the identifiers from before the change in the genie data attached to
					// this symbol above.
					string oldItemIdentifier = resultSymbolData.itemIdentifier;
					int oldSymbolIdentifier = resultSymbolData.symbolIdentifier;
					resultSymbolData.itemIdentifier = "WILD";
					resultSymbolData.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
					GenieSideExperienceSymbolData data = (GenieSideExperienceSymbolData)resultSymbolData.sideExperiences.Find (x => x.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE);
					data.initSymbolData (oldItemIdentifier, oldSymbolIdentifier);
					numOfWilds--;
				}
			}

			m_coolDownCounter = 0;

			Dictionary<string, string> dic = new Dictionary<string, string>();
			// Reports the count drawn at the start; when the loop ends, exactly that many symbols
			// have been changed.
			dic.Add ("numberOfWilds", originalNumOfWilds.ToString());
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("GENIE_EVENT", dic);
			canComplete = true;
		}
		
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{ }
		
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

		public void addSideExperienceInitialData(ResultSet resultSet) { }

		public void OnAddedFreeSpins(int freeSpins)
		{ }

		public ISideExperienceOdds getSideExperinceOddsParser()
		{ 
			return odds; 
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
		{ }

		public void OnAddBonusToSpinResult(ISpinResult spinResult)
		{ }
		
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{ }
		
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{ 
			return false; 
		}
		
		public long getNewBet(long bet)
		{ 
			return 0; 
		}

		private bool isValidToChange(ResultSymbolData resultSymbolData)
		{

			if (specialSymbols.Contains((OddsData.SYMBOLS)resultSymbolData.symbolIdentifier))
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Each check can veto a trigger: a random roll above ExperienceDisplayOdds (so that value
		/// acts as a probability from 0 to 1), sticky wilds, a cooldown not yet served, any win in
		/// a trial calculation, or any WILD already on screen. The roll and the cheap checks come
		/// before the trial calculation.
		/// </summary>
		private bool shouldCalculateSideExperience(bool stickyWilds, ResultSet resultSet)
		{
			if (UnityEngine.Random.Range(0f , 1f) > odds.ExperienceDisplayOdds)
			{
				return false;
			}
			if(stickyWilds)
			{
				return false;
			}
			// Because the counter is incremented before this check, with spinsCoolDown 5 the fifth
			// call after a trigger is the first that can trigger again.
			if(m_coolDownCounter < odds.spinsCoolDown)
			{
				return false;
			}
			// Runs a trial win calculation on the unmodified grid with a bet of 1, so the genie
			// only appears on spins that would otherwise pay nothing and show no bonus, jackpot,
			// scatter or side-experience win.
			SpinResult spinResult = m_resultCalculator.calculate(resultSet, 1, m_numOfLines, 0f, new WinThresholdConfiguration(),(IJackpot) new Jackpot(1,1,1) , resultSet.SackWin);
			if(spinResult.hasBonus || spinResult.hasJackpot || spinResult.hasScatter || spinResult.winAmount > 0|| spinResult.sideExperincesWins > 0)
			{
				return false;
			}
			ResultSymbolData[][] symbolData = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			for(int i = 0; i < symbolData.Length ; i++)
			{
				for(int j = 0 ; j < symbolData[i].Length; j++)
				{
					if(symbolData[i][j].itemIdentifier == "WILD")
					{
						return false;				
					}
				}
			}
			return true;
		}
		#endregion
	}
}
