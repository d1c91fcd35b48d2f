using UnityEngine;
using System.Collections;

public class starbubble_controller : MonoBehaviour {
	/// <summary>
	/// Moves the object down 5 units every 0.2 s from y 661 at a fixed x, and never stops.
	/// </summary>
	private float y = 661f;
	// Use this for initialization
	void Start () {
		StartCoroutine(moveY());
	}
	
	// Update is called once per frame
	void Update () {
	
	
	}

	IEnumerator moveY(){
		while(true){
			y = y - 5f;
			gameObject.transform.position = new Vector3(300f, y,-10f );
			yield return new WaitForSeconds(0.2f);
		}
	}
}
