/*
 * Forwards each Clicked call to whatever handlers are attached to clicked.
 */
using UnityEngine;

public class ClickButton : MonoBehaviour, IClickableButton {

	public System.Action clicked;

	public void Clicked ()
	{
		// With no handlers attached, a click does nothing.
		if(clicked != null) {
			clicked();
		}
	}
}
