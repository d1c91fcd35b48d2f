using UnityEngine;

/// <summary>
/// Empty component; no behaviour is attached.
/// </summary>
public class UnicornSlotsLobbyPlayButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
