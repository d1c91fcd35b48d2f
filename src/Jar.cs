using UnityEngine;

public class Jar : MonoBehaviour {

	public System.Action<GameObject> onCoinHit;

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Reports every collision, with no filtering on what hit.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll) {

		if (onCoinHit != null) {
			onCoinHit (coll.gameObject);
		}
	}

}
