/*
 * Closes its Screen with an empty completion callback when either the close button or the
 * check-it-out button is tapped.
 */
using UnityEngine;

namespace MelriRia
{
	public class WhatsNewScreen : MonoBehaviour
	{
		public tk2dUIItem closeButton;

		public tk2dUIItem checkItOutButton;

		private Screen screen;

		public void onClose()
		{
			screen.Close(delegate
			{
			});
		}

		private void Start()
		{
			screen = GetComponent<Screen>();
			closeButton.OnClick += onClose;
			checkItOutButton.OnClick += onClose;
		}
	}
}
