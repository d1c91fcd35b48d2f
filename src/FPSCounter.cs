/*
 * Shows a frame rate in a tk2dTextMesh, keeps a single instance alive and pins the text to the
 * top-left of the tk2d camera's screen extents.
 */
using MelriRia;
using UnityEngine;

public class FPSCounter : MonoBehaviour {
    private const float SamplingTime = 0.5f;
    public tk2dTextMesh textMesh;
    public tk2dUIItem memoryUsageButton;
    private int _frameCount;
    private float _timeElapsed;

    // Use this for initialization
    void Start() {
        if(FindObjectsOfType<FPSCounter>().Length > 1) {
            Destroy(gameObject);
        } else {
            tk2dCamera camera = GameObject.FindObjectOfType<tk2dCamera>();
            Rect screenExtents = camera.ScreenExtents;
            Vector3 pos = gameObject.transform.position;
            // Bounds extents are half sizes, so the text's centre sits half its width from the
            // left edge and half its height below the top.
            pos.x = textMesh.gameObject.GetComponent<Renderer>().bounds.extents.x;
            pos.y = screenExtents.height - textMesh.gameObject.GetComponent<Renderer>().bounds.extents.y;
            gameObject.transform.position = pos;
        }
    }

    // Update is called once per frame
    void Update() {
        if(Time.timeScale == 1.0f) {
            _frameCount++;
            _timeElapsed += Time.deltaTime;
            // Example: 31 frames over 0.52 s gives 59.6, shown as FPS: 60, and the 0.02 s excess
            // carries into the next window.
            if(_timeElapsed >= SamplingTime) {
                float frequency = _frameCount / _timeElapsed;
                _frameCount = 0;
                _timeElapsed -= SamplingTime;
                textMesh.text = "FPS: " + Mathf.Round(frequency);
            }
        } else {
            textMesh.text = "Pause";
        }
    }
}
