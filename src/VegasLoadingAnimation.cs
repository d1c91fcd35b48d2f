/*
 * Turns the object about Z in discrete steps, snapping the accumulated angle down to a multiple of
 * 360/slices degrees.
 */
using UnityEngine;

public class VegasLoadingAnimation : MonoBehaviour {

    public int slices;
    public float speed;

    private float currentRotation;

    void Update () {
        // Integer division: 8 slices gives 45°, 7 gives 51°, and 0 slices throws.
        float sliceSize = 360 / slices;
        
        currentRotation += speed * Time.deltaTime;

        float rot = (int)(currentRotation / sliceSize) * sliceSize;

        transform.localEulerAngles = new Vector3(0, 0, rot);
    }
}
