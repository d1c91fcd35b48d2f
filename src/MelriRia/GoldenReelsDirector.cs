/*
 * Side-experience hooks for golden reels, where only the after-lines hook does work. It gathers
 * each result symbol tagged with golden reels data and, when the spin also carries golden reels
 * result data, wraps both in a GoldenReelsWin. The other hooks report no win, keep the spin end
 * lines enabled and add nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class GoldenReelsDirector : ISideExperienceDirector
    {
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            // List Find returns the first entry of that type, or null when there is none; with
            // null, no win is returned even if symbols are tagged.
            ISideExperienceResultData goldenReelsResultData = spinResult.resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.GOLDEN_REELS_DATA);
            List<GoldenReelsSymbolData> triggeringSymbols = new List<GoldenReelsSymbolData>();
            // Symbols are gathered in the order getResultSymbolsListWithinDimensions gives them,
            // and the resulting array may be empty.
            foreach (ResultSymbolData rs in spinResult.resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
            {
                ISideExperienceSymbolData goldenReelsSymbolData = rs.sideExperiences.Find(match => match.type == SideExperienceDataType.GOLDEN_REELS_DATA);
                if (goldenReelsSymbolData != null)
                {
                    triggeringSymbols.Add((GoldenReelsSymbolData)goldenReelsSymbolData);
                }
            }
            if(goldenReelsResultData != null)
            {
                return new GoldenReelsWin((GoldenReelsResultData)goldenReelsResultData, triggeringSymbols.ToArray());
            }
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
           
        }
    }
}
