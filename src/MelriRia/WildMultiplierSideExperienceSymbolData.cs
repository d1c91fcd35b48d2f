/*
 * Record attached to each target symbol with its original identifiers and drawn multiplier;
 * WildMultiplierSideExperience never sets its symbol or reelObject fields.
 */
namespace MelriRia
{
    public class WildMultiplierSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;
        public int origSymbolIdentifier;
        public Symbol symbol;
        public Reel reelObject;
        public long multiplier;

        public WildMultiplierSideExperienceSymbolData()
        {
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; }
        }
    }
}
