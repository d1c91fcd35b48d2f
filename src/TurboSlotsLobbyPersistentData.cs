using UnityEngine;

/// <summary>
/// Lives on a named object that holds the lobby scroll position between lobby instances.
/// </summary>
public class TurboSlotsLobbyPersistentData : MonoBehaviour {

    public float _lastScrollAreaPosition;
    
	// Use this for initialization
	void Start () {
        // Start runs once per component, so the reset happens only on creation, not on each lobby
        // visit.
        _lastScrollAreaPosition = 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
