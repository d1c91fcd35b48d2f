/*
 * Holds the page index that SlotBonanzaLobbyGUI reads and writes, and a scroll position that Start
 * resets.
 */
using UnityEngine;

public class SlotBonanzaLobbyPersistentData : MonoBehaviour
{
	public float _lastScrollAreaPosition;
	public int m_currentPage;

	void Start () {
		this._lastScrollAreaPosition = 0;
	}
	
	void Update () {
	}
}
