/*
 * Runs a bonus round that shows a fixed win as the product of a score wheel and a multiplier
 * wheel. StartBonus keeps the amount and calls Display, which splits the amount into a score and a
 * multiplier, resets state and starts the idle pulse on the spin button. When Update sees a click
 * on that button, it starts a 15 second forced-end timer; after a short button tween, the outer
 * ring spins to the chosen score and the inner numbers ring spins while the ball is pushed. When
 * the inner spin ends, the chosen multiplier's spikes become triggers that the ball can enter. If
 * the ball has not entered by the timeout, Update stops it once it lies over an open spike, and
 * the screen closes 20 seconds after the click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
	[RequireComponent(typeof(Screen))]
	public class RoulletteBonus : AbstractBonus {
		/// <summary>
		/// Each value equals the points shown on the outer ring. Casting to int gives those points,
		/// and GetAngleForScore maps each one to its ring angle.
		/// </summary>
		public enum RoulletteScore {
			Score10 = 10,
			Score25 = 25,
			Score50 = 50,
			Score75 = 75,
			Score100 = 100,
			Score125 = 125,
			Score150 = 150,
			Score175 = 175
		};
		
		/// <summary>
		/// Each value is the factor itself; BallEnteredSpike multiplies the score by it.
		/// </summary>
		public enum RoulletteMultiplier {
			Times1 = 1, 
			Times2 = 2,
			Times3 = 3,
			Times4 = 4
		};
		
		public GameObject Spikes;
		public GameObject Numbers;
		public GameObject OuterRing;
		public GameObject BallController;
		public GameObject RoullletteSpinButton;
		
		public GameObject ScoreTextObject;
		public GameObject NeedleEmitter;

		public GameObject MiddleProtection;
		
		public GameObject SpikeX1Lower;
		public GameObject SpikeX2Lower;
		public GameObject SpikeX3Lower;
		public GameObject SpikeX4Lower;
		
		public GameObject SpikeX1Upper;
		public GameObject SpikeX2Upper;
		public GameObject SpikeX3Upper;
		public GameObject SpikeX4Upper;
		
		public AudioClip BackgroundMusic;
		public AudioClip BallLoop;
		public AudioClip BallEnteredSpikeSound;
		public AudioClip ClickSound;
		public AudioClip WinSound;
		public AudioClip WheelRoll;
		public AudioClip cashOut;
		
		Animator bonusAnimator;
		
		private System.Action<int> onBonusEnd;
		private Screen screen;

		private tk2dTextMesh scoreText;

		/// <summary>
		/// Set by the first spin button hit, so later clicks are ignored.
		/// </summary>
		bool HasBonusStarted;

		private RoulletteMultiplier mul;
		private RoulletteScore sco;
		private AudioSource ballSource;
		
		private int score;
		private int displayedScore;

		/// <summary>
		/// GameEnded is set by the first spike entry so that later entries do nothing. ForceEndGame
		/// is set by the timeout only if no entry has happened yet.
		/// </summary>
		private bool GameEnded;
		private bool ForceEndGame;
		
		/// <summary>
		/// HasStoppedBallOnEndGame makes the forced stop happen once. hasBallPassedOverColliderOnce
		/// becomes true only after a frame in which the ball was not over an open spike.
		/// </summary>
		private bool HasStoppedBallOnEndGame;
		
		private bool hasBallPassedOverColliderOnce;

		/// <summary>
		/// setScore's IntTweenProperty names this property by string, so the two must match. Each
		/// tween step refreshes the text through this setter.
		/// </summary>
		public int displayedScoreProp {
			get { return displayedScore; }
			set {
				displayedScore = value;
				scoreText.text = Tools.getNumericFormatString(value);
			}
		}

		/// <summary>
		/// The amount passed to StartBonus; it goes back unchanged through onBonusEnd when the
		/// screen closes.
		/// </summary>
		private int finalWinAmount;
		public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd){
			finalWinAmount = scoreAmount;
			this.onBonusEnd = onBonusEnd;
			Display (scoreAmount);
		}
		
		public void Display(int winAmount){
			// Components are fetched here because Start is empty, so StartBonus must run before
			// any score is set.
			screen = GetComponent<Screen>();
			
			scoreText = ScoreTextObject.GetComponent<tk2dTextMesh>();

			bonusAnimator = GetComponent<Animator>();
			
			NeedleEmitter.GetComponent<ParticleSystem>().enableEmission = false;
			
			SoundManager.sharedManager().crossInSpinSound();
			
			score = 0;
			displayedScore = 0;
			
			BallController.SetActive(false);
			// The handler is added on every Display call. If Display runs twice it is subscribed
			// twice, but GameEnded still makes the second call do nothing.
			BallController.GetComponent<RoulletteBall>().OnEnterSpike += BallEnteredSpike;
			
			HasBonusStarted = false;
			GameEnded = false;
			ForceEndGame = false;
			
			HasStoppedBallOnEndGame = false;
			hasBallPassedOverColliderOnce = false;
			
			// For example, 150 matches 50x3, 75x2 and 150x1, so one of those three pairs is picked
			// at random.
			GetDenominators(winAmount, out sco, out mul);
			
			BallController.SetActive(false);
			
			SpikeX1Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			SpikeX2Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			SpikeX3Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			SpikeX4Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			
			SpikeX1Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			SpikeX2Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			SpikeX3Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			SpikeX4Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
			
			PassiveSpinButtonAnimation();
			
			SoundManager.sharedManager().crossInBackgroundMusic(BackgroundMusic);
		}
		
		void Start(){
		}
		
		private void StartScoreLogic(){
			RotateOuterWheel();
		}
		
		private void StartMultiplierLogic(){
			RotateInnerWheel();
		}
		
		private void RotateOuterWheel(){
			// The integer Random.Range excludes its max, so 5 to 9 full turns are added before the
			// score angle.
			int rndNumOfRotations = UnityEngine.Random.Range(5,10);
			
			int possibleAngle;
			
			// For example, 7 turns for Score75 gives 7*360+79 = 2599 degrees.
			possibleAngle = rndNumOfRotations*360 + GetAngleForScore(sco);
			
			GoTweenConfig rotConf = new GoTweenConfig();
			
			RotationTweenProperty prop = new RotationTweenProperty(new Vector3(0, 0, possibleAngle), true, true);
			
			rotConf.addTweenProperty(prop);
			rotConf.setEaseType(GoEaseType.CircOut);
			
			// When the ring stops, the count-up to the bare score starts and the needle animation
			// and emitter stop. BallEnteredSpike later counts up to the product instead.
			GoTween tween = new GoTween(OuterRing.transform, 10.0f, rotConf, (finishedTween) => { 
				
				setScore((int)sco);
				
				bonusAnimator.SetBool("needleIsRunning", false);
				
				NeedleEmitter.GetComponent<ParticleSystem>().enableEmission = false;
					
			});
			
			Go.addTween(tween);
			
			
			bonusAnimator.SetBool("needleIsRunning", true);
			
			NeedleEmitter.GetComponent<ParticleSystem>().enableEmission = true;
		}
		
		private void PlayBallLoopSound(){
			ballSource = SoundManager.sharedManager().PlayEffectLooped(BallLoop);
		}
		
		private void RotateInnerWheel(){	
			BallController.SetActive(true);
			
			// The ball is activated first and then given a large sideways push.
			BallController.GetComponent<RoulletteBall>().ObjectBody.AddForce(new Vector2(10000000, 0));
			
			GoTweenConfig rotConf = new GoTweenConfig();
			
			Vector3 sumRotation = new Vector3(0, 0, UnityEngine.Random.Range(-3000, -9000));
			
			RotationTweenProperty prop = new RotationTweenProperty(sumRotation, true, true);
			
			rotConf.addTweenProperty(prop);
			rotConf.setEaseType(GoEaseType.CircOut);
			
			// When the numbers ring stops, Spikes is turned by the same rotation in one step, and
			// only then are the chosen spikes opened.
			GoTween tween = new GoTween(Numbers.transform, 15.0f, rotConf, (finishedTween) => { 
				Spikes.transform.Rotate(sumRotation);
				SwitchOffColliderForMultiplier();
			});
			
			Go.addTween(tween);
			
		}
		
		private void BallEnteredSpike(){
			// Only the first spike entry counts. It lights the chosen multiplier's spikes, stops
			// the ball loop and counts up to score times multiplier; for example, Score50 with
			// Times3 shows 150.
			if(!GameEnded)
			{
				GameEnded = true;
				switch(mul)
				{
					case RoulletteMultiplier.Times1:
							SpikeX1Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
							SpikeX1Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
						break;
					case RoulletteMultiplier.Times2:
							SpikeX2Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
							SpikeX2Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
						break;
					case RoulletteMultiplier.Times3:
							SpikeX3Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
							SpikeX3Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
						break;
					case RoulletteMultiplier.Times4:
							SpikeX4Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
							SpikeX4Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
						break;
				}
				
				SoundManager.sharedManager().StopEffectLooped(ballSource);
				SoundManager.sharedManager().playEffect(BallEnteredSpikeSound);
				
				setScore((int)sco*(int)mul);
			}
		}
		
		
		/// <summary>
		/// Making the chosen pair triggers lets the ball pass into them instead of bouncing off.
		/// isBallAboveOpenMultiplier looks for triggers of this same pair.
		/// </summary>
		private void SwitchOffColliderForMultiplier(){
			switch(mul)
			{
				case RoulletteMultiplier.Times1:
						SpikeX1Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
						SpikeX1Upper.GetComponent<PolygonCollider2D>().isTrigger = true;
					
						SpikeX1Lower.gameObject.tag = "RoulletteBonusSpike";
						SpikeX1Upper.gameObject.tag = "RoulletteBonusSpike";
						
					break;
				case RoulletteMultiplier.Times2:
						SpikeX2Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
						SpikeX2Upper.GetComponent<PolygonCollider2D>().isTrigger = true;
					
						SpikeX2Lower.gameObject.tag = "RoulletteBonusSpike";
						SpikeX2Upper.gameObject.tag = "RoulletteBonusSpike";
					
					break;
				case RoulletteMultiplier.Times3:
						SpikeX3Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
						SpikeX3Upper.GetComponent<PolygonCollider2D>().isTrigger = true;
					
						SpikeX3Lower.gameObject.tag = "RoulletteBonusSpike";
						SpikeX3Upper.gameObject.tag = "RoulletteBonusSpike";
					
					break;
				case RoulletteMultiplier.Times4:
						SpikeX4Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
						SpikeX4Upper.GetComponent<PolygonCollider2D>().isTrigger = true;
					
						SpikeX4Lower.gameObject.tag = "RoulletteBonusSpike";
						SpikeX4Upper.gameObject.tag = "RoulletteBonusSpike";
						
					break;
			}
		}
			
		/// <summary>
		/// Ring angles in degrees for each score; any other value gives 0.
		/// </summary>
		private int GetAngleForScore(RoulletteScore score) {
			switch(score){
			case RoulletteScore.Score10: return 11;
			case RoulletteScore.Score25: return 34;
			case RoulletteScore.Score50: return 57;
			case RoulletteScore.Score75: return 79;
			case RoulletteScore.Score100: return 101;
			case RoulletteScore.Score125: return 124;
			case RoulletteScore.Score150: return 146;
			case RoulletteScore.Score175: return 170;
			}
			return 0;
		}
		
		
		void Update () {
			GameObject center = BallController.GetComponent<RoulletteBall>().ObjectCenterOfGravity;
			
			Debug.DrawRay(new Vector3(BallController.transform.position.x, BallController.transform.position.y, -4), new Vector3(center.transform.position.x, center.transform.position.y, -4));

			if (Input.GetMouseButtonDown(0))
			{
				Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // A zero-length 2D raycast at the touch's world point returns the collider under
                // it, which serves as a hit test for the spin button.
                RaycastHit2D hitInfo = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);
                if (hitInfo){
					GameObject objectHit = hitInfo.collider.gameObject;

					if(!HasBonusStarted && objectHit == RoullletteSpinButton){
						HitSpinButton();
					}
				}
			}
			
			// After the forced end, the ball is stopped only when it is over an open spike and has
			// first been seen outside one. A ball that is already over a spike at the timeout must
			// leave and come back.
			if(ForceEndGame && !HasStoppedBallOnEndGame){
				if(hasBallPassedOverColliderOnce){
					if(isBallAboveOpenMultiplier()){
						Debug.Log("Ball is over collider, gravitating. ");
						// The middle protection stops colliding with the ball, and the ball's
						// velocity is zeroed once.
						MiddleProtection.GetComponent<CircleCollider2D>().isTrigger = true;
						
						BallController.GetComponent<RoulletteBall>().ObjectBody.velocity = Vector2.zero;
						HasStoppedBallOnEndGame = true;
					}
				}
				else{
					if(isBallAboveOpenMultiplier()){
						hasBallPassedOverColliderOnce = false;
					}
					else{
						hasBallPassedOverColliderOnce = true;
					}
				}
			}
			
			
		}
		
		private void HitSpinButton(){
			SoundManager.sharedManager().playEffect(ClickSound);
			
			SoundManager.sharedManager().playEffect(WheelRoll);
			
			HasBonusStarted = true;
			
			// Fires 15 s after the click, about 0.35 s before the inner ring stops, because the
			// wheels start only after the 0.25 s and 0.1 s button tweens.
			StartCoroutine(ForceEndGameRoutine(15));
			
			// Stops the idle pulse, which would otherwise reschedule itself forever.
			Go.killAllTweensWithTarget(RoullletteSpinButton.transform);
			
			GoTweenConfig oyConfig = new GoTweenConfig();
            ScaleTweenProperty oyProperty = new ScaleTweenProperty(new Vector3(0.9f, 0.9f, 1.0f), false);
            oyConfig.addTweenProperty(oyProperty);
            oyConfig.setEaseType(GoEaseType.CircOut);
            GoTween tween = new GoTween(RoullletteSpinButton.transform, 0.25f, oyConfig, (finishedTween) => { 
				Go.killAllTweensWithTarget(RoullletteSpinButton.transform);
					GoTweenConfig mlConfig = new GoTweenConfig();
		            ScaleTweenProperty mlProperty = new ScaleTweenProperty(new Vector3(1.0f, 1.0f, 1.0f), false);
		            mlConfig.addTweenProperty(mlProperty);
		            mlConfig.setEaseType(GoEaseType.CircOut);
		            GoTween mlTween = new GoTween(RoullletteSpinButton.transform, 0.1f, mlConfig, (finishedInnerTween) => { 
						StartScoreLogic();
						StartMultiplierLogic();
					});
					
					Go.addTween(mlTween);
			});
			
			Go.addTween(tween);
			
			PlayBallLoopSound();
			
			// End is started at the click, so the 20 second close timer runs alongside the spin.
			End();
		}
		
		/// <summary>
		/// Pulses the button to 0.95 scale and back over one second, then restarts from the inner
		/// callback until its tweens are killed.
		/// </summary>
		private void PassiveSpinButtonAnimation(){
			GoTweenConfig oyConfig = new GoTweenConfig();
            ScaleTweenProperty oyProperty = new ScaleTweenProperty(new Vector3(0.95f, 0.95f, 1.0f), false);
            oyConfig.addTweenProperty(oyProperty);
            oyConfig.setEaseType(GoEaseType.CircOut);
            GoTween tween = new GoTween(RoullletteSpinButton.transform, 0.5f, oyConfig, (finishedTween) => { 
					GoTweenConfig mlConfig = new GoTweenConfig();
		            ScaleTweenProperty mlProperty = new ScaleTweenProperty(new Vector3(1.0f, 1.0f, 1.0f), false);
		            mlConfig.addTweenProperty(mlProperty);
		            mlConfig.setEaseType(GoEaseType.CircOut);
		            GoTween mlTween = new GoTween(RoullletteSpinButton.transform, 0.5f, mlConfig, (finishedInnerTween) => { 
						PassiveSpinButtonAnimation();
					});
					
					Go.addTween(mlTween);
			});
			
			Go.addTween(tween);
		}
		
		private void End()
		{
			StartCoroutine(EndRoutine());
		}
		

		private void setScore(int score)
		{
			this.score = score;
			
			// Cancels any running count-up so that the score count and the product count never
			// animate at once.
			Go.killAllTweensWithTarget(this);

			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
			IntTweenProperty prop = new IntTweenProperty("displayedScoreProp", this.score);
			config.addTweenProperty(prop);
			GoTween tween = new GoTween(this, 1, config, (finishedTween) => {
				// This writes the field, not the property, so the text stays as the last tween
				// step left it.
				displayedScore = this.score;					
			});
			
			Go.addTween(tween);

		}

		private IEnumerator EndRoutine()
		{
			// The 20 seconds are measured from the spin button click.
			yield return new WaitForSeconds(20);
			SoundManager.sharedManager().crossInSpinSound();
			screen.Close(() => {
				// onBonusEnd runs only after the screen has closed.
				onBonusEnd(finalWinAmount);
			});
			
		}

		private IEnumerator ForceEndGameRoutine(int timeout){
			yield return new WaitForSeconds(timeout);
			
			if(!GameEnded){
				ForceEndGame = true;
				Debug.Log("Forcing end game. ");
			}
		}
		
		/// <summary>
		/// Tries every score and multiplier pair whose product equals TotalScore and picks one at
		/// random. With no match, such as 0, it keeps Score10 by Times1.
		/// </summary>
		private void GetDenominators(int TotalScore, out RoulletteScore sc, out RoulletteMultiplier rm){
			int[] scores = {10, 25, 50, 75, 100, 125, 150, 175};
			int[] multiplier = {1, 2, 3, 4};
			
			System.Collections.ArrayList possibleMatches = new System.Collections.ArrayList();
			
			sc = RoulletteScore.Score10;
			rm = RoulletteMultiplier.Times1;
			
			for(int i=0; i<scores.Length; i++){
				for(int j=0; j<multiplier.Length; j++){
					if(scores[i]*multiplier[j] == TotalScore){
						possibleMatches.Add(new int[]{scores[i], multiplier[j]});
					}
				}
			}
			
			if(possibleMatches.Count > 0){
				int random = Random.Range(0, possibleMatches.Count);
				
				sc = (RoulletteScore)((int[])possibleMatches[random])[0];
				rm = (RoulletteMultiplier)((int[])possibleMatches[random])[1];
			}
			
			Debug.Log("Roullette Bonus Score = " + TotalScore + ", " + sc + " by " + rm + ".");
		}
		
		/// <summary>
		/// Casts from the ball toward its center of gravity and walks the hits. It returns true on
		/// a trigger spike of the chosen multiplier, and false on the first solid polygon collider
		/// it meets, so a closed spike in the way gives false.
		/// </summary>
		private bool isBallAboveOpenMultiplier(){
			GameObject center = BallController.GetComponent<RoulletteBall>().ObjectCenterOfGravity;
			
			RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(BallController.transform.position.x, BallController.transform.position.y), 
								 new Vector2(center.transform.position.x, center.transform.position.y) - new Vector2(BallController.transform.position.x, BallController.transform.position.y));
			
			foreach(RaycastHit2D hitInfo in hits){
				if (hitInfo){
						GameObject objectHit = hitInfo.collider.gameObject;
						
						PolygonCollider2D polyCollider = objectHit.GetComponent<PolygonCollider2D>();
						
						if(polyCollider != null && objectHit.GetComponent<PolygonCollider2D>().isTrigger)
						{
							switch(mul)
							{
								case RoulletteMultiplier.Times1:
										if(objectHit == SpikeX1Lower)
											return true;
										if(objectHit == SpikeX1Upper)
											return true;
									break;
								case RoulletteMultiplier.Times2:
										if(objectHit == SpikeX2Lower)
											return true;
										if(objectHit == SpikeX2Upper)
											return true;
									break;
								case RoulletteMultiplier.Times3:
										if(objectHit == SpikeX3Lower)
											return true;
										if(objectHit == SpikeX3Upper)
											return true;
									break;
								case RoulletteMultiplier.Times4:
										if(objectHit == SpikeX4Lower)
											return true;
										if(objectHit == SpikeX4Upper)
											return true;
									break;
							}
						}
						else if(polyCollider != null && !objectHit.GetComponent<PolygonCollider2D>().isTrigger)
						{
							
							return false;
						}
				}
			}
			
			return false;
		}
		
	}

}
