/*
 * Whenever the object starts or is re-enabled, it returns to its Awake-time local position and
 * tweens over 2 s with (0,100,0).
 */
using UnityEngine;

public class RhinoFreeSpinAnimation : MonoBehaviour {
	private Vector3 originalPosition;

	void Awake()
	{
		originalPosition = transform.localPosition;
	}

	void Start () {
		runAnimation();
	}

	void OnEnable()
	{
		runAnimation();
	}

	void runAnimation()
	{
		// The reset matters because OnEnable and Start both call this on first activation.
		transform.localPosition = originalPosition;
		GoTween tween = transform.localPositionTo(2, new Vector3(0,100,0), true);
		Go.addTween(tween);
	}
}
