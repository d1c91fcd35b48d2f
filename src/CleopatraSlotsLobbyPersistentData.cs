/*
 * Holds one public scroll position value on a MonoBehaviour, starting at zero.
 */
using UnityEngine;

public class CleopatraSlotsLobbyPersistentData : MonoBehaviour {

	public float scrollPos = 0.0f;
	
}
