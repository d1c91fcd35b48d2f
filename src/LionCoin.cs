/*
 * Reports only the first 2D collision to onCoinHit, and only once Update has run more than thirty
 * times, so contacts in earlier frames are ignored.
 */
using UnityEngine;

public class LionCoin : MonoBehaviour {
	
	bool isCollided = false;

	bool isOkToCollide = false;

	float time = 0;
	
	public System.Action<GameObject> onCoinHit;
	
	// Update is called once per frame
	void Update () {
		time ++;
		if (time > 30) {
			isOkToCollide = true;		
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll) {
		
		if (onCoinHit != null && isCollided == false && isOkToCollide) {
			isCollided = true;
			onCoinHit (coll.gameObject);
		}
	}
}
