/*
 * Tracks a free-spin session across spins. When the session's last spin ends, it returns a summary
 * win with the total free spins awarded by scatters and the total amount won.
 */
namespace MelriRia
{
    public class FreeSpinSummaryDirector : ISideExperienceDirector
    {
        private bool isInFreeSpins = false;

        private int currentFreeSpinsSum;

        private int currentFreeSpinsLeft;

        private long currentFreeSpinsWinAmount;

        public FreeSpinSummaryDirector()
        {
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        /// <summary>
        /// Counts only at BEFORE_SPIN_END. A cascade result with cascades still pending is skipped,
        /// so each spin is counted once, on its last cascade step. Example: a base spin whose
        /// scatter awards 10 adds 10 to the sum and 11 to the spins left (the extra one is the
        /// triggering spin), adds its own win and drops to 10. Each of the ten free spins then adds
        /// its win and decrements, and the tenth returns the summary. A retrigger during the
        /// session adds to both counts without the extra one.
        /// </summary>
        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            if (winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
            {
                if (spinResult.spinResultType == SPIN_RESULT_TYPE.CASCADE)
                {
                    CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;

                    if (cascadingSpinResult.hasCascade)
                    {
                        return null;
                    }
                }

                if (spinResult.hasScatter)
                {
                    currentFreeSpinsSum += spinResult.freeSpins;
                }

                currentFreeSpinsLeft+=spinResult.freeSpins;

                if (0 < spinResult.freeSpins && !isInFreeSpins)
                {
                    currentFreeSpinsLeft++;
                }

                if (0 < currentFreeSpinsLeft)
                {
                    isInFreeSpins = true;
                }

                if (isInFreeSpins)
                {
                    currentFreeSpinsWinAmount += spinResult.winAmount;
                    currentFreeSpinsLeft --;
                }

                if (currentFreeSpinsLeft == 0 && isInFreeSpins)
                {
                    isInFreeSpins = false;

                    FreeSpinsSummaryWin summaryWin = null;

                    // No summary is returned when nothing was won or no scatter awarded spins, but
                    // the counters are reset either way.
                    if(0 < currentFreeSpinsWinAmount && currentFreeSpinsSum > 0)
                    {
                        summaryWin = new FreeSpinsSummaryWin(currentFreeSpinsWinAmount, currentFreeSpinsSum);
                    }

                    currentFreeSpinsWinAmount = 0;
                    currentFreeSpinsSum = 0;

                    return summaryWin;
                } 
            }

            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win){}
    }
}
