/*
 * Counts spins whose big-win tier equals the tier given at construction and marks the challenge
 * complete once the count reaches the target. The constructor writes the target into the
 * progression data passed in. handleSpinResult updates the count, and the properties read the same
 * data object back. Every other handler is empty.
 */
using System.Collections.Generic;

namespace MelriRia
{
    /**
     * @brief When spin total win is in the amount of specified big win, counted and rewarded.
     */ 
    public class BigWinChallenge : IChallenge
    {
        private ChallengeProgressionData data;
        private BIG_WIN_TYPE m_bigWinType;

        //Constructor
        public BigWinChallenge(int numOfAppearances, BIG_WIN_TYPE bigWinType, ChallengeProgressionData data)
        {
	        this.data				= data;
            // The target is written into the passed progression data, so from here on that object
            // carries this challenge's goal alongside its running count.
            data.target             = numOfAppearances;
            m_bigWinType          = bigWinType;
        }
	
        public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
        {
        }
        
        public void handleSpinResultOnBonusEnd(ISpinResult result)
        {
			
        }

        public void handleSpinResultOnFlyingSackEnd(ISpinResult result)
        {
			
        }

        public void handleResultSet(ResultSet result)
        {
			
        }

        public void handleSpinResult(ISpinResult result)
        {
            // A spin whose result set already has challenge side-experience data is skipped
            // entirely and adds nothing to the count.
            foreach (var experienceData in result.resultSet.GetSideExperiencesResultData())
            {
                if (experienceData.type == SideExperienceDataType.CHALLENGE_EXPERIENCE)
                {
                    return;
                }
            }

            if (!data.isChallengeComplete && result.bigWinType == m_bigWinType)
            {
                data.accumulated++;
                // Completion is tested with equality, not greater-or-equal. With target 3, the
                // third matching spin sets the flag, and the guard above then ignores later spins.
                if (data.accumulated == data.target)
                {
                    data.isChallengeComplete = true;
                }
            }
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
                // Both operands are cast to float so the division is not truncated; accumulated 2
                // and target 5 give 0.4 rather than 0.
                return (float)data.accumulated / (float)data.target;
            }
        }

	    public int accumulated
	    {
		    get { return data.accumulated; }
		    set { data.accumulated = value; }
	    }
    }
}
