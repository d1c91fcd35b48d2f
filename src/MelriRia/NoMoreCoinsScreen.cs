/*
 * Closes its Screen when the buy button is pressed, then raises onBuyPressed. Start looks up the
 * Screen and wires the button.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof (Screen))]
	public class NoMoreCoinsScreen : MonoBehaviour {
		public tk2dUIItem buyButton;
		public event buyPressed onBuyPressed;
		public delegate void buyPressed();

		Screen screen;

		void OnDestroy(){
			onBuyPressed = null;
			buyButton = null;
			screen = null;
		}

		// Use this for initialization
		void Start () {
			screen = GetComponent<Screen>();
			buyButton.OnClick += onBuy;
		}

		void onBuy(){
			screen.Close();
			onBuyPressed();
		}	
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
