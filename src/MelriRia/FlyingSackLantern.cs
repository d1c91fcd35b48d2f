/*
 * Drives one tappable lantern in the flying-sack bonus. The owner calls setPath and then
 * startMovement to float the lantern up, and reaching the end fires onOutOfScreen and destroys it.
 * A tap is reported through onPressed. The owner then calls startEndAnimation on the picked
 * lantern, which shrinks it, floats a score label and shoots coins at the balance, or
 * startFadeAnimation on the others, which dims them. Opacity is a property so GoKit can tween it
 * by name.
 */
using UnityEngine;
using System;
using System.Collections;

namespace MelriRia
{
	public class FlyingSackLantern : MonoBehaviour
	{
		public ParticleSystem exitParticle;
		public ParticleSystem fire;
		public GameObject lantern;
		public tk2dUIItem button;
		public Action<FlyingSackLantern> onOutOfScreen;
		public Action<FlyingSackLantern> onPressed;

		public GameObject scoreObject;
		private ITextComponent scoreText;
		private Vector3 startPosition;
		private Vector3 endPosition;
		
		private SpriteRenderer spriteRenderer;
		
		/// <summary>
		/// Setting opacity also forces the colour to white, so any tint on the sprite is replaced.
		/// </summary>
		public float opacity
		{
			get
			{
				return spriteRenderer.color.a;
			}
			set
			{
				spriteRenderer.color = new Color(1, 1, 1, value);
			}
		}
		
		void OnDestroy()
		{
			// Kills tweens on the root transform and the opacity tweens that target this
			// component, then drops the callbacks so nothing reaches the owner afterwards.
			Go.killAllTweensWithTarget(transform);
			Go.killAllTweensWithTarget(this);
			onOutOfScreen = null;
			onPressed = null;
		}
		
		public void Awake()
		{
			spriteRenderer = lantern.GetComponent<SpriteRenderer>();
			scoreText = (ITextComponent)scoreObject.GetComponent(typeof(ITextComponent));
			
			scoreObject.SetActive(false);
			
			button.OnClick += OnPressed;
			// Each lantern gets a random size from 0.5 to 1.25, and both particle systems are
			// scaled by the same factor so their effects match it.
			float scaleMult = UnityEngine.Random.Range(0.5f, 1.25f);
			lantern.transform.localScale = new Vector3(scaleMult, scaleMult, 1.0f);
			exitParticle.startSize = exitParticle.startSize * scaleMult;
			fire.startSize = fire.startSize * scaleMult;
		}

		private void OnPressed()
		{
			onPressed(this);
		}
		
		public void setPath(Vector3 startPosition, Vector3 endPosition)
		{
			// Both ends keep the lantern's current local z, so only x and y are animated.
			this.startPosition = new Vector3(startPosition.x, startPosition.y, lantern.transform.localPosition.z);
			this.endPosition = new Vector3(endPosition.x, endPosition.y, lantern.transform.localPosition.z);
			lantern.transform.localPosition = this.startPosition;
		}
		
		public void startMovement(float duration)
		{
			GoTweenConfig config = new GoTweenConfig();
			PositionTweenProperty positionTweenProperty = new PositionTweenProperty(endPosition, false, true);
			config.addTweenProperty(positionTweenProperty);
			config.setEaseType(GoEaseType.SineIn);
			GoTween tween = new GoTween(lantern.transform, duration, config, (tween2) =>
			{
				onOutOfScreen(this);
				DestroyImmediate(gameObject);
			});
			Go.addTween(tween);
		}
		
		public void startEndAnimation(float duration, Vector3 balanceDestination, GameObject coinPrefab, long score)
		{
			fire.Stop();
			// Removes the upward movement tween, so the lantern stops where it was tapped.
			Go.killAllTweensWithTarget(lantern.transform);
			// Shrink time is half the duration plus 5 to 10 percent of it; with a duration of 2
			// that gives 1.1 to 1.2 seconds, eased with BackOut.
			GoTween lanternTween =  lantern.transform.scaleTo(duration/2 + duration * UnityEngine.Random.Range(0.05f, 0.1f), 0);
			lanternTween.easeType = GoEaseType.BackOut;
			lanternTween.setOnCompleteHandler(tween =>
			{
				// Seven coins leave the shrunken lantern 0.1 seconds apart, each travelling for
				// 0.5 seconds; onOutOfScreen is reported right after the coroutine starts, not
				// after the coins land.
				StartCoroutine(shootingRoutine(lantern.transform.position, new Vector3(balanceDestination.x, balanceDestination.y, lantern.transform.position.z), 0.5f,0.1f, 7, coinPrefab));
				onOutOfScreen(this);
			});
			
			scoreText.text = String.Format("+{0}", Tools.getNumericFormatString(score));
			scoreObject.transform.position = lantern.transform.position;
			scoreObject.SetActive(true);
			// The score label drifts 75 units up over the full duration.
			scoreObject.transform.localPositionTo(duration, scoreObject.transform.localPosition + new Vector3(0, 75, 0));
			exitParticle.Play();
		}
		
		public void startFadeAnimation(long score)
		{
			fire.Stop();
			Go.killAllTweensWithTarget(lantern.transform);
			scoreText.text = String.Format("{0}", Tools.getNumericFormatString(score));
			scoreObject.transform.position = new Vector3(lantern.transform.position.x, lantern.transform.position.y, scoreObject.transform.position.z);
			scoreObject.SetActive(true);
			
			// The sequence dims the lantern to 40 percent over 0.5 seconds, holds for 1 second,
			// then fades it to zero over 2 seconds; the score label starts shrinking to zero when
			// the final fade begins.
			GoTweenConfig stayConfig = new GoTweenConfig();
			FloatTweenProperty stayTweenProperty = new FloatTweenProperty("opacity", 0.4f, false);
			stayConfig.addTweenProperty(stayTweenProperty);
			GoTween stayTween = new GoTween(this, 0.5f, stayConfig, (tween) =>
			{
			});
			
			GoTweenChain fadeChain = new GoTweenChain();
			fadeChain.append(stayTween);
			fadeChain.appendDelay(1.0f);
			
			GoTweenConfig fadeConfig = new GoTweenConfig();
			FloatTweenProperty fadeOutPropertyTween = new FloatTweenProperty("opacity", 0.0f, false);
			fadeConfig.addTweenProperty(fadeOutPropertyTween);
			GoTween fadeTween = new GoTween(this, 2f, fadeConfig, (tween2) =>
			{
			});
			fadeChain.append(fadeTween);
			fadeTween.setOnBeginHandler((tween) =>
			{
				Go.addTween(scoreObject.transform.scaleTo(2f, new Vector3(0, 0, 1)));
			});
			fadeChain.play();
		}

		private IEnumerator shootingRoutine(Vector3 from, Vector3 to, float durationPerCoin, float delayPerCoin, int numberOfCoins, GameObject coinPrefab)
		{
			for (int i = 0; i < numberOfCoins; i++)
			{
				GameObject coin = GameObject.Instantiate(coinPrefab) as GameObject;
				coin.transform.position = from + new Vector3(0,0, -0.001f);
				GoTween shootTween = coin.transform.positionTo(durationPerCoin, to);
				shootTween.setOnCompleteHandler((returningTween) =>
				{
					SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
					// The completion handler finds its coin through the tween's target, so each
					// coin is destroyed on arrival with one hit sound.
					Transform coinTransform = (Transform)((GoTween)returningTween).target;
					GameObject addedCoin = coinTransform.gameObject;
					DestroyImmediate(addedCoin);
				});
				Go.addTween(shootTween);
				yield return new WaitForSeconds(delayPerCoin);
			}
		}
	}
}
