/*
 * Moves the object up and down along local y on a sine of time, also in edit mode, with
 * hoverRadius setting the height and speedMultiplier the rate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HoverAnimation : MonoBehaviour{
	
	public float hoverRadius = 1f;

	public float speedMultiplier = 1f;

	private float m_LastValue;
	private Vector3 m_Vector = Vector3.zero;

	void Start () {
	
	}
	
	void Update () {
		var val = Mathf.Sin (Time.time * speedMultiplier) * hoverRadius;
		m_Vector = transform.localPosition;
		// Only the change since the last frame is added, so any other movement of the object is
		// kept.
		m_Vector.y += val-m_LastValue;

		transform.localPosition = m_Vector;
		m_LastValue = val;
	}
}
