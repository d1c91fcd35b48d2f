// Stand-in of 2D Toolkit's legacy button and of the swipe detector: they hold the events the game listens to; the host clicks the button (SimulateClick) and swipes with its mouse or finger (Input.SetMouse/SetTouch).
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

	[NonSerialized] Vector3? _pressedAt;

	// The host's mouse or finger: a press over a collider of the swipe (hit by the main camera's ray) released 50 pixels or more to the left or right raises OnSwipeLeft or OnSwipeRight.
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			_pressedAt = tk2dHostPointer.PressedOver(this);
		else if (Input.GetMouseButtonUp(0) && _pressedAt.HasValue)
		{
			float moved = Input.mousePosition.x - _pressedAt.Value.x;
			_pressedAt = null;
			if (moved <= -50f && OnSwipeLeft != null) OnSwipeLeft();
			else if (moved >= 50f && OnSwipeRight != null) OnSwipeRight();
		}
	}
}
