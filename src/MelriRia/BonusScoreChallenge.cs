/*
 * Completes when a finished bonus round scores at least the target score given at construction.
 * Only handleSpinResultOnBonusEnd changes state. Progress and the accumulated value are reported
 * as 0 or 1 from the shared completion flag.
 */
using System.Collections.Generic;

namespace MelriRia
{
    /**
     * @brief When bonus score is reached challenge can be completed.
     */ 
    public class BonusScoreChallenge : IChallenge
    {
        private ChallengeProgressionData data;
        private int m_targetScore;

        //Constructor
        public BonusScoreChallenge(int targetScore, ChallengeProgressionData data)
        {
	        this.data          = data;
            m_targetScore    = targetScore;
        }
	
        public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
        {
        }

        public void handleSpinResultOnBonusEnd(ISpinResult result)
        {
            if (!data.isChallengeComplete && result.hasBonus)
            {
                // This runs only while the challenge is incomplete, so a true flag is never reset
                // here. A bonus scoring 90 against target 100 leaves the flag false, and the next
                // bonus is checked again.
                data.isChallengeComplete = result.bonusResult.bonusScore >= m_targetScore;
            }
        }

        public void handleSpinResultOnFlyingSackEnd(ISpinResult result)
        {
			
        }

        public void handleResultSet(ResultSet result)
        {
			
        }

        public void handleSpinResult(ISpinResult result)
        {
            
        }

        public void HandleSpinResultAfterCascade(ResultSet result, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool IsChallengeComplete
        {
            get
            {
                return data.isChallengeComplete;
            }
        }

        public float ChallengeProgress
        {
            get
            {
                return data.isChallengeComplete ? 1 : 0;
            }
        }

	    public int accumulated
	    {
		    get { return data.isChallengeComplete ? 1 : 0; }
		    // Only the value 1 marks completion; any other value, including 2, clears the flag.
		    set { data.isChallengeComplete = value == 1 ? true : false; }
	    }
    }
}
