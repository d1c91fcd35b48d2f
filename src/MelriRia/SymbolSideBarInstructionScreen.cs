/*
 * Instructions popup: both buttons close the attached Screen and then notify OnClose, which the
 * side bar uses to re-enable its button; setSprite shows the symbol being collected.
 */
using UnityEngine;
using System;

namespace MelriRia{
	[RequireComponent (typeof(Screen))]
	public class SymbolSideBarInstructionScreen : MonoBehaviour {

		public tk2dSprite sprite;
		private Screen screen;
		public tk2dUIItem button;
		public tk2dUIItem closeButton;
		public System.Action OnClose;

		// Use this for initialization
		void Start () {
			button.OnClick += onClose;
			if(closeButton != null){
				closeButton.OnClick += onClose;
			}
			screen = GetComponent<Screen>();
		}

		private void onClose(){
			screen.Close();
			if(OnClose != null){
				OnClose();
			}
		}
	
		public void setSprite(int spriteID){
			if(sprite != null){
				sprite.SetSprite(spriteID);
			}
		}
	}
}
