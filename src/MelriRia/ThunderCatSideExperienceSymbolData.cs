/*
 * Per-cell record attached by ThunderCatSideExperience when it rewrites the grid. ShouldExpand
 * marks reels where the feature symbol was found, and the New identifiers hold the feature symbol.
 */
namespace MelriRia
{
    public class ThunderCatSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public ThunderCatSideExperienceSymbolData(bool shouldExpand)
        {
            ShouldExpand = shouldExpand;
        }

        public bool ShouldExpand { get; set; }
        public string NewItemIdentifier { get; set; }
        public int NewSymbolIdentifier { get; set; }
        public Symbol Symbol { get; set; }
        public Reel Reel { get; set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.THUNDERCAT_DATA; }
        }
    }
}
