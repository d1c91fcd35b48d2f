/*
 * Holds the lobby's last scroll area position, reset to 0 on Start.
 */
using UnityEngine;

public class LegendSlotsLobbyPersistentData : MonoBehaviour
{
    public float _lastScrollAreaPosition;

    void Start()
    {
        _lastScrollAreaPosition = 0;
    }



    void Update()
    {

    }
}
