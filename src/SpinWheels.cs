/*
 * Spins every tk2dSprite on this object or its children 360 degrees per second. Each wheel's tween
 * restarts from its own completion handler, so spinning continues until OnDestroy kills the tweens
 * on all of them, inactive ones included.
 */
using UnityEngine;

public class SpinWheels : MonoBehaviour {

	private GoTween rotateTween;
	
	void Start () {
	
	}

	public void StartSpinWheels(){

		var wheels = this.gameObject.GetComponentsInChildren<tk2dSprite>();
		foreach (var wheel in wheels)
		{
			this.rotateWheel( wheel.gameObject.transform );
		}
	}

	private void rotateWheel( Transform otherTransform ) {
		this.rotateTween = Go.to(otherTransform, 1, new GoTweenConfig().eulerAngles(new Vector3(0 , 0, 360), true));
		this.rotateTween.setOnCompleteHandler( (tween) => {
			Transform transform = (tween as GoTween).target as Transform;
			rotateWheel(transform);
		});

	}

	void OnDestroy() {
		if( this.rotateTween != null )
			foreach (var wheel in this.gameObject.GetComponentsInChildren<tk2dSprite>(true))
				Go.killAllTweensWithTarget(wheel.gameObject.transform);
	}
	
	
}
