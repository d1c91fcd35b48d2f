/*
 * Builds bonus strips of any length from a list of item values, aiming their sum at bonusWin and
 * using AGAIN and X2 markers. GenerateBonusResult draws without replacement and refills its pool
 * on AGAIN, while GenerateBonusResultWithRepetitions draws with replacement.
 * GenerateBonusResultWithX2Item may add doubled values to the pool, build the strip through
 * GenerateBonusResultWithRepetitions, and place an X2 marker. It then moves entries to the side of
 * X2 they belong on and inserts AGAIN markers so no long run passes without one. The overload
 * taking a max length only logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class UnlimitedLengthWithInventoryBonusResultsGenerator : IBonusResultsGenerator
	{
        public UnlimitedLengthWithInventoryBonusResultsGenerator() : base()
        { }

		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
		{
            LogManager.sharedManager.LogError("unlimited length result generator cannot generate a strip with max length");
			return null;
		}

        /// <summary>
        /// Draws items without replacement until the win is used up exactly, or until what is left
        /// is smaller than every item. AGAIN refills the pool, either when it is empty or at random
        /// with odds of 1 in 2*items.Count.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResult(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();

            int winSum = bonusWin;
            List<int> itemsLeft = new List<int>(items);

            // Ends when winSum hits zero exactly, or when no item fits what is left of it; that
            // remainder is then not drawn.
            while (winSum != 0 && items.Exists(item => item <= winSum))
            {
                // The loop test checks the full items list, not itemsLeft, so it can keep going
                // when nothing left in the pool fits. Such draws add nothing, and only the AGAIN
                // refill below brings a fitting item back.
                int ranomlyChoosedIndex = UnityEngine.Random.Range(0, itemsLeft.Count);
                int randomlyChoosedValue = itemsLeft[ranomlyChoosedIndex];

                if (randomlyChoosedValue <= winSum)
                {
                    winSum -= randomlyChoosedValue;

                    // Removing the chosen index is what makes each pass over the pool draw without
                    // replacement.
                    itemsLeft.RemoveAt(ranomlyChoosedIndex);
                    bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, randomlyChoosedValue));
                }

                // This check runs after every draw, whether or not the value fitted, so AGAIN can
                // follow a draw that added nothing.
                if (itemsLeft.Count == 0 || UnityEngine.Random.Range(0, items.Count * 2) == 0)
                {
                    bonusResults.Add(new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));
                    itemsLeft = new List<int>(items);
                }
            }

            return bonusResults;
        }

        //returns a bonus result list whose length is not limited
        public List<BonusResultEntry> GenerateBonusResultWithRepetitions(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> bonusResults = new List<BonusResultEntry>();

            int winSum = bonusWin;
            List<int> itemsLeft = new List<int>(items);

            // Ends at an exact sum, or when no item that can be picked (all but the last) fits
            // what is left of the win; that remainder is then not drawn.
            while (winSum != 0 && itemsLeft.FindIndex(0, Math.Max(itemsLeft.Count - 1, 1), item => item <= winSum) >= 0)
            {
                // Unity's int Range excludes its upper bound, so the last item is never drawn.
                // Items are not removed from the pool, so values can repeat.
                int ranomlyChoosedIndex = UnityEngine.Random.Range(0, itemsLeft.Count - 1);
                int randomlyChoosedValue = itemsLeft[ranomlyChoosedIndex];

                // A value larger than what remains is skipped, and the loop draws again.
                if (randomlyChoosedValue <= winSum)
                {
                    winSum -= randomlyChoosedValue;

                    bonusResults.Add(new BonusResultEntry(BonusEntryType.DecimalValue, randomlyChoosedValue));
                }
            }
			return bonusResults;
        }


        public List<BonusResultEntry> GenerateBonusResultWithX2Item(int bonusWin, List<int> items, int numberOfElementsOnScreen)
        {
			int numberOfX2ElementsOnScreen = 1;

            int scrollTimes = 1;
            // X2 is used on a 1 in numberOfElementsOnScreen draw.
            bool hasX2 = UnityEngine.Random.Range(0, numberOfElementsOnScreen) == 0;
            List<BonusResultEntry> bonusResult;

            List<int> itemsLeft = new List<int>();
            itemsLeft.AddRange(items);

            if (hasX2)
            {
				List<int> doubleValues = new List<int>();

                List<int> onlyDoublableValues = new List<int>();
                List<int> onlyDoubleValues = new List<int>();


				for (int i = 0; i < itemsLeft.Count; i++)
				{
                    int currValue = itemsLeft[i];
					doubleValues.Add(currValue * 2);
				}
				// Values found only in the base list must come before X2, and values found only
				// among the doubles must come after it. Values in both lists may sit on either
				// side. For example, items [1,2,3] give doubles [2,4,6], so 1 and 3 go before X2,
				// 4 and 6 go after it, and 2 can go either way.
				onlyDoublableValues = excludeValuesFromArray(itemsLeft, doubleValues);
                onlyDoubleValues = excludeValuesFromArray(doubleValues, itemsLeft);

				// The pool now holds each item and its double, so a value in both lists, such as 2
				// above, is present twice.
				itemsLeft.AddRange(doubleValues);

				bonusResult = GenerateBonusResultWithRepetitions(bonusWin, itemsLeft);
                int x2Index = UnityEngine.Random.Range(0, bonusResult.Count - 1);
                bonusResult.Insert(x2Index, new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.X2));

                bool isDone = false;
                    // Each pass moves at most one misplaced entry from each side, adjusting
                    // x2Index for the shift. The loop rescans until a pass moves nothing.
                    while(!isDone) //loop until all items doublable are in their correct order
				{


                    isDone = true;
					for (int i = 0; i < x2Index; i++)
					{
                        var item = bonusResult[i];
                        if(item.EntryType == BonusEntryType.DecimalValue)
						{
                            int itemInt = (int)item.EntryValue;
                            //this item needs to be after x2 item index
                            if(onlyDoubleValues.Contains(itemInt))
							{
                                isDone = false;

                                // The entry sits before X2, so removing it moves X2 down one
                                // place. The entry is then reinserted somewhere after X2.
                                bonusResult.RemoveAt(i);
                                --x2Index;

                                int newLocForItem = UnityEngine.Random.Range(x2Index + 1, bonusResult.Count - 1);
                                bonusResult.Insert(newLocForItem, item);
                                break;
							}
						}

					}
					for (int i = x2Index; i < bonusResult.Count; i++)
					{
                        var item = bonusResult[i];
						if (item.EntryType == BonusEntryType.DecimalValue)
						{
                            int itemInt = (int)item.EntryValue;
                            //this item needs to be before x2 item index
                            if (onlyDoublableValues.Contains(itemInt))
							{
                                isDone = false;

								bonusResult.RemoveAt(i);
								++x2Index;

                                if (x2Index == bonusResult.Count - 1)
								{
									bonusResult.Insert(x2Index - 1, item);
								}
								else if(x2Index == 0)
								{
									bonusResult.Insert(0, item);
								}
								else
								{
									
									int newLocForItem = UnityEngine.Random.Range(0, x2Index - 1);
									bonusResult.Insert(newLocForItem, item);
								}
                                break;
							}


						}

					}
                    
				}
            }
            else
            {
				bonusResult = GenerateBonusResultWithRepetitions(bonusWin, itemsLeft);
            }

            //scroll occurencies
            int lastScrollingIndex = 0;
            int scrollingItemCount = 0;
            for (int i = 0; i < bonusResult.Count; i++)
            {
                var item = bonusResult[i];
                if (item.EntryType == BonusEntryType.EnumValue && (int)item.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
				{
                    lastScrollingIndex = i;
				}
                // Each position has a 1 in 2*numberOfElementsOnScreen chance of an AGAIN. An AGAIN
                // is forced once the position is numberOfElementsOnScreen minus 2 past the last
                // AGAIN or the start, which is 3 positions when 5 elements are on screen.
                bool isScrollOccurance = UnityEngine.Random.Range(0, numberOfElementsOnScreen * 2) == 0;
                int itemDistFromLastScrollingIndex = i - lastScrollingIndex;
                int maxRemainingItemToBeSquezzedOnPage = numberOfElementsOnScreen - numberOfX2ElementsOnScreen - scrollTimes;
                if(maxRemainingItemToBeSquezzedOnPage <= itemDistFromLastScrollingIndex)
				{
                    isScrollOccurance = true;
				}



                if (isScrollOccurance)
                {
                    // Inserting at i pushes the current entry to i+1, where the next pass checks
                    // it, so it is not skipped.
                    bonusResult.Insert(i, new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));

                    ++scrollingItemCount;
                    lastScrollingIndex = i;
                }
            }

            return bonusResult;
        }

        private List<int> excludeValuesFromArray(List<int> fromArray, List<int> excludedValues)
        {
            List<int> result = new List<int>();
			for (int i = 0; i < fromArray.Count; i++)
			{
                // Keeps the order of fromArray and any duplicates in it, dropping every value that
                // appears in excludedValues.
                int currValue = fromArray[i];
                if(!excludedValues.Contains(currValue))
				{
                    result.Add(fromArray[i]);
				}
			}
            return result;
        }


        private void printResultValueToScreen(List<BonusResultEntry> results)
        {
			// Builds one multi-line string with the type and value of every entry and logs it in a
			// single call.
			string printText = String.Format("Results :\n");
			for (int i = 0; i < results.Count; i++)
			{
				printText += String.Format("entry type: {0}, entry value: {1}\n", results[i].EntryType, results[i].EntryValue);

			}
			LogManager.sharedManager.Log(printText);
		}

	}

}
