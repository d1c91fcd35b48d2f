/*
 * Marks a spin as carrying an enforce-reel-state side experience. It reports itself as a
 * side-experience win with a fixed amount of zero, and exposes a public result set for the code
 * that reads it.
 */
using System.Collections.Generic;
namespace MelriRia
{
    public class EnforceReelStateSideExperienceWin : ISideExperienceWin
    {
        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }
        public long getWinAmount()
        {
            return 0;
        }
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get;
            set;
        }

        public ResultSet resultSet;
        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.ENFORCE_REEL_STATE;
        }
    }
}
