/*
 * Result data with no content besides its type, which is always the genie side experience.
 */
using UnityEngine;

namespace MelriRia
{
	public class GenieSideExperienceResultData : ISideExperienceResultData
	{
        public SideExperienceDataType type
        {
            get
            {
				return SideExperienceDataType.GENIE_SIDE_EXPERIENCE;
            }
        }
    }
}
