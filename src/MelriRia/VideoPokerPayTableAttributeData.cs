/*
 * An immutable record of one pay-table row: the hand result it pays for, its display label and its
 * payout multiplier. All three are fixed in the constructor and exposed read-only.
 */
namespace MelriRia
{
    public class VideoPokerPayTableAttributeData
    {
        private ePokerResult m_result;
        private string m_message;
        private int m_betMultiplayer;

        public VideoPokerPayTableAttributeData(ePokerResult result, string message, int betMultiplayer)
        {
            m_result = result;
            m_message = message;
            m_betMultiplayer = betMultiplayer;
        }

        public ePokerResult Result
        {
            get { return m_result; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public int BetMultiplayer
        {
            get { return m_betMultiplayer; }
        }
    }
}
