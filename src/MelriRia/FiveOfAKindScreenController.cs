/*
 * Celebration screen that plays optional background and announcer clips. It closes either when the
 * close button is tapped or when the after-effects animation finishes. Awake resolves the
 * component references so Start can hook them. stopSounds runs both in Close and in OnDestroy, so
 * the clips stop however the screen goes away.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class FiveOfAKindScreenController : MonoBehaviour
	{
		
		private Screen mScreen;
		private tk2dUIItem mBtn;
		public GameObject closeButton;
		private AfterEffectAnimation mAnimation;
		public GameObject afterEffectsAnimationObject;
		public AudioClip announcerSound;
		public AudioClip backgroundSound;
		private AudioSource backgroundSoundSource;
		private AudioSource announcerSoundSource;

		
		// Use this for initialization
		void Awake ()
		{
			mScreen = GetComponent<Screen>();
			mBtn = closeButton.GetComponent<tk2dUIItem>();
			mAnimation = afterEffectsAnimationObject.GetComponent<AfterEffectAnimation>();
		}
		
		void Start ()
		{
			mBtn.OnClick += this.Close;
			// The animation finishing closes the screen the same way the button does.
			mAnimation.OnAnimationComplete = () => { Close(); };
			if (backgroundSound != null) {
				backgroundSoundSource = SoundManager.sharedManager().playEffectFromClip(backgroundSound);
			}
			if (announcerSound != null) {
				announcerSoundSource = SoundManager.sharedManager().playEffectFromClip(announcerSound);
			}
		}
		
		void OnDestroy() {
			stopSounds();
		}

		
		private void stopSounds() {
			// Null checks cover clips that were not assigned, since no source was started for
			// them.
			if (backgroundSoundSource != null) {
				SoundManager.sharedManager().StopEffect(backgroundSoundSource);
			}
			if (announcerSoundSource != null) {
				SoundManager.sharedManager().StopEffect(announcerSoundSource);
			}
		}
		
		// MARK: close this screen
		public void Close ()
		{
			stopSounds();
			mScreen.Close();
		}
	}
}
