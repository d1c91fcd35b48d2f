/*
 * Builds a 52-card deck and deals it in random order. The constructor fills the list, each draw
 * takes out one random card, and IsDeckEmpty tells callers when to stop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class CardDeck
	{
		private List<SolitaireCard> m_Deck;

		public CardDeck()
		{
			m_Deck = new List<SolitaireCard>();

			// Each pass adds one card of the value to each of the four suits, so 13 passes give 52
			// cards.
			for (int value = 1; value <= 13; value++)
			{
				m_Deck.Add(new SolitaireCard(eCardsColor.RED, eCardsSuit.HEARTS, (eCardValue)value));
				m_Deck.Add(new SolitaireCard(eCardsColor.RED, eCardsSuit.DIAMONDS, (eCardValue)value));
				m_Deck.Add(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.SPADES, (eCardValue)value));
				m_Deck.Add(new SolitaireCard(eCardsColor.BLACK, eCardsSuit.CLUBS, (eCardValue)value));
			}
		}

		public SolitaireCard GetCardFromPile()
		{
			// Unity's integer Range excludes its upper bound, so R is always a valid index while
			// cards remain. Check IsDeckEmpty before calling.
			int R = Random.Range(0, m_Deck.Count);
			SolitaireCard card = m_Deck[R];
			m_Deck.RemoveAt(R);

			return card;
		}

		public bool IsDeckEmpty()
		{
			return m_Deck.Count == 0;
		}
	}
}
