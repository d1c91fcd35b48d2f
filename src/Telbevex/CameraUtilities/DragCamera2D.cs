/*
 * Drags the camera with the left mouse button, each frame shifting it by the gap between the
 * pressed world point and the one now under the cursor, so that point stays under the cursor.
 */
using UnityEngine;


namespace Telbevex.CameraUtilities
{
	public class DragCamera2D : MonoBehaviour
	{
		private Vector2 lastPos;
		private bool drag;


		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				drag = true;
				lastPos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
			}

			if (drag)
			{
				Vector2 newPos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

				GetComponent<Camera>().transform.position += (Vector3) (lastPos - newPos);
			
			}

			if (Input.GetMouseButtonUp(0))
			{
				drag = false;
			}

		}

		public void reset()
		{
			lastPos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
		}
	}
}
