using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Scroll bar.
	/// </summary>
	public class ScrollBar : MonoBehaviour
	{
		public tk2dUIScrollableArea scrollableArea;
		public Transform scrollBar;
		public Transform upperBounds;
		public Transform lowerBounds;

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
			Vector3 totalDifference = lowerBounds.localPosition - upperBounds.localPosition;
			// Value 0 puts the bar at upperBounds and 1 at lowerBounds, moving linearly between
			// them.
			scrollBar.localPosition = upperBounds.localPosition + totalDifference * scrollableArea.Value;
		}
	}
}
