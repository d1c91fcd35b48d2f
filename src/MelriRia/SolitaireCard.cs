/*
 * Holds one card's color, suit and value, plus mutable state: the pile it is in and whether it is
 * face up, which starts true. Cards are equal when value and suit match. Color, pile and face-up
 * state are not compared.
 */
using UnityEngine;

namespace MelriRia
{
	public class SolitaireCard 
	{
		private	eCardsColor m_CardColor;
		private	eCardsSuit	m_CardSuit;
		private	eCardValue	m_CardValue;

		private ICardPile	m_CardPile;

		private	bool		m_IsCardShown = true;

		public SolitaireCard(eCardsColor i_CardColor, eCardsSuit i_CardSuit, eCardValue i_CardValue)
		{
			m_CardColor = i_CardColor;
			m_CardSuit  = i_CardSuit;
			m_CardValue = i_CardValue;
		}

		public eCardsSuit Suit
		{
			get {return m_CardSuit;}
		}

		public eCardsColor Color
		{
			get {return m_CardColor;}
		}

		public eCardValue CardValue
		{
			get {return m_CardValue;}
		}

		public ICardPile CardPile
		{
			get {return m_CardPile;}
			set { m_CardPile = value; }
		}

		public bool IsCardShown
		{
			get { return m_IsCardShown; }
			set { m_IsCardShown = value; }
		}

		public bool IsTheSameColor(SolitaireCard i_otherCard)
		{
			return this.m_CardColor == i_otherCard.Color;
		}

		public override bool Equals(object i_otherCard)
		{
			SolitaireCard otherCard = (SolitaireCard)i_otherCard;
			return i_otherCard != null && otherCard.CardValue == this.m_CardValue  && otherCard.Suit == this.m_CardSuit ;
		}
	}
}
