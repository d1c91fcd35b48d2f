/*
 * Result data flag that records whether the symbols reward was triggered by a free-spins reward.
 */
namespace MelriRia{
	public class SymbolsRewardFreeSpinsData : ISideExperienceResultData{
		public SymbolsRewardFreeSpinsData(bool wasTriggeredByFreeSpinsReward){
			wasTriggerdByFreeSpinsReward = wasTriggeredByFreeSpinsReward;
		}
		
		public bool wasTriggerdByFreeSpinsReward { get; private set; }
		
		public SideExperienceDataType type {
			get{
				return SideExperienceDataType.SYMBOLS_REWARD_FREE_SPINS;
			}
		}
	}
}
