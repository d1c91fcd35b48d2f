/*
 * Stores cards in order with the last entry as the top card. m_BottomCard caches that top card
 * after every attach and detach, and IsLegalMove tests against it. A card fits on a top card one
 * value higher and of the other color, so a 6 goes on a 7 of the opposite color. Only a king fits
 * on an empty pile.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class SolitaireCardPile {
		private SolitaireCard m_BottomCard;
		private ArrayList m_CardPile;
		private SolitaireCard m_EmptyCard; 
		
		public SolitaireCardPile() {
			m_CardPile = new ArrayList();
		}
		
		public bool IsLegalMove(SolitaireCard i_Card) {
			return ((m_BottomCard != null && ((int) m_BottomCard.CardValue == (int) i_Card.CardValue + 1) && 
			                               !(i_Card.IsTheSameColor(m_BottomCard)))
			     || (m_BottomCard == null && eCardValue.KING == i_Card.CardValue));
		}
		
		public void AttachCardToPile(SolitaireCard i_Card) {
			m_CardPile.Add(i_Card);
			m_BottomCard = this.GetTopCard();
		}
		
		public SolitaireCard DetachCardFromPile(SolitaireCard i_Card) {
			m_CardPile.Remove(i_Card);
			m_BottomCard = this.GetTopCard();
			return i_Card;
		}
		
		public SolitaireCard GetTopCard() {
			
			if(m_CardPile.Count > 0 )
			{
				return (SolitaireCard) m_CardPile[m_CardPile.Count - 1];
			}
			
			return null;
		}
	}
}
