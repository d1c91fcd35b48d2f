/*
 * Fixed jackpot. The amount is frozen at construction and returned for any match count, so onSpin
 * has nothing to update.
 */
using UnityEngine;


namespace MelriRia
{
    public class Jackpot : IJackpot
    {
        private long m_jackpotAmount;

        /// <summary>
        /// A bet below minimumBet zeroes the jackpot. For example, bet 1 with minimumBet 5 gives 0,
        /// while the defaults (1 and 1) keep the full amount.
        /// </summary>
        public Jackpot(long jackpotAmount, long bet = 1, int minimumBet = 1)
        {
            if (bet >= minimumBet)
            {
                m_jackpotAmount = jackpotAmount;
            }
            else
            {
                m_jackpotAmount = 0;
            }
        }

        public long getWinAmountByNumOfMatches(int numberOfMatches)
        {
            return m_jackpotAmount;
        }

        public eJackpotType JackpotType
        {
            get { return eJackpotType.REGULAR; }
        }

        public void onSpin()
        {
        }

        public bool shouldDisplayJackpotWinScreen
        {
            get { return true; }
        }
    }

}
