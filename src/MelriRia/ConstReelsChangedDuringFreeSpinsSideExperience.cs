/*
 * Swaps in a special constant reel set for a free-spin feature and replaces wilds in columns
 * holding two or more with an ordinary symbol. When a feature is awarded from zero spins,
 * OnAddedFreeSpins picks a FeatureReels entry by the exact award count, tells the generator to use
 * its tagged reels and loads that entry's replacement pool. Each calculated spin and each cascade
 * then run changeWildsToNormals. The countdown in ModifyResultSetAfterCalculation restores the
 * original reels once the last spin is done. Converted cells are tagged with side data that the
 * director later turns into a win; the other interface members are no-ops or fixed returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ConstReelsChangedDuringFreeSpinsSideExperience : ISideExperience
	{
		private SymbolsGeneratorConstReel m_symbolsGenerator;
		private FeatureReels[] m_featureReels;
		/// <summary>
		/// Free spins still to play in the current feature, with 0 meaning no feature reel set is
		/// active. OnAddedFreeSpins raises it and ModifyResultSetAfterCalculation lowers it once
		/// per spin.
		/// </summary>
		private int m_freeSpins;

		/// <summary>
		/// Replacement symbol names for converted wilds, filled by getReelsTagByFreeSpins when a
		/// feature starts. Each entry must be a name in OddsData.SYMBOLS, because
		/// changeWildsToNormals parses it.
		/// </summary>
		private List<string> symbolsPool;

		private SymbolsGeneratorConstReel m_currentSymbolsGeneratorConstReel;
		
		public ConstReelsChangedDuringFreeSpinsSideExperience(ISymbolsGenerator symbolsGenerator, FeatureReels[] featureReels)
		{
			m_featureReels = featureReels;
			// The cast throws InvalidCastException for any other generator type, so this
			// experience can only be built with a const-reel generator.
			m_symbolsGenerator = (SymbolsGeneratorConstReel) symbolsGenerator;
		}
		
		public void OnBeforeResultSetOddsGeneration(){}
		
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet){return false;}
		
		public bool shouldRewardScatter(ResultSet resultSet){return false;}
		
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins){}
		
		public int GetAdditionalFreeSpins(){return 0;}
		
		public void onGambleEnd(long gambleWin,long gambleBet){}
		
		public bool canCompleteExperience(){return true;}
		
		public void onSpinEnded(ISpinResult spinResult){}
		
		public bool canCompleteExperienceInCascade(){return true;}
		
		public long getReward(){ return 0; }
		
		public void  ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false) {}
		
		public void  SetOddsData(List<OddsData> oddsData) { }
		
		public void  Reset() { }
		
		public bool hasFollowUpSpin() { return false; }
		
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {}
		
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// m_freeSpins counts the spins still to play, this one included. With 3 spins: 3 and 2
			// convert wilds and count down, then at 1 the wilds are converted, the reel set is
			// restored and the count drops to 0.
			if (m_freeSpins > 1)
			{
				changeWildsToNormals(resultSet);
				m_freeSpins--;
			}
			else
			{
				if (m_freeSpins == 1)
				{
					changeWildsToNormals(resultSet);
				}
				// Reached on the last feature spin and also on every spin while m_freeSpins is 0,
				// so outside a feature the original reel set is re-applied on each spin.
				m_symbolsGenerator.resetReelToOriginalReel();
				m_freeSpins = 0;
			}
		}
		
		/// <summary>
		/// Converts wilds after every cascade without touching the free-spin count, so wilds
		/// dropped in by a cascade are replaced too.
		/// </summary>
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			changeWildsToNormals(resultSet);
		}

		public void addSideExperienceInitialData(ResultSet resultSet){}
		
		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}
		
		/// <summary>
		/// Only an award that starts a feature, with the count at 0, picks a reel set. Awards made
		/// while spins remain only raise the count and keep the current reels and pool. Example: 10
		/// awarded at 0 selects the entry whose freeSpins is 10, and 5 more later make the count 15
		/// on the same reels.
		/// </summary>
		public void OnAddedFreeSpins(int freeSpins)
		{
			if (freeSpins > 0 && m_freeSpins == 0)
			{
				m_symbolsGenerator.SetConstantReelsDefinitionsByTag(getReelsTagByFreeSpins(freeSpins));
			}
			
			m_freeSpins += freeSpins;
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinResult){}

		public void OnAddBonusToSpinResult(ISpinResult spinResult){}
		
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}
		
		public long getNewBet(long bet){return 0;}
		
		/// <summary>
		/// Returns the tag of the first FeatureReels whose freeSpins equals the award exactly and,
		/// as a side effect, loads its symbolsToWild into symbolsPool. With no exact match it logs
		/// an error, falls back to the first entry's tag and leaves symbolsPool as it was. An empty
		/// m_featureReels throws at the fallback.
		/// </summary>
		private string getReelsTagByFreeSpins(int freeSpins)
		{
			foreach (FeatureReels featureReel in m_featureReels)
			{
				if (featureReel.freeSpins == freeSpins)
				{
					symbolsPool = featureReel.symbolsToWild;
					return featureReel.fetuareReelsTag;
				}
			}
			LogManager.sharedManager.LogError("Couldn't fine feature reel tag");
			return m_featureReels[0].fetuareReelsTag;
		}

		/// <summary>
		/// Column 0 is skipped. A column is converted only when it holds two or more wilds, and one
		/// random pool symbol is chosen per column, so every wild in it becomes that same symbol.
		/// Example: three wilds in column 2 become three identical symbols, while a lone wild in
		/// column 3 stays. Random.Range with int bounds excludes the upper bound, so the index
		/// stays inside the pool.
		/// </summary>
		private void changeWildsToNormals(ResultSet resultSet)
		{
			
			ResultSymbolData[][] allResultColumns = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			
			for (int i = 1; i < allResultColumns.Length; i++)
			{
				int numOfWilds = getNumOfWildsInColumn(allResultColumns[i]);

				if (numOfWilds > 1)
				{
					string symbol = symbolsPool[UnityEngine.Random.Range(0, symbolsPool.Count)];

					// The row count for every column is taken from column 0.
					for (int j = 0; j < allResultColumns[0].Length; j++)
					{
						if (allResultColumns[i][j].itemIdentifier == "WILD")
						{
							allResultColumns[i][j].itemIdentifier = symbol;
							
							// Enum.Parse throws ArgumentException for a name that is not in
							// OddsData.SYMBOLS.
							allResultColumns[i][j].symbolIdentifier =
								(int) Enum.Parse(typeof(OddsData.SYMBOLS), symbol);
							
							// The director collects this attached data to build the win that the
							// animation controller plays.
							allResultColumns[i][j].AddSideExperienceData(new ConstReelsChangedDuringFreeSpinsSymbolData(allResultColumns[i][j]));
						}
					}
				}
			}
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
			
		}
		
		/// <summary>
		/// Counts cells whose item is exactly "WILD" and returns 0 for an empty column.
		/// </summary>
		private int getNumOfWildsInColumn(ResultSymbolData[] resultSymbolData)
		{
			int numOfWilds = 0;
			
			for (int i = 0; i < resultSymbolData.Length; i++)
			{
				if (resultSymbolData[i].itemIdentifier == "WILD")
				{
					numOfWilds++;
				}
			}
			
			return numOfWilds;
		}
	}
}
