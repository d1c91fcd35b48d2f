/*
 * Gamble screen shown with the current win and a payout; onGamble produces each result, and
 * onScreenClose receives the final one.
 */
using System;

namespace MelriRia
{
    public interface IGambleScreen
    {
        Func<float, long, IGambleResult> onGamble { get; set; }

        void Show(long currentWinAmount, float constantGamblePayout);

        Action<IGambleResult> onScreenClose { get; set; }
    }
}
