/*
 * Starts each fish's "run" animation after its own random delay of 1 to 5 seconds, so fish using
 * this script move out of step.
 */
using System;
using System.Collections;
using UnityEngine;


namespace MelriRia
{
    public class FishBobbingAnimation : MonoBehaviour
    {
        public Animator animator;
        private IEnumerator Start()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f,5f));
            animator.SetBool("run",true);
            
        }
    

    

    }
}
