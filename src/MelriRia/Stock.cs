/*
 * Tracks a stock pile as a list plus an index: cards before the index have been dealt, the rest
 * wait. AddCardToStock inserts before the index, so three added cards give index 3 and GetNextCard
 * returns null until ResetDeck sets it to 0.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class Stock
	{
		private List<SolitaireCard> m_StockList;
		private int m_CurrentIndexCard;

		public Stock()
		{
			m_StockList = new List<SolitaireCard>();
			m_CurrentIndexCard = 0;
		}

		public void AddCardToStock(SolitaireCard i_CardToAdd)
		{
			m_StockList.Insert(m_CurrentIndexCard, i_CardToAdd);
			m_CurrentIndexCard++;
		}

		public SolitaireCard GetNextCard()
		{
			SolitaireCard returnedIndex = null;
			if (m_StockList.Count > m_CurrentIndexCard)
			{
				returnedIndex = m_StockList[m_CurrentIndexCard];
				m_CurrentIndexCard++;
			}
			return returnedIndex;
		}

		public SolitaireCard RemoveCardFromStock(SolitaireCard i_Card)
		{
			m_StockList.Remove(i_Card);
			m_CurrentIndexCard--;

			return i_Card;
		}

		public void ResetDeck()
		{
			m_CurrentIndexCard = 0;
		}

		public void DecreaseCardIndex()
		{
			if (m_CurrentIndexCard > 0)
			{
				m_CurrentIndexCard--;
			}
		}
	}
}
