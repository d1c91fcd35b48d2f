/*
 * Builds a 6 by 6 grid of item names. It shuffles the given items, binds the first six to the
 * names itemA through itemF, and fills one of five fixed layouts chosen in rotation. Then, on a
 * coin flip, it drops bonus, scatter and jackpot symbols onto random cells. The rotation counter
 * lives in the instance, so consecutive calls step through the layouts in order.
 */
namespace MelriRia
{
	using UnityEngine;

	public class MatchAnyForceLoseGenerator : MonoBehaviour
	{
		private const int MAX_NO_WIN_BONUS = 2;
		private const int MAX_NO_WIN_JACKPOT = 3;
		private const int MAX_NO_WIN_SCATTER = 2;
		private string itemA;
		private string itemB;
		private string itemC;
		private string itemD;
		private string itemE;
		private string itemF;
		private string[] itemsArray;
		private int patternCounter;
		private string[] setOfPossibleItems;
		private string[] originalSetOfItems;

		/// <summary>
		/// Copies the items into its own array, so later changes to the caller's array do not alter
		/// the pool. setOfPossibleItems is only sized here and is refilled on each call.
		/// </summary>
		public MatchAnyForceLoseGenerator(string[] setOfItems)
		{
			originalSetOfItems = new string[setOfItems.Length];
			setOfPossibleItems = new string[setOfItems.Length];
			for (int i = 0; i < setOfItems.Length; i++)
			{
				originalSetOfItems[i] = setOfItems[i];
			}

			itemsArray = new string[setOfItems.Length];
		}

		/// <summary>
		/// The shuffle empties the working array as it goes, so the working array is restored from
		/// the saved copy first.
		/// </summary>
		public string[][] getResultPattern()
		{
			for (int i = 0; i < originalSetOfItems.Length; i++)
			{
				setOfPossibleItems[i] = originalSetOfItems[i];
			}

			int len = setOfPossibleItems.Length;
			int chosenIndex = 0;
			// Partial Fisher–Yates shuffle: each pick takes a random slot among the first len,
			// moves the last live item into that slot and shrinks len. Every item therefore lands
			// exactly once in itemsArray.
			for (int i = 0; i < setOfPossibleItems.Length; i++)
			{
				chosenIndex = UnityEngine.Random.Range(0, len);
				itemsArray[i] = setOfPossibleItems[chosenIndex];
				setOfPossibleItems[chosenIndex] = setOfPossibleItems[len - 1];
				len--;
			}

			// Only the first six shuffled items are used. Fewer than six input items makes these
			// reads go out of range.
			itemA = itemsArray[0];
			itemB = itemsArray[1];
			itemC = itemsArray[2];
			itemD = itemsArray[3];
			itemE = itemsArray[4];
			itemF = itemsArray[5];

			// The counter starts at 0, so calls use layouts 1, 2, 3, 4, 5, then 1 again.
			patternCounter++;
			if (patternCounter == 6)
			{
				patternCounter = 1;
			}

			string[][] pattern;
			switch (patternCounter)
			{
				case 1:
					pattern = new string[][]
					{
						new string[] { itemA, itemA, itemB, itemA, itemE, itemE},
						new string[] { itemE, itemD, itemB, itemF, itemB, itemC},
						new string[] { itemC, itemF, itemD, itemD, itemA, itemD},
						new string[] { itemD, itemC, itemE, itemF, itemA, itemA},
						new string[] { itemF, itemD, itemB, itemB, itemF, itemC},
						new string[] { itemE, itemB, itemB, itemA, itemB, itemE},
					};
					break;
				case 2:
					pattern = new string[][]
					{
						new string[] { itemE, itemA, itemF, itemB, itemF, itemF},
						new string[] { itemA, itemB, itemA, itemA, itemF, itemF},
						new string[] { itemD, itemE, itemC, itemB, itemA, itemC},
						new string[] { itemA, itemF, itemF, itemA, itemE, itemF},
						new string[] { itemC, itemF, itemA, itemF, itemE, itemC},
						new string[] { itemD, itemE, itemD, itemE, itemD, itemD},
					};
					break;
				case 3:
					pattern = new string[][]
					{
						new string[] { itemC, itemC, itemA, itemB, itemF, itemE },
						new string[] { itemF, itemC, itemC, itemD, itemA, itemA },
						new string[] { itemE, itemD, itemC, itemA, itemC, itemA },
						new string[] { itemA, itemA, itemB, itemE, itemA, itemD },
						new string[] { itemF, itemD, itemD, itemF, itemE, itemF },
						new string[] { itemB, itemB, itemA, itemC, itemA, itemC },
					};
					break;
				case 4:
					pattern = new string[][]
					{
						new string[] { itemA, itemF, itemF, itemA, itemE, itemB },
						new string[] { itemB, itemD, itemA, itemC, itemB, itemA },
						new string[] { itemC, itemC, itemE, itemF, itemA, itemC },
						new string[] { itemE, itemA, itemF, itemA, itemB, itemF },
						new string[] { itemE, itemC, itemA, itemD, itemD, itemB },
						new string[] { itemA, itemE, itemE, itemA, itemC, itemB },
					};
					break;

				case 5:
				default:
					pattern = new string[][]
					{
						new string[] { itemA, itemA, itemE, itemD, itemB, itemF},
						new string[] { itemB, itemE, itemC, itemB, itemA, itemC},
						new string[] { itemA, itemE, itemD, itemA, itemE, itemD},
						new string[] { itemA, itemA, itemD, itemD, itemF, itemB},
						new string[] { itemC, itemC, itemB, itemA, itemF, itemA},
						new string[] { itemA, itemC, itemF, itemA, itemA, itemF},
					};
					break;
			}

			//50% chance of Bonus & Scatter
			int numOfBonusSymbols = UnityEngine.Random.Range(0, MAX_NO_WIN_BONUS + 1);
			int numOfScatterSymbols = UnityEngine.Random.Range(0, MAX_NO_WIN_SCATTER + 1);
			int numOfJackptSymbols = UnityEngine.Random.Range(0, MAX_NO_WIN_JACKPOT + 1);

			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				for (int i = 0; i < numOfBonusSymbols; i++)
				{
					// Cells are chosen with replacement, so a cell can be hit twice and the later
					// symbol wins. Jackpots go in last, so fewer of the earlier symbols may remain
					// than were drawn.
					int col = UnityEngine.Random.Range(0, (pattern[0].Length));
					int row = UnityEngine.Random.Range(0, (pattern.Length));

					pattern[row][col] = OddsData.SYMBOLS.BONUS.ToString();
				}

				for (int i = 0; i < numOfScatterSymbols; i++)
				{
					int col = UnityEngine.Random.Range(0, (pattern[0].Length));
					int row = UnityEngine.Random.Range(0, (pattern.Length));

					pattern[row][col] = OddsData.SYMBOLS.SCATTER.ToString();
				}

				for (int i = 0; i < numOfJackptSymbols; i++)
				{
					int col = UnityEngine.Random.Range(0, (pattern[0].Length));
					int row = UnityEngine.Random.Range(0, (pattern.Length));

					pattern[row][col] = OddsData.SYMBOLS.JACKPOT.ToString();
				}
			}

			return pattern;
		}
	}
}
