using UnityEngine;

public class GemDestroyer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Only objects carrying GemObject are removed; other colliders pass through untouched.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		GemObject script = other.gameObject.GetComponent<GemObject>();
		if (script == null)
			return;
		// Destroying the gem fires its OnDestroy, which runs its gemDestoryed callbacks.
		Destroy(other.gameObject);
	}


}
