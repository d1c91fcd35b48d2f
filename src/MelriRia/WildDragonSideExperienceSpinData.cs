/*
 * Symbol-level data carrying only the Wild Dragon type tag, with no fields or other state.
 */
using UnityEngine;

namespace MelriRia
{
    public class WildDragonSideExperienceSpinData : ISideExperienceSymbolData
    {
        public WildDragonSideExperienceSpinData()
        {
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; }
        }
    }
}
