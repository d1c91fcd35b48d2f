/*
 * Displays a solitaire stock and its waste pile and acts as the stock's ICardPile. A Stock model
 * tracks which cards have been dealt, while a stack of card views holds the waste, whose top is
 * the pile's top card. Dealt cards go onto the waste face up, 120 units left of the stock;
 * UndoMove and ResetDeckPosition move waste cards back face down. Both piles stack cards by
 * stepping z by -0.1 per card.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
	public class StockGUI : MonoBehaviour, ICardPile
	{
		private Stock m_Stock;
		private Vector3 m_WastePosition;
		private Vector3 m_PosOffset = new Vector3(0, 0, -0.1f);
		private Vector3 m_TopPosition;

		private int numOfCards;
		private int numOfCardsInWaste;
		Stack<SolitaireCardGUI> m_WasteStack;

		void Awake()
		{
			m_Stock = new Stock();
			m_WasteStack = new Stack<SolitaireCardGUI>();
		}

		void Start()
		{
			m_WastePosition = transform.position - new Vector3(120 , 0, 0);
		}

		public void AttachCardToPile(SolitaireCard i_CardToAdd)
		{
			m_Stock.AddCardToStock(i_CardToAdd);
		}

		/// <summary>
		/// The top waste view is popped without checking which card it holds, so the detached card
		/// is expected to be the waste top.
		/// </summary>
		public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
		{
			m_WasteStack.Pop();
			numOfCardsInWaste--;
			return m_Stock.RemoveCardFromStock(i_Card);
		}

		public SolitaireCard GetTopCard()
		{
			if (m_WasteStack.Count > 0)
			{
				return m_WasteStack.Peek().SolitaireCard;
			}

			return null;
		}

		/// <summary>
		/// No card may be dropped onto the stock.
		/// </summary>
		public bool IsLegalMove(SolitaireCard i_Card)
		{
			return false;
		}

		public void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false)
		{
			numOfCardsInWaste++;
			m_WasteStack.Push(solitaireCardGUI);

			if (!solitaireCardGUI.SolitaireCard.IsCardShown)
			{
				solitaireCardGUI.FlipCard();
			}

			// The nth waste card sits n steps of -0.1 on z from the waste position; the third card
			// is at z offset -0.3.
			Vector3 position = m_WastePosition + (numOfCardsInWaste * m_PosOffset);
			if (isTween)
			{
				// The card is inactive during its 0.2 s slide and becomes active again when the
				// tween ends.
				solitaireCardGUI.setCardActive(false);
				
				GoTween tween = solitaireCardGUI.transform.positionTo(0.2f, position);
				tween.setOnCompleteHandler(t =>
				{
					solitaireCardGUI.setCardActive(true);
				});
			}
			else
			{
				solitaireCardGUI.transform.position = position;
			}
			
			solitaireCardGUI.transform.SetParent(transform, true);
		}

		public void Reset()
		{
			m_Stock = new Stock();
			m_WasteStack = new Stack<SolitaireCardGUI>();
			m_WastePosition = transform.position - new Vector3(120, 0, 0.001f);
			m_TopPosition = Vector3.zero;
			m_PosOffset = new Vector3(0, 0, -0.1f);
			numOfCards = 0;
			numOfCardsInWaste = 0;
		}

		public eCardPileType GetPileType()
		{
			return eCardPileType.STOCK;
		}


		public SolitaireCard GetNextCard()
		{
			return m_Stock.GetNextCard();
		}

		public void ResetDeckPosition()
		{
			m_WastePosition = transform.position - new Vector3(120, 0, 0.001f);
			numOfCardsInWaste = 0;
			numOfCards = 0;
			
			// Cards go back in pop order, so the last dealt is restacked first; Stock.ResetDeck
			// then deals again from the first card.
			while (m_WasteStack.Count > 0)
			{
				SolitaireCardGUI cardGUI = m_WasteStack.Pop();
				cardGUI.FlipCard();
				PlaceCardToStock(cardGUI);
			}
			
			m_TopPosition = Vector3.zero;
			m_Stock.ResetDeck();
		}

		public void UndoMove()
		{
			if (m_WasteStack.Count > 0)
			{
				SolitaireCardGUI cardGUI = m_WasteStack.Pop();
				cardGUI.FlipCard();
				m_Stock.DecreaseCardIndex();
				numOfCardsInWaste--;
				PlaceCardToStock(cardGUI);
			}
		}

		public void PlaceCardToStock(SolitaireCardGUI solitaireCardGUI)
		{
			numOfCards++;

			if (solitaireCardGUI.SolitaireCard.IsCardShown)
			{
				solitaireCardGUI.FlipCard();
			}

			m_TopPosition = transform.position + (numOfCards * m_PosOffset);
			solitaireCardGUI.transform.position = m_TopPosition;
			solitaireCardGUI.transform.SetParent(transform, true);
		}
	}
}
