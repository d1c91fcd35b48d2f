/*
 * A bet button that shows either a bet amount or a free-text label, toggling between two child
 * text objects, and forwards its UI item's click to OnClick with itself as the argument. index
 * holds the bet-table position the preview screen reads when the button is clicked.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class PandaPreviewScreenButton : MonoBehaviour
	{
		public tk2dSprite buttonSprite;
		public tk2dSprite coinSprite;
		public tk2dUIItem m_UiItem;
		/// <summary>
		/// An index into the bet table, not an amount; the click handlers look the amount up again
		/// from it.
		/// </summary>
		public int index;

		public string betText
		{
			set
			{
				m_BetText.text = value;
				m_BetTextObject.SetActive(true);
				m_TextObject.SetActive(false);
			}
		}

		public string text
		{
			set
			{
				m_Text.text = value;
				m_BetTextObject.SetActive(false);
				m_TextObject.SetActive(true);
			}
		}

		[SerializeField]
		private GameObject m_TextObject;

		[SerializeField]
		private GameObject m_BetTextObject;

		private ITextComponent m_BetText;
		private ITextComponent m_Text;

		public Action<PandaPreviewScreenButton> OnClick;

		/// <summary>
		/// Text components are taken from the two child objects here, so betText and text work only
		/// after Awake.
		/// </summary>
		void Awake()
		{
			m_Text = m_TextObject.GetComponent<ITextComponent>();
			m_BetText = m_BetTextObject.GetComponent<ITextComponent>();
			m_UiItem.OnClick += onClick;
		}

		void onClick()
		{
			if(OnClick!= null)
			{
				OnClick(this);
			}
		}
	}
}
