using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Moves the object through a repeating series of position offsets until disableFloatation is
    /// called.
    /// </summary>
    public class GoldenGobletFloatingScript : MonoBehaviour
    {
        /// <summary>
        /// The amounts to float by.
        /// </summary>
        public Vector3[] VectorsToFloatBy;

        /// <summary>
        /// The durations of each float.
        /// </summary>
        public float[] durationsTofloat;

        /// <summary>
        /// Flag to determine if the floatation should be continuous.
        /// </summary>
        public bool shouldCyclefloatation;

        /// <summary>
        /// Flag to disable the floatation animations.
        /// </summary>
        bool disableFloatations;

        /// <summary>
        /// The original local position in space.
        /// </summary>
        Vector3 originalPosition;

        /// <summary>
        /// Start floating based on the floatation params.
        /// </summary>
        public IEnumerator startFloatationOnThisObject()
        {
            originalPosition = this.transform.localPosition;
            disableFloatations = false;
            // VectorsToFloatBy must not be empty, because with no steps this loop never yields.
            // durationsTofloat needs at least as many entries.
            while(!disableFloatations)
            {
                for (int i = 0; i < VectorsToFloatBy.Length; i++)
                {                               
                    if (disableFloatations)
                    {
                        break;
                    }
                    // Relative tween: each offset is added to the current position, so offsets
                    // that sum to zero bring the object back to where each cycle started.
                    var positionTween = this.transform.localPositionTo(durationsTofloat[i], VectorsToFloatBy[i], true);
                    positionTween.easeType = GoEaseType.SineOut;
                    Go.addTween(positionTween);
                    // Waiting the tween's own duration makes the next step start where this one
                    // ends.
                    yield return new WaitForSeconds(durationsTofloat[i]);
                }
            }
        }

        /// <summary>
        /// Disables floatation and returns the object back to its local origin.
        /// </summary>
        public void disableFloatation()
        {
            disableFloatations = true;
            // Moves to local (0,0,0) over 0.3 s. Any step tween already running is not stopped
            // here.
            var resetTween = this.transform.localPositionTo(0.3f, Vector3.zero);

            Go.addTween(resetTween);
        }
    }
}
