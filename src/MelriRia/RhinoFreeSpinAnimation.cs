/*
 * Each time the object starts or is re-enabled, it returns to its Awake-time local position and
 * tweens its local position over 2 s with (0,100,0).
 */
using UnityEngine;
using SmartLocalization;
namespace MelriRia{
	public class RhinoFreeSpinAnimation : MonoBehaviour {
		private Vector3 originalPosition;

		void Awake()
		{
			// Captured once so every replay starts from the same place.
			originalPosition = transform.localPosition;
		}
		// Use this for initialization
		void Start () {
			runAnimation();
		}

		void OnEnable()
		{
			runAnimation();
		}

		void runAnimation()
		{
			// OnEnable and Start both run on first activation, so this reset makes the second call
			// start over from the original spot.
			transform.localPosition = originalPosition;
			GoTween tween = transform.localPositionTo(2, new Vector3(0,100,0), true);
			Go.addTween(tween);
		}
	}

}
