/*
 * Side-experience symbol data tagged TORNADO_MIDDLE_SYMBOL_DATA that keeps a cell's original
 * symbol and item identifiers plus a sticky-transition flag.
 */
namespace MelriRia
{
    public class TornadoSlotsMiddleSymbolData : ISideExperienceSymbolData
    {
        //original reel info:
        public int originalSymbolIdentifier;
        public string originalItemIdentifier;
        public bool shouldRunStickyTransition;

        /// <summary>
        /// Takes the symbol identifier first, then the item identifier; the sticky-transition flag
        /// is false unless passed.
        /// </summary>
        public TornadoSlotsMiddleSymbolData(int originalSymbolIdentifier, string originalItemIdentifier, bool runStickyTransition = false)
        {
            this.originalItemIdentifier = originalItemIdentifier;
            this.originalSymbolIdentifier = originalSymbolIdentifier;
            this.shouldRunStickyTransition = runStickyTransition;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TORNADO_MIDDLE_SYMBOL_DATA; }
        }
    }
}
