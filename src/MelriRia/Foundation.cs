/*
 * Tracks one suit's foundation pile. It accepts cards only in rising order, one value at a time,
 * and counts as complete once a king is on top.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class Foundation 
	{
		private eCardsSuit m_CardSuit;
		private eCardValue m_CurrentValue;
		private Stack<SolitaireCard> m_CardsStack;

		public Foundation(eCardsSuit i_CardSuit)
		{
			m_CardsStack = new Stack<SolitaireCard>();

			m_CardSuit = i_CardSuit;
			// NONE is the empty-pile state, so the first legal card is the one whose value is one
			// above NONE.
			m_CurrentValue = eCardValue.NONE;
		}

		public SolitaireCard GetTopCard()
		{
			if (m_CardsStack.Count > 0)
			{
				return m_CardsStack.Peek();
			}

			return null;
		}

		public bool IsFoundationComplete()
		{
			return (m_CurrentValue == eCardValue.KING);
		}

		public bool IsLegalMove(SolitaireCard i_Card)
		{
			// Both the suit and the exact next value must match. For example, after the suit's
			// five, only its six passes.
			return (i_Card.Suit == m_CardSuit) && ((int)i_Card.CardValue == ((int)m_CurrentValue + 1));
		}

		public void AttachCardToPile(SolitaireCard i_Card)
		{
			m_CardsStack.Push(i_Card);
			m_CurrentValue = i_Card.CardValue;
		}

		public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
		{
			// The value is lowered from the card passed in, not from the popped card, so the pile
			// accepts that card's value again.
			m_CurrentValue = (eCardValue)((int)i_Card.CardValue - 1);

			return (m_CardsStack.Count > 0) ? m_CardsStack.Pop() : null;
		}
	}
}
