/*
 * Lets the player pick a suspect. Awake binds the clicks of the first four entries to handlers
 * that pass that entry's identifier to the callback given to init and then close the screen. init
 * must run before any click, because the handlers call m_onClose without a null check.
 */
namespace MelriRia {
	using System;
	using UnityEngine;

	public class ChooseSuspectScreen : MonoBehaviour {

		private Screen screen;
		
		[SerializeField]
		private SuspectUIItemProperty[] suspects;
		
		private Action<string> m_onClose;

		private void Awake() {
			screen = GetComponent<Screen>();
			suspects[0].suspectUIItem.OnClick += Suspect1_OnClick;
			suspects[1].suspectUIItem.OnClick += Suspect2_OnClick;
			suspects[2].suspectUIItem.OnClick += Suspect3_OnClick;
			suspects[3].suspectUIItem.OnClick += Suspect4_OnClick;
		}

		private void Suspect4_OnClick() {
			m_onClose(suspects[3].suspectIdentifier);
			screen.Close();
		}

		private void Suspect3_OnClick() {
			m_onClose(suspects[2].suspectIdentifier);
			screen.Close();
		}

		private void Suspect2_OnClick() {
			m_onClose(suspects[1].suspectIdentifier);
			screen.Close();
		}

		private void Suspect1_OnClick() {
			m_onClose(suspects[0].suspectIdentifier);
			screen.Close();
		}

		public void init(Action<string> onClose) {
			m_onClose = onClose;
		}

		[Serializable]
		public class SuspectUIItemProperty {
			public tk2dUIItem	suspectUIItem;
			public string		suspectIdentifier;
		}
	}
}
