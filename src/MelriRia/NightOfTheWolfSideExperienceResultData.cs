/*
 * Per-spin bar state for the wolf feature: a flag for the last free spin, the bar value and
 * progress, and the reward, pick count and multiplier when the bar completes.
 */
using UnityEngine;

namespace MelriRia
{
    public class NightOfTheWolfSideExperienceResultData : ISideExperienceResultData
    {
		public bool isLastFreeSpin;
		public float collectValue;
        public int barProgression;

		//spin result
        public long spinReward;
        public int numberOfPicks;
        public int pickingMultiplier;

        public bool shouldDisableBar;
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.NIGHT_OF_THE_WOLF; }
        }
    }
}
