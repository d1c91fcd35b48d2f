/*
 * Supplies extra cells to cascade when a spin has no line wins but a jackpot-anchored pattern is
 * present. Each pattern lists grid cells where one must hold JACKPOT and the rest are wildcards,
 * and useFreeSpinsCascade chooses between the base and free-spins sets. shouldCascade runs first
 * and arms a one-shot flag when there are no line wins. getCascadeSymbolsToCascade then re-matches
 * the patterns on the grid it is given, returns every cell of each match and clears the flag.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CascadePatternExtension : ICascadeLogicExtension
    {
        /// <summary>
        /// A pattern cell: x indexes the outer array, y the inner one, and a symbol of "*" matches
        /// any item or an empty cell.
        /// </summary>
        public class CascadePoint
        {
            public CascadePoint(String symbol, int x, int y)
            {
                this.symbol = symbol;
                this.x = x;
                this.y = y;
            }

            public String symbol { get; private set; }
            public int x { get; private set; }
            public int y { get; private set; }
        }

        private List<List<CascadePoint>> cascadePatterns = new List<List<CascadePoint>>();
        private List<List<CascadePoint>> FreeSpinsCascadePatterns = new List<List<CascadePoint>>();
        /// <summary>
        /// Holds the matches from the latest getMatchingPatterns call; shouldCascade clears it and
        /// each match replaces it.
        /// </summary>
        public List<List<CascadePoint>> currentPatternsToCascade = new List<List<CascadePoint>>();

        /// <summary>
        /// Read only in getMatchingPatterns, where true selects FreeSpinsCascadePatterns over
        /// cascadePatterns.
        /// </summary>
        public bool useFreeSpinsCascade = false;
        /// <summary>
        /// Set by shouldCascade and consumed by getCascadeSymbolsToCascade, so the two must be
        /// called in that order for pattern cells to be returned.
        /// </summary>
        private bool shouldCascadeNext = false;

        public CascadePatternExtension()
        {
            // Base patterns: one for each x from 0 to 5, covering that whole inner array with
            // JACKPOT required at y 4.
            cascadePatterns.Add(new List<CascadePoint>{
                new CascadePoint("JACKPOT", 0, 4),
                new CascadePoint("*", 0, 3),
                new CascadePoint("*", 0, 2),
                new CascadePoint("*", 0, 1),
                new CascadePoint("*", 0, 0),
            });

            cascadePatterns.Add(new List<CascadePoint>{
                new CascadePoint("JACKPOT", 1, 4),
                new CascadePoint("*", 1, 3),
                new CascadePoint("*", 1, 2),
                new CascadePoint("*", 1, 1),
                new CascadePoint("*", 1, 0),
            });

            cascadePatterns.Add(new List<CascadePoint>{
                new CascadePoint("JACKPOT", 2, 4),
                new CascadePoint("*", 2, 3),
                new CascadePoint("*", 2, 2),
                new CascadePoint("*", 2, 1),
                new CascadePoint("*", 2, 0),
            });

            cascadePatterns.Add(new List<CascadePoint>{
                new CascadePoint("JACKPOT", 3, 4),
                new CascadePoint("*", 3, 3),
                new CascadePoint("*", 3, 2),
                new CascadePoint("*", 3, 1),
                new CascadePoint("*", 3, 0),
            });

            cascadePatterns.Add(new List<CascadePoint>{
                new CascadePoint("JACKPOT", 4, 4),
                new CascadePoint("*", 4, 3),
                new CascadePoint("*", 4, 2),
                new CascadePoint("*", 4, 1),
                new CascadePoint("*", 4, 0),
            });

            cascadePatterns.Add(new List<CascadePoint>{
                new CascadePoint("JACKPOT", 5, 4),
                new CascadePoint("*", 5, 3),
                new CascadePoint("*", 5, 2),
                new CascadePoint("*", 5, 1),
                new CascadePoint("*", 5, 0),
            });

            // Free-spins patterns pair a JACKPOT cell at y 4, for x from 5 down to 0, with the
            // same 24 wildcard cells.
            var pattern = new List<CascadePoint>{
                new CascadePoint("JACKPOT", 5, 4),
            };

            pattern.AddRange(getBigPatternRange());

            FreeSpinsCascadePatterns.Add(pattern);

            pattern = new List<CascadePoint>{
                new CascadePoint("JACKPOT", 4, 4)
            };

            pattern.AddRange(getBigPatternRange());

            FreeSpinsCascadePatterns.Add(pattern);

            pattern = new List<CascadePoint>{
                new CascadePoint("JACKPOT", 3, 4)
            };

            pattern.AddRange(getBigPatternRange());

            FreeSpinsCascadePatterns.Add(pattern);

            pattern = new List<CascadePoint>{
                new CascadePoint("JACKPOT", 2, 4)
            };

            pattern.AddRange(getBigPatternRange());

            FreeSpinsCascadePatterns.Add(pattern);

            pattern = new List<CascadePoint>{
                new CascadePoint("JACKPOT", 1, 4)
            };

            pattern.AddRange(getBigPatternRange());

            FreeSpinsCascadePatterns.Add(pattern);

            pattern = new List<CascadePoint>{
                new CascadePoint("JACKPOT", 0, 4)
            };

            pattern.AddRange(getBigPatternRange());

            FreeSpinsCascadePatterns.Add(pattern);
        }

        /// <summary>
        /// Returns a fresh list each time: all of y 0 to 2 for x 0 to 5, x 1 to 4 at y 3, and x 2
        /// and 3 at y 4. For the patterns anchored at (2,4) and (3,4) the JACKPOT cell is therefore
        /// listed twice, and CascadingLogic drops the repeat with its Contains check.
        /// </summary>
        private List<CascadePoint> getBigPatternRange()
        {
            return new List<CascadePoint>(){
                new CascadePoint("*", 2, 4),
                new CascadePoint("*", 3, 4),

                new CascadePoint("*", 1, 3),
                new CascadePoint("*", 2, 3),
                new CascadePoint("*", 3, 3),
                new CascadePoint("*", 4, 3),

                new CascadePoint("*", 0, 2),
                new CascadePoint("*", 1, 2),
                new CascadePoint("*", 2, 2),
                new CascadePoint("*", 3, 2),
                new CascadePoint("*", 4, 2),
                new CascadePoint("*", 5, 2),

                new CascadePoint("*", 0, 1),
                new CascadePoint("*", 1, 1),
                new CascadePoint("*", 2, 1),
                new CascadePoint("*", 3, 1),
                new CascadePoint("*", 4, 1),
                new CascadePoint("*", 5, 1),

                new CascadePoint("*", 0, 0),
                new CascadePoint("*", 1, 0),
                new CascadePoint("*", 2, 0),
                new CascadePoint("*", 3, 0),
                new CascadePoint("*", 4, 0),
                new CascadePoint("*", 5, 0),
            };
        }


        public bool shouldCascade(CascadingSpinResult results)
        {
            shouldCascadeNext = false;
            currentPatternsToCascade.Clear();

            // With line wins present the flag stays false, so a line-win collapse removes no
            // pattern cells.
            if (results.lineWinsList.Count == 0)
            {
                var patterns = getMatchingPatterns(results.resultSet.actualSymbols);

                // The flag is armed even when nothing matched; getCascadeSymbolsToCascade then
                // finds no pattern and returns an empty list.
                shouldCascadeNext = true;

                return patterns.Count >= 1;
            }

            return false;
        }

        public List<Vector2> getCascadeSymbolsToCascade(ResultSymbolData[][] resultSet)
        {
            if (shouldCascadeNext)
            {
                // Matching is redone on the grid passed in here rather than reused from
                // shouldCascade, which read results.resultSet.actualSymbols.
                var patterns = getMatchingPatterns(resultSet);

                var combinations = new List<Vector2>();

                foreach (var points in patterns)
                {
                    foreach (var point in points)
                    {
                        combinations.Add(new Vector2(point.x, point.y));
                    }
                }

                // Clearing the flag makes the result one-shot: a second call without a new
                // shouldCascade returns an empty list.
                shouldCascadeNext = false;

                return combinations;
            }

            return new List<Vector2>();
        }

        public List<List<CascadePoint>> getMatchingPatterns(ResultSymbolData[][] resultSet)
        {
            // Clear also empties the list handed out by the previous call before a new list
            // replaces it.
            currentPatternsToCascade.Clear();
            currentPatternsToCascade = new List<List<CascadePoint>>();

            var patternsToUse = cascadePatterns;

            if (useFreeSpinsCascade)
            {
                patternsToUse = FreeSpinsCascadePatterns;
            }

            foreach (List<CascadePoint> pattern in patternsToUse)
            {
                Boolean shouldCascade = true;
                // A failing cell does not end the loop; every cell is still checked, and only a
                // pattern with no failing cell is kept.
                foreach (CascadePoint point in pattern)
                {
                    // An empty wildcard cell does not block, but an empty jackpot cell fails the
                    // pattern.
                    if (null == resultSet[point.x][point.y])
                    {
                        if (point.symbol != "*")
                        {
                            shouldCascade = false;
                        }
                        continue;
                    }

                    // A non-wildcard cell matches only when itemIdentifier equals the pattern
                    // symbol exactly.
                    if (point.symbol != "*" &&
                       !resultSet[point.x][point.y].itemIdentifier.Equals(point.symbol))
                    {
                        shouldCascade = false;
                    }
                }

                if (shouldCascade)
                {
                    currentPatternsToCascade.Add(pattern);
                }
            }

            return currentPatternsToCascade;
        }
    }
}
