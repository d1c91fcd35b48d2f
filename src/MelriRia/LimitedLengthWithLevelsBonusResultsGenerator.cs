/*
 * Builds a strip of values in multiples of lowestDenominator whose sum aims at bonusWin, and may
 * add one LEVEL_UP marker. Random weights are scaled to the win counted in denominator units and
 * rounded up. They are then trimmed by one unit per entry while the sum is over the win. When the
 * marker is added, the values are sorted first and each side of the marker is shuffled on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class LimitedLengthWithLevelsBonusResultsGenerator : IBonusResultsGenerator
	{
        public int m_MaxLevels { get; set; }
        public int m_LevelItemsAmount { get; set; }

        public LimitedLengthWithLevelsBonusResultsGenerator(): base()
        {
            m_MaxLevels = 1; //always 1 for now
            m_LevelItemsAmount = 6;
        }

		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
		{
			List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();

			// The strip length is capped at the win counted in denominator units, so each entry
			// can receive at least one unit.
			maxStripLength = Mathf.Min(maxStripLength, bonusWin / lowestDenominator);
			bonusWin /= lowestDenominator;

			// make sure the strip length atleast 2 elements shorter than max strip length, for levels, etc
			int initialStripLength = UnityEngine.Random.Range(1, maxStripLength-1);

			List<float> weightList = new List<float>();
			float weightSum = 0;
			for (int i = 0; i < initialStripLength; i++)
			{
				weightList.Insert(i, UnityEngine.Random.Range(1, bonusWin));
				weightSum += weightList[i];
			}



			for (int i = 0; i < initialStripLength; i++)
			{
				// Rounding up can push the sum over the win. For example, three equal weights with
				// a win of 10 units become 4, 4 and 4, which is 12 units.
				weightList[i] = Mathf.CeilToInt((float)(weightList[i]) / weightSum * bonusWin);
			}

			weightSum = 0;
			for (int i = 0; i < initialStripLength; i++)
			{
				weightList[i] *= lowestDenominator;
				weightSum += weightList[i];
			}

			bonusWin *= lowestDenominator;

			// Continuing that example with a denominator of 10: 40, 40 and 40 sum to 120 against
			// 100, so the first two drop to 30 and the loop stops at 100. Each entry is lowered at
			// most once, and entries of a single unit are skipped.
			for (int i = 0; weightSum > bonusWin && i < initialStripLength; i++)
			{
				if (weightList[i] > lowestDenominator)
				{
					weightSum-= lowestDenominator;
					weightList[i] -= lowestDenominator;
				}
			}


			//adding level data

			bool appendLevelData = false;
			int levelDataIndex = 0;

			// With m_LevelItemsAmount at 6, strips of six or more entries always get the marker,
			// and shorter strips get it on a 50% draw.
			if (initialStripLength >= m_LevelItemsAmount) 
			{
				appendLevelData = true;
				levelDataIndex = UnityEngine.Random.Range (initialStripLength - m_LevelItemsAmount + 1, m_LevelItemsAmount - 1);
                
			}
			else
			{
				if (UnityEngine.Random.Range (0, 2) == 0)
                {
					appendLevelData = true;
					levelDataIndex = UnityEngine.Random.Range (0, initialStripLength - 1);
				}
			}

            if (appendLevelData) 
			{
				weightList.Sort();
			}

			for (int i = 0; i < initialStripLength; i++)
			{
				BonusResultEntry newItem = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(weightList[i]));

				bonusResults.Add(newItem);
			}

            if (appendLevelData) 
			{
                BonusResultEntry newItem = new BonusResultEntry(BonusEntryType.EnumValue, BonusLevelsEnum.LEVEL_UP);
                bonusResults.Insert(levelDataIndex, newItem);

				// The list was sorted before the insert, and each side is shuffled separately. So
				// every value before the marker is no larger than any value after it.
				shuffleListRange(bonusResults, 0, levelDataIndex - 1);
				shuffleListRange(bonusResults, levelDataIndex + 1, bonusResults.Count - 1);
			}

			return bonusResults;
		}

		private List<BonusResultEntry> buildBonusResultListFromArray(int[] arr)
		{
			List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();
			for (int i = 0; i < arr.Length; i++)
			{
				BonusResultEntry newItem = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(arr[i]));
				bonusResults.Add(newItem);
			}
			return bonusResults;
		}

		/// <summary>
		/// Swaps each index from start to end-1 with a random index from i up to but not including
		/// end, in place, and returns the same list.
		/// </summary>
		private List<T> shuffleListRange<T>(List<T> list, int start, int end)
		{
			for (int i = start; i < end; i++)
			{
				T value = list[i];
				int randomSwappingIndex = UnityEngine.Random.Range(i, end);
				list[i] = list[randomSwappingIndex];
				list[randomSwappingIndex] = value;
			}
			return list;
		}
	}
}
