using UnityEngine;

/// <summary>
/// Holds no behaviour of its own; Start and Update are empty, so attaching it changes nothing at
/// runtime.
/// </summary>
public class ringBoxScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
