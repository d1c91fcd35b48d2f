/*
 * Holds a scatter win. The amount is fixed at construction, the counts of extra and removed free
 * spins are settable, and the type is always SCATTER.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ScatterWin : IWin
    {
        private WIN_TYPE winType;
        private long winAmount;
        private int additionalFreeSpins;
		private int decreaseFreeSpins;
		private List<ISideExperienceResultData> _sideExperienceResultData;

		public ScatterWin(long winAmount)
        {
            winType = WIN_TYPE.SCATTER;
            this.winAmount = winAmount;
        }

        public int AdditionalFreeSpins
        {
            get
            {
                // Negative counts are clamped to 0 on read, and the clamp is written back to the
                // field.
                if (additionalFreeSpins < 0)
                {
                    additionalFreeSpins = 0;
                }
                return additionalFreeSpins;
            }
            set { additionalFreeSpins = value; }
        }

        public int DecreaseFreeSpins
        {
            get { return decreaseFreeSpins; }
            set { decreaseFreeSpins = value; }
        }

        public WIN_TYPE getWinType()
        {
            return winType;
        }

        public long getWinAmount()
        {
            // Adds the raw field, not the clamped getter, so a negative count that has not yet
            // been read lowers the amount. For example, 100 with 5 extra spins reports 105.
            return winAmount + additionalFreeSpins;
        }

	    public List<ISideExperienceResultData> SideExperienceResultData
	    {
		    get { return _sideExperienceResultData; }
		    set { _sideExperienceResultData = value; }
	    }
    }
}
