/*
 * Loops forever: after a random wait of 1 to 5 s, it plays the sprite animation and runs a chain
 * that fades the sprite in, holds for 1.2 s and fades it out. A fixed 4 s wait follows before the
 * next random delay.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{

[RequireComponent(typeof(tk2dSpriteAnimator))]

public class RandomSmoke : MonoBehaviour
{

	tk2dSpriteAnimator tk2danimator;

	void Start ()
	{
		tk2danimator = GetComponent<tk2dSpriteAnimator>();
		StartCoroutine( BlinkRoutine() );
	}

	
	IEnumerator BlinkRoutine(){

		while(true)
		{
			yield return new WaitForSeconds(Random.Range(1f, 5f));

			tk2danimator.Play();

			GoTweenChain chain = new GoTweenChain();
			GoTween fadeInTween = tk2danimator.Sprite.Fade ( 0.4f, 1f );
			chain.append(fadeInTween);
			chain.appendDelay(1.2f);
			GoTween fadeOutTween = tk2danimator.Sprite.Fade ( 0.4f, 0f );
			chain.append(fadeOutTween);
			chain.play();

			yield return new WaitForSeconds(4f);
		}		
	}

}
}
