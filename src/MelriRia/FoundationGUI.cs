/*
 * Unity component that wraps a Foundation for the suit set in the inspector. It passes rule checks
 * and pile changes through to that Foundation, and keeps its own card count for stacking cards
 * along z. Start creates the Foundation and Reset replaces it. SetCardPosition places a card from
 * the count at the moment it is called.
 */
using UnityEngine;

namespace MelriRia
{
	public class FoundationGUI : MonoBehaviour, ICardPile
	{
		public eCardsSuit m_eCardsSuit;
		private SolitaireCard m_CardOnTop;
		private Foundation m_Foundation;
		private Vector3 m_PosOffset = new Vector3(0f,0f,0.001f);
		private Vector3 m_TopPosition;
		/// <summary>
		/// Counts Attach and Detach calls. SetCardPosition reads it to set depth.
		/// </summary>
		private int numOfCardsInPile;

		public SolitaireCard CardOnTop
		{
			get { return m_CardOnTop; }
			set { m_CardOnTop = value; }
		}

		private void Start()
		{
			m_Foundation = new Foundation(m_eCardsSuit);
			m_TopPosition = Vector3.zero;
		}

		public bool IsFoundationComplete()
		{
			return m_Foundation.IsFoundationComplete();
		}

		public bool IsLegalMove(SolitaireCard i_Card)
		{
			return m_Foundation.IsLegalMove(i_Card);
		}

		public SolitaireCard DetachCardFromPile(SolitaireCard i_Card)
		{
			// SetCardPosition recalculates m_TopPosition from the count, so this shift only lasts
			// until the next placement.
			m_TopPosition += m_PosOffset;
			numOfCardsInPile--;
			return m_Foundation.DetachCardFromPile(i_Card);
		}

		public void AttachCardToPile(SolitaireCard i_Card)
		{
			numOfCardsInPile++;
			m_Foundation.AttachCardToPile(i_Card);
		}

		public SolitaireCard GetTopCard()
		{
			return m_Foundation.GetTopCard();
		}

		public void SetCardPosition(SolitaireCardGUI solitaireCardGUI, bool isTween = false)
		{
			// Each card already counted moves the slot 0.001 along negative z. With 3 cards, the
			// offset is -0.003. If AttachCardToPile runs first, the new card is included in the
			// count.
			m_TopPosition = transform.position + new Vector3(0,0,-0.001f) * numOfCardsInPile;
			// Moves the card 3 units along negative z, well beyond the pile's thousandth-sized
			// spacing, before it is placed.
			solitaireCardGUI.transform.position += new Vector3(0,0,-3);
			if(isTween){
				// The completion handler reads the field m_TopPosition when it runs, not when it
				// was set. A later SetCardPosition call during the 0.2 s tween changes where this
				// card lands.
				solitaireCardGUI.transform.positionTo (.2f, m_TopPosition).setOnCompleteHandler(
					delegate(AbstractGoTween t) { 
							solitaireCardGUI.transform.position = m_TopPosition;
						});
			}
			else{
				solitaireCardGUI.transform.position = m_TopPosition;
			}
		}

		/// <summary>
		/// Clears the count and the pile state together. Cards already placed keep their
		/// transforms.
		/// </summary>
		public void Reset()
		{
			numOfCardsInPile = 0;
			m_Foundation = new Foundation(m_eCardsSuit);
			m_TopPosition = Vector3.zero;
		}

		public eCardPileType GetPileType()
		{
			return eCardPileType.FOUNDATION;
		}
	}
}
