using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Golden reels side experience. Processes a triple star of triggering symbols.
	/// </summary>
	public class GoldenReelsSideExperience : ISideExperience
	{
		/// <summary>
		/// One paid line of a simulated spin: the line's row pattern, the matched symbols in reel
		/// order, the paying type, the scaled prize and the wild multiplier used.
		/// </summary>
		public class LineWin
		{
			public int[] line;
			public Symbol[] symbols;
			public long win;
			public int symbolType;
			public int multiplier;

			public LineWin(int[] line, Symbol[] symbols, int symbol_type, long win, int multiplier)
			{
				this.symbolType = symbol_type;
				this.symbols = symbols;
				this.line = line;
				this.win = win;
				this.multiplier = multiplier;
			}
		}

		/// <summary>
		/// One simulated spin of the bonus round; the displayer plays these back in order.
		/// </summary>
		public class SpinEvent
		{
			/*
			 * 	Symbol multipliers:
			 *
			 *	0 means not stacked wild
			 * 	> 0 means stack wild
			 */ 
			public Set set;

			/*
			 * 	Win:
			 * 
			 * 	Gamble win of this spin event.
			 */
			public long win;

			/*
			 * 	Reel offset:
			 * 
			 * 	Offset position of every reel. From 0 to 11
			 */ 
			public int[] reelsOffset;

			/*
			 * 	Line wins: 
			 * 
			 *  Gamble line wins
			 */ 
			public LineWin[] lineWins;
		}

		public class Set
		{
			public int	  REEL_COUNT;
			public int	  REEL_SIZE;
			public Symbol[][] symbols;

			/// <summary>
			/// Builds a fresh set from setDefinition. The set_definitions parameter is not read
			/// here.
			/// </summary>
			public Set(int[][] set_definitions)
			{
				// Every row is taken to have the length of the first row.
				REEL_COUNT = setDefinition.Length;
				REEL_SIZE = setDefinition[0].Length;

				symbols = new Symbol[REEL_COUNT][];
				for(int i = 0 ; i < REEL_COUNT ; i++)
				{
					symbols[i] = new Symbol[REEL_SIZE];
					for(int j = 0 ; j < REEL_SIZE ; j++)
					{
						Symbol symbol = symbols[i][j] = new Symbol();
						symbol.type = setDefinition[i][j];
						symbol.multiplier = 0;
					}
				}
			}

			/// <summary>
			/// Deep copy, so changing multipliers in one spin leaves earlier spin events as they
			/// were.
			/// </summary>
			public Set(Set set)
			{
				REEL_COUNT = set.REEL_COUNT;
				REEL_SIZE = set.REEL_SIZE;
				
				symbols = new Symbol[REEL_COUNT][];
				for(int i = 0 ; i < REEL_COUNT ; i++)
				{
					symbols[i] = new Symbol[REEL_SIZE];
					for(int j = 0 ; j < REEL_SIZE ; j++)
					{
						Symbol symbol = symbols[i][j] = new Symbol();
						symbol.type = set.symbols[i][j].type;
						symbol.multiplier = set.symbols[i][j].multiplier;
					}
				}
			}
		}

		public class Symbol
		{
			public int type;
			public int multiplier;
		}

		public const int TRIGGERING_SYMBOL	= 9;	
		public const int SYMBOL_WILD 		= 0;
		public const int SYMBOL_ITEM01 		= 1;
		public const int SYMBOL_ITEM02 		= 2;
		public const int SYMBOL_ITEM03 		= 3;
		public const int SYMBOL_ITEM04 		= 4;

		/// <summary>
		/// Five reels of twelve cells, with types 0 to 4. Type 0 is the wild.
		/// </summary>
		public static readonly int[][] setDefinition = new int[][] {
			new int[] { 0, 3, 3, 3, 0, 1, 1, 1, 4, 2, 2, 2 },
			new int[] { 0, 2, 2, 2, 4, 1, 1, 1, 0, 3, 3, 3 },
			new int[] { 2, 2, 2, 4, 3, 3, 3, 0, 1, 1, 1, 0 },
			new int[] { 1, 1, 1, 0, 2, 2, 2, 0, 3, 3, 3, 4 },
			new int[] { 0, 3, 3, 3, 0, 1, 1, 1, 4, 2, 2, 2 }
		};

		/// <summary>
		/// Straight lines along rows 0, 1 and 2, read after each reel's offset is applied.
		/// </summary>
		public static readonly int[][] lineDefinitions = new int[][] {
			new int[] { 0, 0, 0, 0, 0 },
			new int[] { 1, 1, 1, 1, 1 },
			new int[] { 2, 2, 2, 2, 2 }
		};

		/// <summary>
		/// Indexed by symbol type, then by matched count minus one. Index 2 pays three in a row;
		/// for example, four of type 3 pays 8.
		/// </summary>
		public static readonly int[][] payTableDefinition = new int[][] {
			new int[] { 0, 0,  8, 40,  80 },
			new int[] { 0, 0,  1,  2,   4 },
			new int[] { 0, 0,  2,  3,   5 },
			new int[] { 0, 0,  4,  8,  16 },
			new int[] { 0, 0,  5, 12,  40 }
		};

		private long m_PendingWin;
		private Set m_PreviousSet;

		/// <summary>
		/// Determines whether this side experience can be completed.
		/// </summary>
		/// <returns><c>true</c> if this instance can complete experience; otherwise, <c>false</c>.</returns>
		public bool canCompleteExperience()
		{ 
			return m_PendingWin > 0;
		}

		/// <summary>
		/// Determines whether this side experience can be completed in cascade.
		/// </summary>
		/// <returns><c>true</c> if this instance can complete experience in cascade; otherwise, <c>false</c>.</returns>
		public bool canCompleteExperienceInCascade ()
		{
			return false;
		}

		/// <summary>
		/// Gets the reward of this side experience.
		/// </summary>
		public long getReward()
		{
			return m_PendingWin;
	    }


		#region odds stuff

		/// <summary>
		/// Modifies the odds based on only the data from this feature
		/// </summary>
		/// <param name="oddsData">Odds data.</param>
		/// <param name="inFreeSpins">If set to <c>true</c> in free spins.</param>
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
		{
			// Unused
		}

		/// <summary>
		/// Sets the odds data.
		/// </summary>
		/// <param name="oddsData">Odds data.</param>
		public void SetOddsData(List<OddsData> oddsData)
		{
			// Unused
		}

		/// <summary>
		/// Reset this instance pending win.
		/// </summary>
		public void Reset()
		{
			m_PendingWin = 0;
		}

		/// <summary>
		/// Ons the before result set odds generation.
		/// </summary>
		public void OnBeforeResultSetOddsGeneration ()
		{
			// Unused
		}

		#endregion

		/// <summary>
		/// Modifies the result set before calculation. Generates the side experience data.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="spinCount">Spin count.</param>
		/// <param name="stickyWilds">If set to <c>true</c> sticky wilds.</param>
		/// <param name="inFreeSpins">If set to <c>true</c> in free spins.</param>
		/// <param name="betInCoins">Bet in coins.</param>
		/// <param name="currentFreeSpins">Current free spins.</param>
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// Unused
		}


		/// <summary>
		/// Modifies the winning symbols combination wins after calculation.
		/// </summary>
		/// <param name="lineWins">Line wins.</param>
		/// <param name="specialWins">Special wins.</param>
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			// Unused
		}


		/// <summary>
		/// Modifies the result set after calculation. Calculates true gamble sets and wins.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="spentTotalBet">Spent total bet.</param>
		/// <param name="stickyWilds">If set to <c>true</c> sticky wilds.</param>
		/// <param name="winAmount">Win amount.</param>
		/// <param name="totalBet">Total bet.</param>
		/// <param name="totalBetWithFeatureTax">Total bet with feature tax.</param>
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax )
		{
			List<ResultSymbolData> triggering_symbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions().FindAll(
				(match) => match.symbolIdentifier == TRIGGERING_SYMBOL);
			
			// Necesitamos minimo 3 simbolos triggering

			if(triggering_symbols == null || triggering_symbols.Count < 3)
			{
				return;
			}

			foreach(ResultSymbolData triggering_symbol in triggering_symbols)
			{
				triggering_symbol.AddSideExperienceData(new GoldenReelsSymbolData());
			}

			// Three triggers give 11 spins, and each extra trigger adds two.
			int spin_count = triggering_symbols.Count * 2 + 5;
			
			// Each round starts from the base layout with every multiplier at zero.
			Set previous_set = new Set(setDefinition);
			SpinEvent[] spin_events = new SpinEvent[spin_count];

			m_PendingWin = 0;
			
			for(int spin_event_index = 0 ; spin_event_index < spin_count ; spin_event_index++)
			{
				long spin_win = 0;
				
				Set set = new Set(previous_set);
				spin_events[spin_event_index] = new SpinEvent();
				SpinEvent spin_event = spin_events[spin_event_index];
				spin_event.set = set;
				spin_event.reelsOffset = new int[set.REEL_COUNT];
				for(int reel = 0 ; reel < set.REEL_COUNT ; reel++)
				{
					// The offset is drawn from 0 to 11, one value per cell of the reel.
					int offset = UnityEngine.Random.Range(0, set.REEL_SIZE); // Nos aseguramos de poder colocar los wilds
					spin_event.reelsOffset[reel] = offset;
				}
				
				
				List<LineWin> lines_wins= new List<LineWin>();
				for(int line_index = 0 ; line_index < lineDefinitions.Length ; line_index++)
				{
					// Starts at -1 so that after n matches it holds n - 1 and can index the pay
					// table directly.
					int symbol_count = -1;
					List<Symbol> symbols = new List<Symbol>();
					int line_win_multi = 1;
					
					// Obtenemos el simbolo del Line winner. Solo tenemos en cuenta los que ganan las líneas
					
					Symbol win_symbol = null;
					// The line pays for its first non-wild symbol. If every cell is a wild, the
					// last wild pays and type 0 is used.
					for(int reel = 0 ; reel < set.REEL_COUNT ; reel++)
					{
						int row = (lineDefinitions[line_index][reel] + spin_event.reelsOffset[reel]) % set.REEL_SIZE;
						win_symbol = set.symbols[reel][row];
						if(win_symbol.type != SYMBOL_WILD)
						{
							break;
						}
					}
					
					for(int reel = 0 ; reel < set.REEL_COUNT ; reel++)
					{
						int row = (lineDefinitions[line_index][reel] + spin_event.reelsOffset[reel]) % set.REEL_SIZE;
						Symbol symbol = set.symbols[reel][row];
						
						// Matching stops at the first other symbol, so only a run from the
						// leftmost reel counts.
						if(win_symbol.type == symbol.type || symbol.type == SYMBOL_WILD)
						{
							symbol_count++;
							symbols.Add(symbol);
							if(symbol.type == SYMBOL_WILD)
							{
								// Each wild adds its multiplier to the base of 1; two wilds with
								// multipliers 2 and 3 give ×6.
								line_win_multi += symbol.multiplier;
							}
						}
						else
						{
							break;
						}
					}
					
					if(symbol_count > 0)
					{
						long prize = payTableDefinition[win_symbol.type][symbol_count];
						
						if(prize > 0)
						{
							prize *= line_win_multi;
							
							// Scales by the bet in units of 25; integer division makes this 0 for
							// bets under 25. With a bet of 100 and a prize of 8 ×2, the line pays
							// 64.
							prize *= (totalBet / 25);

							lines_wins.Add(new LineWin(lineDefinitions[line_index], symbols.ToArray(), win_symbol.type, prize, line_win_multi));
							spin_win += prize;
						}
					}
				}
				
				// Contamos los wilds que NO han ganado una line win y aumentamos su multiplicador
				for(int reel = 0 ; reel < set.REEL_COUNT ; reel++)
				{
					for(int row = 0 ; row < set.REEL_SIZE ; row++)
					{
						Symbol symbol = set.symbols[reel][row];
						
						if(symbol.type == SYMBOL_WILD)
						{
							// O esta en una línea ganadora o aumentamos su multiplicador
							bool is_line_winner = false;
							foreach(LineWin line_win in lines_wins)
							{
								// Compares references, so only this very cell counts, not another
								// wild of the same type.
								if(Array.Exists(line_win.symbols, (match) => match == symbol))
								{
									is_line_winner = true;
									break;
								}
							}
							
							// A wild on a winning line goes back to zero; every other wild grows
							// by one for the next spin.
							if(is_line_winner)
							{
								symbol.multiplier = 0;
							}
							else
							{
								symbol.multiplier++;
							}
						}
					}
				}
				
				// The next spin copies this set, so multipliers carry forward.
				previous_set = set;

				spin_event.lineWins = lines_wins.ToArray();

				spin_event.win = spin_win;
				m_PendingWin += spin_win;
			}
			
			// m_PendingWin holds this total until Reset, and canCompleteExperience only reports
			// true while it is above zero.
			resultSet.AddSideExperienceResultData(new GoldenReelsResultData(spin_events, m_PendingWin));
		}

		/// <summary>
		/// Should recalculate big wins after calculation.
		/// </summary>
		/// <returns><c>true</c>, if recalculate big wins after calculation was shoulded, <c>false</c> otherwise.</returns>
		/// <param name="resultSet">Result set.</param>
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return true;
		}

		/// <summary>
		/// Determines whether this side experience has a follow up spin.
		/// </summary>
		/// <returns><c>true</c> if this instance has follow up spin; otherwise, <c>false</c>.</returns>
		public bool hasFollowUpSpin()
		{
			return false;
		}

		/// <summary>
		/// Modifies the result set after cascades.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		/// <param name="cascadedSymbols">Cascaded symbols.</param>
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			// Unused
		}

		#region instant bonus symbols rewarding

		/// <summary>
		/// Determines whether this side experience should reward the player for scatter symbols.
		/// </summary>
		/// <returns><c>true</c> if this instance should reward scatter the specified resultSet; otherwise, <c>false</c>.</returns>
		/// <param name="resultSet">Result set.</param>
		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Adds the initial data of the side experience into this side experience instance.
		/// </summary>
		/// <param name="resultSet">Result set.</param>
		public void addSideExperienceInitialData(ResultSet resultSet)
		{
			// Unused
		}

		/// <summary>
		/// Raises the added free spins event.
		/// </summary>
		/// <param name="freeSpins">Free spins.</param>
		public void OnAddedFreeSpins(int freeSpins)
		{
			// Unused
		}

		/// <summary>
		/// Raises the add flying sack to spin result event.
		/// </summary>
		/// <param name="spinresult">Spinresult.</param>
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
		{
			// Unused
		}

		/// <summary>
		/// Raises the add bonus to spin result event.
		/// </summary>
		/// <param name="spinresult">Spinresult.</param>
		public void OnAddBonusToSpinResult(ISpinResult spinresult)
		{
			// Unused
		}

		/// <summary>
		/// Raises the spin ended event.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		public void onSpinEnded(ISpinResult spinResult)
		{
			// Unused
		}

		/// <summary>
		/// Gets the number of additional free spins.
		/// </summary>
		/// <returns>The additional free spins.</returns>
	    public int GetAdditionalFreeSpins()
	    {
	        return 0;
	    }

		/// <summary>
		/// Raises the gamble end event.
		/// </summary>
		/// <param name="gambleWin">Gamble win.</param>
		/// <param name="gambleBet">Gamble bet.</param>
		public void onGambleEnd(long gambleWin, long gambleBet)
		{
			// Unused
		}

		/// <summary>
		/// Gets the side experince odds parser.
		/// </summary>
		/// <returns>The side experince odds parser.</returns>
		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		/// <summary>
		/// Ons the before cascade calculation.
		/// </summary>
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
			// Unused
		}

		/// <summary>
		/// Should let platform change bet after spin by this side experience.
		/// </summary>
		/// <returns><c>true</c> if should change bet; otherwise, <c>false</c>.</returns>
		/// <param name="bet">Bet.</param>
		/// <param name="followUpSpinType">Follow up spin type.</param>
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		/// <summary>
		/// Gets the new bet based in followups spins.
		/// </summary>
		/// <returns>The new bet.</returns>
		/// <param name="bet">Bet.</param>
		public long getNewBet(long bet)
		{
			return 0;
		}
	}
}
