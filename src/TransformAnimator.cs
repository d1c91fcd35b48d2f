/*
 * Moves and spins an object in a loop. Every frame it reads three curves at the current game time.
 * The X and Y curves give an offset from the starting local position, and the third curve gives a
 * z rotation in degrees.
 */
using UnityEngine;

public class TransformAnimator : MonoBehaviour
{
	[SerializeField] private AnimationCurve m_AnimCurveX;
	[SerializeField] private AnimationCurve m_AnimCurveY;
	[SerializeField] private AnimationCurve m_RotCurve; 
	
	private Vector3                         m_InitialPosition;

	private void Start() 
	{
		// Captured once, so the curves act as offsets from this position, not as absolute
		// coordinates.
		m_InitialPosition = transform.localPosition;
	}
		
	private void Update() 
	{
		// Time.time counts from game startup, not from Start. Past each curve's last key, the
		// curve's wrap mode decides the value.
		var normalPos = m_AnimCurveX.Evaluate(Time.time);
		var heightPos = m_AnimCurveY.Evaluate(Time.time);
		var rot       = m_RotCurve.Evaluate(Time.time);
		
		transform.localPosition = new Vector3(normalPos, heightPos, 0f) + m_InitialPosition;
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, rot));
	}
}
