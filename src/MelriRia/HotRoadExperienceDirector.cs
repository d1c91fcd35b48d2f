/*
 * Builds hot road wins from the result set's side-experience result data rather than from symbols.
 * getExperienceWinForPosition picks the first HOT_ROAD_DATA entry whose WinPosition matches the
 * requested position and wraps it in a HotRoadExperienceWin. addExperienceDataToWin attaches all
 * HOT_ROAD_DATA entries to a given win. The before-line and after-line hooks yield no win.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class HotRoadExperienceDirector : ISideExperienceDirector
	{
		public HotRoadExperienceDirector()
		{

		}

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {            
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {

           List<ISideExperienceResultData> resultsData = spinResult.resultSet.GetSideExperiencesResultData();

            // FindAll returns an empty list rather than null when nothing matches, so the loop
            // then runs zero times and null is returned.
            List<ISideExperienceResultData> list = resultsData.FindAll(delegate(ISideExperienceResultData x)
            {
                return x.type == SideExperienceDataType.HOT_ROAD_DATA;

            });

            HotRoadExperienceResultData resultData = null;
            if (list != null && list.Count > 0)
            {
                foreach (ISideExperienceResultData sideExperienceResultData in list)
                {
                    HotRoadExperienceResultData hotRoadExperienceResultData =
                        (sideExperienceResultData as HotRoadExperienceResultData);

                    // Only the first entry for the position is used; later entries with the same
                    // position are ignored.
                    if (hotRoadExperienceResultData.WinPosition == winPosition)
                    {
                        resultData = hotRoadExperienceResultData;
                        break;
                    }
                }
            }

            if (resultData != null && resultData.WinPosition == winPosition)
            {
                return new HotRoadExperienceWin(resultData);
            }

            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            List<ISideExperienceResultData> resultsData = spinResult.resultSet.GetSideExperiencesResultData();
            // Replaces whatever list the win had, so a spin without hot road data leaves the win
            // with an empty list, not null.
            win.SideExperienceResultData = new List<ISideExperienceResultData>();

            foreach (ISideExperienceResultData sideExperienceResultData in resultsData)
            {
                // The null check skips empty slots before their type is read.
                if(sideExperienceResultData != null && sideExperienceResultData.type == SideExperienceDataType.HOT_ROAD_DATA)
                {
                    win.SideExperienceResultData.Add(sideExperienceResultData);
                }
            }

        }


        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

    }
}
