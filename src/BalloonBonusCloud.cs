/*
 * Gives the cloud one random horizontal push at start; Update is empty.
 */
using UnityEngine;

public class BalloonBonusCloud : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Vector2 vec = new Vector2 (UnityEngine.Random.Range (-10, 10), 0);
		GetComponent<Rigidbody2D>().AddForce(vec * UnityEngine.Random.Range(400, 500));


	}
	
	void Update () {
	}
}
