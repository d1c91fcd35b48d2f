/*
 * Per-symbol data for the expanded-wild experience. It keeps the symbol's original item and
 * numeric identifiers, its column and whether it is the middle one. The constructor sets only
 * those four, leaving symbol and reel to be assigned from outside.
 */
using UnityEngine;

namespace MelriRia
{
    public class WildExpandedSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;
        public int origSymbolIdentifier;
        public bool isInTheMiddle;
        public Symbol symbol;

        /// <summary>
        /// The column of the symbol
        /// </summary>
        public int column;

        /// <summary>
        /// The reel of the symbol
        /// </summary>
        public Reel reel { get; set; }

        public WildExpandedSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, bool isInTheMiddle, int column)
        {
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
            this.isInTheMiddle = isInTheMiddle;
            this.column = column;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; }
        }
    }
}
