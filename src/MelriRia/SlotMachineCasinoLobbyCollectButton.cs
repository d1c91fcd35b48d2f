/*
 * Switches a lobby collect button between a ready state and a countdown state. Display takes
 * whether collecting is allowed plus a time string. It toggles the enabled and disabled sprites,
 * the sprite animator, the ready particles and the timer object. In the ready state it also starts
 * a coroutine that spins and bounces a coin. Pressing the button stops the particles, invokes
 * OnCollectPress and plays a gong. OnCollectPress must be assigned before the first press.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class SlotMachineCasinoLobbyCollectButton : MonoBehaviour
	{
		private static readonly int CAN_COLLECT_STATE = 1;

		private static readonly int TIMER_STATE = 2;

		/// <summary>
		/// Left at the int default of 0, so it differs from both named states.
		/// </summary>
		private static readonly int UNINITIALIZED_STATE;

		private int previousState = UNINITIALIZED_STATE;

		public tk2dUIItem button;

		public TMPro.TextMeshPro timeText;

		public tk2dSprite buttonGraphic;

		public GameObject collectedSpriteEnabled;

		public GameObject collectedSpriteDisabled;

		public Action OnCollectPress;

		public ParticleSystem onCollectReadySystem;

		public GameObject timerObject;

		public AudioClip gongSound;

		public tk2dSpriteAnimator buttonAnimator;

		public GameObject jumpingCoin;

		private GameObject jumpinCoinParent;

		private bool isCoinAnimationRunning;

		public string CollectSprite;

		public string CollectedSprite;

		private void Awake()
		{
			button.OnDown += onCollect;
			// Replaces any inspector-assigned animator with the one found under the enabled
			// sprite.
			buttonAnimator = collectedSpriteEnabled.GetComponentInChildren<tk2dSpriteAnimator>();
			// The parent moves up and down while the coin itself rotates, so the two motions
			// combine.
			jumpinCoinParent = jumpingCoin.transform.parent.gameObject;
		}

		private void onCollect()
		{
			if (onCollectReadySystem != null)
			{
				onCollectReadySystem.Stop();
			}
			OnCollectPress();
			SoundManager.sharedManager().playEffect(gongSound, null);
		}

		public void Display(bool canCollect, string newTimeString)
		{
			onStateChange(canCollect);
			if (canCollect)
			{
				// Plays only when not already playing, so repeated Display calls do not restart
				// the effect.
				if ((bool)onCollectReadySystem && !onCollectReadySystem.isPlaying)
				{
					onCollectReadySystem.Play();
				}
				timerObject.SetActive(false);
				previousState = CAN_COLLECT_STATE;
				// Only the ready branch reactivates the GameObject; the timer branch leaves
				// activation unchanged.
				base.gameObject.SetActive(true);
				return;
			}
			if ((bool)onCollectReadySystem)
			{
				onCollectReadySystem.Stop();
			}
			previousState = TIMER_STATE;
			timerObject.SetActive(true);
			timeText.text = newTimeString;
		}

		private void onStateChange(bool canCollect)
		{
			if (canCollect)
			{
				// This runs on every ready Display call; the isCoinAnimationRunning guard makes
				// the extra coroutines exit at once.
				StartCoroutine(runCoinAnimationPeriodically());
				buttonAnimator.Play();
				collectedSpriteEnabled.SetActive(true);
				collectedSpriteDisabled.SetActive(false);
			}
			else
			{
				buttonAnimator.Stop();
				collectedSpriteEnabled.SetActive(false);
				collectedSpriteDisabled.SetActive(true);
			}
		}

		public void setEnabled(bool isEnabled)
		{
			button.enabled = isEnabled;
		}

		private IEnumerator runCoinAnimationPeriodically()
		{
			if (!isCoinAnimationRunning)
			{
				isCoinAnimationRunning = true;
				// Timeline: a 2 s wait, then a 4 s spin of -360 degrees. During the spin the
				// parent rises 175 over 0.75 s, pauses 0.05 s and falls back. The flag then stays
				// set for 8 s more, so the next run starts at least 10 s after this one began.
				yield return new WaitForSeconds(2f);
				GoTween rotationTween = jumpingCoin.transform.rotationTo(4f, new Vector3(0f, 0f, -360f), true);
				// The relative flag makes up and down cancel, so the parent ends where it started.
				GoTween movingUpTween = jumpinCoinParent.transform.positionTo(0.75f, new Vector3(0f, 175f, 0f), true);
				GoTween movingDownTween = jumpinCoinParent.transform.positionTo(0.75f, new Vector3(0f, -175f, 0f), true);
				movingUpTween.easeType = GoEaseType.QuadOut;
				movingDownTween.easeType = GoEaseType.QuadIn;
				GoTweenChain movingChain = new GoTweenChain().append(movingUpTween).appendDelay(0.05f).append(movingDownTween);
				movingChain.play();
				Go.addTween(rotationTween);
				yield return new WaitForSeconds(8f);
				isCoinAnimationRunning = false;
			}
		}
	}
}
