/*
 * Runs the big win screen. Construct stores the amount and resource tag, Show stores the close
 * callback, and Start wires both buttons, lays out the amount and schedules three effects: a
 * looping title pulse at 1.5 seconds, and both the collect button pop-in and random sparks at 3
 * seconds. A screen tap before the collect button is visible starts all three at once, and the
 * AlreadyMade flags make the later Invoke calls return early. Once the collect button is active,
 * either button closes the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class PandaBigWinScreen : MonoBehaviour, IBigWinScreen
	{	
		public GameObject _winAmountCoin;
		public TMPro.TextMeshPro _winAmountText;
		public tk2dUIItem _screenButton;
		public tk2dUIItem _collectButton;
		public GameObject _bigWinTitle;

		public GameObject _coinSprayParticles;
		public AfterEffectAnimation _sparkAnimation;
		public List<Transform> _sparkPlaceholders;

		private GoTweenChain _bigWinTitleScaleTweenChain;

		private string _resourceRequestTag;
		private float _winAmount;
		private Screen _screen;

		/// <summary>
		/// These flags are reset in Start; each one guards one of the three effects against running
		/// twice.
		/// </summary>
		public bool buttonScaleAlreadyMade = false;
		public bool winScaleAnimationAlreadyMade = false;
		public bool runSparksAnimationAlreadyMade = false;

		private event Action _onScreenClose;


		void OnDestroy()
		{
			_winAmountCoin = null;
			_winAmountText = null;
			_collectButton = null;
			_screenButton = null;
			_onScreenClose = null;
			_coinSprayParticles = null;
			_sparkAnimation = null;
			_sparkPlaceholders = null;
			_bigWinTitleScaleTweenChain = null;
			_screen = null;
		}

		public void Construct (BIG_WIN_TYPE bigWinType, float winAmount,string resourceRequestTag, long totalBet, bool isAutoSpin = false)
		{
			_resourceRequestTag = resourceRequestTag;
			_winAmount = winAmount;
		}

		public void Show(Action onClose)
		{
			_onScreenClose = onClose;
		}
		
		private void Start()
		{
			_screen = GetComponent<Screen>();
			
			buttonScaleAlreadyMade = false;
			winScaleAnimationAlreadyMade = false;
			runSparksAnimationAlreadyMade = false;

			_collectButton.OnClick += onCollectButtonPressed;
			_screenButton.OnClick += onCloseWinScreen;

			SetAmountText();

			_screenButton.gameObject.SetActive(true);
			_collectButton.gameObject.SetActive(false);
			_sparkAnimation.gameObject.SetActive(false);

			Invoke("RunCollectButtonScaleAnimation", 3.0f);
			Invoke("RunBigWinScaleAnimation", 1.5f);
			Invoke("RunSparksAnimation", 3f);

			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceRequestTag), null);
		}
		
		private void SetAmountText()
		{
			_winAmountText.text = Tools.getNumericFormatString(_winAmount);

			TMPro.TMP_TextInfo textInfo = _winAmountText.GetTextInfo(_winAmountText.text);
			float textWidth = textInfo.lineInfo[0].length / 2f;
			Vector3 coinPosition = _winAmountCoin.transform.localPosition;
			coinPosition.x = - textWidth - 35f;
			_winAmountCoin.transform.localPosition = coinPosition;
		}
		
		private void Update() {}
		

		#region Animations	
		private void onCollectButtonPressed()
		{
			// The title chain exists by now, because the button only becomes clickable through
			// RunCollectButtonScaleAnimation, which runs after or together with
			// RunBigWinScaleAnimation.
			_bigWinTitleScaleTweenChain.destroy();
			if (_coinSprayParticles != null)
			{
				_coinSprayParticles.GetComponent<ParticleSystem>().Stop();
				// The spray is stopped and unparented, so it is no longer a child of this screen
				// when the screen closes.
				_coinSprayParticles.transform.parent = null;
			}
			
			// Both handlers are removed before closing, so further taps during the close cannot
			// start it again.
			_collectButton.OnClick -= onCollectButtonPressed;
			_screenButton.OnClick -= onCloseWinScreen;
			_screen.Close(()=> {
				SoundManager.sharedManager().playSpinSound();
				if(_onScreenClose != null)
				{
					_onScreenClose();
				}
			});
		}

		private void RunSparksAnimation()
		{
			if (runSparksAnimationAlreadyMade)
			{
				return;
			}
			runSparksAnimationAlreadyMade = true;
			_sparkAnimation.gameObject.SetActive(true);
			StartCoroutine(SparksCoroutine());
		}
		
		private IEnumerator SparksCoroutine()
		{
			while(true)
			{
				// Integer Random.Range excludes its upper bound, so every index is valid; the list
				// needs at least one placeholder.
				int sparkTransform = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
				_sparkAnimation.gameObject.transform.position = _sparkPlaceholders[sparkTransform].position;
				_sparkAnimation.GoToAndPlay(0);
				// The loop has no exit of its own and runs until Unity stops this object's
				// coroutines.
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
			}
		}
		
		private void RunBigWinScaleAnimation()
		{
			if(winScaleAnimationAlreadyMade)
			{
				return;
			}
			winScaleAnimationAlreadyMade = true;
			Vector3 bigWinTitleScale = _bigWinTitle.transform.localScale;
			
			// Iterations of -1 repeat the chain forever: 1.2 seconds up to a scale of 1.05, then
			// 1.2 seconds back to the scale captured before the pulse.
			_bigWinTitleScaleTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			GoTween inflateTween = _bigWinTitle.transform.scaleTo(1.2f, new Vector3(1.05f, 1.05f, 1f));
			inflateTween.easeType = GoEaseType.SineInOut;
			_bigWinTitleScaleTweenChain.append(inflateTween);
			
			GoTween deflateTween = _bigWinTitle.transform.scaleTo(1.2f, bigWinTitleScale);
			deflateTween.easeType = GoEaseType.SineInOut;
			_bigWinTitleScaleTweenChain.append(deflateTween);
			
			_bigWinTitleScaleTweenChain.play();
		}
		
		private void RunCollectButtonScaleAnimation()
		{
			if (buttonScaleAlreadyMade)
			{
				return;
			}
			buttonScaleAlreadyMade = true;
			_collectButton.gameObject.SetActive(true);
			
			// The button pops in from zero: to 1.1 over 0.1 s, to 0.9 over 0.15 s, then to 1.0
			// over 0.15 s, 0.4 seconds in all.
			_collectButton. transform.localScale = new Vector3 (0, 0, 1);
			GoTweenChain goTweenChain = new GoTweenChain();
			goTweenChain.append(_collectButton.transform.scaleTo(0.1f, new Vector3 (1.1f, 1.1f, 1)));
			goTweenChain.append(_collectButton.transform.scaleTo(0.15f, new Vector3 (0.9f, 0.9f, 1)));
			goTweenChain.append(_collectButton.transform.scaleTo(0.15f, new Vector3 (1f, 1f, 1)));
			
			goTweenChain.play();
		}
		
		private void onCloseWinScreen()
		{
			// isActiveAndEnabled only turns true once the pop-in has activated the collect button.
			if(_collectButton.isActiveAndEnabled)
			{
				onCollectButtonPressed();
			}
			else
			{
				this.RunCollectButtonScaleAnimation();
				this.RunBigWinScaleAnimation();
				this.RunSparksAnimation();
			}
		}
		#endregion Animations
	}
}
