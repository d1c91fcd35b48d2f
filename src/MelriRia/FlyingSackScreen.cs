/*
 * Runs a bonus mini-game in which a winged sack hops around the screen until the player taps. It
 * then releases a coin that flies to a target and shows the won amount. The owner supplies the
 * amount, target and close callback, then calls StartMoving. That coroutine starts effects and
 * looped sounds, places the sack just off one screen edge, and begins a chain of hop tweens in
 * which each tween's completion schedules the next. The close button's click runs the end sequence
 * once: it halts the hops, sends the sack off screen, moves the coin along a spline, shows the
 * win, and after four seconds closes the screen and reports the amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class FlyingSackScreen : MonoBehaviour, IFlyingSackScreen
	{
		public const string FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG = "seen flying sack instructions";
		/// <summary>
		/// Number of random hops before every further hop targets the screen centre; see
		/// getNextPosition.
		/// </summary>
		public const int k_MAXIMUM_SACK_MOVEMENTS = 10;
		
		public tk2dUIItem m_CloseButton;
		public tk2dTextMesh scoreText;
		public AudioClip m_WinSound;
		public GameObject m_SackObject;
		public GameObject m_CoinObject;
		
		public AudioClip backGroundSound;
		public AudioClip thrustSound;
		public AudioClip pressedSound;
		public AudioClip shakeSound;
		public AudioClip explosionSound;
		
		public GoDummyPath m_CoinPath;
		public ParticleSystem m_Particle;
		public SpriteRenderer m_DarkLayerSprite;
		public SpriteRenderer m_SackSprite;
		public GameObject m_instructionsScreen;
		
		private AudioSource m_backSoundSource;
		private AudioSource m_thrustSoundSource;
		
		private Vector3 m_sackSpriteRelativePosition;
		private Vector3 m_coinTargetPosition;
		/// <summary>
		/// Duration in seconds of the next hop tween. getNextPosition recomputes it for each random
		/// hop, and after the hop limit it keeps its last value.
		/// </summary>
		private float m_Speed;
		private System.Random m_RandomGenerator;
		private long m_coinAmount;
		
		//The movements counter is required to stop sacky before player press.
		private int m_sackMovementsSoFar;
		
		private Screen screen;
		
		/// <summary>
		/// World points at the middle of each screen edge, taken from the main camera viewport in
		/// Awake; used for start positions, exit targets and screen width and height.
		/// </summary>
		private Vector3 m_rightEdge;
		private Vector3 m_leftEdge;
		private Vector3 m_upperEdge;
		private Vector3 m_lowerEdge;
		private Vector3 m_nextRapidPosition;
		private float m_nextRapidSpeed;
		/// <summary>
		/// Full sprite size (twice the bounds extents), used to place the start position one sack
		/// size outside an edge.
		/// </summary>
		private float m_sackHeight;
		private float m_sackWidth;
		/// <summary>
		/// Tween of the hop in progress; null until the first hop is added.
		/// </summary>
		private GoTween m_goTween;
		/// <summary>
		/// Invoked by onClose with the coin amount and true.
		/// </summary>
		Action<long, bool> onClosed;

		/// <summary>
		/// One-way latch set by the first click; it stops new hops and makes later clicks do
		/// nothing.
		/// </summary>
		private bool m_sackWasPressed;
		
		private Animator m_Animator;
		/// <summary>
		/// Sprite facing, false at start; chooseNextDirection flips it together with the sprite's x
		/// scale.
		/// </summary>
		private bool f_isMovingRight;		

		/// <summary>
		/// Coin path built in startCoinMovement and sampled by coinMovementGenerator.
		/// </summary>
		private GoSpline m_spline;
		private void Awake()
		{
			SoundManager.sharedManager().stopSpinSound();
			
			screen = GetComponent<Screen>();
			scoreText.gameObject.SetActive(false);
			
			m_Speed = 1.0f;
			m_coinAmount = 0;
			
			m_sackWasPressed = false;

			m_coinAmount = 0;
			m_sackMovementsSoFar = 0;

			m_leftEdge = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0.5f, 0)); 
			m_rightEdge = Camera.main.ViewportToWorldPoint (new Vector3 (1, 0.5f, 0)); 
			m_upperEdge = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1, 0)); 
			m_lowerEdge = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0, 0)); 
			m_sackHeight = m_SackSprite.bounds.extents.y * 2;
			m_sackWidth = m_SackSprite.bounds.extents.x * 2;

			m_RandomGenerator = new System.Random ();
			
			// The close button's click is the only way into the end sequence.
			m_CloseButton.OnClick += startEndSequence;
			m_Animator = m_SackObject.GetComponent<Animator>();
			
			// Instructions stay visible on a first showing, when the key is written and saved, or
			// if a stored value is anything other than "yes".
			if(PlayerPreferencesWriter.HasKey(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG))
			{
				if(PlayerPreferencesWriter.GetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG) == "yes")
				{
					m_instructionsScreen.SetActive(false);
				}
			}
			else
			{
				PlayerPreferencesWriter.SetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG, "yes");
				PlayerPreferencesWriter.Save();
			}
		}
		
		private void startEndSequence()
		{
			if(m_sackWasPressed == false)
			{
				m_instructionsScreen.SetActive(false);
				m_sackWasPressed = true;
				
				// Stops the current hop tween so the sack halts where it was tapped. Before the
				// first hop m_goTween is still null, so there is nothing to stop.
				if(m_goTween != null)
				{
					m_goTween.clearTweenProperties();
				}
				
				Vector3 sackPosition = m_SackObject.gameObject.transform.position;
				StartCoroutine("endSequence", sackPosition);
			}
		}
		
		IEnumerator endSequence(Vector3 position)
		{
			// A tap before the first hop waits until the flight has started its looped sounds, so
			// both exist to be stopped.
			while(m_thrustSoundSource == null)
			{
				yield return null;
			}
			SoundManager.sharedManager().StopEffectLooped(m_backSoundSource);
			SoundManager.sharedManager().playEffect(pressedSound);
			//Moving the coin
			removeCoinFromFly();
			// The sack exit (1.5 s) and coin flight (0.7 s) start together. The four-second wait
			// covers the flight plus most of the three-second score rise that starts when the coin
			// lands, before onClose closes the screen.
			endFlyMovement(1.5f);
			startCoinMovement(0.7f);
			yield return new WaitForSeconds(4);
			onClose();
		}
		
		private void removeCoinFromFly()
		{
			// Detaching the coin keeps it in place while the sack tweens away, so the coin path
			// starts where the coin was.
			m_CoinObject.transform.parent = null;
		}
		
		private void endFlyMovement(float duration)
		{
			// The thrust fade lasts 1.5 times the exit (2.25 s for 1.5 s), so the completion
			// handler stops the looped thrust before the fade ends.
			SoundManager.sharedManager().FadeSource(m_thrustSoundSource, duration * 1.5f, 0);
			Vector3 sackDestination;
			float screenWidth = m_rightEdge.x - m_leftEdge.x;
			
			// The sack leaves through the edge it faces and ends one full screen width past that
			// edge, at mid-height.
			if(f_isMovingRight)
			{
				sackDestination = new Vector3(m_rightEdge.x + screenWidth, m_rightEdge.y, m_SackObject.transform.position.z);
			}
			else
			{
				sackDestination = new Vector3(m_leftEdge.x - screenWidth, m_leftEdge.y, m_SackObject.transform.position.z);
			}
			
			GoTweenConfig realTransitionConfig = new GoTweenConfig();
			PositionTweenProperty transitionPositionProperty = new PositionTweenProperty(sackDestination, false, false);
			realTransitionConfig.addTweenProperty(transitionPositionProperty);
			realTransitionConfig.setEaseType(GoEaseType.Linear);
			
			GoTween realTween = new GoTween(m_SackObject.transform, duration, realTransitionConfig, 
				delegate(AbstractGoTween tween) {
				SoundManager.sharedManager().StopEffectLooped(m_thrustSoundSource);
			});
			Go.addTween(realTween);
		}
		
		private void startCoinMovement(float duration)
		{
			// Edits the path's node list in place. The first node becomes the coin's position, the
			// second moves under the coin but keeps its height, and the last becomes the target.
			// Nodes in between keep their set positions. The list needs at least two nodes.
			List<Vector3> nodes = m_CoinPath.nodes;
			
			nodes[0] = new Vector3(m_CoinObject.transform.position.x, 
			                       m_CoinObject.transform.position.y, m_CoinObject.transform.position.z);
			
			
			nodes[1] = new Vector3(nodes[0].x, nodes[1].y, m_CoinObject.transform.position.z);
			
			nodes[nodes.Count - 1] = new Vector3(m_coinTargetPosition.x, m_coinTargetPosition.y, m_CoinObject.transform.position.z);
			
			m_spline = new GoSpline(nodes,false);
			
			m_spline.buildPath();
			
			StartCoroutine(coinMovementGenerator(duration));
		}
		
		IEnumerator coinMovementGenerator(float coinMovementDuration)
		{	
			// One step per 1/60 of each whole second of duration: 0.7 s gives ceil(0.7)*60 = 60
			// steps, waits of 0.7/60 ≈ 0.0117 s and a spline step of 1/60.
			int numberOfIterations = (int)(System.Math.Ceiling(coinMovementDuration) * 60);
			float delayBetweenIteration = coinMovementDuration / numberOfIterations;
			
			float timeLine = 0;
			float timeIncremetion = 1f / numberOfIterations;
			
			for(int currentStep = 0; currentStep < numberOfIterations; currentStep++)
			{
				yield return new WaitForSeconds(delayBetweenIteration);
				// The position is set before t advances, so the samples run t = 0, 1/60, up to
				// 59/60; the clamp keeps t at or below 1.
				m_CoinObject.transform.position = m_spline.getPointOnPath(timeLine);
				
				timeLine += timeIncremetion;
				
				if(timeLine > 1f)
				{
					timeLine = 1f;
				}
			}
			
			// The coin's final position becomes the anchor for the score text in showWin.
			m_sackSpriteRelativePosition = m_CoinObject.transform.position;
			
			m_CoinObject.SetActive(false);
			
			showWin (m_coinAmount);
		}
		
		private void Start(){
		}
		
		public void informAboutCoinTargetPosition(Vector3 targetPosition)
		{
			// Only x and y come from the caller; z is taken from the sack so the coin path stays
			// in the sack's plane.
			m_coinTargetPosition = new Vector3(targetPosition.x, targetPosition.y, 
			                                   m_SackObject.gameObject.transform.position.z);
		}

		public void StartMoving(){
			
			// The start edge is chosen now, before the 1.5 s intro. If
			// informAboutCoinTargetPosition was never called, the coin later flies to the world
			// origin.
			StartCoroutine("startMovementRoutine", getStartingPosition());
		}

		public void setOnClosedAction (System.Action<long, bool> action)
		{
			onClosed = action;
		}
		
		public void setInitialCoinAmount(long coinAmount, long totalBet)
		{
			// Only the coin amount is kept; showWin displays it and onClose passes it on.
			m_coinAmount = coinAmount;
		}
		
		private Vector3 getStartingPosition()
		{
			// Next(1, 5) returns 1 to 4, so one case always applies: left, top, right or bottom,
			// each one sack width or height beyond the middle of that edge.
			int randomNumber = m_RandomGenerator.Next (1, 5);
			Vector3 startingPosition = new Vector3(0, 0, 0);
			switch(randomNumber)
			{
				case 1:
					startingPosition = new Vector3(m_leftEdge.x - m_sackWidth, m_leftEdge.y, transform.position.z);
					break;
				case 2:
					startingPosition = new Vector3(m_upperEdge.x, m_upperEdge.y + m_sackHeight, transform.position.z);
					break;
				case 3:
					startingPosition = new Vector3(m_rightEdge.x + m_sackWidth, m_rightEdge.y, transform.position.z);
					break;
				case 4:
					startingPosition = new Vector3(m_lowerEdge.x, m_lowerEdge.y - m_sackHeight, transform.position.z);
					break;
				default:
					break;
			}
			return startingPosition;
		}
		
		private IEnumerator startMovementRoutine(Vector3 startingPosition)
		{
			m_Particle.Play ();
			
			if (m_Animator != null) {
				m_Animator.SetTrigger ("startWings");
			}
			
			// Background loop starts after 0.5 s and thrust loop after another 1 s; endSequence
			// waits for m_thrustSoundSource to be set here.
			yield return new WaitForSeconds(0.5f);
			
			m_backSoundSource = SoundManager.sharedManager().PlayEffectLooped(backGroundSound);
			
			yield return new WaitForSeconds(1f);
			
			m_thrustSoundSource = SoundManager.sharedManager().PlayEffectLooped(thrustSound);
			
			startMovement(startingPosition);
		}
		
		private void startMovement(Vector3 startingPosition)
		{
			m_SackObject.transform.position = startingPosition;

			StartCoroutine (moveToNextPosition ());
		}

		private void chooseNextDirection(bool isNextMoveDirectionIsRight) {
			// Both branches do the same thing: negate the current x scale over 0.2 s and toggle
			// f_isMovingRight. A hop in the current facing leaves both alone. y and z scale are
			// set to 1.
			float facingRightRotation = m_SackSprite.transform.localScale.x;
			
			if (f_isMovingRight == true && isNextMoveDirectionIsRight == false) {
				//The next move is to the left
				m_SackSprite.transform.scaleTo (0.2f, new Vector3 (facingRightRotation * (-1), 1, 1));
				f_isMovingRight = !f_isMovingRight;
			}
			else if (f_isMovingRight == false && isNextMoveDirectionIsRight == true){
				//The next move is to the right.
				m_SackSprite.transform.scaleTo (0.2f, new Vector3 (facingRightRotation * (-1), 1, 1));
				f_isMovingRight = !f_isMovingRight;
			}
		}
		private IEnumerator moveToNextPosition()
		{
			if(m_sackWasPressed == false) {

				Vector3 nextPosition = getNextPosition ();
				// A hop with no change in x counts as leftward.
				bool isNextMoveDirectionIsRight = m_SackObject.transform.position.x < nextPosition.x;

				chooseNextDirection (isNextMoveDirectionIsRight);

				yield return new WaitForSeconds (0f);
				
				GoTweenConfig flyNextConfig = new GoTweenConfig();
				PositionTweenProperty positionProperty = new PositionTweenProperty(nextPosition, false, false);
				flyNextConfig.addTweenProperty(positionProperty);
				flyNextConfig.setEaseType(GoEaseType.CubicInOut);
				
				// Each hop lasts m_Speed seconds with cubic easing. Its completion starts the next
				// hop unless the sack was tapped, which is how the chain continues and ends.
				m_goTween = new GoTween(m_SackObject.transform, m_Speed, flyNextConfig, delegate(AbstractGoTween tween) {
					if(m_sackWasPressed == false)
					{
							StartCoroutine (moveToNextPosition ());
					}
				});
				
				Go.addTween(m_goTween);
			}
			else
			{
				// Reached when a scheduled hop starts after the tap, or when the tap came before
				// the first hop, and then there is no hop tween yet.
				if(m_goTween != null)
				{
					m_goTween.pause();
				}
			}
		}
		
		private Vector3 getNextPosition()
		{
			Vector3 randomPosition;
			float screenWidth = m_rightEdge.x - m_leftEdge.x;
			float screenHeight = m_upperEdge.y - m_lowerEdge.y;
			
			// For the first ten hops the target is random inside the middle 80% of the viewport
			// (Next(100, 901)/1000 gives 0.1 to 0.9). After that, every hop targets the screen
			// centre.
			if(m_sackMovementsSoFar < k_MAXIMUM_SACK_MOVEMENTS)
			{
				float randomXViewport = 0;
				float randomYViewport = 0;

				randomXViewport = m_RandomGenerator.Next(100,901)/1000f;
				randomYViewport = m_RandomGenerator.Next(100,901)/1000f;
				
				randomPosition = Camera.main.ViewportToWorldPoint(new Vector3(randomXViewport,randomYViewport,0));
				
				float displacementWidth = System.Math.Abs(randomPosition.x - m_SackObject.transform.position.x);
				float displacementHeight = System.Math.Abs(randomPosition.y - m_SackObject.transform.position.y);
				
				// Duration follows the larger displacement relative to screen size: half a screen
				// width gives 0.5*5 = 2.5 s. A value under 1 s becomes 1.5 s, so a tenth of the
				// width (0.5 s) gives 1.5 s, while exactly a fifth (1.0 s) stays 1 s.
				if(displacementWidth > displacementHeight)
				{
					m_Speed = (displacementWidth / screenWidth) * 5;
				}
				else
				{
					m_Speed = (displacementHeight / screenHeight) * 3;
				}
				
				if(m_Speed < 1f)
				{
					m_Speed = 1.5f;
				}
				
				m_sackMovementsSoFar++;
			}
			else
			{
				randomPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0.5f,0));
			}
			
			// z comes from this component's transform, not from the viewport conversion.
			randomPosition.z = transform.position.z;
			
			return randomPosition;
		}
		
		public void onClose()
		{
			SoundManager.sharedManager().playSpinSound();
			
			// The screen is closed before the callback runs.
			screen.Close ();
			
			if(onClosed != null)
			{
				onClosed (m_coinAmount, true);
			}
		}
		
		private void showWin(long amount)
		{
			fadeOutDarkScreen(3f);
			SoundManager.sharedManager().playEffect(m_WinSound);
			
			scoreText.transform.position = m_sackSpriteRelativePosition;
			scoreText.gameObject.SetActive(true);
			
			scoreText.text = "+" + amount;
			
			// The second setEaseType replaces the first, so the text rises with QuadOut. The
			// property is relative and local, moving the text 100 units up over 3 s before the
			// completion hides it.
			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
			PositionTweenProperty prop = new PositionTweenProperty( new Vector3(0, 100, 0), true, true );
			config.addTweenProperty(prop);
			config.setEaseType(GoEaseType.QuadOut);
			
			GoTween tween = new GoTween(scoreText.transform, 3, config,
				delegate(AbstractGoTween tween1){
				scoreText.gameObject.SetActive(false);
			});
			Go.addTween(tween);
		}
		
		private void fadeOutDarkScreen(float duration)
		{
			GoTweenConfig darkScreenConfig = new GoTweenConfig();
			darkScreenConfig.setEaseType(GoEaseType.SineIn);
			// Only alpha changes: the dark layer keeps its colour and fades to transparent.
			ColorTweenProperty prop = new ColorTweenProperty("color", new Color(m_DarkLayerSprite.color.r,
			                                                                    m_DarkLayerSprite.color.g,m_DarkLayerSprite.color.b, 0) );
			darkScreenConfig.addTweenProperty( prop );
			GoTween tween = new GoTween(m_DarkLayerSprite, duration, darkScreenConfig);
			Go.addTween(tween);			
		}
	}
}
