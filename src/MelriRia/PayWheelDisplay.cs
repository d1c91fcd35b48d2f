/*
 * Builds and spins a wheel of 30-degree slices. init clones the template slice once per extra
 * reward and keys each PayWheelSlice by reward index. SpinWheel records the stop index and tweens
 * the rotation. playWinAnimation then plays the stop sound, may spawn coin particles, and animates
 * the slice stored under that index, so init and SpinWheel must both come before it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class PayWheelDisplay : MonoBehaviour {

		private float RANDOM_OFFSET = 5;

		//When changing the Game, the sprites will be loaded.
		public GameObject m_Slice;
		public AudioClip m_SpinSound;
		public AudioClip m_StopSoundEffect;
		public GameObject m_CoinsParticle;

		public int numOfSpins = 7;

		private int winningIndex;
		private RewardFromSymbolSideExperience.RewardType rewardType;
		private Dictionary<int, PayWheelSlice> slicesDict;

		void Awake() {
			slicesDict = new Dictionary<int, PayWheelSlice> ();
		}

		public void SpinWheel(float duration, int stopIndex) {
			winningIndex = stopIndex;
			float randomOffset = Random.Range (-RANDOM_OFFSET, RANDOM_OFFSET);
			// Each slice is 30 degrees, so stopIndex 3 with 7 spins gives -2520 - 90 = -2610
			// degrees plus an offset in [-5, 5], applied relative to the current rotation.
			float endRotation = (-360 * numOfSpins) - (stopIndex * 30) + randomOffset;
			GoTween tween = gameObject.transform.localRotationTo (duration, new Vector3 (0, 0, endRotation), true);
			tween.easeType = GoEaseType.QuadOut;
			// The completion lambda reads randomOffset when it runs, after this reassignment, so
			// the settle tween adds a fresh 0 to 5 degrees.
			randomOffset = Random.Range (0, RANDOM_OFFSET);
			tween.setOnCompleteHandler ((t) => {
				float currRotation = gameObject.transform.rotation.eulerAngles.z;
				GoTween subTween = gameObject.transform.localRotationTo(0.5f, new Vector3(0,0,currRotation + randomOffset), false);
				subTween.easeType = GoEaseType.QuadOut;
				Go.addTween(subTween);
			});

			SoundManager.sharedManager ().playEffect (m_SpinSound, null);
			Go.addTween (tween);
		}

		public void init(RewardFromSymbolSideExperienceResultData resultData) {
			PayWheelSlice slice = m_Slice.GetComponent<PayWheelSlice> ();

			rewardType = resultData.m_Reward.type;

			slice.init (resultData.m_AllRewards [0], resultData.m_Bet);
			// Keys match the indices SpinWheel receives; a second init on the same instance
			// throws, because Dictionary.Add rejects key 0 again.
			slicesDict.Add (0, slice);
			for (int i = 1; i < resultData.m_AllRewards.Length; i += 1) {
				GameObject newSlice = (GameObject)Instantiate (m_Slice);
				newSlice.transform.SetParent (gameObject.transform, false);
				// Slice i sits i * 30 degrees past the template, matching the -stopIndex * 30 term
				// in SpinWheel.
				Vector3 newRotation = new Vector3 (0, 0, (i * 30) + m_Slice.transform.localRotation.eulerAngles.z);
				newSlice.transform.localRotation = Quaternion.Euler (newRotation);
				slice = newSlice.GetComponent<PayWheelSlice> ();
				slice.init (resultData.m_AllRewards [i], resultData.m_Bet);
				slicesDict.Add (i, slice);
			}
		}

		public void playWinAnimation(float duration) {
			SoundManager.sharedManager().playEffect(m_StopSoundEffect, null);

			if (rewardType == RewardFromSymbolSideExperience.RewardType.COINS) {
				GameObject newParticle = (GameObject)Instantiate (m_CoinsParticle);
				// Keeps the prefab's x and y and puts the particles 5 units below the wheel's z.
				newParticle.transform.position = new Vector3 (newParticle.transform.position.x, newParticle.transform.position.y,  gameObject.transform.position.z - 5);
			}

			slicesDict [winningIndex].playWinAnimation (duration);
		}
	}
}
