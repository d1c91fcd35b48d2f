/*
 * Holds one card's suit and value, both fixed at construction. It derives the colour once: HEARTS
 * and DIAMONDS give RED, and every other suit gives BLACK.
 */
using UnityEngine;

namespace MelriRia
{
    public class VideoPokerCard
    {
        private eCardsColor m_CardColor;
        private eCardsSuit  m_CardSuit;
        private eCardValue  m_CardValue;

        public VideoPokerCard(eCardsSuit cardSuit, eCardValue cardValue)
        {
            m_CardSuit = cardSuit;
            m_CardValue = cardValue;
            // The colour is set only here because none of the properties has a setter.
            if (m_CardSuit == eCardsSuit.HEARTS || m_CardSuit == eCardsSuit.DIAMONDS)
                m_CardColor = eCardsColor.RED;
            else
                m_CardColor = eCardsColor.BLACK;
        }

        public eCardsColor Color
        {
            get { return this.m_CardColor; }
        }

        public eCardsSuit Suit
        {
            get { return this.m_CardSuit; }
        }

        public eCardValue Value
        {
            get { return this.m_CardValue; }
        }
    }
}
