/*
 * Carries the sticky symbols experience result for a spin: the line win accumulated so far in the
 * run and whether this spin ends it.
 */
namespace MelriRia
{
    public class StickySymbolResultData : ISideExperienceResultData
    {
        public StickySymbolResultData(long accumulated_ling_win, bool last_spin)
        {
            accumulatedLineWin = accumulated_ling_win;
            lastSpin = last_spin;
        }

        public long accumulatedLineWin { get; private set; }
        public bool lastSpin { get; private set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE; }
        }
    }
}
