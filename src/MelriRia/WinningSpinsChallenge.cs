/*
 * Counts winning spins: every spin whose win amount is above zero adds one. The count starts from
 * the stored accumulated value. The other hooks do nothing, and the challenge is reported as never
 * complete with zero progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
public class WinningSpinsChallenge : IChallenge {
    public int accumulated { get; set; }

        private int m_TargetWins;

        public WinningSpinsChallenge(ChallengeConstructorData data) {
            m_TargetWins = data.target;
            accumulated = data.accumulated;
        }

            /// <summary>
            /// Only winAmount is read. A spin with zero or negative winnings leaves the count
            /// unchanged.
            /// </summary>
            public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet) {
            if (winAmount > 0) {
                accumulated++;
            }
        }

        public void handleSpinResult(ISpinResult result) {
            }

            public void handleSpinResultOnBonusEnd(ISpinResult result) {
            }

            public void handleSpinResultOnFlyingSackEnd(ISpinResult result) {
            }

    public void handleResultSet (ResultSet result)
    {
    }

    public void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols) {
        }

         public bool IsChallengeComplete {
            get { 
            return false; 
        }
    }

    public float ChallengeProgress { 
        get {
            return 0;
        }
    }
	}
}
