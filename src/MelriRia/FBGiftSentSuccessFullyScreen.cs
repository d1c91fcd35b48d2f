/*
 * Confirmation popup after a gift or request is sent; the close button and a tap on the screen
 * both close it.
 */
using UnityEngine;

namespace MelriRia
{
	public class FBGiftSentSuccessFullyScreen : MonoBehaviour 
	{
		[SerializeField]
		private tk2dUIItem closeButton;
		
		[SerializeField]
		private tk2dUIItem ScreenButton;

		[SerializeField]
		private GameObject GiftMessage;

		[SerializeField]
		private GameObject RequestMessage;

		Screen m_Screen;
		
		private void Awake()
		{
			m_Screen = GetComponent<Screen>();
			ScreenButton.OnClick += onClose;
			closeButton.OnClick += onClose;
		}
		
		private void onClose()
		{
			m_Screen.Close();
		}

		/// <summary>
		/// REQUEST_COINS and REQUEST_FREESPINS show the request message; every other type shows the
		/// gift message.
		/// </summary>
		public void Setup(FBGiftsService.GIFT_TYPE type)
		{
			if(type == FBGiftsService.GIFT_TYPE.REQUEST_COINS || type == FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS)
			{
				GiftMessage.SetActive(false);
				RequestMessage.SetActive(true);
			}else{
				GiftMessage.SetActive(true);
				RequestMessage.SetActive(false);
			}
		}
	}
}
