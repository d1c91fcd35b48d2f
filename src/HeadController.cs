using UnityEngine;
using System.Collections;

// The script handles the behavior of the head in the discus game.
public class HeadController : MonoBehaviour {

	// The mouth piece object.
	public GameObject mouthPeice;
	// The open offset.
	public float mouthOpenOffset;
	// the time it takes for the mouth to open.
	public float mouthOpenMoveTime;

	// the callback to be fired after the head has finished opening.
	public System.Action finishedPreperations = null;
	
	// open the mouth.
	public void OpenMouth () {
		StartCoroutine (openMouth ());
	}

	// Handles the opening of the mouth and fires a ballback after it's done.
	private IEnumerator openMouth () {
		// the tween.
		var moveMouth = mouthPeice.transform.localPositionTo (mouthOpenMoveTime, 
		                                                     new Vector3 (mouthPeice.transform.localPosition.x,
			mouthPeice.transform.localPosition.y - mouthOpenOffset,
			mouthPeice.transform.localPosition.z));
		// after finish, fire the callback.
		moveMouth.setOnCompleteHandler ((tween) => {
			// Fires when the mouth has finished opening, which starts disc spawning.
			if (finishedPreperations != null)
				finishedPreperations ();
		});
		// add to the playlist.
		Go.addTween (moveMouth);
		yield return null;
	}
}
