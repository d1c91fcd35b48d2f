/*
 * Plays a staggered lightning burst after a half-second delay. It enables the animation layer and
 * fires lightning animators 0, 2 and 4 together, then 1, then 3, a quarter second apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class TornadoSlotsSwappingSymbolAnimation : MonoBehaviour 
	{
		[SerializeField] private GameObject[] lightnings;
		[SerializeField] private GameObject animationLayer;
		
		public IEnumerator runLightningAnimation()
		{
			yield return new WaitForSeconds(0.5f);
			animationLayer.SetActive (true);
			// Lightnings must hold at least five entries with a tk2dSpriteAnimator each. Index 0
			// is played again in the final step.
			lightnings [0].GetComponent<tk2dSpriteAnimator>().Play();
			lightnings [2].GetComponent<tk2dSpriteAnimator>().Play();
			lightnings [4].GetComponent<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds (0.25f);
			lightnings [1].GetComponent<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds (0.25f);
			lightnings [3].GetComponent<tk2dSpriteAnimator>().Play();
			lightnings [0].GetComponent<tk2dSpriteAnimator>().Play();
		}
	}
}
