/*
 * Win object for the free spin number generator that carries the per-scatter symbol data for the
 * displayer to animate. It always reports itself as a side-experience win of the free spin number
 * generator type, which is what the displayer checks before casting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class FreeSpinNumberGeneratorWin : ISideExperienceWin
    {
        long m_winAmount;

        List<FreeSpinNumberGeneratorSymbolData> symbolsSideExperienceData;

        List<ISideExperienceResultData> _sideExperienceResultData;

        public FreeSpinNumberGeneratorWin(List<FreeSpinNumberGeneratorSymbolData> symbolsSideExperienceData)
        {
            this.symbolsSideExperienceData = symbolsSideExperienceData;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without touching this win's
        /// list. The symbol data objects inside are shared.
        /// </summary>
        public List<FreeSpinNumberGeneratorSymbolData> getSymbolsSideExperienceData()
        {
            return new List<FreeSpinNumberGeneratorSymbolData>(symbolsSideExperienceData);
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return m_winAmount;
        }

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get
            {
                return _sideExperienceResultData;
            }
            set
            {
                _sideExperienceResultData = value;
            }
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.FREE_SPIN_NUMBER_GENERATOR;
        }
    }
}
