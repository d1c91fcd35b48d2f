/*
 * Scans a spin's result symbols for all-ways-wild side-experience markers. When it finds any, it
 * wraps them, together with the spin's side-experience win total, into an
 * AllwaysWildSideExperienceWin before lines are shown. Every other director hook returns null or
 * false, or does nothing, so this experience only contributes at the before-line-display stage.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class AllwaysWildSideExperienceDirector : ISideExperienceDirector
    {
		public AllwaysWildSideExperienceDirector () { }
        #region ISideExperienceDirector implementation

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
            
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            // The symbols come from getResultSymbolsList, not from the
            // getResultSymbolsListWithinDimensions call that the bunny-hop and Cluedo directors
            // use.
            List<ResultSymbolData> resultSymbolData = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<AllWaysWildSideExperienceSymbolData> list = new List<AllWaysWildSideExperienceSymbolData>();
            foreach (ResultSymbolData item in resultSymbolData)
            {
                foreach (ISideExperienceSymbolData symbolData in item.sideExperiences)
                {
                    // A symbol can carry several side-experience entries. Only entries typed
                    // ALL_WAYS_WILD_EXPERIENCE are cast and kept, so the cast below only ever sees
                    // matching entries.
                    if (symbolData.type == SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE)
                    {
                        AllWaysWildSideExperienceSymbolData data = (AllWaysWildSideExperienceSymbolData)symbolData;
                        list.Add(data);
                    }
                }
            }
            // No markers means no win, and null tells the caller there is nothing to show at this
            // stage. The amount comes from spinResult.sideExperincesWins, not from the markers
            // themselves.
            if (list.Count > 0)
            {
                return new AllwaysWildSideExperienceWin(spinResult.sideExperincesWins, list);
            }
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        #endregion
    }
}
