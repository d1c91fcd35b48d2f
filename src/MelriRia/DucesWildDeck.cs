/*
 * Holds a 52-card Deuces Wild deck and deals from it at random without replacement. The
 * constructor fills the list through Shuffle, Top removes one random card per call, and Shuffle
 * rebuilds the full deck in order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    //This class supports a specific video poker DeucesWild to shuffle a deck
    public class DucesWildDeck : IVideoPokerDeck
    {
        private List<VideoPokerCard> m_deck;

        public DucesWildDeck()
        {
            m_deck = new List<VideoPokerCard>();
            Shuffle();

        }
        public VideoPokerCard Top()
        {
            // The int overload of Random.Range excludes the upper bound, so any remaining card can
            // be drawn. After 52 draws the list is empty until Shuffle runs again.
            int t_index = Random.Range(0, m_deck.Count);
            VideoPokerCard t_card = m_deck[t_index];
            m_deck.RemoveAt(t_index);

            return t_card;
        }

        public void Shuffle()
        {
            m_deck.Clear();
            for (int suitCounter = 0; suitCounter < 4; suitCounter++)
            {
                eCardsSuit t_currentSuit = (eCardsSuit)suitCounter;
                for(int cardValueCounter = 1; cardValueCounter <= 13; cardValueCounter++)
                {
                    eCardValue t_cardValue = (eCardValue)cardValueCounter;
                    // Rank 2 is stored as TWO_WILD instead of its cast value, which gives four
                    // wild cards, one per suit.
                    if(cardValueCounter == 2)
                    {
                        //Setiing wild card value is 2
                        t_cardValue = eCardValue.TWO_WILD;
                    }
                    m_deck.Add(new VideoPokerCard(t_currentSuit, t_cardValue));
                }
            }
        }
    }
}
