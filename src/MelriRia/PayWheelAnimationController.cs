/*
 * Thin front for the pay wheel: Awake caches the sibling Screen and hands the background clip to
 * SoundManager, the other methods forward to PayWheelDisplay, and DestroyWheel closes the cached
 * Screen, so Awake must have run first.
 */
using UnityEngine;

namespace MelriRia
{
	public class PayWheelAnimationController :  MonoBehaviour {

		public PayWheelDisplay payWheelDisplay;

		public AudioClip m_BackgroundMusic;

		private Screen m_Screen;

		void Awake() {
			m_Screen = GetComponent<Screen>();

			SoundManager.sharedManager().crossInBackgroundMusic(m_BackgroundMusic);
		}

		public void init(RewardFromSymbolSideExperienceResultData resultData) {
			payWheelDisplay.init(resultData);
		}

		public void SpinWheel(float duration, int stopIndex) {
			payWheelDisplay.SpinWheel(duration, stopIndex);
		}

		public void DestroyWheel() {
			m_Screen.Close();
			SoundManager.sharedManager().crossInSpinSound();
		}

		public void playWinAnimation(float duration) {
			payWheelDisplay.playWinAnimation (duration);
		}
	}
}
