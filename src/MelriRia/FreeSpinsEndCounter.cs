/*
 * Tracks successive spin results to find the spin that ends a free-spins round. Each call adds the
 * free spins awarded by that spin, opens the round when any remain, and uses up one spin per
 * counted result. It returns true on the result that uses up the last one. Example: a spin outside
 * free spins awards 3; left becomes 3, then 4 with the trigger increment; the round opens and the
 * call leaves 3. The next three results with no awards leave 2, 1 and 0, and the third returns
 * true.
 */
namespace MelriRia
{
    public class FreeSpinsEndCounter
    {
        private bool isInFreeSpins;
        private int currentFreeSpinsSum;
        private int currentFreeSpinsLeft;
        private long currentFreeSpinsWinAmount;

        public bool isFreeSpinsEnd(ISpinResult spinResult)
        {
            // A cascade result that still has cascades pending returns false without changing any
            // counters, so one spin is counted only once.
            if (spinResult.spinResultType == SPIN_RESULT_TYPE.CASCADE)
            {
                //we have to check if any cascade is left, if so FS is not over yet.
                CascadingSpinResult spin = (CascadingSpinResult) spinResult;

                if (spin.hasCascade)
                {
                    return false;
                }       
            }

            currentFreeSpinsSum += spinResult.freeSpins;
            currentFreeSpinsLeft += spinResult.freeSpins;

            if (0 < spinResult.freeSpins && !isInFreeSpins)
            {
                // The decrement below would otherwise count the triggering spin against the
                // awarded spins.
                currentFreeSpinsLeft++; //the spin that added FS shouldnt be counted
            }

            if (0 < currentFreeSpinsLeft)
            {
                isInFreeSpins = true;
            }

            if (isInFreeSpins)
            {
                // Adds every counted result's win, including the spin that triggered the round.
                currentFreeSpinsWinAmount += spinResult.winAmount;
                currentFreeSpinsLeft--;
            }

            // When the round ends the win total and sum are cleared; left is already 0, so the
            // next trigger starts fresh.
            if (currentFreeSpinsLeft == 0 && isInFreeSpins)
            {
                isInFreeSpins = false;
                currentFreeSpinsWinAmount = 0;
                currentFreeSpinsSum = 0;
                return true;
            }

            return false;
        }
    }
}
