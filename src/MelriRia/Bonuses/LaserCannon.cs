/*
 * Aims its beam toward the mouse and fires it. CanShoot reports ready only when the beam has
 * returned and off is false, and the strength calls are passed through to the beam.
 */
using UnityEngine;

namespace MelriRia.Bonuses {
  public class LaserCannon : MonoBehaviour, IShipWeapon {
    public GameObject laserBeam;
    private LaserBeam beam;

    public bool off = false;
      
    /**
     *  returns false if the laser has not returned
     *
     */
    public bool CanShoot()
    { 
      return !beam.IsRunning() && !off;
    }
  
    public void PointAndshoot( Vector3 mousePos ) {
      if (!beam.IsRunning())
      {
        // get 2d point coresponding to mouse click then find the angle
        Vector3 screenPos = Camera.main.WorldToScreenPoint(this.transform.position);
        Vector3 dir = mousePos - screenPos;
        // Adding 90 makes 0 mean straight down, and the clamps keep the result in [-65, 65]. A
        // click to the right (0 + 90 = 90) becomes 65, and a click to the left (180 + 90 = 270)
        // becomes -65.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 90;
        
		if (angle > 65 && angle < 200)
			angle = 65;
        
		if (angle < -65 || angle >= 200)
			angle = -65;
		
        this.transform.eulerAngles = new Vector3(0, 0, angle);
        laserBeam.SetActive(true);
        beam.ShootLaser();
      }


    }

    void Start () {
      beam = this.laserBeam.GetComponent<LaserBeam>();
    }

	void Update () {
	}

      public void AddStrength()
      {
          laserBeam.GetComponent<LaserBeam>().AddStrength();
      }

      public void RemoveStrength()
      {
          laserBeam.GetComponent<LaserBeam>().RemoveStrength();
      }
    }
}
