using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// This plays particles from Start, then after delayBeforeAnimation it plays the sprite
	/// animation. It reports completion after delayAfterAnimation and then destroys its own object.
	/// </summary>
	public class BurstingMainExplosionAnimation : MonoBehaviour
	{
		//we will want to happen before the next symbols come in from above on the cascade
		public float delayBeforeAnimation = 0.5f;
		public GameObject particleObj;
		IParticleSystem particles;
		public tk2dSpriteAnimator animation;
		//we may want this to happen before the symbols actually leave the reelstripe
		public float delayAfterAnimation;
		public AudioClip soundOnAnimationStart;

		private float animationZOrder = -8.5f;

		void Awake()
		{
			particles = (IParticleSystem)particleObj.GetComponent (typeof(IParticleSystem));
		}

		void Start()
		{
			animation.gameObject.SetActive (false);
			particles.Play ();
		}

		public void startWarmupAnimation(System.Action OnComplete)
		{
			StartCoroutine (startAnimationRoutine (OnComplete));
		}

		IEnumerator startAnimationRoutine(System.Action OnComplete)
		{
			yield return new WaitForSeconds (delayBeforeAnimation);
			particles.Stop ();
			animation.gameObject.SetActive(true);
			animation.AnimationCompleted = (spriteAnimator, clip) => 
			{
				// OnComplete is passed in here because the sprite animator fires its completion
				// callback on a later frame.
				StartCoroutine(endAnimationRoutine(OnComplete));
			};
			animation.Play();
			
			SoundManager.sharedManager().playEffect(soundOnAnimationStart);

		}

		IEnumerator endAnimationRoutine(System.Action OnComplete)
		{
			yield return new WaitForSeconds (delayAfterAnimation);
			if (OnComplete != null)
			{
				OnComplete ();
			}
			// The object is destroyed after OnComplete, so a callback that ran earlier could still
			// reach this object.
			DestroyImmediate (this.gameObject);
		}
	}
}
