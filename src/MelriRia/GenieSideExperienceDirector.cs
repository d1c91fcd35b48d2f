/*
 * Before paylines are shown, scans the spin result's symbols for genie side-experience entries.
 * When at least one entry is flagged for change, it wraps them in a GenieSideExperienceWin that
 * carries the spin's side-experience win amount. The other director hooks yield no win or extra
 * data, and spin-end lines stay enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class GenieSideExperienceDirector : ISideExperienceDirector
	{
		public GenieSideExperienceDirector()
		{

		}

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {            
            List<ResultSymbolData> resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<GenieSideExperienceSymbolData> symbolsToChanges = new List<GenieSideExperienceSymbolData>();
            List<GenieSideExperienceSymbolData> allSymbolsSideExperienceData = new List<GenieSideExperienceSymbolData>();
            foreach (ResultSymbolData symbolData in resultSymbolsList)
            {
                foreach (ISideExperienceSymbolData sideExperienceSymbolData in symbolData.sideExperiences)
                {
                    // The type check guards the cast; entries of other side experiences on the
                    // same symbol are skipped.
                    if (sideExperienceSymbolData.type == MelriRia.SideExperienceDataType.GENIE_SIDE_EXPERIENCE)
                    {
                        GenieSideExperienceSymbolData genieSideExperienceSymbolData = (GenieSideExperienceSymbolData)
                            sideExperienceSymbolData;

                        // Every genie entry goes to the full list, which the displayer passes to
                        // the animation as all genie symbols, while only flagged entries go to the
                        // change list.
                        allSymbolsSideExperienceData.Add(genieSideExperienceSymbolData);
                        if (genieSideExperienceSymbolData.IsNeedsToBeChanged)
                        {
                            symbolsToChanges.Add(genieSideExperienceSymbolData);
                        }
                    }
                }
            }

            // Genie entries with none flagged produce no win: three genie symbols all with
            // IsNeedsToBeChanged false return null.
            if (symbolsToChanges.Count > 0)
            {
                return new GenieSideExperienceWin(spinResult.sideExperincesWins, symbolsToChanges, allSymbolsSideExperienceData);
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
    }
}
