/*
 * Makes an object peek in and back: it eases 80 units left over 3 s, holds until 5 s, returns
 * right over 1.5 s, then rests 5–10 s before repeating.
 */
using UnityEngine;
using System.Collections;

public class PandaTrailDeerPeek : MonoBehaviour {

	void Start () {
		StartCoroutine(moveRoutine());
	}


	private IEnumerator moveRoutine() {
		while(true) {
			//move left a little bit
			var currentTween = this.transform.localPositionTo(3f, new Vector3(-80f,0,0), true);
			currentTween.easeType = GoEaseType.SineOut;
			Go.addTween(currentTween);

			yield return new WaitForSeconds(5f);

			currentTween = this.transform.localPositionTo(1.5f, new Vector3(80f,0,0), true);
			currentTween.easeType = GoEaseType.SineIn;
			Go.addTween(currentTween);

			yield return new WaitForSeconds(5f + Random.Range(0f, 5f));
		}
	}
}
