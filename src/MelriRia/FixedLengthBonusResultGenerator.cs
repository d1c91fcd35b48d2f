/*
 * Splits a bonus win into a requested number of values, each taken from a set of allowed rewards.
 * It starts with one cell per lowest reward, then randomly merges pairs whose sum is itself an
 * allowed reward until the list has the requested length. The reward list is kept in a field
 * because canMerge reads it during merging.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class FixedLengthBonusResultGenerator : IBonusResultsGenerator
    {
        private List<int> possibleRewardsPerItem;

        /// <summary>
        /// This overload gives no results: it logs that the reward set size is required and returns
        /// null.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResults(int bonusWin,int  stripLength,int lowestDenominator)
        {
            LogManager.sharedManager.LogError("fixed length generator needs the size of possible Reward set");
            return null;
        }
        /// <summary>
        /// Builds a doubling reward ladder from the lowest denominator; for example, 10 with four
        /// item types gives 10, 20, 40 and 80.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int stripLength, int lowestDenominator, int numOfItemTypes)
        {
            List<int> possibleRewards=new List<int>();
            possibleRewards.Add(lowestDenominator);
            for (int i = 0; i < numOfItemTypes -1; i++)
            {
                possibleRewards.Add(possibleRewards[i] * 2);
            }
            return GenerateBonusResults(bonusWin,stripLength,possibleRewards);

        }

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int stripLength, List<int> possibleRewardsPerItem)
        {
            int lowestDenominator = possibleRewardsPerItem[0];
            this.possibleRewardsPerItem = possibleRewardsPerItem;

            List<int> resultsAsIntegers = new List<int>();
            // Integer division drops any part of the win below one lowest reward; for example, 95
            // with rewards starting at 10 yields nine cells of 10.
            int numOfItemsForBonus = bonusWin / lowestDenominator;

            for (int i = 0; i < numOfItemsForBonus; i++)
            {
                resultsAsIntegers.Add(lowestDenominator);
            }

            mergeUntilSizeIs(resultsAsIntegers,stripLength);

            List<BonusResultEntry> generateResults = new List<BonusResultEntry>();
            foreach (int result in resultsAsIntegers)
            {
                generateResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, result));

            }
            return generateResults;

        }

        private void mergeUntilSizeIs(List<int>resultsAsIntegers,int size)
        {
            while (resultsAsIntegers.Count !=size)
            {
                // Random index pairs are drawn until a distinct pair with an allowed sum comes up;
                // for example, 10 and 10 merge into 20 when 20 is a reward, and each merge
                // shortens the list by one.
                int randomIndexA = UnityEngine.Random.Range(0, resultsAsIntegers.Count);
                int randomIndexB = UnityEngine.Random.Range(0, resultsAsIntegers.Count);
                if (randomIndexA != randomIndexB && canMerge(resultsAsIntegers[randomIndexA],resultsAsIntegers[randomIndexB]))
                {
                    mergeItemsInIndexes(resultsAsIntegers, randomIndexA, randomIndexB);
                }
            }
        }

        private void mergeItemsInIndexes(List<int>results ,int firstIndex,int secondIndex)
        {
            int firstItem = results[firstIndex];
            int secondItem = results[secondIndex];
            int mergedItem = firstItem + secondItem;
            // Removal is by value, not index; equal values are interchangeable, so the resulting
            // multiset is the same.
            results.Remove(firstItem);
            results.Remove(secondItem);
            results.Add(mergedItem);

        }

        private bool canMerge(int firstResult ,int secondResult)
        {
            return possibleRewardsPerItem.Contains(firstResult + secondResult);

        }
    }

}
