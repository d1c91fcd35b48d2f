/*
 * Shows the result of a Cluedo round. init switches between the win and lose graphics, writes the
 * formatted win amount or clears it, and places the victim's sprite at the win or lose anchor. The
 * button plays the collect sound only on a win, runs the optional callback and closes the screen.
 */
namespace MelriRia {
	using System;
	using UnityEngine;

	public class CluedoGameOverScreen : MonoBehaviour {

        #region UI_ELEMENTS
		public GameObject m_WinAmountGameObject;
		public tk2dUIItem m_Button;
		public SpriteRenderer m_WinBackground;
		public SpriteRenderer m_LoseBackground;
		public GameObject m_okButtonGraphics;
        public GameObject m_collectButtonGraphics;

        private Screen m_Screen;
		private ITextComponent m_WinAmountText;
		
		private Action m_OnComplete;
		
		public SuspectSpriteProperty[] suspects;

        #endregion


        public AudioClip m_collectSound;
        
        
        public  GameObject winSpritePos;
		public  GameObject loseSpritePos;
		
		private bool m_IsWon;
		
		
		[Serializable]
		public class SuspectSpriteProperty {
			public SpriteRenderer	suspectSprite;
			public string			suspectIdentifier;
		}
		
		private void Awake() {
			// The lookup is by interface type through the non-generic GetComponent, so any
			// component on that object that implements ITextComponent is accepted.
			m_WinAmountText = (ITextComponent)m_WinAmountGameObject.GetComponent(typeof(ITextComponent));
			m_Screen = GetComponent<Screen>();
			m_Button.OnClick += buttonOnClick;
		}

		private void buttonOnClick () {
            if (m_IsWon)
            {
                SoundManager.sharedManager().playEffect(m_collectSound, null);
            }
            if(m_OnComplete != null) m_OnComplete();
			m_Screen.Close();
		}

		
		public void init(string victim, bool isWon, long winAmount, Action onComplete) {
			m_OnComplete = onComplete;
			// This must be set before setSpirteOfSuspect runs, because that method reads it to
			// choose the anchor.
			m_IsWon = isWon;
			m_okButtonGraphics.SetActive (!isWon);
            m_collectButtonGraphics.SetActive (isWon);
			m_LoseBackground.gameObject.SetActive (!isWon);
			m_WinBackground.gameObject.SetActive (isWon);
			
			if (isWon) {
				m_WinAmountText.text = Tools.getNumericFormatString(winAmount);
			} else {
				m_WinAmountText.text = string.Empty;
			}
			
			setSpirteOfSuspect(victim);
		}

		private void setSpirteOfSuspect(string victim) {
			// Each entry whose identifier matches the victim is shown and moved. Entries that do
			// not match are left untouched and keep whatever active state they had.
			foreach (SuspectSpriteProperty property in suspects) {
				if (property.suspectIdentifier == victim) {
					property.suspectSprite.gameObject.SetActive(true);
					if (m_IsWon) {
						property.suspectSprite.transform.position = winSpritePos.transform.position;
					} else {
						property.suspectSprite.transform.position = loseSpritePos.transform.position;
					}
				}
			}
		}
	}
}
