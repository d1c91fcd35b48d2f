/*
 * Result data for the reward-on-trigger experience, in two forms. When respins start, it carries
 * the tagged symbols and sets experienceTriggeredForFirstTime from the caller. When a reward is
 * drawn, it carries the reward and its coin amount, with the flag false. Properties the chosen
 * constructor skips keep their defaults.
 */
namespace MelriRia
{
    using System.Collections.Generic;

    public class RewardOnTriggerSideExperienceResultData : ISideExperienceResultData
    {
        public RewardOnTriggerSideExperienceResultData(RewardOnTriggerSideExperience.RewardItem reward, long rewardAmount)
        {
            Reward = reward;
            RewardAmount = rewardAmount;  
            experienceTriggeredForFirstTime = false;
        }

        public RewardOnTriggerSideExperienceResultData(bool experienceStarted, List<RewardOnTriggerSideExperienceSymbolData> symbols)
        {
            experienceTriggeredForFirstTime = experienceStarted; 
            Symbols = symbols;
        }

        public RewardOnTriggerSideExperience.RewardItem Reward { get; set; }

		public List<RewardOnTriggerSideExperienceSymbolData> Symbols { get; set; }

		public bool experienceTriggeredForFirstTime { get; set; }
        public long RewardAmount { get; set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.REWARD_ON_TRIGGER; }
        }
    }
}
