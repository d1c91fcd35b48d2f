/*
 * Result record added by ThunderCatSideExperience. ShouldAnimateReels is true when a scatter
 * starts free spins and picks the feature symbol, and false when the reels are rewritten with it.
 */
namespace MelriRia
{
    public class ThunderCatSideExperienceResultData : ISideExperienceResultData
    {
        public ThunderCatSideExperienceResultData(bool shouldAnimateReels, OddsData.SYMBOLS m_FeatureSymbol)
        {
            ShouldAnimateReels = shouldAnimateReels;
            FeatureSymbol = m_FeatureSymbol;
        }

        public bool ShouldAnimateReels { get; set; }
        public OddsData.SYMBOLS FeatureSymbol { get; set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.THUNDERCAT_DATA; }
        }
    }
}
