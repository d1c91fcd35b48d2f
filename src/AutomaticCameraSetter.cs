/*
 * Assigns the scene's main camera to the tk2d camera anchor on the same object when it awakes.
 */
using UnityEngine;
[RequireComponent(typeof(tk2dCameraAnchor))]
public class AutomaticCameraSetter : MonoBehaviour
{
	private void Awake()
	{
		tk2dCameraAnchor cameraAnchor = GetComponent<tk2dCameraAnchor>();
		cameraAnchor.AnchorCamera = Camera.main;
	}

}
