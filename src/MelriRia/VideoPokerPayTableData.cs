/*
 * Builds a pay table for a video poker theme, mapping each paying hand result to the data for its
 * row. Each call returns a new dictionary, so a caller can change its copy without affecting any
 * other. The jacks-or-better and deuces-wild themes get fixed rows, and every other theme gets an
 * empty dictionary. In every row, the key equals the Result stored in its data, so callers can use
 * either one.
 */
using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// implement Seris data keyed by category, value by result
    /// </summary>
    public static class VideoPokerPayTableData
    {
        /// <summary>
        /// Retrieves the pay table data.
        /// <returns>The pay table data.</returns>
        /// </summary>
        public static Dictionary<ePokerResult, VideoPokerPayTableAttributeData> getPayTableData(eVideoPokerThemes theme)
        {
            Dictionary<ePokerResult, VideoPokerPayTableAttributeData> payTableData = new Dictionary<ePokerResult, VideoPokerPayTableAttributeData>();

            // The Add calls are not in payout order, so a caller that shows rows by size must sort
            // by BetMultiplayer itself.
            switch (theme)
            {
                case eVideoPokerThemes.JACKS_OR_BETTER:
                    // Dictionary.Add throws on a repeated key, so each result may appear only once
                    // per theme.
                    payTableData.Add(ePokerResult.POKER_RESULT_FLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FLUSH, "FLUSH", 6));
                    payTableData.Add(ePokerResult.POKER_RESULT_FOUROFAKIND,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FOUROFAKIND, "FOUR OF A KIND", 25));
                    payTableData.Add(ePokerResult.POKER_RESULT_FULLHOUSE,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FULLHOUSE, "FULL HOUSE", 9));
                    // This is the only paying hand below two pair in this theme, at 1X. Royal
                    // flush tops the table at 250X.
                    payTableData.Add(ePokerResult.POKER_RESULT_JACKORHIGHER,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_JACKORHIGHER, "JACKS OR BETTER", 1));
                    payTableData.Add(ePokerResult.POKER_RESULT_ROYALFLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_ROYALFLUSH, "ROYAL FLUSH", 250));
                    payTableData.Add(ePokerResult.POKER_RESULT_STRAIGHT,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_STRAIGHT, "STRAIGHT", 4));
                    payTableData.Add(ePokerResult.POKER_RESULT_STRAIGHTFLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_STRAIGHTFLUSH, "STRAIGHT FLUSH", 50));
                    payTableData.Add(ePokerResult.POKER_RESULT_THREEOFAKIND,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_THREEOFAKIND, "THREE OF A KIND", 3));
                    payTableData.Add(ePokerResult.POKER_RESULT_TWOPAIR,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_TWOPAIR, "TWO PAIR", 2));
                    break;
                // This theme has no JACKORHIGHER or TWOPAIR row, so indexing the table with those
                // keys throws. Use TryGetValue or ContainsKey for results that may be absent.
                case eVideoPokerThemes.DUCES_WILD:
                    payTableData.Add(ePokerResult.POKER_RESULT_FLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FLUSH, "FLUSH", 2));

                    payTableData.Add(ePokerResult.POKER_RESULT_FOUROFAKIND,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FOUROFAKIND, "FOUR OF A KIND", 5));
                    payTableData.Add(ePokerResult.POKER_RESULT_FULLHOUSE,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FULLHOUSE, "FULL HOUSE", 3));

                    payTableData.Add(ePokerResult.POKER_RESULT_ROYALFLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_ROYALFLUSH, "ROYAL FLUSH", 250));
                    payTableData.Add(ePokerResult.POKER_RESULT_STRAIGHT,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_STRAIGHT, "STRAIGHT", 2));
                    payTableData.Add(ePokerResult.POKER_RESULT_STRAIGHTFLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_STRAIGHTFLUSH, "STRAIGHT FLUSH", 9));
                    // Three of a kind is the lowest paying hand here, at 1X.
                    payTableData.Add(ePokerResult.POKER_RESULT_THREEOFAKIND,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_THREEOFAKIND, "THREE OF A KIND", 1));
               
                    // These three rows exist only in this theme. Four deuces pays 200X, second
                    // only to the natural royal flush at 250X.
                    payTableData.Add(ePokerResult.POKER_RESULT_WILDROYALFLUSH,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_WILDROYALFLUSH, "WILD ROYAL FLUSH", 25));
                    payTableData.Add(ePokerResult.POKER_RESULT_FIVEOFAKIND,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FIVEOFAKIND, "FIVE OF A KIND", 15));
                    payTableData.Add(ePokerResult.POKER_RESULT_FOURDUCES,
                        new VideoPokerPayTableAttributeData(ePokerResult.POKER_RESULT_FOURDUCES, "FOUR DEUCES", 200));
                    break;
                // An unmatched theme falls through to an empty dictionary rather than to null or
                // an exception.
                default:
                    break;
            }

            return payTableData;
        }
    }
}
