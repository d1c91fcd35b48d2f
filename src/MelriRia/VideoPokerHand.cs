/*
 * Scores a five-card video poker hand in which TWO_WILD cards act as wilds, and records which
 * cards make up the win. findPokerMatches counts values, then tests jacks or better, pairs, three,
 * four and five of a kind, two pair, full house, straight and flush in turn. Later tests replace
 * or raise the result, and a final pass fills WininngCards for the chosen result. calcIsStraight
 * supports it by filling empty value slots with wilds recursively. The hand must hold exactly five
 * cards before scoring, and WininngCards is null until the first call.
 */
using UnityEngine;

namespace MelriRia
{
    public class VideoPokerHand
    {
        const int HAND_SIZE = 5;
        VideoPokerCard[] m_hand;
        bool[] m_winIndexes;
        public VideoPokerHand(VideoPokerCard[] hand)
        {
            // On a wrong length the error is logged and m_hand keeps its previous array, which is
            // still null when the constructor is the caller.
            if (hand.Length == HAND_SIZE)
                m_hand = hand;
            else
                Debug.LogError("hand size is different than " + HAND_SIZE);
        }

        public VideoPokerCard[] Hand
        {
            get { return this.m_hand; }
            set
            {
                if (value.Length == HAND_SIZE)
                    m_hand = value;
                else
                    Debug.LogError("hand size is different than " + HAND_SIZE);
            }
        }

        public bool[] WininngCards
        {
            get { return this.m_winIndexes; }
        }

        public ePokerResult findPokerMatches()
        {
            ePokerResult resultType = ePokerResult.POKER_RESULT_NONE;
            // Ends as the highest non-wild value, except that once an ACE is seen it stays ACE.
            // The marking pass uses it to find the lone natural card in wild-made hands.
            eCardValue pairWithValue = eCardValue.NONE;
            // Create an array of empty values valued 1-13 to hold picked values so far
            int[] foundCards = new int[14];
            int numOfWilds = 0;
            // Tests paired cards
            for (int i = 0; i < HAND_SIZE; i++)
            {
                // foundCards is indexed by the enum value, so every non-wild value must fall in 0
                // to 13 to fit its 14 slots.
                if (m_hand[i].Value != eCardValue.TWO_WILD)
                {
                    int val = (int)m_hand[i].Value;
                    foundCards[val]++;    // Increment proper cell on the ref array according to found card
                    // Store max value if card is not ace (ace has highest value here
                    if ((int)m_hand[i].Value > (int)pairWithValue && pairWithValue != eCardValue.ACE)
                        pairWithValue = m_hand[i].Value;
                    if (m_hand[i].Value == eCardValue.ACE)
                        pairWithValue = eCardValue.ACE;

                }
                else
                    numOfWilds++;
            }

            // Jacks or better needs exactly two naturals of one high rank, and a wild does not
            // complete it. For example, a KING plus a TWO_WILD leaves kingVal at 1.
            int jackVal = foundCards[(int)eCardValue.JACK], queenVal = foundCards[(int)eCardValue.QUEEN],
                kingVal = foundCards[(int)eCardValue.KING], aceVal = foundCards[(int)eCardValue.ACE];
            // Test jackOrHigher
            if (jackVal == 2 || queenVal == 2 || kingVal == 2 || aceVal == 2)
                resultType = ePokerResult.POKER_RESULT_JACKORHIGHER;

            int totalPairs = 0;
            // Every counted pair, natural or wild-made, decrements wilds. So with one wild, only a
            // singleton met before any natural pair is paired with it, counting up from value 1.
            int wilds = numOfWilds;
            // Test other pair based combos
            for (int i = 1; i <= (int)eCardValue.KING; i++)
            {
                if (foundCards[i] == 2 || (foundCards[i] == 1 && wilds == 1))
                {
                    totalPairs++;
                    wilds--;
                }
                // Test other pair combos
                if (foundCards[i] == 3 || (foundCards[i] == 2 && numOfWilds == 1) || (foundCards[i] == 1 && numOfWilds == 2))
                    resultType = ePokerResult.POKER_RESULT_THREEOFAKIND;
                // Later matches overwrite earlier ones, and the loop stops at four or five of a
                // kind.
                if ((foundCards[i] == 4 && numOfWilds == 0) || (foundCards[i] == 3 && numOfWilds == 1) || (foundCards[i] == 2 && numOfWilds == 2) || (foundCards[i] == 1 && numOfWilds == 3))
                {
                    resultType = ePokerResult.POKER_RESULT_FOUROFAKIND;
                    break;
                }
                if ((foundCards[i] == 4 && numOfWilds == 1) || (foundCards[i] == 3 && numOfWilds == 2) || (foundCards[i] == 2 && numOfWilds == 3))
                {
                    resultType = ePokerResult.POKER_RESULT_FIVEOFAKIND;
                    break;
                }
            }
            // Two pair only replaces results below three of a kind. For example, 3, 8, 8, K and
            // one wild count two pairs (the 3 with the wild, and the 8s), but the 8s plus the wild
            // already set THREEOFAKIND, which is kept.
            if (resultType < ePokerResult.POKER_RESULT_THREEOFAKIND && totalPairs == 2)
                resultType = ePokerResult.POKER_RESULT_TWOPAIR;
            // Counts equal pairs among the five positions. With no wilds, trips plus a pair give 3
            // + 1 = 4, and four of a kind gives 6. With one wild, each match counts 2, so two
            // natural pairs give 4. With two wilds, each match counts 3, including the two wilds
            // matching each other, so the total can never be exactly 4.
            if (numOfWilds < 3)
            {
                int sumOfCards = 0;
                wilds = numOfWilds;
                // Test for full house, check all cards between them for dividable by 3
                for (int i = 0; i < HAND_SIZE; i++)
                    for (int j = i + 1; j < HAND_SIZE; j++)
                    {
                        if (m_hand[i].Value == m_hand[j].Value && numOfWilds == 2)
                        {
                            sumOfCards += 3;
                            wilds = 0;
                        }
                        else if (m_hand[i].Value == m_hand[j].Value && numOfWilds == 1)
                        {
                            sumOfCards += 2;
                            wilds = 0;
                        }
                        else if (m_hand[i].Value == m_hand[j].Value)
                            sumOfCards++;
                    }
                if (sumOfCards == 4)
                    resultType = ePokerResult.POKER_RESULT_FULLHOUSE;
            }
            // Tests straights and flushes
            int[] foundCardsBetween_1_14 = new int[15];
            int cardCount = 0;
            // Takes the suit of the last non-wild card as the flush suit. It stays NONE if no card
            // is natural.
            eCardsSuit color = eCardsSuit.NONE;
            for (int i = 0; i < 5; i++)
            {
                if (m_hand[i].Value != eCardValue.TWO_WILD)
                    color = m_hand[i].Suit;
            }
            for (int i = 0; i < 15; i++)
                foundCardsBetween_1_14[i] = 0;
            // Parse all cards, check for values and color
            for (int i = 0; i < HAND_SIZE; i++)
            {
                if (m_hand[i].Value != eCardValue.TWO_WILD)
                {
                    // An ACE is counted in both slot 1 and slot 14, so both A-2-3-4-5 and
                    // 10-J-Q-K-A runs can be found. Slot 0 stays empty.
                    if (m_hand[i].Value == eCardValue.ACE)
                    {
                        foundCardsBetween_1_14[14]++;
                        foundCardsBetween_1_14[1]++;
                    }
                    else
                        foundCardsBetween_1_14[(int)(m_hand[i].Value)]++;
                    if (m_hand[i].Suit == color)
                    {
                        cardCount++;
                    }
                }
            }
            // Wilds match any suit, so four hearts plus one wild give cardCount 5.
            cardCount += numOfWilds;
            // Add numOfWilds for the straight test
            int isStraight = calcIsStraight(foundCardsBetween_1_14, numOfWilds);
            // A straight replaces the current result. For example, 5, 6, 7 and two wilds set
            // THREEOFAKIND above, then the wilds fill 8 and 9, and the result becomes STRAIGHT.
            if (isStraight > 0 && numOfWilds < 3)
            {
                resultType = ePokerResult.POKER_RESULT_STRAIGHT;
            }
            // Check for result type
            if (cardCount == HAND_SIZE)
            {
                // A flush keeps any result already ranked at or above FLUSH in the enum order. A
                // straight flush or royal then overrides it.
                resultType = resultType < ePokerResult.POKER_RESULT_FLUSH ? ePokerResult.POKER_RESULT_FLUSH : resultType;
                if (isStraight == 1)
                {
                    resultType = ePokerResult.POKER_RESULT_STRAIGHTFLUSH;
                }
                if (isStraight == 2)
                {
                    // For example, 10, J, Q and A of hearts plus a wild fill slot 13, which gives
                    // a run ending at slot 14 and so WILDROYALFLUSH.
                    if (numOfWilds > 0)
                        resultType = ePokerResult.POKER_RESULT_WILDROYALFLUSH;
                    else
                        resultType = ePokerResult.POKER_RESULT_ROYALFLUSH;
                }
            }
            // With four wilds, this replaces the flush and straight results that the one natural
            // card produced above.
            if (numOfWilds == 4 && resultType != ePokerResult.POKER_RESULT_ROYALFLUSH)
            {
                resultType = ePokerResult.POKER_RESULT_FOURDUCES;
            }
            // Rebuilt on every call, so marks from an earlier result never carry over. It stays
            // all false when there is no win.
            m_winIndexes = new bool[5];

            if (resultType == ePokerResult.POKER_RESULT_NONE)
                return resultType;
            else if (resultType == ePokerResult.POKER_RESULT_JACKORHIGHER)
            {
                for (int i = 0; i < HAND_SIZE; i++)
                {
                    if (((m_hand[i].Value == eCardValue.JACK) && (jackVal == 2)) ||
                        ((m_hand[i].Value == eCardValue.QUEEN) && (queenVal == 2)) ||
                        ((m_hand[i].Value == eCardValue.KING) && (kingVal == 2)) ||
                        ((m_hand[i].Value == eCardValue.ACE) && (aceVal == 2)))
                        m_winIndexes[i] = true;
                }
            }
            else if (resultType == ePokerResult.POKER_RESULT_FOURDUCES)
            {
                for (int i = 0; i < HAND_SIZE; i++)
                {
                    if (m_hand[i].Value == eCardValue.TWO_WILD)
                        m_winIndexes[i] = true;
                }
            }
            else if ((resultType > ePokerResult.POKER_RESULT_JACKORHIGHER && resultType < ePokerResult.POKER_RESULT_STRAIGHT)
                || resultType == ePokerResult.POKER_RESULT_FOUROFAKIND)
            {
                for (int i = 0; i < HAND_SIZE; i++)
                {
                    if (m_hand[i].Value == eCardValue.TWO_WILD)
                        m_winIndexes[i] = true;
                    else
                    {
                        int val = (int)m_hand[i].Value;
                        if (foundCards[val] > 1)
                            m_winIndexes[i] = true;
                        else if (resultType == ePokerResult.POKER_RESULT_FOUROFAKIND && val == (int)pairWithValue && (foundCards[val] == 1)
                            && numOfWilds == 3)
                            m_winIndexes[i] = true;
                    }
                }
                // Three of a kind made with two wilds has no repeated natural, so the card equal
                // to pairWithValue is marked. For example, 4, 8, ACE of mixed suits and two wilds
                // mark the ACE and the wilds.
                if (resultType == ePokerResult.POKER_RESULT_THREEOFAKIND && numOfWilds == 2)
                {
                    for (int i = 0; i < HAND_SIZE; i++)
                    {
                        if (m_hand[i].Value == pairWithValue)
                            m_winIndexes[i] = true;
                    }
                }

            }
            else if (resultType > ePokerResult.POKER_RESULT_NONE)
            {
                // Any remaining winning result marks all five cards.
                for (int i = 0; i < m_winIndexes.Length; i++)
                    m_winIndexes[i] = true;
            }

            return resultType;
        }

        /// <summary>
        /// Returns 0 for no straight, 1 for a straight, 2 for one ending at ace high. Wilds are
        /// placed into each empty slot in turn from the ace down, so an ace-high run is found
        /// first, recursing until none are left.
        /// </summary>
        public int calcIsStraight(int[] foundCardsBetween, int numOfWilds)
        {
            // Looks for five consecutive slots that each hold exactly 1. A run ending on slot 14
            // tops out at the ace, for example slots 10 to 14.
            if (numOfWilds == 0)
            {
                int foundInRow = 0;
                int isRoyal = 0;
                for (int i = 0; i < 15; i++)
                {
                    if (foundCardsBetween[i] == 1)
                        foundInRow++;
                    else
                        foundInRow = 0;
                    if (foundInRow == 5)
                    {
                        if (i == 14)
                            isRoyal = 2;
                        else
                            isRoyal = 1;
                        break;
                    }
                }

                return isRoyal;
            }
            else if (numOfWilds == 1)
            {
                int res = 0;
                for (int i = 14; i > 0; i--)
                {
                    if (foundCardsBetween[i] == 0)
                    {
                        // Clones before filling, so each later attempt starts from the unfilled
                        // counts.
                        int[] temp = (int[])foundCardsBetween.Clone();
                        temp[i] = 1;
                        res = calcIsStraight(temp, numOfWilds - 1);
                        if (res > 0)
                            break;
                    }
                }
                return res;
            }
            else if (numOfWilds == 2)
            {
                int res = 0;
                for (int i = 14; i > 0; i--)
                {
                    if (foundCardsBetween[i] == 0)
                    {
                        int[] temp = (int[])foundCardsBetween.Clone();
                        temp[i] = 1;
                        res = calcIsStraight(temp, numOfWilds - 1);
                        if (res > 0)
                            break;
                    }
                }
                return res;
            }
            else if (numOfWilds == 3)
            {
                int res = 0;
                for (int i = 14; i > 0; i--)
                {
                    if (foundCardsBetween[i] == 0)
                    {
                        int[] temp = (int[])foundCardsBetween.Clone();
                        temp[i] = 1;
                        res = calcIsStraight(temp, numOfWilds - 1);
                        if (res > 0)
                            break;
                    }
                }
                return res;
            }

            // Treat 4 duces as royal straight flash
            else
            {
                // With four wilds there is one natural card. Any natural from 10 up to the ace
                // fits inside a 10-to-ace run, so it counts as royal.
                if (foundCardsBetween[10] == 1 || foundCardsBetween[11] == 1 || foundCardsBetween[12] == 1
                    || foundCardsBetween[13] == 1 || foundCardsBetween[14] == 1)
                    return 2;
                else
                    return 1;
            }
        }
    }
}
