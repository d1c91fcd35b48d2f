/*
 * Animates one skeleton in one hole. SetupSkeleton flattens it at the bottom of its sprite, and
 * RiseAndDuck loops rising and ducking at random intervals. It can be crushed only while up and
 * only by a slam on its own holeIndex. Crushing flattens it, plays hit smoke, reports destroyed
 * with the hole index and destroys it a second later. Stop and crush both set crushed, which ends
 * the RiseAndDuck loop at its next check.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
	public class SkeletonController : MonoBehaviour
	{
		public Action<int, GameObject> destroyed;
        public int holeIndex = 0;
		public Vector3 originalPosition = Vector3.zero;
        Vector3 bottomOfSkeletonPosition;
        public GameObject hitSmoke;
        private bool readyToCrush = false;
		private bool hit = false;
		private bool crushed = false;

        private float timeToRiseOutOfGround = 1;

		/// <summary>
		/// The bottom point is half the sprite's height below originalPosition. A y scale of 0
		/// there hides the skeleton until it rises.
		/// </summary>
		public void SetupSkeleton(Vector3 originalPosition, float timeToRiseOutOfGround, int holeIndex)
        {
            this.originalPosition = originalPosition;
            this.timeToRiseOutOfGround = timeToRiseOutOfGround;
            this.holeIndex = holeIndex;
            
            float bottomOfSkeleton = originalPosition.y - this.GetComponent<SpriteRenderer>().bounds.extents.y;
            bottomOfSkeletonPosition = new Vector3(originalPosition.x, bottomOfSkeleton, originalPosition.z);
            this.transform.localScale = new Vector3(1, 0, 1);
            this.transform.localPosition = bottomOfSkeletonPosition;
        }

        /// <summary>
        /// Each cycle waits 0.3–2 s, then rises: it scales up in a 2.5th of the rise time and
        /// bounces up in the full time. It stays crushable for the rise time plus 0–2 s, then ducks
        /// and rests. With timeToRiseOutOfGround 1, the scale-up takes 0.4 s.
        /// </summary>
        public IEnumerator RiseAndDuck()
        {
            while (!crushed)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 2f));

                // Checked again after each wait because crush or Stop may have run meanwhile.
                if (!crushed)
                {
                    this.readyToCrush = true;

                    GoTween scaleSkellyIntoPosition = this.transform.scaleTo(timeToRiseOutOfGround / 2.5f, Vector3.one);
                    GoTween moveSkeletonUp = this.transform.localPositionTo(timeToRiseOutOfGround, originalPosition);
                    moveSkeletonUp.easeType = GoEaseType.BounceOut;
                }

                yield return new WaitForSeconds(timeToRiseOutOfGround + UnityEngine.Random.Range(0f, 2f));

                if (!crushed)
                {
                    this.readyToCrush = false;

                    GoTween scaleSkellyDown = this.transform.scaleTo(timeToRiseOutOfGround / 2f, new Vector3(1, 0, 1));
                    GoTween moveSkeletonDown = this.transform.localPositionTo(timeToRiseOutOfGround / 2.5f, bottomOfSkeletonPosition);
                }
                yield return new WaitForSeconds(timeToRiseOutOfGround + UnityEngine.Random.Range(0f, 1));
            }
        }

        public void Stop()
        {
            this.readyToCrush = false;
            this.StopCoroutine(RiseAndDuck());

            this.crushed = true;
            GoTween scaleSkellyDown = this.transform.scaleTo(timeToRiseOutOfGround / 2f, new Vector3(1, 0, 1));
            GoTween moveSkeletonDown = this.transform.localPositionTo(timeToRiseOutOfGround / 2.5f, bottomOfSkeletonPosition);
        }

        /// <summary>
        /// hammerStartSlam passes the slammed hole index to every skeleton, so this test picks the
        /// one that was hit.
        /// </summary>
        public void crush(int index)
		{
			if(this.crushed == false && index == this.holeIndex && this.readyToCrush)
			{
                this.readyToCrush = false;
                StopCoroutine(RiseAndDuck());
                this.crushed = true;
				StartCoroutine(crushSkelly());
            }
		}
		
		/// <summary>
		/// The bottom is recomputed from the current position because the skeleton may be partway
		/// up.
		/// </summary>
		private IEnumerator crushSkelly()
		{
			yield return new WaitForSeconds(0.3f);

            float bottomOfSkeleton = this.transform.localPosition.y - this.GetComponent<SpriteRenderer>().bounds.extents.y;
            Vector3 bottomOfSkeletonPosition = new Vector3(this.transform.localPosition.x, bottomOfSkeleton, this.transform.localPosition.z);

            GoTween crushSkeleton = this.transform.scaleTo(timeToRiseOutOfGround/3f, new Vector3(this.transform.localScale.x, 0, this.transform.localScale.z));
			GoTween moveSkeletonDown = this.transform.localPositionTo(timeToRiseOutOfGround/3.5f, bottomOfSkeletonPosition);
			moveSkeletonDown.setOnCompleteHandler((TweenTest) =>
			{
                GameObject hit = Instantiate(hitSmoke) as GameObject;
                hit.transform.parent = this.transform.parent;
                // The smoke sits at the skeleton's bottom, 3 units lower on z.
                hit.transform.localPosition = new Vector3(bottomOfSkeletonPosition.x, bottomOfSkeletonPosition.y, bottomOfSkeletonPosition.z - 3);
                hit.GetComponent<ParticleSystem>().Play();

                this.destroyed(this.holeIndex, this.gameObject);
				Destroy(this.gameObject, 1);
			});
			Go.addTween(crushSkeleton);
			Go.addTween(moveSkeletonDown);
				
		}

		/// <summary>
		/// Kills the tweens still targeting this transform so none run on it after destruction.
		/// </summary>
		void OnDestroy()
		{
			Go.killAllTweensWithTarget(this.transform);
		}
	}
}
