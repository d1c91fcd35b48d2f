/*
 * Decides, per spin, whether the enforce-reel-state side experience produces a win, and only
 * before line wins are displayed. It looks through the result set's side-experience data for an
 * entry typed ENFORCE_REEL_STATE and wraps the result set in an EnforceReelStateSideExperienceWin
 * when one exists. Every other director hook returns null or false, so no win is produced after
 * lines or for a position, and spin-end lines stay enabled.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class EnforceReelStateSideExperienceDirector : ISideExperienceDirector
    {
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ISideExperienceResultData> sideExperienceResults = spinResult.resultSet.GetSideExperiencesResultData();
            // Find returns the first entry whose type matches, or null if none does. The "as" cast
            // also yields null when that entry is not an EnforceReelStateResultData, so both cases
            // fall through to return null.
            EnforceReelStateResultData wildExpandedSideExperienceResult = sideExperienceResults.Find(x => x.type == SideExperienceDataType.ENFORCE_REEL_STATE) as EnforceReelStateResultData;

            if (wildExpandedSideExperienceResult != null)
            {
                // The win carries only the result set; any data the displayer needs must be read
                // from it.
                EnforceReelStateSideExperienceWin res = new EnforceReelStateSideExperienceWin();
                res.resultSet = spinResult.resultSet;
                return res;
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

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }
}
