/*
 * Builds the Night of the Wolf win for a spin. When asked for the before-spin-end or
 * before-line-display position, it collects every per-symbol Night of the Wolf entry from the
 * result symbols and pairs them with the spin's Night of the Wolf result data. Other positions,
 * and the after-lines hook, return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class NightOfTheWolfSideExperienceDirector : ISideExperienceDirector
    {
        /*
			These methods should analyze the spinResult for data regarding itself and return a specified IWin
		*/
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            // Delegates with BEFORE_LINE_DISPLAY, so it returns the same win as asking for that
            // position directly.
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            // For these two positions a win is always created, even when no symbol carries Night
            // of the Wolf data and the list is empty.
            if(winPosition == SideExperienceWinPosition.BEFORE_SPIN_END || winPosition == SideExperienceWinPosition.BEFORE_LINE_DISPLAY)
            {
                List<ResultSymbolData> symbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
                List<NightOfTheWolfSideExperienceSymbolData> wolfSymbolsList = new List<NightOfTheWolfSideExperienceSymbolData>();

                foreach(ResultSymbolData item in symbolsList)
                {
                    // A symbol may carry several side-experience entries; every entry with the
                    // Night of the Wolf tag is added, so one symbol can add more than one item.
                    foreach (ISideExperienceSymbolData sideExperienceInformation in item.sideExperiences)
                    {
                        if(sideExperienceInformation.type == SideExperienceDataType.NIGHT_OF_THE_WOLF)
                        {
                            // The explicit cast relies on the type tag matching the class; an
                            // entry with this tag but another class throws InvalidCastException.
                            NightOfTheWolfSideExperienceSymbolData nightOfTheWolfData = (NightOfTheWolfSideExperienceSymbolData)sideExperienceInformation;
                            wolfSymbolsList.Add(nightOfTheWolfData);
                        }
                    }
                }

                // This fresh instance is the fallback when the result set has no Night of the Wolf
                // entry, so the win never gets null result data.
                NightOfTheWolfSideExperienceResultData nightOfTheWolfResultData = new NightOfTheWolfSideExperienceResultData();
                foreach (ISideExperienceResultData item in spinResult.resultSet.GetSideExperiencesResultData())
                {
                    if(item.type == SideExperienceDataType.NIGHT_OF_THE_WOLF)
                    {
                        nightOfTheWolfResultData = (NightOfTheWolfSideExperienceResultData)item;
                        // Only the first tagged result entry is used.
                        break;
                    }
                }

                IWin returnWin = new NightOfTheWolfSideExperienceWin(wolfSymbolsList, nightOfTheWolfResultData, winPosition);

                return returnWin;
            }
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
