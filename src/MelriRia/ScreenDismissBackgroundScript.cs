/*
 * Wires a background tap either to close a screen or, when an alternate button is assigned, to
 * replay that button's click instead, optionally with the button's tween item switched off.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent (typeof (Screen))]
    public class ScreenDismissBackgroundScript : MonoBehaviour
    {
        [SerializeField]
        tk2dUIItem dismissButton;
        [SerializeField]
        tk2dUIItem buttonToTrigger;
        [SerializeField]
        Screen screenToClose;
        [SerializeField]
		bool shouldDisableTweenForTargetButton = true;

        void Awake()
        {
            // The handler is chosen once here, so assigning buttonToTrigger after Awake does not
            // change which one runs.
            if (buttonToTrigger == null) {
                dismissButton.OnClick += dismissScreen;
            } else {
                dismissButton.OnClick += dismissUsingAlternateButton;
            }
			
        }

        void dismissScreen()
        {
            screenToClose.Close();
        }

        void dismissUsingAlternateButton() 
        {
			if (shouldDisableTweenForTargetButton) {
            	// The child tween item stays disabled only for the duration of the simulated click
            	// and is enabled again right after it.
            	buttonToTrigger.GetComponentInChildren<tk2dUITweenItem>().enabled = false;
			}
            buttonToTrigger.SimulateClick ();
			if (shouldDisableTweenForTargetButton) {
            	buttonToTrigger.GetComponentInChildren<tk2dUITweenItem>().enabled = true;
			}
        }
    }
}
