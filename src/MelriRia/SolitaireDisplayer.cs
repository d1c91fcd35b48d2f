/*
 * Draws a solitaire game's cards and plays its feedback. Each model card gets one view from
 * createSolitaireGameObject, kept in a dictionary that every other method uses to find it, so a
 * card must be created before it is placed, flipped or shaken. Pile placement, stock moves,
 * sounds, shakes, hints and the win sequence are driven by outside calls; only the hint button is
 * wired here. One m_IsAnimated flag lets a single shake or hint run at a time, and resetGame
 * destroys every card view and empties the dictionary before a new deal.
 */
using System;
using System.Collections.Generic;
using Telbevex.CameraUtilities;
using UnityEngine;


namespace MelriRia
{
	public class SolitaireDisplayer : MonoBehaviour
	{
		#region PUBLIC_VARS

		public tk2dUIItem m_MoreGamesButton;
		public tk2dUIItem m_NewGameButton;
		public tk2dUIItem m_HintButton;
		public tk2dUIItem m_UndoButton;
		public tk2dUIItem m_DeckButton;

		public GameObject m_Footer;
		public GameObject m_Table;
		public GameObject m_FoundationPilesGameObject;
		public GameObject m_ScoreGameObject;
		public GameObject m_SolitaireCard;

		public tk2dSprite m_hintAnimation;

		public SolitaireCardPileGUI[] m_SolitaireCardPileGUI;
		public StockGUI m_StockGUI;

		public AudioClip m_wrongMoveSound;
		public AudioClip m_startGameSound;
		public AudioClip m_cardTapSound;
		public AudioClip m_hintSound;
		public AudioClip m_stockSound;
		public AudioClip m_cardAnimationSound;

		#endregion

		#region PRIVATE_VARS

		private CardDeck m_CardDeck;
		private Solitaire m_Solitaire;

		private ITextComponent m_Score;

		/// <summary>
		/// Maps each model card to its view; filled only by createSolitaireGameObject and emptied
		/// by deleteAllCards and resetGame. Add throws if the same card is created twice.
		/// </summary>
		private Dictionary<SolitaireCard, SolitaireCardGUI> solitaireCardsDicatinary;

		private Vector3 m_TableInitialPosition;

		/// <summary>
		/// Shared by ShakeUndoButton, ShakeCard and AnimateHint: while any of them runs, the others
		/// return without animating. Each tween's completion handler clears it.
		/// </summary>
		private bool m_IsAnimated;
		#endregion

		#region UNITY_FUNCTIONS
		void Awake()
		{

			// Captured once so WinAnimation can slide the table relative to it and resetGame can
			// put it back.
			m_TableInitialPosition = m_Table.transform.position;

			m_Score = (ITextComponent) m_ScoreGameObject.GetComponent(typeof(ITextComponent));

			solitaireCardsDicatinary = new Dictionary<SolitaireCard, SolitaireCardGUI>();
			m_Solitaire = GetComponent<Solitaire>() as Solitaire;

			SetScoreText("0");

			m_HintButton.OnClick += onHintPressed;
		}
		#endregion

		#region PUBLIC_METHODS

		public void FlipCardAndSetActive(SolitaireCard i_solitaireCard, bool i_status)
		{
			solitaireCardsDicatinary[i_solitaireCard].FlipCard();
			solitaireCardsDicatinary[i_solitaireCard].setCardActive(i_status); 
		}

		public SolitaireCardGUI createSolitaireGameObject(SolitaireCard i_Card)
		{

			GameObject newCardObject = Instantiate(m_SolitaireCard) as GameObject;
			SolitaireCardGUI newSolitaireCardGUI = newCardObject.GetComponent<SolitaireCardGUI>();

			newSolitaireCardGUI.initCard(i_Card);

			solitaireCardsDicatinary.Add(i_Card, newSolitaireCardGUI);

			return newSolitaireCardGUI;
		}

		public void PlaceCardOnTopPile(SolitaireCard solitaireCard, ICardPile i_CardPile, bool isTween)
		{
			// Both sounds depend on m_cardAnimationSound being set, so when it is null even the
			// tap sound is skipped. The tween sound blocks its key for 0.3 s, the tap sound for
			// 0.2 s.
			if (m_cardAnimationSound != null)
			{
				if (isTween)
				{
					SoundManager.sharedManager().playEffectAndBlockForInterval(m_cardAnimationSound, "solitaireAnimationCardSound", 0.3f);
				}
				else
				{
					SoundManager.sharedManager().playEffectAndBlockForInterval(m_cardTapSound, "solitaireCardSound", 0.2f);
				}
			}
			
			SolitaireCardGUI newCardGUI = solitaireCardsDicatinary[solitaireCard];

			// The pile's top card is read before SetCardPosition places the new one. A face-up top
			// card on a non-stock pile becomes the new card's parent, so moving that card later
			// carries the cards stacked on it; otherwise the card is parented to this object.
			SolitaireCard oldCard = i_CardPile.GetTopCard();
			if (oldCard != null && oldCard.IsCardShown && i_CardPile.GetPileType() != eCardPileType.STOCK)
			{
				newCardGUI.transform.SetParent(solitaireCardsDicatinary[oldCard].transform, true);
			}
			else
			{
				newCardGUI.transform.SetParent(transform, true);
			}
			
			i_CardPile.SetCardPosition(newCardGUI, isTween);
		}

		public void UndoStockMove()
		{
			m_StockGUI.UndoMove();
		}

		public void PlaceCardToStock(SolitaireCard solitaireCard)
		{
			m_StockGUI.PlaceCardToStock(solitaireCardsDicatinary[solitaireCard]);
		}
	   
		public void FlipCard(SolitaireCard solitaireCard)
		{


			solitaireCardsDicatinary[solitaireCard].FlipCard();
		}
	   
		public void SetCardWastePosition(SolitaireCard nextCard)
		{
			SoundManager.sharedManager().playEffect(m_stockSound, null);

			m_StockGUI.SetCardPosition(solitaireCardsDicatinary[nextCard]);
		}

		public void SetScoreText(string i_text)
		{
			m_Score.text = i_text;
		}

		public void ShakeUndoButton()
		{
			if (!m_IsAnimated)
			{
				m_IsAnimated = true;

				GoTween tween = m_UndoButton.gameObject.transform.shake(1f, new Vector3(0, 0, 0.5f), GoShakeType.Eulers);
				tween.setOnCompleteHandler(t =>
				{
					m_IsAnimated = false;
				});
			}
		}

		public void ShakeCard(SolitaireCard i_solitaireCard)
		{
			if (!m_IsAnimated)
			{
				m_IsAnimated = true;
				SoundManager.sharedManager().playEffect(m_wrongMoveSound, null);

				GoTween tween = solitaireCardsDicatinary[i_solitaireCard].transform.shake(0.7f, new Vector3(0, 0, 1f), GoShakeType.Eulers);
				tween.setOnCompleteHandler(t =>
				{
					m_IsAnimated = false;
				});
			}

		}

		public void WinAnimation(int moves, Action onComplete)
		{
			deleteAllCards();

			// The table rises 800 units over 0.5 s and the win pop-up is created only when that
			// tween ends, while the footer hides at once.
			GoTween tween = m_Table.transform.positionTo(0.5f, m_TableInitialPosition + new Vector3(0, 800, 0));
			tween.setOnCompleteHandler(p =>
			{
				SolitaireWinPopUp.Create(moves, onComplete);
			});
			m_Footer.SetActive(false);
		}

		/// <summary>
		/// Points at the first face-up card that can move. Buried stock cards, foundation aces and
		/// twos, and foundation cards below the top are skipped; FindNextMove decides the rest, and
		/// if no card has a destination nothing is shown.
		/// </summary>
		public void onHintPressed()
		{
			foreach (SolitaireCard solitaireCard in solitaireCardsDicatinary.Keys)
			{
				if (solitaireCard.IsCardShown)
				{
					if (solitaireCard.CardPile.GetPileType() == eCardPileType.STOCK && !solitaireCard.Equals(solitaireCard.CardPile.GetTopCard()))
					{
						continue;
					}

					if (solitaireCard.CardPile.GetPileType() == eCardPileType.FOUNDATION && (solitaireCard.CardValue == eCardValue.ACE || solitaireCard.CardValue == eCardValue.TWO))
					{
						continue;
					}

					if (solitaireCard.CardPile.GetPileType() == eCardPileType.FOUNDATION && !solitaireCard.Equals(solitaireCard.CardPile.GetTopCard()))
					{
						continue;
					}

					ICardPile nextPile = m_Solitaire.FindNextMove(solitaireCard);
					if (nextPile != null )
					{
						Vector3 destPosition = solitaireCardsDicatinary[solitaireCard].transform.position;

						AnimateHint(destPosition);
						return;
					}
				}
			}
		}

		public void resetGame()
		{
			SetScoreText("0");
			// Card views are destroyed before the pile GUIs reset; the footer and table position
			// are restored to undo WinAnimation.
			deleteAllCards();

			FoundationGUI[] foundations = m_FoundationPilesGameObject.GetComponentsInChildren<FoundationGUI>();

			foreach (FoundationGUI foundation in foundations)
			{
				foundation.Reset();
			}

			foreach (SolitaireCardPileGUI solitaireCardPile in m_SolitaireCardPileGUI)
			{
				solitaireCardPile.Reset();
			}

			m_Footer.SetActive(true);
			m_Table.transform.position = m_TableInitialPosition;

			m_StockGUI.Reset();

			solitaireCardsDicatinary.Clear();

			SoundManager.sharedManager().playEffect(m_startGameSound, null);
		}
		#endregion
		#region PRIVATE_METHODS

		private void AnimateHint(Vector3 position)
		{
			if (!m_IsAnimated)
			{
				m_IsAnimated = true;

				m_hintAnimation.color = new Color(m_hintAnimation.color.r, m_hintAnimation.color.g,
					m_hintAnimation.color.b, 1f);
				m_hintAnimation.gameObject.SetActive(true);
				m_hintAnimation.gameObject.transform.position = position - new Vector3(0, 0, 0.0001f);

				// The sprite fades from opaque to transparent over 1 s at a linear rate; its
				// completion hides it and clears m_IsAnimated.
				GoTween tween = m_hintAnimation.Fade(1f, 0f);
				tween.easeType = GoEaseType.Linear;

				GoTweenConfig config = new GoTweenConfig();
				GoTween dur = new GoTween(m_hintAnimation, 1f, config);

				Go.addTween(dur);
				Go.addTween(tween);

				SoundManager.sharedManager().playEffect(m_hintSound, null);

				tween.setOnCompleteHandler(tween2 =>
				{
					m_hintAnimation.gameObject.SetActive(false);
					m_IsAnimated = false;
				});
			}
		}

		public void SetAllCardActive(bool status)
		{
			foreach (SolitaireCard solitaireCard in solitaireCardsDicatinary.Keys)
			{
				solitaireCardsDicatinary[solitaireCard].setCardActive(status);
			}
		}
		#endregion

		private void deleteAllCards()
		{
			// Only destroys the views here, because changing the dictionary during enumeration
			// would throw; it is cleared after the loop.
			foreach (SolitaireCard solitaireCard in solitaireCardsDicatinary.Keys)
			{
				SolitaireCardGUI solitaireCardGUI = solitaireCardsDicatinary[solitaireCard];
				Destroy(solitaireCardGUI.gameObject);
			}
			
			solitaireCardsDicatinary.Clear();
		}
	}
}
