/*
 * During spin result building, gathers every match-any record on the result symbols into a single
 * side experience win, which the displayer later animates. No win is produced when no symbol
 * carries such a record. The remaining director hooks return nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class MatchAnySideExperienceDirector : ISideExperienceDirector
    {
        public MatchAnySideExperienceDirector()
        { }

        /// <summary>
        /// Scans every result symbol and keeps each record whose type is MATCH_ANY_EXPERIENCE. The
        /// cast is valid because MatchAnySideExperienceSymbolData is the type that reports this
        /// data type.
        /// </summary>
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            //calculate side wins
            var symbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

            // filter side experience data ( WILD )
            List<MatchAnySideExperienceSymbolData> matchResults = new List<MatchAnySideExperienceSymbolData>();

            foreach (ResultSymbolData symbol in symbols)
            {
                foreach (ISideExperienceSymbolData sideExperience in symbol.sideExperiences)
                {
                    if (sideExperience.type == SideExperienceDataType.MATCH_ANY_EXPERIENCE)
                    {
                        var tmp = (MatchAnySideExperienceSymbolData)sideExperience;
                        matchResults.Add(tmp);
                    }
                }
            }

            if (matchResults.Count > 0)
            {
                // The win amount is the spin's total side experience wins, not a value computed
                // from the records.
                return new MatchAnySideExperienceWin(spinResult.sideExperincesWins, matchResults);
            }

            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinAfterSpecialSymbolsDisplayed(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }
}
