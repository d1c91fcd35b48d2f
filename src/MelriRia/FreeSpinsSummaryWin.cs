/*
 * Summary win that holds the total free spins and amount of a finished session. It reports itself
 * as a side-experience win of the free spins summary type, which is what the summary displayer
 * checks for.
 */
namespace MelriRia
{
    public class FreeSpinsSummaryWin : ISideExperienceWin
    {
        long winAmount;
        int freeSpinsSum;

        /// <summary>
        /// Both values are fixed here; the class has no setters for them.
        /// </summary>
        public FreeSpinsSummaryWin(long winAmount, int freeSpinsSum)
        {
            this.winAmount = winAmount;
            this.freeSpinsSum = freeSpinsSum;
        }

        public int getFreeSpinsSum()
        {
            return freeSpinsSum;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public System.Collections.Generic.List<ISideExperienceResultData> SideExperienceResultData
        {
            get; set;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.FREE_SPINS_SUMMARY_WIN;
        }
    }
}
