/*
 * Holds a standard 52-card deck and deals from it at random without replacement. The constructor
 * fills it through Shuffle, and Top removes one random card per call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    //This class supports a specific video poker such as JacksOrBetter to shuffle a deck
    public class JacksOrBetterDeck : IVideoPokerDeck
    {
        private List<VideoPokerCard> m_deck;

        public JacksOrBetterDeck()
        {
            m_deck = new List<VideoPokerCard>();
            Shuffle();

        }
        public VideoPokerCard Top()
        {
            // The int overload of Random.Range excludes the upper bound, so every remaining card
            // can be drawn. After 52 draws the list is empty until Shuffle runs.
            int t_index = Random.Range(0, m_deck.Count);
            VideoPokerCard t_card = m_deck[t_index];
            m_deck.RemoveAt(t_index);

            return t_card;
        }

        public void Shuffle()
        {
            m_deck.Clear();
            // Suits 0 to 3 and values 1 to 13 are cast straight to the enums, giving 4 × 13 = 52
            // cards in suit-then-rank order.
            for (int suitCounter = 0; suitCounter < 4; suitCounter++)
            {
                eCardsSuit t_currentSuit = (eCardsSuit)suitCounter;
                for(int cardValueCounter = 1; cardValueCounter <= 13; cardValueCounter++)
                {
                    eCardValue t_cardValue = (eCardValue)cardValueCounter;
                    m_deck.Add(new VideoPokerCard(t_currentSuit, t_cardValue));
                }
            }
        }
    }
}
