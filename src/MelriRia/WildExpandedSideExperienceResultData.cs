/*
 * Result-level data tagged with the expanded-wild type. Its column list starts empty, and
 * ExperienceCompleted has a private setter that no member here calls, so it stays false.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class WildExpandedSideExperienceResultData : ISideExperienceResultData
    {
        private ArrayList m_ColumnsToChange;

        public WildExpandedSideExperienceResultData()
        {
            m_ColumnsToChange = new ArrayList();
        }

        public bool ExperienceCompleted { get; private set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; }
        }
    }
}
