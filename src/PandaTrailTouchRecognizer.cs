/*
 * Enables trail scrolling once a press begins on this object's collider. PandaTrailScrollComponent
 * reads allowTouchScroll and touchCollider, and this class only ever sets the flag to true.
 */
using UnityEngine;

public class PandaTrailTouchRecognizer : MonoBehaviour {

  private Vector3 touchPosition;   
  [HideInInspector] public bool allowTouchScroll = false; // allow scolling
  [HideInInspector] public Collider touchCollider;

  void Awake () {
    touchCollider = gameObject.GetComponent<Collider>();
  }


  void Update () {
    if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
    {
      // When a touch is present, its position is used in place of the mouse position.
      if (Input.touchCount > 0)
      {
        touchPosition = Input.GetTouch(0).position;
      }
      else
      {
        touchPosition = Input.mousePosition;
      }
     
      // start fetch data
      RaycastHit hit;
      var ray = Camera.main.ScreenPointToRay(touchPosition);

      // if you touched the scroll area
      if (Physics.Raycast(ray, out hit) && hit.collider == touchCollider)
      {
        allowTouchScroll = true;
      }
    }
  }
}
