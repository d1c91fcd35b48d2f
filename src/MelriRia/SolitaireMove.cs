/*
 * Records one move: the card, the pile it left and the pile it went to are set by the constructor,
 * while a flipped card and a parent transform are filled in afterwards by callers. Every field can
 * also be reassigned through its property.
 */
using UnityEngine;


namespace MelriRia
{
	public class SolitaireMove
	{
		private SolitaireCard m_SolitaireCard;
		private SolitaireCard m_FlipedCard;

		private ICardPile m_FromPile;
		private ICardPile m_ToPile;

		private Transform m_Parent;

		public SolitaireMove(SolitaireCard i_SolitaireCard, ICardPile i_FromPile, ICardPile i_ToPile)
		{
			m_SolitaireCard = i_SolitaireCard;
			m_FromPile = i_FromPile;

			m_ToPile = i_ToPile;
		}

		public Transform Parent
		{
			get { return m_Parent;}
			set { m_Parent = value; }
		}

		public SolitaireCard FlipedCard
		{
			get { return m_FlipedCard; }
			set { m_FlipedCard = value; }
		}

		public ICardPile FromPile
		{
			get { return m_FromPile; }
			set { m_FromPile = value; }
		}

		public ICardPile ToPile
		{
			get { return m_ToPile; }
			set { m_ToPile = value; }
		}

		public SolitaireCard SolitaireCard
		{
			get { return m_SolitaireCard; }
			set { m_SolitaireCard = value; }
		}
	}
}
