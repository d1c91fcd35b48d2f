using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Rotates the object about Z through a repeating series of angles until disableRotation is
    /// called.
    /// </summary>
    public class GoldenGobletRotationScript : MonoBehaviour
    {
        /// <summary>
        /// The amounts to rotate by.
        /// </summary>
        public float[] anglesToRotate;

        /// <summary>
        /// The durations of each rotation.
        /// </summary>
        public float[] durationsToRotate;

        /// <summary>
        /// Flag to determine if the rotation should be continuous.
        /// </summary>
        public bool shouldCycleRotation;

        /// <summary>
        /// Flag to disable the rotation animations.
        /// </summary>
        bool disableRotations;

        /// <summary>
        /// Start rotating based on the rotation params.
        /// </summary>
        public IEnumerator startRotationOnThisObject()
        {
            disableRotations = false;
            while (!disableRotations)
            {
                // anglesToRotate must not be empty, or the loop never yields. durationsToRotate
                // needs at least as many entries.
                for (int i = 0; i < anglesToRotate.Length; i++)
                {
                    if (disableRotations)
                    {
                        break;
                    }
                    // Absolute target angle rather than a relative one, so each step ends at the
                    // listed angle whatever the start.
                    var rotationTween = this.transform.localRotationTo(durationsToRotate[i], Quaternion.Euler(0, 0, anglesToRotate[i]));    
                    rotationTween.easeType = GoEaseType.SineOut;                
                    Go.addTween(rotationTween);
                    yield return new WaitForSeconds(durationsToRotate[i]);
                }
            }
        }

        /// <summary>
        /// Disables rotation and returns the object back to its original rotation.
        /// </summary>
        public void disableRotation()
        {
            disableRotations = true;            
            // Killing every tween on this transform first stops the running step from fighting the
            // reset. This also removes any other tween targeting it.
            Go.killAllTweensWithTarget(this.transform);
            var rotationTween = this.transform.localRotationTo(0.5f, Quaternion.Euler(0, 0, 0));

            Go.addTween(rotationTween);
        }
    }
}
