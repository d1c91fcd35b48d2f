/*
 * Sets the tk2dCamera's orthographicPixelsPerMeter on Awake, also in edit mode: 0.92 when
 * Tools.IS_IPad() is true, otherwise 1.
 */
using UnityEngine;
using MelriRia;

[ExecuteInEditMode]
public class CameraAdjuster : MonoBehaviour {
	public bool is_iPad = false;

	float cameraSizeForiPad = 0.92f;

	void Awake() {
		tk2dCamera camera = GetComponent<tk2dCamera>();
        if(Tools.IS_IPad()) {
            Debug.Log("setup for iPad");
			camera.CameraSettings.orthographicPixelsPerMeter = cameraSizeForiPad;
        } else {
			camera.CameraSettings.orthographicPixelsPerMeter = 1;
        }

	}

	void Update() {
	}
}
