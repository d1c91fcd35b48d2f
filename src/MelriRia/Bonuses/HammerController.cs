/*
 * Moves a hammer with tweens between a start point, one hit point per hole and an off-screen
 * point. SlamTarget approaches the chosen hit point, drops onto it, triggers the slam animation
 * and raises hammerStartSlam with the hole index. endSlam plays the hit sound, clears the busy
 * flag and raises hammerFinishSlam. LeaveScreen slides the hammer away and then deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class HammerController : MonoBehaviour
	{
        public Action<int> hammerStartSlam;
        public Action hammerFinishSlam;
		public GameObject hammerOutOfScreenPosition;
		public GameObject hammerStartPosition;
		public List<GameObject> hammerHitPoints;
		private bool hammerBusy = false;
		private Animator animator;

        public AudioClip hammerHit;

        void Awake()
		{
			animator = GetComponent<Animator>();
		}

		void endSlam()
		{
            SoundManager.sharedManager().playEffectFromClip(hammerHit);

            hammerBusy = false;
            if(hammerFinishSlam != null)
            {
                hammerFinishSlam();
            }
		}

		/// <summary>
		/// Ignored while busy, but busy is only set once the 0.1 s approach to 200 units above the
		/// hit point finishes. A second call during the approach kills it and restarts toward the
		/// new hole, and the killed tween's drop never runs. The drop itself takes 0.4 s.
		/// </summary>
		public void SlamTarget(int slamIndex)
		{
			if(hammerBusy == false)
			{
				Go.killAllTweensWithTarget(this.transform);
				GoTween moveInPostion = this.transform.positionTo(0.1f, new Vector3(hammerHitPoints[slamIndex].transform.position.x,
				hammerHitPoints[slamIndex].transform.position.y + 200,
				hammerHitPoints[slamIndex].transform.position.z));

				GoTween rotateToHitPosition = this.transform.rotationTo(0.1f, hammerHitPoints[slamIndex].transform.rotation);
				moveInPostion.setOnCompleteHandler((tween) =>
				{
					GoTween slam = this.transform.positionTo(0.4f, hammerHitPoints[slamIndex].transform.position);
                    hammerBusy = true;
                    this.animator.SetTrigger("slam");
                    if (hammerStartSlam != null)
                    {
                        hammerStartSlam(slamIndex);
                    }
                });
			}
		}

		public void resetHammerPosition()
		{

			GoTween moveInPostion = this.transform.positionTo(0.3f, hammerStartPosition.transform.position);
			GoTween rotateToHitPosition = this.transform.rotationTo(0.3f, hammerStartPosition.transform.rotation);

		}

		public void LeaveScreen()
		{
			GoTween moveInPostion = this.transform.positionTo(0.5f, hammerOutOfScreenPosition.transform.position);
			moveInPostion.setOnCompleteHandler((tween) =>
			{
                this.gameObject.SetActive(false);
			});
		}
	}
}
