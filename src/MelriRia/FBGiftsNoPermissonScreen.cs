/*
 * Popup shown when gifting lacks permission. OK closes the screen and passes OnSuccess to Close,
 * but only when OnSuccess is set; the later and close buttons only close it.
 */
using UnityEngine;

namespace MelriRia
{
	public class FBGiftsNoPermissonScreen : MonoBehaviour 
	{
		public System.Action OnSuccess;
		[SerializeField]
		private tk2dUIItem m_OKButton;

		[SerializeField]
		private tk2dUIItem m_LatterButton;
		
		[SerializeField]
		private tk2dUIItem m_CloseButton;

		[SerializeField]
		private TMPro.TextMeshPro m_Text;

		Screen m_Screen;
		
		private void Awake()
		{
			m_Screen = GetComponent<Screen>();
			m_OKButton.OnClick += onOKPressed;
			m_CloseButton.OnClick += onClose;
			m_LatterButton.OnClick += onClose;
		}

		private void onClose()
		{
			m_Screen.Close();
		}

		private void onOKPressed()
		{
			if(OnSuccess != null)
			{
				m_Screen.Close(OnSuccess);
			}
		}
	}
}
