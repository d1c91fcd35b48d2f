using UnityEngine;


public class Dragging : MonoBehaviour {
	private float dist;
	private bool dragging = false;
	private Vector3 offset;
	private Transform toDrag;
	public GameObject rightBound;
	public GameObject leftBound;
	private bool touchBegan;
	private Vector3 touchBeganPosition;
	private bool touchEnded;

	void Update()
	{
		// Touch phases (and where the touch began) are read every frame and kept until the next physics step consumes them.
		if(Input.touchCount == 1)
		{
			TouchPhase phase = Input.touches[0].phase;
			if(phase == TouchPhase.Began) { touchBegan = true; touchBeganPosition = Input.touches[0].position; }
			if(phase == TouchPhase.Ended || phase == TouchPhase.Canceled) touchEnded = true;
		}
	}

	/// <summary>
	/// Single-touch drag. The object moves only along x, through the Rigidbody, and is held between
	/// the bound objects in world space.
	/// </summary>
	void FixedUpdate()
	{
		if(Input.touchCount != 1)  // To stop moving when more than one fingers are detected.
		{
			dragging = false;
			touchBegan = false;
			touchEnded = false;
			return;
		}

		Vector3 v3;
		Touch touch = Input.touches[0];
		Vector3 pos = touch.position;

		if(touchBegan)
		{
			touchBegan = false;
			pos = touchBeganPosition;
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(pos);

			// A 3D raycast, so the object needs a 3D collider to be picked up.
			if(Physics.Raycast(ray,out hit)&& hit.collider.gameObject == this.gameObject)  
			{
				toDrag = hit.transform;
				dist = hit.transform.position.z - Camera.main.transform.position.z;
				v3 = new Vector3(pos.x, pos.y, dist);
				v3 = Camera.main.ScreenToWorldPoint(v3);
				// Keeps the grab point fixed under the finger, so the object does not jump to
				// centre on the touch.
				offset = toDrag.position - v3;
				dragging =true;
			}
		}

		if(dragging && touch.phase == TouchPhase.Moved)
		{
			// The move uses Input.mousePosition, not the touch position; on mobile Unity maps the
			// first touch onto the mouse position.
			v3 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist);  
			v3 = Camera.main.ScreenToWorldPoint(v3);
			v3.y = toDrag.position.y; // Keep the y position of the ball.
			offset.y = 0; // Keep the y position of the ball.
			Vector3 newPosition = v3 + offset; // Ball's new position.
			if (newPosition.x > rightBound.transform.position.x)
			{
				newPosition.x = rightBound.transform.position.x;
			}
			if (newPosition.x < leftBound.transform.position.x)
			{
				newPosition.x = leftBound.transform.position.x;
			}
			// MovePosition needs a Rigidbody on the dragged object.
			toDrag.GetComponent<Rigidbody>().MovePosition(newPosition);



		}

		if(touchEnded)
		{
			touchEnded = false;
			dragging = false;
		}
	}
}
