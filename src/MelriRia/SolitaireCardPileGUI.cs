/*
 * Unity component that presents a SolitaireCardPile as a tableau ICardPile. numOfCardsInPile is
 * kept in step with attach and detach and drives card layout. Reset replaces the pile and zeroes
 * the count.
 */
using UnityEngine;

namespace MelriRia
{
	public class SolitaireCardPileGUI : MonoBehaviour, ICardPile
	{
		private SolitaireCardPile m_SolitaireCardPile;
		private bool m_isAnimated;
		// Just to get relative Z size between Cards
		public	int	numOfCardsInPile;

		void Awake()
		{
			m_SolitaireCardPile = new SolitaireCardPile();
		}

		public bool IsLegalMove(SolitaireCard i_Card)
		{
			return m_SolitaireCardPile.IsLegalMove(i_Card);
		}

		public SolitaireCard GetTopCard()
		{
			return m_SolitaireCardPile.GetTopCard();
		}

		public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
		{
			numOfCardsInPile--;
			m_SolitaireCardPile.DetachCardFromPile(i_Card);
			return i_Card;
		}

		public void AttachCardToPile(SolitaireCard i_Card)
		{
			numOfCardsInPile++;
			m_SolitaireCardPile.AttachCardToPile(i_Card);
		}

		public void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false) 
		{
			// Tween the card to the card pile instead of setting its position
			// Set the position of the card being moved

			int numOfCardsBeneath = 6;
			Vector3 cardMovePosition = transform.position;

			if(numOfCardsInPile > numOfCardsBeneath)
			{
				// The first six steps are 25 units each and later steps are 20. With 8 cards, the
				// offset is 6×25 + 2×20 = 190 units down and 0.008 toward the camera, so later
				// cards draw on top.
				cardMovePosition = transform.position + new Vector3(0.0f, -25.0f, 0.0f) * numOfCardsBeneath +
					new Vector3(0.0f, -20.0f, 0.0f) * (numOfCardsInPile - numOfCardsBeneath);
			}
			else
			{
				cardMovePosition = transform.position + new Vector3(0.0f, -25.0f, 0.0f) * numOfCardsInPile;
			}

			cardMovePosition += new Vector3(0.0f, 0.0f, -0.001f) * numOfCardsInPile;

			// A tween lifts the card toward the camera and disables its input for the 0.2 s move.
			// While this pile's flag is set, a further tween call leaves the card unmoved.
			if(isTween) {
				if(!this.m_isAnimated) {
					this.m_isAnimated = true;
					solitaireCardGUI.transform.position += new Vector3(0, 0, -3f);
					solitaireCardGUI.setCardActive(false);
					solitaireCardGUI.transform.positionTo(0.2f, cardMovePosition).setOnCompleteHandler((t) => {
						solitaireCardGUI.setCardActive(true);
						m_isAnimated = false;
					});
				}
			}
			else
			{
				solitaireCardGUI.transform.position = cardMovePosition;
			}

		}

		public void Reset()
		{
			m_SolitaireCardPile = new SolitaireCardPile();
			numOfCardsInPile = 0;
		}

		public eCardPileType GetPileType()
		{
			return eCardPileType.PILE;
		}
	}
}
