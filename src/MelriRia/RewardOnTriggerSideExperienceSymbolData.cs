/*
 * Holds a settable reel and symbol for reward-on-trigger data, and always reports type
 * REWARD_ON_TRIGGER.
 */
namespace MelriRia
{
    public class RewardOnTriggerSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public Reel Reel { get; set; }
        public Symbol Symbol { get; set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.REWARD_ON_TRIGGER; }
        }
    }
}
