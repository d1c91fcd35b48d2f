namespace MelriRia
{
    using UnityEngine;

    // Have to require the Screen component
    [RequireComponent(typeof(Screen))]
    public class ProgressiveJackpotsLockScreen : MonoBehaviour
    {
        /// <summary>
        /// Cached in Awake so the click handler can close the screen it belongs to.
        /// </summary>
        Screen myScreen;
        public GameObject closeButton;
        public GameObject textObject;

		ITextComponent lockText;

        // The Awake function is called before Start.
        void Awake()
        {
            // Create a reference to it
            myScreen = GetComponent<Screen>();

            // Link the handle close function to the onClick event
            tk2dUIItem closeButtonUIItem = closeButton.GetComponent<tk2dUIItem>();
            closeButtonUIItem.OnClick += HandleOnClick;

            lockText = (ITextComponent)textObject.GetComponent(typeof(ITextComponent));
        }

        public void SetLevelToUnlock(int level)
        {
			// The level is inserted as given; the line break splits the notice into two lines.
			lockText.text = "TO ENJOY PROGRESSIVE JACKPOT ELIGIBILITY, \nA MINIMAL LEVEL OF " + level + " IS REQUIRED";
        }

        void HandleOnClick()
        {
            // The close callback is empty because nothing has to happen after this notice closes.
            myScreen.Close(delegate
            {
                // Do nothing
            });
        }
	}
}
