/*
 * Adds movement to the gamble button: enabling slides it to enabledPosition and disabling slides
 * it to disabledPosition, each over 0.3 seconds.
 */
using UnityEngine;

namespace MelriRia
{
	public class GambleButtonPanda : GambleButton
	{
		public GameObject enabledPosition;
		public GameObject disabledPosition;
		GoTween moveUp, moveDown;

		public override void EnableButton()
		{
			base.EnableButton();
			// Killing the running tweens on this transform first stops an earlier slide from
			// fighting the new one.
			Go.killAllTweensWithTarget(transform);
			moveUp = transform.localPositionTo(0.3f, enabledPosition.transform.localPosition);
		}

		public override void DisableButton()
		{
			base.DisableButton();
			Go.killAllTweensWithTarget(transform);
			moveDown = transform.localPositionTo(0.3f, disabledPosition.transform.localPosition);
		}
	}
}
