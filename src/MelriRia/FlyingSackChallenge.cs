/*
 * Counts flying-sack rounds that pay out with one particular sack type. It reacts only to the
 * flying-sack-end hook, and all other hooks do nothing. It reports the challenge as never complete
 * with zero progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
public class FlyingSackChallenge : IChallenge {
        private ChallengeProgressionData data;
        private SackWinType m_sackWinType;
        public int accumulated { get; set; }

        /// <summary>
        /// Writes the appearance count into the shared data's target, mutating the caller's object.
        /// The count itself lives in this class's own property, not in data.
        /// </summary>
        public FlyingSackChallenge(SackWinType sackWinType, int numOfApperance, ChallengeProgressionData data) {
            this.data = data;
            this.m_sackWinType = sackWinType;
            data.target = numOfApperance;
        }

            public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet) {
            }

                public void handleResultSet(ResultSet result) {
        }

            public void handleSpinResultOnBonusEnd(ISpinResult result) {
            }

            public void handleSpinResult(ISpinResult result) {
            }

            /// <summary>
            /// Counts a round only when the sack type matches and the sack won more than zero.
            /// </summary>
            public void handleSpinResultOnFlyingSackEnd(ISpinResult result) {
            if (result.sackWinType == m_sackWinType && result.flyingSackWinAmount > 0) {
                accumulated++;
            }
        }

    public bool IsChallengeComplete {
            get { 
            return false; 
        }
    }

    public void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols) {
        }

        public float ChallengeProgress {
            get { 
            return 0;
        }
    }
}
}
