/*
 * Plays a win celebration made of a looping sound, a counter that tweens the shown amount up, and
 * particle effects, and escalates through a mega transition for MEGA_WIN and ULTRA_WIN. Construct
 * stores the win, Start wires the close button and starts the loop sound, and Show begins a
 * four-second count. For the larger win types Show counts only to half the amount, then
 * changeToMega fires the animator trigger. OnMiddleOfChangeFromBigWinToMegaWin and
 * OnMegaWinAnimationComplete are never called from inside this class; they recolour the text and
 * count the rest over five seconds. A close tap first skips a running count to its end, and the
 * screen closes only once the animation is complete.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WinBigScreen : MonoBehaviour, IBigWinScreen
	{
		public tk2dUIItem m_CloseButton;

		public tk2dTextMesh m_WinAmountLayer;

		public GameObject fallingCoinsEffect;

		public GameObject rubyRain;

		public GameObject leftTopFirework;

		public GameObject rightTopFirework;

		private Screen screen;

		private bool isAnimationComplete;

		private bool isInTransition;

		private float displayedWinAmount;

		private Action onScreenClose;

		private GoTween bigWinAmountTween;

		private GoTween MegaWinAmountTween;

		public AudioClip changeToMegaSound;

		public AudioClip fireworkSound;

		private AudioSource audioSource;

		public Animator bigWinAnimator;

		private string _resourceRequestTag;

		private BIG_WIN_TYPE _bigWinType;

		private float _winAmount;

		/// <summary>
		/// The tween sets this property by the name given to FloatTweenProperty, and each set
		/// rewrites the label, so the counter redraws on every tween step.
		/// </summary>
		public float displayedWinProp
		{
			get
			{
				return displayedWinAmount;
			}
			set
			{
				displayedWinAmount = value;
				m_WinAmountLayer.text = Tools.getNumericFormatString(displayedWinAmount);
			}
		}

		/// <summary>
		/// Stores the values that Start and Show read, so it has to run before both.
		/// </summary>
		public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
		{
			_resourceRequestTag = resourceRequestTag;
			_bigWinType = bigWinType;
			_winAmount = winAmount;
		}

		private void Start()
		{
			screen = GetComponent<Screen>();
			m_CloseButton.OnClick += onClose;
			m_WinAmountLayer.text = "0";
			SoundManager.sharedManager().stopSpinSound();
			// The returned source is kept so that the loop can later be paused, raised in pitch
			// and stopped.
			audioSource = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceRequestTag));
			audioSource.loop = true;
		}

		public void Show(Action onScreenClose)
		{
			this.onScreenClose = onScreenClose;
			// Example: a MEGA_WIN of 10000 counts from 0 to 5000 here over 4 seconds, then from
			// 5000 to 10000 over 5 seconds after the mega animation. A BIG_WIN of 10000 counts
			// straight to 10000.
			float seconds = 4f;
			float num = _winAmount;
			if (_bigWinType == BIG_WIN_TYPE.MEGA_WIN || _bigWinType == BIG_WIN_TYPE.ULTRA_WIN)
			{
				num /= 2f;
			}
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.Linear);
			FloatTweenProperty prop = new FloatTweenProperty("displayedWinProp", num, false);
			goTweenConfig.addTweenProperty(prop);
			bigWinAmountTween = new GoTween(this, seconds, goTweenConfig, delegate
			{
				// A plain big win ends here: the value snaps to the exact amount, the loop stops
				// and the rain stops. Setting isAnimationComplete lets the next tap close the
				// screen.
				if (_bigWinType == BIG_WIN_TYPE.BIG_WIN)
				{
					UnityEngine.Object.Destroy(rubyRain);
					isAnimationComplete = true;
					displayedWinProp = _winAmount;
					if (audioSource != null)
					{
						audioSource.Stop();
					}
					StopRainSystems();
				}
				else
				{
					changeToMega();
				}
			});
			Go.addTween(bigWinAmountTween);
		}

		private void changeToMega()
		{
			SoundManager.sharedManager().playEffect(changeToMegaSound);
			isInTransition = true;
			// isInTransition makes onClose ignore taps until OnMegaWinAnimationComplete clears it.
			bigWinAnimator.SetTrigger("StartTransitionToMega");
			// The loop is paused during the transition and resumes when OnMegaWinAnimationComplete
			// runs.
			audioSource.Pause();
			rubyRain.gameObject.SetActive(true);
			rubyRain.GetComponent<ParticleSystem>().Play();
		}

		public void OnMegaWinAnimationComplete()
		{
			isInTransition = false;
			leftTopFirework.GetComponent<ParticleSystem>().Play();
			rightTopFirework.GetComponent<ParticleSystem>().Play();
			SoundManager.sharedManager().playEffect(fireworkSound);
			audioSource.Play();
			// Pitch rises by 0.1 each time this runs, for example from 1.0 to 1.1 on a default
			// source.
			audioSource.pitch += 0.1f;
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.Linear);
			FloatTweenProperty prop = new FloatTweenProperty("displayedWinProp", _winAmount, false);
			goTweenConfig.addTweenProperty(prop);
			MegaWinAmountTween = new GoTween(this, 5f, goTweenConfig, delegate
			{
				isAnimationComplete = true;
				displayedWinProp = _winAmount;
				if (audioSource != null)
				{
					audioSource.Stop();
				}
				StopRainSystems();
				leftTopFirework.GetComponent<ParticleSystem>().Play();
				rightTopFirework.GetComponent<ParticleSystem>().Play();
				SoundManager.sharedManager().playEffect(fireworkSound);
			});
			Go.addTween(MegaWinAmountTween);
		}

		public void OnMiddleOfChangeFromBigWinToMegaWin()
		{
			m_WinAmountLayer.color = new Color(0.8235294f, 0.25882354f, 0.25882354f);
		}

		/// <summary>
		/// Stops emission and detaches the rain systems from this hierarchy, so they stay in the
		/// scene if this screen is destroyed.
		/// </summary>
		private void StopRainSystems()
		{
			// The bool cast uses Unity's destroyed-object check, so rubyRain is skipped once it
			// has actually been destroyed.
			if ((bool)rubyRain)
			{
				rubyRain.GetComponent<ParticleSystem>().Stop();
				rubyRain.transform.parent = null;
			}
			if (fallingCoinsEffect != null)
			{
				fallingCoinsEffect.GetComponent<ParticleSystem>().Stop();
				fallingCoinsEffect.transform.parent = null;
			}
		}

		private void onClose()
		{
			// Taps made during the mega transition are ignored.
			if (isInTransition)
			{
				return;
			}
			if (audioSource != null)
			{
				audioSource.Stop();
			}
			// This is the closing stage: tweens are destroyed, effects stopped and the spin sound
			// restored, and onScreenClose runs after the Screen has closed.
			if (isAnimationComplete)
			{
				if (MegaWinAmountTween != null)
				{
					MegaWinAmountTween.destroy();
				}
				if (bigWinAmountTween != null)
				{
					bigWinAmountTween.destroy();
				}
				StopRainSystems();
				if (audioSource != null)
				{
					SoundManager.sharedManager().StopEffect(audioSource);
				}
				SoundManager.sharedManager().playSpinSound();
				screen.Close(delegate
				{
					onScreenClose();
				});
			}
			else if (bigWinAmountTween.state == GoTweenState.Running)
			{
				// Completing the first count fires its callback, which either finishes a big win
				// or starts the mega transition, so a mega win needs further taps before it
				// closes.
				bigWinAmountTween.complete();
			}
			else if (MegaWinAmountTween != null && MegaWinAmountTween.state == GoTweenState.Running)
			{
				// Skips the second mega count to its end, which sets isAnimationComplete, so the
				// following tap closes the screen.
				MegaWinAmountTween.complete();
			}
		}

		private void Update()
		{
		}
	}
}
