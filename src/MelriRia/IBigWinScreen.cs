/*
 * Big win popup: Construct sets its type, win, bet and auto-spin flag; Show runs the close
 * callback.
 */
using System;

namespace MelriRia
{
    public interface IBigWinScreen
    {
        void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false);

        void Show(Action onClose);
    }
}
