/*
 * Carries the amount of a Lucky Call win. It reports itself as a SIDE_EXPERIENCE win of side type
 * LUCKY_CALL, the pair LuckyCallDisplay checks. It holds no side-experience result data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class LuckyCallWin : ISideExperienceWin, IWin
    {
        /// <summary>
        /// Set only through the constructor; getWinAmount returns this same value.
        /// </summary>
        public long win { get; private set; }

        public LuckyCallWin(long win)
        {
            this.win = win;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.LUCKY_CALL;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return win;
        }

        /// <summary>
        /// Always reads null, and the setter discards whatever is assigned.
        /// </summary>
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
    }
}
