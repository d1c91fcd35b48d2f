/*
 * Per-symbol side-experience data that carries a fixed number of extra free spins, set once at
 * construction. It also holds settable references to the symbol and reel it belongs to, and it is
 * tagged ADDITIONAL_FREESPINS_FROM_SYMBOL.
 */
using UnityEngine;

namespace MelriRia
{
    public class AdditionalFreeSpinsSymbolDataSideExperience : ISideExperienceSymbolData
    {
        /// <summary>
        /// Has no setter, so the free-spin count cannot change after construction.
        /// </summary>
        private int m_additionalFreeSpins;

        private Symbol symbol;

        public AdditionalFreeSpinsSymbolDataSideExperience(int freeSpins)
        {
            m_additionalFreeSpins = freeSpins;
        }

        public int AdditionalFreeSpins { get { return m_additionalFreeSpins; } }

        public Symbol Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
				symbol = value;
            }
        }

        public Reel ReelObject { get; set; }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL;
            }
        }
    }
}
