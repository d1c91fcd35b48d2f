// Stand-in of 2D Toolkit's legacy button and of the swipe detector: they hold the events the game listens to; the host clicks the button (SimulateClick).
using System;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);
	public event ButtonHandler ButtonPressedEvent;

	/// <summary>The host's click: like a touch it reaches only an active and enabled button.</summary>
	public void SimulateClick()
	{
		if (isActiveAndEnabled && ButtonPressedEvent != null) ButtonPressedEvent(this);
	}
}

public class tk2dSwipe : MonoBehaviour
{
	public event Action OnSwipeLeft, OnSwipeRight;
}
