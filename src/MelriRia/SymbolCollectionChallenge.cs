/*
 * Counts appearances of one symbol identifier. It tags each matching result symbol with challenge
 * data, so the reel hook can later link the shown symbol to it. Counting happens after each spin's
 * calculation and again for symbols brought in by cascades. It reports the challenge as never
 * complete with zero progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
public class SymbolCollectionChallenge : IChallenge {
        private int symbol;
        public int accumulated { get; set; }

        /// <summary>
        /// The count resumes from the stored accumulated value.
        /// </summary>
        public SymbolCollectionChallenge(ChallengeConstructorData data) { 
            symbol = (int)data.symbolToCollect;
            accumulated = data.accumulated;
        }

            /// <summary>
            /// Only symbols within the grid's dimensions are checked. Each match adds one count and
            /// one tag, so three matching symbols add 3.
            /// </summary>
            public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet) {
            List<ResultSymbolData> resultSymbols = result.actualSymbolsArray.getResultSymbolsListWithinDimensions();

            foreach (ResultSymbolData actualSymbol in resultSymbols){
                if (actualSymbol.symbolIdentifier == symbol) {
                    actualSymbol.AddSideExperienceData(new SymbolCollectionChallengeSymbolData());
                    accumulated++;
                }
                
            }
        }

        /// <summary>
        /// Checks only the new cascaded symbols, so symbols already counted after calculation are
        /// not counted twice by this pass.
        /// </summary>
        public void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols) {
            foreach (ResultSymbolData actualSymbol in cascadedSymbols){
                if (actualSymbol.symbolIdentifier == symbol) {
                    actualSymbol.AddSideExperienceData(new SymbolCollectionChallengeSymbolData());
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

    public void handleResultSet(ResultSet result) {  
        }	

	}

}
