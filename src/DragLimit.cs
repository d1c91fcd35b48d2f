/*
 * Keeps this object on a horizontal strip. Awake records the bounds' local x values and the
 * starting local y as both limits, and every frame clamps the local position back inside them.
 * Because local coordinates are compared, the bounds must share this object's parent space.
 */
using UnityEngine;


public class DragLimit : MonoBehaviour {
	
	private float minY;
	private float maxY;
	private float minX;
	private float maxX;
	public GameObject rightBound;
	public GameObject leftBound;

	void Awake()
	{
		maxX = rightBound.transform.localPosition.x;
		minX = leftBound.transform.localPosition.x;
		minY = transform.localPosition.y;
		maxY = minY;

	}

	void Update ()
	{
		Vector3 pos = transform.localPosition;
		pos.y = Mathf.Clamp (pos.y, minY, maxY);
		pos.x = Mathf.Clamp (pos.x, minX, maxX);
		transform.localPosition = pos;
		
	}
}
