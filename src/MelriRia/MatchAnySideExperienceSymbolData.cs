/*
 * Per-symbol record attached to a grid cell that match-any turned into a wild. It keeps the cell's
 * original identifiers and which kind of wild placed it, so later stages can find and show the
 * change.
 */
namespace MelriRia
{
    public class MatchAnySideExperienceSymbolData : ISideExperienceSymbolData
    {
        public enum matchExperienceType
        {
            REGULAR_WILD,
            SPECIAL_WILD,
            /// <summary>
            /// WILD and NORMAL_WILD are aliases with the same value as REGULAR_WILD, so they cannot
            /// be told apart at runtime.
            /// </summary>
            WILD = REGULAR_WILD,
            NORMAL_WILD = REGULAR_WILD
        }

        public string origItemIdentifier;
        public int origSymbolIdentifier;
        /// <summary>
        /// Not set by the constructor; left null here.
        /// </summary>
        public Symbol symbol;
        public Reel reelObject;
        public matchExperienceType experienceType;
        public bool identifierWasChanged;

        public MatchAnySideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, matchExperienceType experienceType)
        {
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;

            this.experienceType = experienceType;

            // Always true for a new record, since records are only created when a cell is
            // converted.
            identifierWasChanged = true;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.MATCH_ANY_EXPERIENCE;
            }
        }
    }
}
