/*
 * Marker that moves between two preset positions, flips its arrow up or down, and reports clicks
 * through the optional onDistanceMarkerClick.
 */
using System;
using UnityEngine;

public class PandaTrailDistanceMarkerScript : MonoBehaviour {

    public GameObject upperDistanceMarkerPosition;
    public GameObject lowerDistanceMarkerPosition;
    public GameObject arrowObject;
    public Action onDistanceMarkerClick;
    public tk2dUIItem distanceMarkerButton;
    private Vector3 arrowPositionOrigin;

    void Awake()
    {
        distanceMarkerButton.OnClick += onDistanceMarkerClickEvent;
        // The arrow's starting local position is saved so both pointing methods offset from it,
        // and repeated calls do not drift.
        arrowPositionOrigin = arrowObject.transform.localPosition;
    }

    public void pointArrowObjectUp()
    {
        arrowObject.transform.localScale = Vector3.one;
        arrowObject.transform.localPosition = arrowPositionOrigin + new Vector3(0, 30, 0);
    }
    public void pointArrowObjectDown()
    {
        // A y scale of -1 mirrors the arrow, which sits 25 below the origin while the up pose sits
        // 30 above, so switching moves it 55 units.
        arrowObject.transform.localScale = new Vector3(1,-1,1);
        arrowObject.transform.localPosition = arrowPositionOrigin - new Vector3(0, 25, 0);
    }
    private void onDistanceMarkerClickEvent()
    {
        if (onDistanceMarkerClick != null)
        {
            onDistanceMarkerClick();
        }
    }

    public void positionMarkerAtUpperCorner()
    {
        // Copies the reference object's world position, not its local one.
        gameObject.transform.position = upperDistanceMarkerPosition.transform.position;
    }
    public void positionMarkerAtLowerCorner()
    {
        gameObject.transform.position = lowerDistanceMarkerPosition.transform.position;
    }
}
