/*
 * Splits a bonus win into a strip of cells, each a whole number of lowest denominators. Flags pick
 * a fixed length, a length from a minimum up to the maximum, or any length from one to the
 * maximum. Each cell receives a proportional share of units from a random weight, at least one
 * unit, with the last cell taking unassigned units and a later pass trimming overshoot.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class LimitedLengthBonusResultsGenerator : IBonusResultsGenerator
    {
        /// <summary>
        /// Setters only. The fixed-length flag wins when both flags are set, and MinimumLengthStrip
        /// is read only in the minimum-length mode.
        /// </summary>
        public bool isFixedLengthStripRequest { private get; set; }

		public bool isMinLengthStripRequest  { private get; set; }

		public int MinimumLengthStrip { private get; set; }

		public LimitedLengthBonusResultsGenerator()
		{
            isFixedLengthStripRequest = false;
            isMinLengthStripRequest = false;
        }

		public List<BonusResultEntry> GenerateBonusResults(
			int   bonusWin,
			int   maxStripLength,
			int   lowestDenominator)
		{
			// A remainder is only logged; the unit count truncates, so the part of the win below
			// one denominator is dropped.
			if ((bonusWin % lowestDenominator) != 0)
			{
				LogManager.sharedManager.LogError(string.Format("bonus win {0} is not divisible by lowest dinominator {1}", bonusWin, lowestDenominator));
			}

			List<BonusResultEntry> generatedResults = new List<BonusResultEntry>();
			List<int> generatedWeights              = new List<int>();
			Random random                           = new Random();
			int stripLength                         = 0;
			int numberOfNecessaryCells              = bonusWin / lowestDenominator;

			if (numberOfNecessaryCells == 0)
			{
				return generatedResults;
			}

			// A strip never has more cells than units, so each cell can hold one; the clamped
			// minimum is written back to the property.
			maxStripLength        = Math.Min(maxStripLength, numberOfNecessaryCells);
			MinimumLengthStrip    = Math.Min(MinimumLengthStrip, maxStripLength);

			if (isFixedLengthStripRequest)
			{
				stripLength = maxStripLength;
			}
			else if (isMinLengthStripRequest)
			{
				stripLength = random.Next(MinimumLengthStrip, maxStripLength + 1);
			}
			else
			{
				stripLength = (random.Next() % maxStripLength) + 1;
			}

			int sumOfAllWeights = 0;

			for (int i = 0; i < stripLength; ++i)
			{
				int weight = (random.Next() % numberOfNecessaryCells) + 1;
				generatedWeights.Add(weight);
				sumOfAllWeights += weight;
			}

			int remainderOfNecessaryCells = numberOfNecessaryCells;
			int totalBonusWinGenerated    = 0;

			for (int i = 0; (i < stripLength); ++i)
			{
				// Each share rounds down, but never below one unit. Example: 10 units with weights
				// 1, 1 and 18 give 1, 1 and 9 cells, which is 11 units, one more than needed.
				float fraction  = ((float)(generatedWeights[i])) / ((float)sumOfAllWeights);
				int numberCells = (int)(numberOfNecessaryCells * fraction);
				if (numberCells == 0)
				{
					numberCells = 1;
				}
				remainderOfNecessaryCells -= numberCells;
				if ((i == (stripLength - 1)) && (remainderOfNecessaryCells > 0))
				{
					numberCells += remainderOfNecessaryCells;
				}
				int decimalValue          = numberCells * lowestDenominator;
				// A random existing index shuffles the order, and because the index stays below
				// Count, a new entry never lands last.
				int insertionIndex        =  (generatedResults.Count > 0) ? (random.Next() % (generatedResults.Count)) : 0;

				generatedResults.Insert(insertionIndex, new BonusResultEntry(BonusEntryType.DecimalValue, decimalValue));
				totalBonusWinGenerated += decimalValue;
			}

			// Overshoot in units; the example above gives 1.
			int remainder = (totalBonusWinGenerated - bonusWin) / lowestDenominator;

			if (remainder != 0)
			{
				LogManager.sharedManager.Log(string.Format("fix Amount required {0} ", remainder));
				LogManager.sharedManager.Log(string.Format("bonus win is {0} ", bonusWin));
				LogManager.sharedManager.Log(string.Format("calculated win is {0} ", totalBonusWinGenerated));
				
				// The correction is capped: the loop stops once the counter, starting at
				// stripLength squared, reaches zero, leaving any overshoot that is still there.
				int sanityCheckIter = stripLength * stripLength;
				BonusResultEntry newEntry = null;

				if (remainder >= 0)
				{
					while (remainder != 0)
					{
						--sanityCheckIter;
						if (sanityCheckIter == 0)
						{
							break;
						}

						for (int i = 0; (i < stripLength); ++i)
						{
							// Only cells worth at least two denominators lose one, so no cell
							// drops below one denominator; each changed entry moves to the end of
							// the list.
							if (((int)(generatedResults[i].EntryValue) - lowestDenominator) < lowestDenominator)
							{
								continue;
							}
							newEntry = new BonusResultEntry(BonusEntryType.DecimalValue, (int)(generatedResults[i].EntryValue) - lowestDenominator);
							generatedResults.RemoveAt(i);
							generatedResults.Add(newEntry);
							--remainder;
							if (remainder == 0)
							{
								break;
							}
						}
					}
				}
				else
				{
					while (remainder != 0)
					{
						for (int i = 0; (i < stripLength); ++i)
						{

							newEntry = new BonusResultEntry(BonusEntryType.DecimalValue, (int)(generatedResults[i].EntryValue) + lowestDenominator);
							generatedResults.RemoveAt(i);
							generatedResults.Add(newEntry);
							--remainder;
							if (remainder == 0)
							{
								break;
							}
						}
					}
				}
			}

			return generatedResults;
		}
	}
}
