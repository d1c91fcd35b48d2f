/*
 * A fishing pole that wiggles at random intervals while enabled and plays a caught-fish animation
 * on request. AnimateCaughtFish stores a callback and sets the trigger, and OnCaughtFish later
 * runs that callback, so the two must be called in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelriRia
{
    public class FishingPoleAnimator : MonoBehaviour
    {
        public Animator animator;
        private Action onCaughtFishEnd;
        public ParticleSystem ripplesParticles;
        
   
        void OnEnable()
        {
            // Unity stops this endless loop when the object is disabled, and each enable starts a
            // new one.
            StartCoroutine(RandomWiggle());
        }

        public void AnimateCaughtFish(Action onCaughtFishEnd)
        {
            animator.SetTrigger("CaughtFish");
            this.onCaughtFishEnd = onCaughtFishEnd;
        }
        
        private IEnumerator RandomWiggle()
        {

            while (true)
            {
                float secondsWait = UnityEngine.Random.Range(0.2f,3.0f);
                yield return new WaitForSeconds(secondsWait);
                animator.SetTrigger("Wiggle");
                ripplesParticles.Play();

            }
        }

        public void Reset()
        {
            animator.SetTrigger("Reset");
        }
    
        public void OnCaughtFish()
        {
            onCaughtFishEnd();
        }
    }
}
