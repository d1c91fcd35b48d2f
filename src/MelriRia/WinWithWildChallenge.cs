/*
 * Counts spins that win while a symbol with identifier 10 is among the results. Each such spin
 * adds one however many of those symbols appear. It reports the challenge as never complete with
 * zero progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
public class WinWithWildChallenge : IChallenge {
    public int accumulated { get; set; }
        public WinWithWildChallenge(ChallengeConstructorData data) { 
            this.accumulated = data.accumulated;
        }

           public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet) {
            if (winAmount > 0) {
                // Searches getResultSymbolsList, not the within-dimensions list that symbol
                // collection uses.
                if (result.actualSymbolsArray.getResultSymbolsList().Exists(match => match.symbolIdentifier == 10)) {
                    accumulated++;
                }
            }
        }

        public void handleSpinResult(ISpinResult result) {
            }

            public void handleSpinResultOnBonusEnd(ISpinResult result) {
            }

            public void handleSpinResultOnFlyingSackEnd(ISpinResult result) {
            }

            public void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols) {
            }

    public void handleResultSet (ResultSet result)
    {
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
