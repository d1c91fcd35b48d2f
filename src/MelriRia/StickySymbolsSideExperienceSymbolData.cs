/*
 * Per-cell data for the sticky-symbol experience, attached to a result symbol's side-experience
 * list. The constructor sets the flags and grid position. Symbol, reelObject, winAmount and
 * accumulatedExperienceWin keep their defaults (null or 0) until assigned elsewhere. The type
 * property is fixed to STICKY_SYMBOLS_EXPERIENCE, and the director checks it before casting
 * entries to this class.
 */
using UnityEngine;
namespace MelriRia
{
    public class StickySymbolsSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public bool shouldBecomeSticky;
        public Symbol symbol;
        public string symbolName;
        public int originalSymbolId;
        public bool shouldSwapSprite;
        public bool shouldChangeSymbolForAnimation;
        public int row;
        public int column;
        public bool shouldEndExperience;
        public Reel reelObject;
        /// <summary>
        /// The director reads this: with big wins disabled, a value above zero clears the spin's
        /// big-win type.
        /// </summary>
        public long winAmount;
        public long accumulatedExperienceWin;

        public StickySymbolsSideExperienceSymbolData(bool shouldBecomeSticky, string symbolName, int originalId, bool shouldSwapSprite, bool shouldChangeSymbolForAnimation, int row, int column, bool shouldEndExperience)
        {
            this.shouldBecomeSticky = shouldBecomeSticky;
            this.symbolName = symbolName;
            this.originalSymbolId = originalId;
            this.shouldSwapSprite = shouldSwapSprite;
            this.shouldChangeSymbolForAnimation = shouldChangeSymbolForAnimation;
            this.row = row;
            this.column = column;
            this.shouldEndExperience = shouldEndExperience;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE;
            }
        }
    }
}
