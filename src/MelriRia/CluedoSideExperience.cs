/*
 * Runs a limited-round collection game on top of regular spins, keyed to one configured character
 * symbol. A spin that shows at least the minimum number of that symbol either starts a game or,
 * during a game, uses up one round and one victim. Starting a game switches the odds identifier to
 * the special one and draws a weighted round count. Spin wins during the game add up in
 * m_WinAmount, which getReward pays only once the game is won. Reset clears a paid win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
	public class CluedoSideExperience : ISideExperience
	{
		OddsData.SYMBOLS m_CharactesSymbolIdentifier;
		int m_MinNumOfSymbolAppearances;
		/// <summary>
		/// Sum of spin wins collected while a game runs. getReward pays it only when m_IsWon is
		/// set.
		/// </summary>
		long m_WinAmount;
		bool m_IsGameOver;
		bool m_IsDuringGame;
		bool m_HasFollowUpSpin;
		bool m_IsWon;
		/// <summary>
		/// Victims to clear per game: one fewer than the configured characters, so 4 characters
		/// give 3.
		/// </summary>
		int m_VictimsCount;
		/// <summary>
		/// Rounds still allowed in the current game, drawn by getRandomRound when a game starts.
		/// </summary>
		int m_RoundsLeft;
		/// <summary>
		/// Counts down from m_VictimsCount on each qualifying spin during a game. Reaching 0 with
		/// rounds still left is a win.
		/// </summary>
		int m_CurrentVictimsCount;
		string m_SpecialOddsIdentifier;
		string m_ItemIdentifierDuringFreeGame;
		string m_ItemIdentifierDuringRegularGame;
		CluedoSideExperienceConfiguration.RoundOdds[] m_RoundOdds;
		CluedoSideExperienceOdds m_Odds;

		public CluedoSideExperience(CluedoSideExperienceConfiguration config)
		{
			m_Odds = new CluedoSideExperienceOdds();
			m_VictimsCount = config.characters.Count - 1;
			m_CharactesSymbolIdentifier = config.symbolIdentifier;
			m_MinNumOfSymbolAppearances = config.minNumOfSymbolAppearances;
			m_RoundOdds = config.roundOdds;
			m_SpecialOddsIdentifier = config.specialOddsIdentifier;
			m_ItemIdentifierDuringRegularGame = config.itemIdentifierDuringRegularGame;
            m_ItemIdentifierDuringFreeGame = config.itemIdentifierDuringFreeGame;
			// Sets the victim count and a first random round count. m_IsDuringGame stays false, so
			// the first qualifying spin starts a game.
			resetGame();
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet(long bet)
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

		/// <summary>
		/// Pays nothing until a game is won, and the pot stays available until Reset.
		/// </summary>
		public long getReward()
		{
			if (m_IsWon)
			{
				return m_WinAmount;
			}
			else
			{
				return 0;
			}
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
		{

		}

		public void SetOddsData(List<OddsData> oddsData)
		{

        }

		public void Reset()
		{
			// Only a won game's amount is cleared here. An unpaid sum from a lost game remains
			// until resetGame zeroes it when the next game starts.
			if(m_IsWon)
			{
				m_IsWon = false;
				m_WinAmount = 0;
			}
		}
		
		public void OnBeforeResultSetOddsGeneration()
		{

		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			var allResultSymbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
			var charactersSymbols = new List<ResultSymbolData>();
			// Collects every in-view symbol that matches the character symbol. The count decides
			// whether this spin qualifies.
			foreach (var symbol in allResultSymbols)
			{
				if (symbol.symbolIdentifier == (int)m_CharactesSymbolIdentifier)
				{
					charactersSymbols.Add(symbol);
				}
			}

			// Character symbols are relabelled on every spin, qualifying or not. They get the
			// free-game item identifier while a game runs and the regular one otherwise.
			if (!m_IsDuringGame || m_IsGameOver)
			{
				foreach (var symbol in charactersSymbols)
				{
					symbol.itemIdentifier = m_ItemIdentifierDuringRegularGame;
				}
			}
			else if (m_IsDuringGame && !m_IsGameOver)
			{
				foreach (var symbol in charactersSymbols)
				{
					symbol.itemIdentifier = m_ItemIdentifierDuringFreeGame;
				}
			}
			
			long winAmount = 0;
			// Spins with too few character symbols change no game state and add no result data.
			if (charactersSymbols.Count >= m_MinNumOfSymbolAppearances)
			{
				foreach (var symbol in charactersSymbols)
				{
					symbol.AddSideExperienceData(new CluedoSideExperienceSymbolData());
				}

				if (m_IsDuringGame && !m_IsGameOver)
				{
					// Each qualifying spin costs one round and clears one victim. A game with 3
					// victims and 5 rounds is won on its third qualifying spin, with 2 rounds
					// left.
					if(m_RoundsLeft > 0)
					{
						--m_RoundsLeft;
						--m_CurrentVictimsCount;
					}

					// Game over is decided before the win check, so running out of rounds on the
					// spin that clears the last victim is a loss. With 3 victims and 3 rounds,
					// rounds is 0 after the third spin and m_IsWon is false. A round count not
					// above the victim count can never win.
					m_IsGameOver = (m_RoundsLeft == 0);
					m_IsWon = m_CurrentVictimsCount == 0 && !m_IsGameOver;
					
					// A win also ends the game. winAmount is reported only for a win.
					if (m_IsGameOver || m_IsWon)
					{
						m_IsGameOver = true;
						if (m_IsWon)
						{
							winAmount = m_WinAmount;
						}
					}

					resultSet.AddSideExperienceResultData(new CluedoSideExperienceResultData(m_IsWon, m_IsGameOver, winAmount, false));

					// Ending the game restores the null odds identifier and stops requesting
					// follow-up spins.
					if (m_IsGameOver)
					{
						m_Odds.OddsIdentifier = null;
						m_HasFollowUpSpin = false;
						m_IsDuringGame = false;
					}
				}
				else
				{
					// resetGame must run before m_HasFollowUpSpin is set, because it clears that
					// flag.
					m_Odds.OddsIdentifier = m_SpecialOddsIdentifier;
					resetGame();
					m_IsDuringGame = true;
					m_HasFollowUpSpin = true;
					resultSet.AddSideExperienceResultData(new CluedoSideExperienceResultData(m_IsWon, m_IsGameOver, winAmount, true));
				}
			}
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{

		}

		/// <summary>
		/// The spin that starts a game already adds its win. The spin that ends it does not,
		/// because the game is marked over before this runs.
		/// </summary>
		public void ModifyResultSetAfterCalculation(ResultSet resultSet,  long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (m_IsDuringGame && !m_IsGameOver)
			{
				m_WinAmount += winAmount;
			}
		}

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

		/// <summary>
		/// True from the spin that starts a game until the spin that ends it.
		/// </summary>
		public bool hasFollowUpSpin()
		{
			return m_HasFollowUpSpin;
        }

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{

		}

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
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
		public void onSpinEnded(ISpinResult spinResult)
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
			return m_Odds;
		}

		string getRandomFromList(List<string> list)
		{
			int randomIndex = UnityEngine.Random.Range(0, list.Count);
			return list[randomIndex];
		}

		void changeResultSymbolToWild(ResultSymbolData randomSymbol)
		{
			randomSymbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
			randomSymbol.symbolIdentifier = 10;
		}

		/// <summary>
		/// Prepares a fresh game: clears the pot, restores all victims and draws a new round count.
		/// m_IsDuringGame and m_IsWon are left untouched.
		/// </summary>
		void resetGame()
		{
			m_WinAmount = 0;
			m_HasFollowUpSpin = false;
			m_CurrentVictimsCount = m_VictimsCount;
			m_IsGameOver = false;
			m_RoundsLeft = getRandomRound(m_RoundOdds);
		}

		/// <summary>
		/// Weighted pick. With odds 50, 30, 20 for rounds 3, 4, 5 the total is 100: draws 0–49 give
		/// 3, 50–79 give 4 and 80–99 give 5.
		/// </summary>
		int getRandomRound(CluedoSideExperienceConfiguration.RoundOdds[] roundOdds)
		{
			int maxOdds = 0;
			for (int i = 0; i < roundOdds.Length; i++)
			{
				maxOdds += roundOdds[i].odds;
			}

			// Unity's integer Range excludes the upper bound, so each entry wins exactly its share
			// of draws.
			int randomNum = UnityEngine.Random.Range(0, maxOdds);
			int accomulatedOdds = 0;

			for (int i = 0; i < roundOdds.Length; i++)
			{
				accomulatedOdds += roundOdds[i].odds;

				if (randomNum < accomulatedOdds)
				{
					return roundOdds[i].roundNumber;
				}
			}

			// Reached only when no entry matched, for example when every odds value is 0. The
			// first entry is the fallback, so the array must not be empty.
			return roundOdds[0].roundNumber;
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
			
		}
    }
}
