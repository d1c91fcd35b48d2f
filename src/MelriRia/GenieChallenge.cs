/*
 * Counts genie side experiences toward a target and keeps the count and completion state in the
 * ChallengeProgressionData it is given. The constructor sets the target on that shared object.
 * Each result set can add at most one count, and counting stops once the count reaches the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
public class GenieChallenge : IChallenge {

        private ChallengeProgressionData data;

        public GenieChallenge(int numOfAppearances, ChallengeProgressionData data) {
            this.data = data;
            data.target = numOfAppearances;
        }

            public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet) {
            }

            public void handleSpinResult(ISpinResult result) {
            }

            public void handleSpinResultOnBonusEnd(ISpinResult result) {
        }

    public void handleSpinResultOnFlyingSackEnd(ISpinResult result) {
        }

        public bool IsChallengeComplete {
            get { 
            return data.isChallengeComplete; 
        }
    }

    /// <summary>
    /// The cast makes this a float division. With 3 of 10 it returns 0.3, and a zero target yields
    /// infinity or NaN.
    /// </summary>
    public float ChallengeProgress { 
        get {
            return (float) data.accumulated / data.target; 
        }
    }

    /// <summary>
    /// break stops after the first genie entry, so a result set carrying several still counts once.
    /// Completion is set only when the count equals the target exactly. Once it is set, later
    /// result sets are skipped.
    /// </summary>
    public void handleResultSet(ResultSet result) {
        if (!data.isChallengeComplete) {
            foreach (ISideExperienceResultData sideExperienceResultData in result.GetSideExperiencesResultData()) {
                if (sideExperienceResultData.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE) {
                    data.accumulated++;
                    if (data.accumulated == data.target) {
                        data.isChallengeComplete = true;
                    }
                    break;
                }
            }
        }
    }

    public void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols) {
            
        }

        /// <summary>
        /// Reads and writes go straight through to the shared data, so resetting this also resets
        /// the progress fraction.
        /// </summary>
        public int accumulated {
        get {
            return data.accumulated; 
        }
        set {
            data.accumulated = value; 
        }
    }
}
}
