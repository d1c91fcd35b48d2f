/*
 * Keeps a two-point line stretched between two transforms. Every frame, in play mode and in the
 * editor, it writes their world positions to line indices 0 and 1, and it skips the frame while
 * either transform is unset.
 */
using UnityEngine;

namespace MelriRia
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(LineRenderer))]
    public class KeptPointsLineRenderer : MonoBehaviour
    {
        private LineRenderer myLineRenderer;
        public Transform firstPoint;
        public Transform secondPoint;
        
        void Start()
        {
            myLineRenderer = GetComponent<LineRenderer>();
        }

        void Update()
        {
            if (firstPoint != null && secondPoint != null)
            {
                myLineRenderer.SetPosition(0,firstPoint.transform.position);
                myLineRenderer.SetPosition(1,secondPoint.transform.position);
            }            
        }
    }
}
