/*
 * Carries reward-on-trigger result data from director to displayer. The win amount is read from
 * that data's RewardAmount on each call, and SideExperienceResultData stays null unless a caller
 * assigns it.
 */
using System.Collections.Generic;
namespace MelriRia
{
    public class RewardOnTriggerSideExperienceWin : ISideExperienceWin
    {
        RewardOnTriggerSideExperience.RewardItem m_Reward;
        public RewardOnTriggerSideExperienceResultData m_Data;
        int m_winAmount;
        public RewardOnTriggerSideExperienceWin(RewardOnTriggerSideExperienceResultData data)
        {
            m_Data = data;
        }
        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }
        public long getWinAmount()
        {
            return m_Data.RewardAmount;
        }
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get;
            set;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.REWARD_ON_TRIGGER_WIN;
        }
    }
}
