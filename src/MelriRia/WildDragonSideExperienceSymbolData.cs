/*
 * Attached to a symbol by the Wild Dragon experience. It records the NORMAL symbol that was turned
 * wild or, for a buildup tease, a randomly chosen NORMAL symbol tied to an existing wild.
 */
using UnityEngine;

namespace MelriRia
{
    public class WildDragonSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;
        public int origSymbolIdentifier;
        public Symbol symbol;

        public WildDragonSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier)
        {
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; }
        }
    }
}
