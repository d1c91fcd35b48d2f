/*
 * Bonus collect button that shows a countdown text while collecting is unavailable and a collect
 * label when it is available. A click runs onCollect, then plays the "collect" animation.
 */
using SmartLocalization;
using UnityEngine;

namespace MelriRia {
	public class RetroLobbyCollectBonus : MonoBehaviour {
	
		[SerializeField]
		private GameObject m_TimeTextObject;
		[SerializeField]
		private GameObject m_CollectLabelObject;

		private ITextComponent m_TimeText;

		private Animator m_Animator;
		public System.Action onCollect;
		private bool m_PreCollectState = false;
		private tk2dUIItem m_Ui;

		// Use this for initialization
		void Awake(){
			m_Animator = GetComponent<Animator>();

			m_Ui = GetComponent<tk2dUIItem>();
			m_Ui.OnClick += onClick;

			m_TimeText = m_TimeTextObject.GetComponent<ITextComponent>();

		}

		/// <summary>
		/// onCollect is called without a null check, so it must be set before the button can be
		/// clicked.
		/// </summary>
		private void onClick(){
			onCollect();
			m_Animator.SetTrigger("collect");
		}

		public void updateCollectState(bool canCollect, string newTimeString){
			m_TimeText.text = newTimeString;

			// When collecting becomes possible, clicks are enabled and the "ready" animation flag
			// is set; while it is not possible, both are turned off and the countdown replaces the
			// label.
			if(m_PreCollectState != canCollect && canCollect)
			{
				m_Ui.enabled = true;
				m_Animator.SetBool("ready", true);

			}

			if(!canCollect)
			{
				m_Animator.SetBool("ready", false);
				
				m_Ui.enabled = false;
				m_CollectLabelObject.SetActive(false);
				m_TimeTextObject.SetActive(true);

			}
			else
			{
				m_CollectLabelObject.SetActive(true);
				m_TimeTextObject.SetActive(false);
			}
		}
	}
}
