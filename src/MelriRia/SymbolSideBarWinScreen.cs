/*
 * End screen shown when the bar fills: it pauses the spin sound for its win effect on Start and
 * brings it back in on Close before closing its Screen.
 */
using UnityEngine;

namespace MelriRia{
	[RequireComponent (typeof(Screen))]
	public class SymbolSideBarWinScreen : MonoBehaviour {
		
		public GameObject scoreTextObj;
		public ITextComponent scoreText {get; set;}
		public tk2dUIItem button;
		public long winAmount;
		
		private void Awake(){
			// Bound during Instantiate, so the creator can write the score immediately afterward.
			scoreText = scoreTextObj.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}
		
		public AudioClip winSoundEffect;

		private void Start(){
			if(winSoundEffect != null){
				SoundManager.sharedManager().stopSpinSound();
				SoundManager.sharedManager().playEffect(winSoundEffect, null);
			}
		}

		public void Close(){
			if(winSoundEffect != null){
				SoundManager.sharedManager().crossInSpinSound();
			}
			
			gameObject.GetComponent<Screen>().Close();
		}
	}
	
}
