using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Reports a horizontal drag of the pointer longer than minSwipeDistance pixels as a swipe left
	/// or right when the button is released.
	/// </summary>
	public class SwipeDetection : MonoBehaviour, ISwipeDetection
	{
		public float minSwipeDistance = 50f;

		private bool isTracking;
		private Vector3 startPosition;

		public Action OnSwipeLeft { get; set; }
		public Action OnSwipeRight { get; set; }

		void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				isTracking = true;
				startPosition = Input.mousePosition;
			}
			else if (isTracking && !Input.GetMouseButton(0))
			{
				isTracking = false;
				float distance = Input.mousePosition.x - startPosition.x;
				if (distance <= -minSwipeDistance && OnSwipeLeft != null)
					OnSwipeLeft();
				else if (distance >= minSwipeDistance && OnSwipeRight != null)
					OnSwipeRight();
			}
		}
	}
}
