/*
 * Keeps a looping idle clip on track 0 and, on Win or Lose, swaps in a one-shot reaction clip with
 * idle queued to follow it.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaAnimationController : MonoBehaviour
	{
		private SkeletonAnimation skeletonAnimation;

		// Use this for initialization
		void Start ()
		{
			skeletonAnimation = GetComponent<SkeletonAnimation> ();
			skeletonAnimation.state.SetAnimation(0, "idle_anim", true);
		}

		public void Win ()
		{
			skeletonAnimation.state.SetAnimation(0, "winning_anim", false);

			// Queuing idle with no delay after the one-shot clip makes the character fall back to
			// the idle loop once the reaction ends.
			skeletonAnimation.state.AddAnimation(0, "idle_anim", true, 0);
		}	

		public void Lose ()
		{
			skeletonAnimation.state.SetAnimation(0, "loose_anim", false);

			skeletonAnimation.state.AddAnimation(0, "idle_anim", true, 0);
		}	
	}
}
