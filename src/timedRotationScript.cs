/*
 * Sways an object about z forever with relative rotations of +5, -12 and +7 degrees, which sum to
 * zero so each cycle ends at its starting angle; the 2.5, 5 and 3 s tweens are followed by waits
 * of 3.5, 5 and 3–8 s.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MelriRia;

public class timedRotationScript : MonoBehaviour {
	
	void Start () {
		StartCoroutine(rotateRoutine());
	}
	
	
	private IEnumerator rotateRoutine() {
		while(true) {
			var currentTween = this.transform.localRotationTo(2.5f, Quaternion.Euler(new Vector3(0f,0f,5f)), true);
			currentTween.easeType = GoEaseType.SineOut;
			Go.addTween(currentTween);
			
			yield return new WaitForSeconds(3.5f);
			
			currentTween = this.transform.localRotationTo(5f, Quaternion.Euler(new Vector3(0f,0f,-12f)), true);
			currentTween.easeType = GoEaseType.SineInOut;
			Go.addTween(currentTween);
			
			yield return new WaitForSeconds(5f);
			currentTween = this.transform.localRotationTo(3f, Quaternion.Euler(new Vector3(0f,0f,7f)), true);
			currentTween.easeType = GoEaseType.SineOut;
			Go.addTween(currentTween);
			
			yield return new WaitForSeconds(3f + Random.Range(0f, 5f));
		}
	}
}
