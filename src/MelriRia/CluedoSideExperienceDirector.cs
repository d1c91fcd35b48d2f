/*
 * Builds the Cluedo win before lines are shown. It gathers every CLUEDO marker on the symbols
 * within the grid dimensions, plus the spin's CLUEDO result data. The marker list may be empty,
 * since only the result data decides whether a win is returned. The other hooks return null or
 * false, or do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class CluedoSideExperienceDirector : ISideExperienceDirector
    {
		public CluedoSideExperienceDirector () { }
        #region ISideExperienceDirector implementation

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            // These marker objects are the ones ReelCluedoSideExperience fills with Symbol and
            // Reel, and drawWinAnimation reads those fields to place outlines.
            List<ResultSymbolData> resultSymbolData = spinResult.resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
            List<CluedoSideExperienceSymbolData> list = new List<CluedoSideExperienceSymbolData>();
            CluedoSideExperienceResultData resultData = null;
            foreach (ResultSymbolData item in resultSymbolData)
            {
                foreach (ISideExperienceSymbolData symbolData in item.sideExperiences)
                {
                    if (symbolData.type == SideExperienceDataType.CLUEDO)
                    {
                        CluedoSideExperienceSymbolData data = (CluedoSideExperienceSymbolData)symbolData;
                        list.Add(data);
                    }

                }

            }
            // Each matching entry overwrites the previous one, so if several CLUEDO result entries
            // exist, the last one is used.
            foreach (ISideExperienceResultData data in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if (data.type == SideExperienceDataType.CLUEDO)
                {
                    resultData = (CluedoSideExperienceResultData)data;

                }

            }
            // A win is built only when game data is present; marked symbols alone are not enough,
            // as the win needs the game data to be displayed.
            if (resultData != null)
            {
				return new CluedoSideExperienceWin(list, resultData);
            }
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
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

        #endregion
    }
}
