/*
 * Popup for choosing coins or free spins for a friend. Setup sets the header and text and stores
 * the callback; a choice closes the screen and reports the gift type.
 */
using UnityEngine;

namespace MelriRia
{
	public class FBGiftSelectionScreen : MonoBehaviour
	{
		[SerializeField]
		private tk2dUIItem m_Coins;
		
		[SerializeField]
		private tk2dUIItem m_FreeSpins;

		[SerializeField]
		private tk2dUIItem m_CloseButton;

		[SerializeField]
		private TMPro.TextMeshPro m_GiftingText;
		
		[SerializeField]
		private GameObject requestHeader;
		
		[SerializeField]
		private GameObject sendHeader;
		
		Screen m_Screen;
		System.Action<FBGiftsService.GIFT_TYPE> onGiftSelected;
		VegasFBGiftServiceScreen.GIFT_CONTEXT currentContext;
		public bool isRequest;
		
		/// <summary>
		/// The context only picks which header shows; the public isRequest flag, set separately,
		/// decides whether the REQUEST_ types or the plain types are reported.
		/// </summary>
		public void Setup(string text, System.Action<FBGiftsService.GIFT_TYPE> i_OnGiftSelected, VegasFBGiftServiceScreen.GIFT_CONTEXT context)
		{
			currentContext = context;
			
			setHeader();
			
			m_GiftingText.text = text;
			
			onGiftSelected = i_OnGiftSelected;
		}
		
		private void Awake()
		{
			m_Coins.OnClick += coinsSelected;
			m_FreeSpins.OnClick += FreeSpinsSelected;
			m_Screen = GetComponent<Screen>();
			m_CloseButton.OnClick += onClose;
		}

		/// <summary>
		/// The screen closes before the callback runs; with no callback a click only closes it.
		/// </summary>
		private void coinsSelected()
		{
			onClose();

			if(onGiftSelected != null)
			{
				if(isRequest)
				{
					onGiftSelected(FBGiftsService.GIFT_TYPE.REQUEST_COINS);
				}else
				{
					onGiftSelected(FBGiftsService.GIFT_TYPE.COINS);
				}
			}
		}
		
		private void FreeSpinsSelected()
		{
			onClose();
			
			if(onGiftSelected != null)
			{
				if(isRequest)
				{
					onGiftSelected(FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS);
				}else
				{
					onGiftSelected(FBGiftsService.GIFT_TYPE.FREESPINS);
				}
			}
		}

		private void onClose()
		{
			m_Screen.Close();
		}
		
		private void setHeader()
		{
			if(currentContext == VegasFBGiftServiceScreen.GIFT_CONTEXT.REQUEST)
			{
				requestHeader.SetActive(true);
				sendHeader.SetActive(false);
			}else
			{
				requestHeader.SetActive(false);
				sendHeader.SetActive(true);
			}
		}
	}
}
