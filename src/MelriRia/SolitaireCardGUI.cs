using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Card view and input. A tap returns the card to its start position; a drag release casts four
	/// corner rays to find the drop target.
	/// </summary>
	public class SolitaireCardGUI : MonoBehaviour
	{
		public	System.Action<SolitaireCard>	OnCardPressed;
		public	System.Action<SolitaireCard, GameObject>	OnCardDropped;

		public	eCardsColor		m_CardColor;
		public	eCardsSuit		m_CardSuit;
		public	eCardValue		m_CardValue;
		private SolitaireCard   m_SolitaireCard;

		private string			m_ImageSpriteName;
		private	string			m_BackSideSprite = "deck_back";

		private	tk2dSprite	m_Sprite;
		private	tk2dUIItem  m_cardButton;
		private tk2dUIDragItem  m_cardItem;

		private	Vector3		m_initialPosition;
		private	Vector3		m_droppedPosition;
		private float		m_cardWidth;
		private float		m_cardHieght;

		void Awake()
		{
			// Placeholder built from inspector fields; initCard replaces it with the model
			// actually dealt.
			m_SolitaireCard = new SolitaireCard(m_CardColor, m_CardSuit, m_CardValue);
			m_cardButton	= GetComponent<tk2dUIItem>();
			m_Sprite		= GetComponent<tk2dSprite>();
			m_cardItem		= GetComponent<tk2dUIDragItem>();
			m_cardItem.OnReleaseAction += OnReleaseAction;
			m_cardItem.OnButtonDownStartAction += onCardStartDrag;
			m_cardItem.OnClick += onCardPressed;
			m_cardWidth = GetComponent<Collider>().bounds.size.x;
			m_cardHieght = GetComponent<Collider>().bounds.size.y;
		}

		// Use this for initialization
		public void initCard(SolitaireCard i_Card)
		{
			m_CardColor 	 = i_Card.Color;
			m_CardSuit  	 = i_Card.Suit;
			m_CardValue 	 = i_Card.CardValue;
			m_SolitaireCard	 = i_Card;

			// Sprite names are built from the numeric card value and the lower-case suit name; the
			// front sprite must exist under that name.
			m_ImageSpriteName = ((int)m_CardValue).ToString() + "-" + i_Card.Suit.ToString().ToLower();
			m_Sprite.SetSprite(i_Card.IsCardShown ? m_ImageSpriteName : m_BackSideSprite);
			m_SolitaireCard.IsCardShown = i_Card.IsCardShown;
		}

		public eCardsSuit Suit
		{
			get {return m_SolitaireCard.Suit;}
		}

		public SolitaireCard SolitaireCard
		{
			get {return m_SolitaireCard;}
		}

		public eCardsColor Color
		{
			get{return m_SolitaireCard.Color;}
		}

		public eCardValue CardValue
		{
			get{return m_SolitaireCard.CardValue;}
		}

		public ICardPile CardPile
		{
			get {return m_SolitaireCard.CardPile;}
			set {m_SolitaireCard.CardPile = value;}
		}

		public void setCardActive(bool status) {
			m_cardButton.enabled = status;
		}

		// Function that flips the card
		public void	FlipCard()
		{
			if(m_SolitaireCard.IsCardShown)
			{
				m_Sprite.SetSprite(m_BackSideSprite);
			}
			else
			{
				m_Sprite.SetSprite(m_ImageSpriteName);
			}
			m_SolitaireCard.IsCardShown = !m_SolitaireCard.IsCardShown;
		}

		private void onCardPressed()
		{
			// Clears any drag offset before reporting the tap, so the card does not stay raised.
			transform.position = m_initialPosition;
			OnCardPressed(m_SolitaireCard);
		}

		//Invoked when releasing a Drag of a card
		private void OnReleaseAction()
		{
			m_droppedPosition = transform.position;
			transform.position = m_initialPosition;
			
			calculateHit();
		}

		//Invoked when starting a Drag of a card
		private void onCardStartDrag()
		{
			m_initialPosition = transform.position;
			// Lifts the dragged card towards the camera so it draws over the other cards while it
			// moves.
			transform.position +=new Vector3(0, 0, -4.1f);
		}

		/// <summary>
		/// The rays start at the card's four corners and point along +z, so a drop that only partly
		/// overlaps a target still finds it. Each hit raises its own drop event until one of them
		/// moves the card.
		/// </summary>
		private void calculateHit()
		{
			Ray upperRight  = new Ray(m_droppedPosition + new Vector3( m_cardWidth/2, m_cardHieght/2, 0), new Vector3(0, 0, 1));
			Ray upperLeft   = new Ray(m_droppedPosition + new Vector3( -m_cardWidth/2, m_cardHieght/2, 0), new Vector3(0, 0, 1));
			Ray lowerRight  = new Ray(m_droppedPosition + new Vector3( m_cardWidth/2, -m_cardHieght/2, 0), new Vector3(0, 0, 1));
			Ray lowerLeft   = new Ray(m_droppedPosition + new Vector3( -m_cardWidth/2, -m_cardHieght/2, 0), new Vector3(0, 0, 1));

			RaycastHit raycasthit;
			ICardPile dragPile = CardPile;

			//Right Up Diagonal Ray
			if(Physics.Raycast(upperRight, out raycasthit, 1000))
			{
				OnCardDropped(m_SolitaireCard, raycasthit.transform.gameObject);
			}

			//Left Up Diagonal Ray
			if(CardPile == dragPile && Physics.Raycast(upperLeft, out raycasthit, 1000))
			{
				OnCardDropped(m_SolitaireCard, raycasthit.transform.gameObject);
			}

			//Lower Right Diagonal Ray
			if(CardPile == dragPile && Physics.Raycast(lowerRight, out raycasthit, 1000))
			{
				OnCardDropped(m_SolitaireCard, raycasthit.transform.gameObject);
			}

			//Lower Left Diagonal Ray
			if(CardPile == dragPile && Physics.Raycast(lowerLeft, out raycasthit, 1000))
			{
				OnCardDropped(m_SolitaireCard, raycasthit.transform.gameObject);
			}
		}
	}
}
