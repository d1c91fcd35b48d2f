/*
 * Published by RewardFromSymbolSideExperience when the symbol threshold is met. It holds the drawn
 * reward, the whole array it was drawn from, the coin amount (0 for a free-spins reward) and, in
 * m_Bet, the bet per line truncated to int.
 */
namespace MelriRia
{
    public class RewardFromSymbolSideExperienceResultData : ISideExperienceResultData
    {
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.REWARD_FROM_SYMBOL; }
        }

        public RewardFromSymbolSideExperience.RewardProperty m_Reward;
        public RewardFromSymbolSideExperience.RewardProperty[] m_AllRewards;
        public long m_WinAmount;

        public int m_Bet {get; set; }

        public RewardFromSymbolSideExperienceResultData(RewardFromSymbolSideExperience.RewardProperty reward, RewardFromSymbolSideExperience.RewardProperty[] allRewards, long winAmount, int bet)
        {
            m_Reward = reward;
            m_AllRewards = allRewards;
            m_WinAmount = winAmount;
            m_Bet = bet;
        }

    }

}
