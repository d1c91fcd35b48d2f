/*
 * Outcome of one wild multiplier evaluation: the extra win added above the base win, and the
 * shared multiplier, which is 0 when each target symbol drew its own.
 */
namespace MelriRia
{
    public class WildMultiplierSideExperienceResultData : ISideExperienceResultData
    {
        public bool ExperienceCompleted { get; private set; }

        public long addedWinAmount;
        public long sharedMultiplier;
        
        public WildMultiplierSideExperienceResultData(long sharedMultiplier, long addedWinAmount)
        {
            
            this.addedWinAmount = addedWinAmount;
            this.sharedMultiplier = sharedMultiplier;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; }
        }
    }
}
