using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof (Screen))]
	public class Popup : MonoBehaviour {
		public tk2dUIItem closeButton;

		Screen screen;

		// Use this for initialization
		void Start () {
			screen = GetComponent<Screen>();
			// Closing is the popup's only behaviour.
			closeButton.OnClick += onClose;
		}

		void onClose(){
			screen.Close();
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
