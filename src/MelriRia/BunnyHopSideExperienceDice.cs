/*
 * Shows a die face by enabling exactly one child of diceSprites, and plays a timed roll of a
 * sound, seven random faces, the real face and a particle burst before calling back. Awake hides
 * the particles and shows a random face.
 */
namespace MelriRia {

	using System;
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;


	public class BunnyHopSideExperienceDice : MonoBehaviour {

		[SerializeField]
		private SpriteRenderer[] diceSprites;
		[SerializeField]
		private ParticleSystem particles;
		[SerializeField]
		private AudioClip m_DiceRollSoundEffect;

		private int	m_CurrentDiceResult;
		
		private void Awake() {
			particles.Stop();
			particles.gameObject.SetActive(false);
			int result = UnityEngine.Random.Range(0, diceSprites.Length);
			setDiceResult(result);
		}

		public void playDiceAnimation(float duration, int result, Action onComplete) {
			// convert result to the right amount of spots
			result = result - 1;
			// A result of 1 shows diceSprites[0], and a result of 6 shows index 5.
			StartCoroutine(playDiceAnimationCoroutine(duration, result, onComplete));
		}
		
		private IEnumerator playDiceAnimationCoroutine(float duration, int result, Action onComplete) {
			
			SoundManager.sharedManager().playEffect(m_DiceRollSoundEffect, null);

			
			// We will play the animation for 1.4 seconds. 7 switches * 0.2 seconds each switch.
			
			int randomDiceResult = UnityEngine.Random.Range(1, 6);
			
			for(int i = 0; i < 7; i++) {
				setDiceResult(randomDiceResult);
				yield return new WaitForSeconds(0.2f);
				randomDiceResult = UnityEngine.Random.Range(1, 6);
			}

			// The time before onComplete is 1.4 s of flicker, 0.2 s on the final face and 1.0 s of
			// particles, 2.6 s in all.
			setDiceResult(result);

			yield return new WaitForSeconds(0.2f);

			particles.gameObject.SetActive(true);
			particles.Play();
			yield return new WaitForSeconds(1.0f);
			particles.Stop();
			particles.gameObject.SetActive(false);

			onComplete();
		}
		
		
		/// <summary>
		/// An index outside the array, such as -1 from a roll result of 0, leaves every face
		/// hidden.
		/// </summary>
		private void setDiceResult(int result) {
			m_CurrentDiceResult = result;
			for(int i = 0; i < diceSprites.Length; i++) {
				diceSprites[i].gameObject.SetActive(i == result);
			}
		}
		
	}
}
