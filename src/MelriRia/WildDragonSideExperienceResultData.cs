/*
 * Result-level marker from the Wild Dragon experience. ExperienceCompleted is true when wilds are
 * placed on reveal and false for a buildup tease.
 */
using UnityEngine;

namespace MelriRia
{
    public class WildDragonSideExperienceResultData : ISideExperienceResultData
    {
        public WildDragonSideExperienceResultData(bool experienceCompleted)
        {
            ExperienceCompleted = experienceCompleted;
        }

        public bool ExperienceCompleted { get; private set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; }
        }
    }
}
