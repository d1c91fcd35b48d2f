/*
 * Builds a bonus strip of bucket indices. One bucket is chosen by where the score falls among
 * weighted ranges, and the strip holds exactly that bucket's size in entries of it. The other
 * buckets are drawn at random as filler, but each stops one short of its size, so none of them
 * completes. Filler is capped at maxStripLength minus the chosen bucket's size. An optional wild
 * pass replaces one entry of every bucket with a single entry whose value is the bucket count. The
 * overload that takes lowestDenominator only logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class LimitedLengthBucketFillingBonusResultsGenerator : IBonusResultsGenerator
	{
        /// <summary>
        /// Copied once per instance; getBucketNumber reads these without changing them, so the
        /// ranges here hold for every call.
        /// </summary>
        private int maxResult = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER;
        private int minResult = BonusScoreGenerator.MIN_SCORE_MULTIPLYIER;
        bool m_hasWild;

        public LimitedLengthBucketFillingBonusResultsGenerator(): base()
        {        
        }

		public LimitedLengthBucketFillingBonusResultsGenerator(bool i_IsWild): base()
        {
            Debug.Log("Right here");
            this.m_hasWild = i_IsWild;
        }

		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
		{
			Debug.LogError("Bucket Filling Doesnt support lowestDenominator");
			return null;
		}

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, List<int> bucketsSizesList, List<int> bucketRangeRatios, bool hasWild, int wildRatio)
        {
            List<BonusResultEntry> bonusResults = GenerateBonusResults(bonusWin, maxStripLength, bucketsSizesList, bucketRangeRatios);

            if (hasWild)
            {
                // Unity's int Range excludes 100, so the draw runs from 0 to 99 and the wild
                // applies wildRatio+1 times in 100. For example, a wildRatio of 30 gives 31 in
                // 100.
                int rndWildRatio = UnityEngine.Random.Range(0, 100);
                if(rndWildRatio <= wildRatio)
                {
                    // The swap happens only when every bucket index is present, so removing one
                    // entry of each index always finds one.
                    bool containsAll = checkIfContainsAllBucketsInList(bonusResults, bucketsSizesList.Count);
                    if (containsAll)
					{
						bonusResults = removeOneKindOfAllBuckets(bonusResults, bucketsSizesList.Count);
                        // The wild's value is bucketsSizesList.Count, one past the last bucket
                        // index. The exclusive upper bound of Range keeps it out of the final
                        // slot.
                        bonusResults.Insert(UnityEngine.Random.Range(0, bonusResults.Count), new BonusResultEntry(BonusEntryType.DecimalValue, bucketsSizesList.Count));
					}
                }
            }

            return bonusResults;
        }

		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, List<int> bucketsSizesList, List<int> bucketRangeRatios)
		{
			// An oversized bucket is only logged, and generation continues.
			for (int i = 0; i < bucketsSizesList.Count; i++)
			{
				if (bucketsSizesList[i] > maxStripLength)
				{
                    Debug.LogError("bucket size must not be larger than max strip");	
				}
			}

			int bucketNumber = getBucketNumber(bonusWin, bucketRangeRatios);
            List<int> amounts = new List<int>(bucketsSizesList);
            List<int> buckets = new List<int>();
            for (int i = 0; i < amounts.Count; i++)
			{
                buckets.Add(i);
			}


			List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();

			int fillerCount = 0;


			// Filler is counted against maxStripLength minus the chosen bucket's size, which
			// leaves room for all of that bucket. The loop also stops early once the chosen bucket
			// has been drawn out.
			while ((fillerCount < (maxStripLength - bucketsSizesList[bucketNumber])) && (amounts[bucketNumber] != 0))
			{
                int chosenBucket = buckets[UnityEngine.Random.Range(0, buckets.Count)];
                if(bucketNumber != chosenBucket)
                {
                    // A bucket that was not chosen leaves the draw pool while one unit remains, so
                    // it appears at most size-1 times. For example, with sizes [3,4,5] and bucket
                    // 0 chosen, bucket 1 adds at most 3 entries and bucket 2 at most 4.
                    if (amounts[chosenBucket] <= 1)
                    {
                        buckets.Remove(chosenBucket);
                    }
                    else
                    {
                        amounts[chosenBucket]--;
                        bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, chosenBucket));
                        fillerCount++;
                    }
                }
                else
                {
                    // Draws of the chosen bucket are not counted as filler, because its full size
                    // was reserved in the loop bound.
                    amounts[chosenBucket]--;
                    bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, chosenBucket));
                }
			}

			// Any part of the chosen bucket not drawn above is appended here, so the strip holds
			// exactly its size in entries and ends with that bucket when the size is above zero.
			while (amounts[bucketNumber] > 0)
			{
                amounts[bucketNumber]--;
				bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, bucketNumber));
			}

			return bonusResults;
		}

		private void shuffleList<T>(List<T> list)
		{
			// create a random object to shuffle with
			var r = new System.Random();
			int n = list.Count;
			// Fisher–Yates from the back: each position n is swapped with a random index from 0 to
			// n, in place.
			while (n > 1)
			{
				n--;
				int k = r.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		// get the bucket number the score fits into
		private int getBucketNumber(int score, List<int> bucketRangeRatios)
		{
			// The range is worked out in a local, so the fields stay the same from call to call.
			score -= minResult;
			int resultRange = maxResult - minResult;
			int ratioSum = 0;
			for (int i = 0; i < bucketRangeRatios.Count; i++)
			{
				ratioSum += bucketRangeRatios[i];
			}
			// Scores are shifted so minResult maps to 0. Each bucket but the last spans its ratio
			// times ratioWidth values, and the last bucket takes the rest, including the division
			// remainder and scores below zero. For example, a range of 100 with ratios [1,1,2]
			// gives a width of 25: shifted scores 0–24 map to 0, 25–49 map to 1, and all others
			// map to 2. The ratios must sum above zero for this division.
			int ratioWidth = resultRange / ratioSum;

			int rangeStart = 0;
			int rangeEnd;

			for (int i = 0; i < bucketRangeRatios.Count - 1; i++)
			{
				rangeEnd = rangeStart + (bucketRangeRatios[i] * ratioWidth);
				if (rangeStart <= score && score < rangeEnd)
				{
					return i;
				}
				rangeStart = rangeEnd;
			}
			return bucketRangeRatios.Count - 1;
		}

        private bool checkIfContainsAllBucketsInList(List<BonusResultEntry> list, int size)
        {
            bool isContainsAll = true;
            for (int i = 0; i < size; i++)
			{
                if (!list.Exists((BonusResultEntry X) => (int)X.EntryValue == i))
                {
                    isContainsAll = false;
                    break;
                }
			}
            return isContainsAll;
        }

        private List<BonusResultEntry> removeOneKindOfAllBuckets(List<BonusResultEntry> list, int size)
        {
			// Removes only the first entry with each bucket index, working on the list that was
			// passed in, and returns that same list.
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < list.Count; j++)
				{
                    if ((int)list[j].EntryValue == i)
					{
                        list.RemoveAt(j);
                        break;
					}
				}
			}
            return list;
        }
	}
}
