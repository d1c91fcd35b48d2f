/*
 * Tweens this object's local Z rotation over 1.75 seconds toward a random 180 to 720 degrees, with
 * Go's relative flag set.
 */
using UnityEngine;

public class TornadoSlotsVortexScript : MonoBehaviour 
{	

	public void startRotationSequence()
	{
		float randomAmount = Random.Range (0.5f, 2.0f);
		Vector3 vec = new Vector3(0,0,randomAmount * 360f);
		Go.addTween(gameObject.transform.localRotationTo(1.75f, vec, true));
	}
}
