/*
 * Relays clicks on this object's tk2dUIItem to another button via SimulateClick, optionally muting
 * that button's tween for the duration.
 */
using UnityEngine;

public class ButtonToButtonClick : MonoBehaviour {

	public tk2dUIItem remoteButtonToTrigger;
	public bool disableTargetButtonTween = false;

	void Awake() {
		GetComponent<tk2dUIItem>().OnClick += onThisButtonClick;
	}

	void onThisButtonClick()
	{
		tk2dUITweenItem buttonTween = remoteButtonToTrigger.GetComponentInChildren<tk2dUITweenItem>();
		// The tween is disabled only around SimulateClick and is re-enabled right after it.
		if (disableTargetButtonTween && buttonTween != null)
			buttonTween.enabled = false;

		remoteButtonToTrigger.SimulateClick();

		if (disableTargetButtonTween && buttonTween != null)
			buttonTween.enabled = true;
	}
}
