/*
 * Plays one dragon eating chilis and then breathing fire. For each chili, a clone of the symbol's
 * GameObject flies to the mouth in 0.5 seconds, followed by a 1.5 second pause. All the chains are
 * inserted at time 0 of one flow, so they run together. When the whole flow ends, about 2 seconds
 * in, the fire sound, a 1 second blink and the flame particles start.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
	public class DragonChiliBabyDragon : MonoBehaviour
	{

		public AudioClip fireBreathClip;
		public GameObject flameObject;
		public Transform mouthPositon;

		ParticleSystem particleSystem;
		public tk2dSpriteAnimator animator;
		public RandomBlink myBlink;

		public AudioClip chewingAudio;

		private void Awake()
		{
			// Caches the flame particle system from flameObject, which must carry one.
			particleSystem = flameObject.GetComponent<ParticleSystem>();
		}

		public void ShootFlame(List<Symbol> chiliSymbols)
		{
			StartCoroutine(shootFlameRoutine(chiliSymbols));
		}

		IEnumerator shootFlameRoutine(List<Symbol> chiliSymbols)
		{
			GoTweenFlow flameFlow = new GoTweenFlow();

			List<GameObject> chiliSymbolsClones = new List<GameObject>();
			
			foreach(Symbol chiliSymbol in chiliSymbols)
			{
				GoTweenChain tweenChain = new GoTweenChain();
				
				GameObject chiliClone = (GameObject)Instantiate(chiliSymbol.gameObject, chiliSymbol.transform.position, chiliSymbol.transform.rotation);
				
				chiliSymbolsClones.Add(chiliClone);
				
				GoTween chiliToMouthTween = chiliClone.transform.positionTo(0.5f, mouthPositon.position);
				tweenChain.append(chiliToMouthTween);
				chiliToMouthTween.setOnCompleteHandler((tween) =>
				{
					// Destroys the whole clone list, not only this clone, and then clears it. So
					// the first clone to arrive removes them all and starts the chewing, and later
					// handlers find no clones left.
					foreach(GameObject chili in chiliSymbolsClones)
					{
						Destroy(chili.gameObject);
					}
					
					chiliSymbolsClones.Clear();
					
					animator.Play();
					
					SoundManager.sharedManager().playEffectAndBlockForInterval(chewingAudio, "DRAGON_CHEW", 0.1f);
				});
			
				tweenChain.appendDelay(1.5f);
			
				flameFlow.insert(0, tweenChain);
			}
			
			flameFlow.setOnCompleteHandler((tween) =>
			{
				SoundManager.sharedManager().playEffect(fireBreathClip);
				myBlink.BlinkForSeconds(1);
				particleSystem.Play();
			});
			
			flameFlow.play();
			// GoKit drives the flow from here on; the coroutine ends after one frame.
			yield return null;
		}
	}
}
