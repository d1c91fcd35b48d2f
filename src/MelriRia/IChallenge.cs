/*
 * Tracks a challenge by receiving spin outcomes at several points: after a spin, at the end of a
 * bonus or flying sack, on a result set, after win calculation with bet and win amounts, and after
 * a cascade with the cascaded symbols. Exposes whether the challenge is complete, its progress,
 * and a settable accumulated count.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public interface IChallenge {
        void handleSpinResult(ISpinResult result);
        void handleSpinResultOnBonusEnd(ISpinResult result);
        void handleSpinResultOnFlyingSackEnd(ISpinResult result);
        void handleResultSet(ResultSet result);
        void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds,long winAmount, long totalBet);
        void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols);
        bool IsChallengeComplete { get; }
        float ChallengeProgress { get; }
        int accumulated { get; set; }
    }
}
