/*
 * Win that carries the additional-free-spins entries found on a spin's result symbols. It always
 * reports the side-experience win type, the additional-free-spins-from-symbol side type and a win
 * amount of zero.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class AdditionalFreeSpinsFromSymbolWin : ISideExperienceWin
    {
        public AdditionalFreeSpinsFromSymbolWin(List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsSideExperienceData)
        {
            // Keeps the caller's list by reference, so later changes to that list show through
            // getSymbolsSideExperienceData.
            m_symbolsSideExperienceData = symbolsSideExperienceData;
        }

        private List<AdditionalFreeSpinsSymbolDataSideExperience> m_symbolsSideExperienceData;

        #region Implementation of IWin

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            // Zero: the extra spins are the whole prize, and the displayer passes this value to
            // onWinEnd.
            return 0;
        }

        #endregion

        #region Implementation of ISideExperienceWin

        /// <summary>
        /// Separate from the symbol list; the constructor does not set it, so it starts null.
        /// </summary>
        public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
        #endregion

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN;
        }

        public List<AdditionalFreeSpinsSymbolDataSideExperience> getSymbolsSideExperienceData()
        {
            return m_symbolsSideExperienceData;
        }
    }
}
