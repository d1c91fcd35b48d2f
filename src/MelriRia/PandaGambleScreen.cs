/*
 * Runs a double-or-nothing wheel on which the player risks part of an earlier win. Show stores the
 * win and a payout constant and starts the bet at the full win. The slider sets how many slices
 * are green, which fixes the odds and the potential payout, and the bet buttons move the stake
 * between half of the win and all of it. gamble locks the controls, asks onGamble for the outcome
 * and spins the wheel to a slice of the matching colour, which the player may stop early until
 * DisableStopSpin runs. The win or lose screen follows, and onClose reports the final amount
 * through onScreenClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class PandaGambleScreen : MonoBehaviour, IGambleScreen
	{

		#region target 3.2
		const string DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN = "do_not_show_panda_gamble_info_again";

		public tk2dCameraAnchor topRight;
		public tk2dCameraAnchor topLeft;
		public tk2dCameraAnchor bottomBar;
		public tk2dUIItem spinButton;
		public tk2dUIItem wheelSpinButton;
		public tk2dUIItem increaseBetButton;
		public tk2dUIItem decreaseBetButton;
		public tk2dUIItem backButton;
		public tk2dUIItem infoButton;
		public tk2dSprite increaseBetButtonSprite;
		public tk2dSprite decreaseBetButtonSprite;
		public tk2dSprite wheelSpinButtonSprite;
		public TMPro.TextMeshPro spinButtonText;
		public TMPro.TextMeshPro riskedAmount;
		public TMPro.TextMeshPro potentialWinAmount;
		public SliderController slider;
		/// <summary>
		/// Receives the fraction of slices that are green and the bet, and returns the outcome;
		/// gamble spins only when this is set.
		/// </summary>
		System.Func<float, long, IGambleResult> _onGamble;
		public GameObject coinPile;
		public GameObject lowestCoinPosition;
		public GameObject highestCoinPosition;
		public PandaAnimationController pandaAnimation;
		public PandaGambleDragonController dragon;
		public List<tk2dSprite> slices;
		/// <summary>
		/// Slice objects split by colour by setSlices; setChosenEndRotation picks the landing slice
		/// from one of these lists.
		/// </summary>
		List<GameObject> greenSlicesIndexs;
		List<GameObject> redSlicesIndexs;
		/// <summary>
		/// chosenEndRotation is the local z angle of the chosen slice's parent; offsetRotation is
		/// the 1 to 12 degree nudge applied by the final settle tween.
		/// </summary>
		float chosenEndRotation;
		float offsetRotation;
		public GameObject wheel;
		public ParticleSystem spinSparkles;


		const string DISABLED_BACK_BTN_SPRITE = "SN_panda_double_or_nothing_Back_dis_btn";
		const string DISABLED_INFO_BTN_SPRITE = "SN_panda_double_or_nothing_info_dis_btn";

		GoTween spinWheelTween;
		GoTween shakeScreenTween;
		GoTween spinWheelEndTween;

		public GameObject winScreen;
		public tk2dUIItem collectButton;
		public TMPro.TextMeshPro winScreenFinalAmount;
		public ParticleSystem coinWinParticle;
		GoTweenChain collectBreatheChain;

		public GameObject infoScreen;
		public tk2dUIItem infoCheckBoxButton;
		public tk2dUIItem infoContinueButton;
		public tk2dSprite infoCheck;

		public SpriteRenderer darkBG;


		bool clickedSpin = false;

		/// <summary>
		/// The earlier win offered for gambling; bet is the part of it at stake, which the bet
		/// buttons keep between winAmount / 2 and winAmount.
		/// </summary>
		long winAmount;
		public float pandaBackZ = -2f;
		public float pandaFrontZ = -7.01f;
		/// <summary>
		/// Payout factor passed to Show, which calculateMultiplier divides by the green fraction.
		/// </summary>
		float constantGamblePayout;
		/// <summary>
		/// Zero-based slider tick; slices 0 through this index are green.
		/// </summary>
		int chosenMultiplierOddsIndex;
		long bet;

		Screen screen;

		IGambleResult gambleResult;

		System.Action<IGambleResult> _onScreenClose;

		public System.Action<IGambleResult> onScreenClose
		{
			get
			{
				return _onScreenClose;
			}
			set
			{
				this._onScreenClose = value;
			}
		}

		private void Awake()
		{
			// setSlices fills these lists. gamble removes every handler added here except those of
			// the collect, continue and check box buttons.
			this.greenSlicesIndexs = new List<GameObject>();
			this.redSlicesIndexs = new List<GameObject>();
			this.spinButton.OnClick += this.gamble;
			this.wheelSpinButton.OnClick += this.gamble;
			this.increaseBetButton.OnClick += increaseBet;
			this.decreaseBetButton.OnClick += decreaseBet;
			this.slider.onSetSlider += this.setSlider;
			this.backButton.OnClick += this.onClose;
			this.collectButton.OnClick += this.onClose;
			this.infoButton.OnClick += this.showInfoScreen;
			this.infoContinueButton.OnClick += this.hideInfoScreen;
			this.infoCheckBoxButton.OnClick += this.checkDoNotShowInfoAgain;
			// gamble replaces this object with onGamble's return value; until then Start sets its
			// win amount to zero.
			this.gambleResult = new GambleResult();

		}

		void Start()
		{
			this.topLeft.AnchorCamera = Camera.main;
			this.topRight.AnchorCamera = Camera.main;
			this.bottomBar.AnchorCamera = Camera.main;

			this.screen = this.GetComponent<Screen>();
			this.gambleResult.winAmount = 0;
			this.spinButtonText.text = "SPIN";

			// A missing preference counts as false, so the info screen opens on a first visit; the
			// check mark mirrors the stored choice.
			bool doNotShowInfoAgain = false;
			if (PlayerPreferencesWriter.HasKey(DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN))
			{
				doNotShowInfoAgain = PlayerPreferencesWriter.GetBool(DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN);
			}

			if (!doNotShowInfoAgain)
			{
				this.showInfoScreen();
			}

			if (doNotShowInfoAgain)
			{
				this.infoCheck.gameObject.SetActive(true);
			}
			else
			{
				this.infoCheck.gameObject.SetActive(false);
			}
			this.startBkMusic();
		}

		public void startBkMusic()
		{
			SoundManager.sharedManager().crossInBackgroundMusic(this.backgroundMusic);

		}

		void clickSpin()
		{
			SoundManager.sharedManager().playEffect(this.clickSpinSound);
			this.gamble();
		}

		void clickSpinWheel()
		{
			SoundManager.sharedManager().playEffect(this.clickWheelSound);
			this.gamble();
		}

		AudioSource audioSource;
		public AudioClip loseSound;
		public AudioClip winSound;
		public AudioClip spinSound;
		public AudioClip backgroundMusic;
		public AudioClip clickSpinSound;
		public AudioClip clickWheelSound;
		public AudioClip betIncreaseSound;
		public AudioClip betDecreaseSound;
		public List<AudioClip> sliderClickSounds;
		private void gamble()
		{
			clickedSpin = true;
			// Spin started, don't let the player try to click buttons
			this.spinButton.OnClick -= this.gamble;
			this.wheelSpinButton.OnClick -= this.gamble;
			this.increaseBetButton.OnClick -= this.increaseBet;
			this.decreaseBetButton.OnClick -= this.decreaseBet;
			this.slider.onSetSlider -= this.setSlider;
			this.backButton.OnClick -= this.onClose;
			this.infoButton.OnClick -= this.showInfoScreen;
			// The controls are also disabled and greyed, and the back and info buttons switch to
			// disabled sprites on the first tk2dSprite under each, inactive ones included.
			this.spinButton.enabled = false;
			this.wheelSpinButton.enabled = false;
			this.increaseBetButton.enabled = false;
			this.increaseBetButtonSprite.color = Color.gray;
			this.decreaseBetButton.enabled = false;
			this.decreaseBetButtonSprite.color = Color.gray;
			this.slider.Disable();
			this.backButton.enabled = false;
			this.infoButton.enabled = false;
			this.backButton.GetComponentsInChildren<tk2dSprite>(true)[0].SetSprite(DISABLED_BACK_BTN_SPRITE);
			this.infoButton.GetComponentsInChildren<tk2dSprite>(true)[0].SetSprite(DISABLED_INFO_BTN_SPRITE);
			// Make sure we have a win/lose handler
			if (this.onGamble != null)
			{
				// Fraction of green slices: for example, index 3 with 8 slices gives 4 / 8 = 0.5.
				// A positive winAmount in the returned result picks a green landing slice,
				// otherwise a red one.
				float chosenIndex = (this.chosenMultiplierOddsIndex + 1) / (float)this.slices.Count;
				this.gambleResult = this.onGamble(chosenIndex, this.bet);
				bool result = this.gambleResult.winAmount > 0;
				this.setChosenEndRotation(result);
				this.spinWheel(result);
			}
		}

		void setChosenEndRotation(bool isPositiveWin)
		{
			// Picks a random slice of the outcome's colour and stores its parent's local z angle.
			// setSlices must already have filled the list for that colour, because indexing an
			// empty list throws.
			int chosenIndex = 0;
			if (isPositiveWin)
			{

				chosenIndex = UnityEngine.Random.Range(0, this.greenSlicesIndexs.Count);
				this.chosenEndRotation = this.greenSlicesIndexs[chosenIndex].gameObject.transform.parent.localRotation.eulerAngles.z;

			}
			else
			{
				chosenIndex = UnityEngine.Random.Range(0, this.redSlicesIndexs.Count);
				this.chosenEndRotation = this.redSlicesIndexs[chosenIndex].gameObject.transform.parent.localRotation.eulerAngles.z;

			}
		}

		void spinWheel(bool result)
		{

			audioSource = SoundManager.sharedManager().playEffectFromClip(this.spinSound);
			// Random.Range with int arguments excludes the upper bound, so the offset is 1 to 12
			// degrees. The stop action stays available for 70% of the 8 second spin, until
			// DisableStopSpin runs at 5.6 seconds.
			this.offsetRotation = UnityEngine.Random.Range(1, 13);
			float time = 8;

			this.Invoke("DisableStopSpin", time * 0.7f);
			//spin the wheel

			this.spinButton.enabled = true;
			this.wheelSpinButton.enabled = true;
			// Both spin buttons now stop the wheel instead of starting a gamble.
			this.spinButton.OnClick += this.stopWheel;
			this.wheelSpinButton.OnClick += this.stopWheel;
			this.spinButtonText.text = "STOP";


			// Relative rotation of 15 full turns plus the chosen angle over 8 seconds, in the
			// negative direction. On completion a 1.5 second absolute settle by offsetRotation
			// runs, and that settle then calls wheelStopped.
			this.spinWheelTween = this.wheel.transform.localRotationTo(
				time,
				new Vector3(0, 0, -((360 * 15) + this.chosenEndRotation)),
				true).setEaseType(GoEaseType.BackInOut);

			//shake screen
			this.shakeScreenTween =
				GoKitTweenExtensions.shake(
				this.transform,
				time,
				new Vector3(2f, 2f, 0),
				GoShakeType.Position,
				1,
				false).
				setEaseType(GoEaseType.SineOut);

			// when the first part is completed, we will start second wheel spin to end on a precise rotation
			this.spinWheelTween.setOnCompleteHandler((t2) =>
				{
					float currentRotation = this.wheel.transform.rotation.eulerAngles.z;
					this.spinWheelEndTween = this.wheel.transform.rotationTo(
					1.5f,
					new Vector3(0, 0, currentRotation + this.offsetRotation),
					false).setEaseType(GoEaseType.SineOut);

					this.spinWheelEndTween.setOnCompleteHandler((t3) =>
						{
							this.wheelStopped();
						});
				});

			this.dragon.Shake(time);
			this.spinSparkles.Play();
		}

		/// <summary>
		/// Ends the stop window. spinWheel calls this on a timer and stopWheel calls it directly;
		/// removing a handler that has already been removed has no effect.
		/// </summary>
		void DisableStopSpin()
		{
			this.spinButton.OnClick -= this.stopWheel;
			this.wheelSpinButton.OnClick -= this.stopWheel;
			this.spinButton.enabled = false;
			this.wheelSpinButton.enabled = false;
			this.wheelSpinButtonSprite.color = Color.gray;
		}

		void stopWheel()
		{
			// Destroys the running spin, shake and settle tweens and kills any others on the wheel
			// and on this screen, then starts a 3 second stop sequence and fades the spin sound to
			// zero over the same time.
			if (this.spinWheelTween != null)
			{
				this.spinWheelTween.destroy();
			}
			if (this.shakeScreenTween != null)
			{
				this.shakeScreenTween.destroy();
			}
			if (this.spinWheelEndTween != null)
			{ 
				this.spinWheelEndTween.destroy();
			}
			this.DisableStopSpin();


			float time = 3;
			SoundManager.sharedManager().FadeSource(audioSource, time,0);
			Go.killAllTweensWithTarget(this.wheel.transform);
			Go.killAllTweensWithTarget(this.transform);

			GoTween shakeScreenTween =
				GoKitTweenExtensions.shake(
				this.transform,
				time,
				new Vector3(1.3f, 1.3f, 0),
				GoShakeType.Position,
				1,
				false).
				setEaseType(GoEaseType.ExpoOut);

			// Relative rotation worked out from the wheel's current local z, the chosen slice
			// angle and one more turn. Like the normal spin, it ends with a 1.5 second settle by
			// offsetRotation and then wheelStopped.
			float currentRotation = this.wheel.transform.localRotation.eulerAngles.z;
			//spin the wheel so it will end on the offset rotation
			GoTween stopWheelTween = this.wheel.transform.localRotationTo(
				time,
				new Vector3(0, 0, -360 - this.chosenEndRotation - currentRotation ),
				true).setEaseType(GoEaseType.SineIn);

			// when the first part is completed, we will start second wheel spin to end on a precise rotation
			stopWheelTween.setOnCompleteHandler((t2) =>
				{
					currentRotation = this.wheel.transform.rotation.eulerAngles.z;
					GoTween rotWheel = this.wheel.transform.rotationTo(
					           1.5f,
					           new Vector3(0, 0, currentRotation + this.offsetRotation),
					           false).setEaseType(GoEaseType.SineOut);

					rotWheel.setOnCompleteHandler((t3) =>
					                              {
						this.wheelStopped();
					});
				});

			this.dragon.StopShake(time);

		}

		/// <summary>
		/// Chooses the ending from the stored result, not from where the wheel landed.
		/// </summary>
		void wheelStopped()
		{
			this.spinSparkles.Stop();
			if (this.gambleResult.winAmount > 0)
			{
				StartCoroutine(this.showWinScreen());
			}
			else
			{
				StartCoroutine(this.showLoseScreen());
			}
		}

		/// <summary>
		/// After 3 seconds the lose path closes the screen by itself, while the win path waits for
		/// the collect button.
		/// </summary>
		IEnumerator showLoseScreen()
		{
			SoundManager.sharedManager().playEffect(this.loseSound);
			this.pandaAnimation.Lose();
			yield return new WaitForSeconds(3);
			this.onClose();
		}

		IEnumerator showWinScreen()
		{
			SoundManager.sharedManager().playEffect(this.winSound);
			this.pandaAnimation.Win();
			yield return new WaitForSeconds(2);
			// Shows multiplier times bet, worked out here instead of read from gambleResult. For
			// example, a payout of 0.95 with 4 of 8 slices green and a bet of 600 gives 1.9 × 600
			// = 1140.
			this.winScreenFinalAmount.text = (Tools.getNumericFormatString((long)(calculateMultiplier(this.chosenMultiplierOddsIndex + 1) * bet)));
			this.winScreen.gameObject.transform.localScale = new Vector3(0, 0, 1);
			this.winScreen.SetActive(true);

			GoTweenCollectionConfig collectBreatheConfig = new GoTweenCollectionConfig();
			collectBreatheConfig.setLoopType(GoLoopType.PingPong);
			// With -1 iterations the ping-pong breathe loops until onClose destroys the chain. It
			// starts only after the win screen has grown to full size.
			collectBreatheConfig.setIterations(-1);
			this.collectBreatheChain = new GoTweenChain(collectBreatheConfig);
			this.collectBreatheChain.append(this.collectButton.transform.scaleTo(1, new Vector3(0.97f, 0.97f, 1)));
			this.collectBreatheChain.append(this.collectButton.transform.scaleTo(1, new Vector3(1f, 1f, 1)));


			// Alpha is reset to zero so that the fade starts from transparent.
			this.darkBG.color = new Color(this.darkBG.color.r, this.darkBG.color.g, this.darkBG.color.b, 0);
			this.darkBG.gameObject.SetActive(true);
			GoTween fadeInDark = this.darkBG.Fade(0.5f,0.6f);
			GoTween enlargeWinScreen = this.winScreen.transform.scaleTo(0.5f, Vector3.one);
			enlargeWinScreen.setOnCompleteHandler((t) =>
			{
				this.coinWinParticle.Play();
				this.collectBreatheChain.play();
			});
			Go.addTween(fadeInDark);
		}


		void showInfoScreen()
		{
			//move the panda to front so he won't block the screen
			this.pandaAnimation.gameObject.transform.localPosition = new Vector3(this.pandaAnimation.gameObject.transform.localPosition.x, this.pandaAnimation.gameObject.transform.localPosition.y,this.pandaFrontZ);

			// The info screen starts at zero scale and grows to full size. hideInfoScreen shrinks
			// it back and deactivates it and the dark background when their tweens complete.
			this.infoScreen.gameObject.transform.localScale = new Vector3(0, 0, 1);
			this.infoScreen.SetActive(true);
			this.darkBG.color = new Color(this.darkBG.color.r, this.darkBG.color.g, this.darkBG.color.b, 0);
			this.darkBG.gameObject.SetActive(true);
			GoTween fadeInDark = this.darkBG.Fade(0.5f,0.6f);
			GoTween enlargeWinScreen = this.infoScreen.transform.scaleTo(0.5f, Vector3.one);
			Go.addTween(fadeInDark);
		}

		void hideInfoScreen()
		{
			//move the panda back to position
			this.pandaAnimation.gameObject.transform.localPosition = new Vector3(this.pandaAnimation.gameObject.transform.localPosition.x, this.pandaAnimation.gameObject.transform.localPosition.y, this.pandaBackZ);
			GoTween fadeInDark = this.darkBG.Fade(0.5f,0);
			fadeInDark.setOnCompleteHandler((t) =>
			                                {
				this.darkBG.gameObject.SetActive(false);
			});
			GoTween enlargeWinScreen = this.infoScreen.transform.scaleTo(0.5f, new Vector3(0, 0, 1));
			enlargeWinScreen.setOnCompleteHandler((t) =>
			                                      {
				this.infoScreen.SetActive(false);
			});
			Go.addTween(fadeInDark);
		}

		void checkDoNotShowInfoAgain()
		{
			// Toggles the stored flag and the check mark. With no stored key the value counts as
			// false, so the first click stores true.
			bool doNotShowInfoAgain = false;
			if (PlayerPreferencesWriter.HasKey(DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN))
			{
				doNotShowInfoAgain = PlayerPreferencesWriter.GetBool(DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN);
			}

			if (doNotShowInfoAgain)
			{
				PlayerPreferencesWriter.SetBool(DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN, !doNotShowInfoAgain);
				this.infoCheck.gameObject.SetActive(false);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(DO_NOT_SHOW_PANDA_GAMBLE_INFO_AGAIN, !doNotShowInfoAgain);
				this.infoCheck.gameObject.SetActive(true);
			}
		}



		double calculateMultiplier(int chosenItemIndex)
		{
			// Payout is constantGamblePayout divided by the green fraction. Callers pass index +
			// 1, so 2 of 8 green slices gives a chance of 0.25 and a payout of 4 ×
			// constantGamblePayout.
			double chance = chosenItemIndex / (double)this.slices.Count;

			double multiplier = constantGamblePayout / chance;

			return multiplier;
		}

		void increaseBet()
		{
			// Steps up by 20% of winAmount, capped at winAmount: with winAmount 1000, a bet of 500
			// goes to 700, 900, then 1000.
			if (this.bet < this.winAmount)
			{
				this.bet += (long)(this.winAmount * 0.2f);
				if (this.bet > this.winAmount)
				{
					this.bet = this.winAmount;
				}
				this.setBet();
				this.setPotentialWin();

				SoundManager.sharedManager().playEffect(this.betIncreaseSound);
			}
		}

		void decreaseBet()
		{
			// Steps down by 20% of winAmount, floored at half of it: with winAmount 1000, a bet of
			// 1000 goes to 800, 600, then 500.
			if (this.bet > this.winAmount / 2)
			{
				this.bet -= (long)(this.winAmount * 0.2);
				if (this.bet < this.winAmount / 2)
				{
					this.bet = this.winAmount / 2;
				}
				this.setBet();

				SoundManager.sharedManager().playEffect(this.betDecreaseSound);

			}
		}

		void setBet()
		{
			this.riskedAmount.text = Tools.getNumericFormatString((float)this.bet);

			// Each bet button is disabled and greyed at its own limit, matching the bounds checks
			// in increaseBet and decreaseBet.
			if (this.bet >= this.winAmount)
			{
				this.increaseBetButton.enabled = false;
				this.increaseBetButtonSprite.color = Color.gray;
			}
			else
			{
				this.increaseBetButton.enabled = true;
				this.increaseBetButtonSprite.color = Color.white;
			}

			if (this.bet <= this.winAmount / 2)
			{
				this.decreaseBetButton.enabled = false;
				this.decreaseBetButtonSprite.color = Color.gray;
			}
			else
			{
				this.decreaseBetButton.enabled = true;
				this.decreaseBetButtonSprite.color = Color.white;
			}


			this.setPotentialWin();

		}

		void setPotentialWin()
		{
			this.potentialWinAmount.text = (Tools.getNumericFormatString((long)(calculateMultiplier(this.chosenMultiplierOddsIndex + 1) * bet)));
		}

		void setSlider(int multiplierIndex)
		{
			// multiplierIndex also indexes sliderClickSounds, so that list needs one clip per
			// tick.
			SoundManager.sharedManager().playEffect(this.sliderClickSounds[multiplierIndex]);
			this.chosenMultiplierOddsIndex = multiplierIndex;
			this.setSlices();
			this.setPotentialWin();
			this.moveCoinPile(multiplierIndex);
		}

		void moveCoinPile(int multiplierIndex)
		{
			Go.killAllTweensWithTarget(coinPile.transform);
			float time = 0.3f;
			// Maps the tick index to a height: index 0 puts the pile at highestCoinPosition and
			// index slices.Count - 2 at lowestCoinPosition. For example, with 8 slices index 3
			// gives 1 - 3 / 6 = 0.5, halfway.
			float progress = 1 - ((float)(multiplierIndex) / ((float)this.slices.Count - 2));
			float localYdistance = highestCoinPosition.transform.localPosition.y - lowestCoinPosition.transform.localPosition.y;
			float newYPos = lowestCoinPosition.transform.localPosition.y + (localYdistance * progress);
			Vector3 newPos = new Vector3(this.lowestCoinPosition.transform.localPosition.x, newYPos, this.lowestCoinPosition.transform.localPosition.z);
			GoTween move = this.coinPile.transform.localPositionTo(time, newPos);
			GoTween shake = GoKitTweenExtensions.shake(this.coinPile.transform, time, new Vector3(7, 0, 0), GoShakeType.Position, 1, false);
		}

		void setSlices()
		{
			this.greenSlicesIndexs.Clear();
			this.redSlicesIndexs.Clear();
			for (int i = 0; i < this.slices.Count; i++)
			{
				// Slices 0 through chosenMultiplierOddsIndex turn green and the rest red, so index
				// 3 with 8 slices gives 4 green and 4 red.
				if (i < this.chosenMultiplierOddsIndex + 1)
				{
					this.slices[i].SetSprite("SN_panda_double_or_nothing_Green_slice");
					this.greenSlicesIndexs.Add(this.slices[i].gameObject);
				}
				else
				{
					this.slices[i].SetSprite("SN_panda_double_or_nothing_red_slice");
					this.redSlicesIndexs.Add(this.slices[i].gameObject);
				}
			}
		}

		public void Show(long currentWinAmount, float constantGamblePayout)
		{
			this.onScreenClose = this.onScreenClose;
			this.winAmount = currentWinAmount;
			this.constantGamblePayout = constantGamblePayout;
			// The bet starts at the full win, so setBet begins with the increase button disabled.
			this.bet = this.winAmount;
			this.setBet();
			this.setPotentialWin();

		}

		public Func<float, long, IGambleResult> onGamble
		{
			get
			{
				return this._onGamble;
			}
			set
			{
				this._onGamble = value;
			}
		}


		private void onClose()
		{
			if (this.collectBreatheChain != null)
			{
				this.collectBreatheChain.destroy();
			}
			Go.killAllTweensWithTarget(coinPile.transform);
			Go.killAllTweensWithTarget(this.transform);
			SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
			this.screen.Close(() =>
				{
					if (this.onScreenClose != null)
					{

						// The final amount is the unrisked part plus what the gamble returned:
						// winAmount 1000 with a bet of 600 gives 400 on a loss, or 400 plus the
						// returned amount on a win.
						this.gambleResult.winAmount = this.winAmount - this.bet + this.gambleResult.winAmount;
						this.onScreenClose(this.gambleResult);
					}
				});
		}
		#endregion
	}
}
