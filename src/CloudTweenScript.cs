/*
 * Drifts a cloud endlessly: each pass snaps it back to the position captured in Awake, tweens it
 * 3500 units along x relative to that point over a random 150–350 seconds, and waits out that same
 * duration before repeating.
 */
using System.Collections;
using UnityEngine;

public class CloudTweenScript : MonoBehaviour {
	private Vector3 originalPosition;
	private Vector3 movementVector = new Vector3(3500, 0, 0);
	
	
	void Awake()
	{
		originalPosition = transform.position;
	}
	
	void Start () {
		StartCoroutine(couldMove());
	}
	
	private IEnumerator couldMove() {
		while(true)
		{
			yield return StartCoroutine(runCloudMovementTween());
		}
	}
	
	private IEnumerator runCloudMovementTween() {
		
		transform.position = originalPosition;
		
		float timeToMoveDistance = UnityEngine.Random.Range(150f, 350f);
		
		var tween = gameObject.transform.positionTo(timeToMoveDistance , movementVector , true); 
		Go.addTween( tween );
		
		yield return new WaitForSeconds(timeToMoveDistance);
	}
	
	void OnDestroy() {
		StopAllCoroutines();
		Go.killAllTweensWithTarget(gameObject.transform);
	}
}
