/*
 * Plays the secondary burst on one symbol. It greys the sprite and starts the explosion particles.
 * After delayBeforeEnviroment it calls OnComplete, starts the environmental particles and sound,
 * and restores the sprite to white. It destroys its own game object after delayAfterEnviroment.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class BurstingSecondayExplosionAnimation : MonoBehaviour
	{
		public GameObject explosionParticleObj;
		public GameObject enviromentalParticleObj;

		public float delayBeforeEnviroment = 0.3f;
		public float delayAfterEnviroment = 0.3f;
		public AudioClip soundOnParticle;

		IParticleSystem enviromentalParticleSystem;
		public IParticleSystem explosionParticles;


		void Awake()
		{
			// Both particle objects must be assigned before Awake, because their IParticleSystem
			// components are fetched here.
			enviromentalParticleSystem = (IParticleSystem)enviromentalParticleObj.GetComponent (typeof(IParticleSystem));
			explosionParticles = (IParticleSystem)explosionParticleObj.GetComponent(typeof(IParticleSystem));
		}
		public void startAnimtion(Symbol symbolToFade, System.Action OnComplete)
		{
			symbolToFade.sprite.color = new Color(0.5f,0.5f,0.5f,1);
			explosionParticles.Play();
			StartCoroutine (animationRoutine (symbolToFade, OnComplete));
		}
		IEnumerator animationRoutine(Symbol symbolToFade, System.Action OnComplete)
		{
			yield return new WaitForSeconds(delayBeforeEnviroment);
			// OnComplete fires before the environmental effect, so callers carry on while it is
			// still playing.
			if(OnComplete != null)
			{
				OnComplete();
			}
			enviromentalParticleSystem.Play ();
			SoundManager.sharedManager().playEffect(soundOnParticle);
			symbolToFade.sprite.color = symbolToFade.sprite.color = new Color(1,1,1,1);
			yield return new WaitForSeconds(delayAfterEnviroment);
			DestroyImmediate(this.gameObject);
		}
	}
}
