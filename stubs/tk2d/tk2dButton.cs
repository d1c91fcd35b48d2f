// Stand-in of 2D Toolkit's legacy button and of the swipe detector: they hold the events the game listens to.
using System;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);
	public event ButtonHandler ButtonPressedEvent;
}

public class tk2dSwipe : MonoBehaviour
{
	public event Action OnSwipeLeft, OnSwipeRight;
}
