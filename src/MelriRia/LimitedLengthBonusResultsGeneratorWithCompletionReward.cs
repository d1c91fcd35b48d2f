/*
 * Wraps the limited-length generator, choosing the strip length from the size of the win and then
 * sorting the cells in ascending order. A random roll decides completion, with odds that depend on
 * where the win falls against fractions of the shared maximum multiplier.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class LimitedLengthBonusResultsGeneratorWithCompletionReward : IBonusResultsGenerator
    {

        private Random rand;
        private const int GAME_COMPLETION_ODDS = 12;
        private const int GAME_COMPLETION_ODDS_WITH_LOW_BONUS_SCORE = 20;
        private const int GAME_COMPLETION_ODDS_WITH_HIGH_BONUS_SCORE = 2;

        public LimitedLengthBonusResultsGeneratorWithCompletionReward()
        {
            rand = new Random();
        }

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {

            // With the constant at 625, wins below 187.5 count as low and wins above 500 as high.
            bool getsLowScore = (float)BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.3  > bonusWin;
            bool getsHighScore = (float)BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.8 < bonusWin ;
            int oddsOfWinningCompletedGame = 0;

            if (getsLowScore)
            {
                oddsOfWinningCompletedGame = GAME_COMPLETION_ODDS_WITH_LOW_BONUS_SCORE;
            }
            else if (getsHighScore)
            {
                oddsOfWinningCompletedGame = GAME_COMPLETION_ODDS_WITH_HIGH_BONUS_SCORE;
            }
            else
            {
                oddsOfWinningCompletedGame = GAME_COMPLETION_ODDS;

            }

            // Next excludes its upper bound, so completion has a one-in-odds chance: 1 in 20 for
            // low wins, 1 in 2 for high wins and 1 in 12 otherwise.
            bool gameCompleted = rand.Next(0, oddsOfWinningCompletedGame) == 0;

            int stripLength = 0;
            int maximumNumberOfNecessaryCells = bonusWin / lowestDenominator;

            // Completion asks for maxStripLength plus one. High wins draw a length from half the
            // maximum plus one up to the maximum minus one, low wins from 1 to the maximum minus
            // two, and others from 3 to the maximum minus one. Each range must not be inverted, or
            // Next throws.
            if (gameCompleted)
            {
                stripLength = maxStripLength + 1;
            }
            else if(getsHighScore)
            {
                stripLength = rand.Next(maxStripLength / 2 + 1, maxStripLength);
            }
            else if (getsLowScore)
            {
                stripLength = rand.Next(1, maxStripLength - 1);
            }
            else
            {
                stripLength = rand.Next(3, maxStripLength );
            }

            // Example: with a maximum of 8 and 8 units, completion asks for 9, clipping lowers it
            // to 8, and the equality step lowers it to 7.
            if (stripLength > maximumNumberOfNecessaryCells)
            {
                stripLength = maximumNumberOfNecessaryCells;
            }

            if (stripLength == maxStripLength)
            {
                stripLength -= 1;
            }

            LimitedLengthBonusResultsGenerator resultGenerator = new LimitedLengthBonusResultsGenerator();
            // The inner generator uses exactly this length, which it still clamps to the unit
            // count.
            resultGenerator.isFixedLengthStripRequest = true;
            List<BonusResultEntry> results = resultGenerator.GenerateBonusResults(bonusWin, stripLength, lowestDenominator);

            return orderResultListInIncreasingOrder(results);
        }

        /// <summary>
        /// Bubble sort on a copy, comparing int values; the strict comparison keeps ties in their
        /// original order.
        /// </summary>
        private List<BonusResultEntry> orderResultListInIncreasingOrder(List<BonusResultEntry> unOrderedResults)
        {
            BonusResultEntry[] unOrderedResultsArray = unOrderedResults.ToArray();
            BonusResultEntry temp = null;

            for (int write = 0; write < unOrderedResultsArray.Length; write++)
            {
                for (int sort = 0; sort < unOrderedResultsArray.Length - 1; sort++)
                {
                    if ((int)unOrderedResultsArray[sort].EntryValue > (int)unOrderedResultsArray[sort + 1].EntryValue)
                    {
                        temp = unOrderedResultsArray[sort + 1];
                        unOrderedResultsArray[sort + 1] = unOrderedResultsArray[sort];
                        unOrderedResultsArray[sort] = temp;
                    }
                }
            }

            List<BonusResultEntry> orderedResults = new List<BonusResultEntry>();

            for (int i = 0; i < unOrderedResultsArray.Length; i++)
            {
                orderedResults.Add(unOrderedResultsArray[i]);
            }

            return orderedResults;
        }

    }

}
