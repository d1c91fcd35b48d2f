/*
 * Runs a two-button fire-starting bonus. setup stores the target score and the buttons,
 * pre-generates a queue of score entries and prepares the particles, then startBonus shows the
 * instructions. Once the instructions are dismissed, the player alternates right and left presses.
 * Each press pops the first entry into the shown score, nudges the bow and tweens the stick
 * sprite; that tween's completion handler scales particles by the ratio of shown score to target
 * and plays sounds. When the queue is empty, the end routine plays the win effects, raises the
 * score panel and calls the close callback. setup must run before startBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class RobinsonCrusoeBonusLogics : MonoBehaviour, ITwoButtonsBonusLogics {

		#region Particles
		private int denomanator;
		
		public GameObject playRandomOnPressParticleGroup;
		public GameObject changeStartSizeByScoreParticleGroup;
		public GameObject changeStartLifetimeByScoreParticleGroup;
		public GameObject winnigParticlesGroup;

		private ParticleSystem[] randomOnPress;
		private ParticleSystem[] sizeByScore;
		/// <summary>
		/// Start sizes read before initParticleSystems halves them; later sizes are always scaled
		/// from these, not from the current value.
		/// </summary>
		private float[]          originalSizes;
		private ParticleSystem[] lifetimeByScore;
		/// <summary>
		/// Start lifetimes read before initParticleSystems zeroes them, so lifetimes can be rebuilt
		/// from the score ratio.
		/// </summary>
		private float[]          originalLifetimes;
		/// <summary>
		/// Set after the first update so the size-driven systems get Play only once; later presses
		/// only change their start size.
		/// </summary>
		private bool             didStartBySizeParticles;
		private bool             didStartByLifetimeParticles;
		private ParticleSystem[] winParticles;
	
		#endregion

		#region Logics
		private Action onClose;

		private tk2dUIItem leftButton;
		private tk2dUIItem rightButton;
      	private int finalScore;

		#endregion

		#region Bow & Stick
		public GameObject bow;
		public tk2dSprite stick;
	
		private int state;
		/// <summary>
		/// Sprite names indexed by the stick state; the length of this array bounds the state to 0
		/// through 2.
		/// </summary>
		public static readonly string[] STICK_STATES_NAMES = new string[] {"stick1", "stick2", "stick3"};
		public int stateProp
		{
			get { return state; }
			// onButtonPressed also sets this property by its name through an IntTweenProperty, so
			// renaming it breaks the stick tween. Out-of-range values are ignored, which leaves
			// the state and the sprite unchanged.
			set
			{
				if (value < 0 || value >= STICK_STATES_NAMES.Length)
					return;

				state = value ;
				stick.SetSprite(STICK_STATES_NAMES[state]);
			}
		}

		#endregion

		#region Score
		public GameObject scoreTextObject;
		private ITextComponent scoreText;
		private int currentScore;
		public int scoreProp
		{
			get { return currentScore; }
			set
			{
                currentScore = value;
                scoreText.text = string.Empty + currentScore;
			}
		}
		#endregion

		#region Private Variables
		private List<BonusResultEntry> _bonusResults;

		private GoTween stickMoveTween;
		private GoTween bowTween;

		#endregion
	
		#region Instructions
		public tk2dUIItem instructionsButton;
		public GameObject instructions;
		public GameObject instructionsGraphics;
		#endregion
	
		#region Sounds
		public AudioClip fireBurningSound;
		public List<AudioClip> sparksSounds;
		public List<AudioClip> stickSounds;
		#endregion

		void Awake () 
		{
            // scoreText must be resolved before scoreProp is assigned below, because its setter
            // writes to it.
            scoreText = scoreTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;

			stick.SetSprite(STICK_STATES_NAMES[state]);

			scoreProp = 0;
			stateProp = 0;

			denomanator = GetComponent<AbstractBonus>().LOWEST_BONUS_DENOMINATOR;
		}

		public void setup( int score, tk2dUIItem leftButton, tk2dUIItem rightButton, Action onClose )
		{
			finalScore = score;
			this.leftButton = leftButton;
			this.rightButton = rightButton;
			this.onClose = onClose;

			leftButton.OnClick += onLeftButtonClicked;
			rightButton.OnClick += onRightButtonClicked;

			// The queue is built from finalScore, so the score has to be stored first; both
			// buttons start disabled until the instructions are dismissed.
			generateResults();
			initParticleSystems();
			setEnableLeft(false);
			setEnableRight(false);
		}

		public void startBonus()
		{
			instructions.SetActive(true);
			instructions.transform.localPosition = new Vector3(0, 0, instructions.transform.localPosition.z );

			// Dismissing slides the graphics to x 1700 over 0.25 s, and only after the slide
			// completes are the instructions hidden and the right button enabled, so the first
			// press is always a right press.
			instructionsButton.OnClick += () => 
			{
				GoTween tween = instructionsGraphics.transform.localPositionTo(0.25f, new Vector3(1700, 0, -100));

				tween.setOnCompleteHandler((tween1) =>
				{ 
					instructions.SetActive(false);
					setEnableLeft(false);
                  	setEnableRight(true);
				});

				Go.addTween(tween);
			};
		}

		private void endBonus()
		{
			StartCoroutine(endRoutine());
		}

		private IEnumerator endRoutine()
		{
			// The queue is empty by now, so this disables both buttons whatever the state is.
			updateButtonsState(state);

			SoundManager.sharedManager().playEffect(fireBurningSound);

			foreach(var p in winParticles)
			{
				p.Play();
			}

			yield return new WaitForSeconds(2.5f);

            // The score panel is the parent of the score text; it is moved 450 units up over 2 s
            // while a second tween scales it.
            GameObject scorePanel = scoreTextObject.transform.parent.gameObject;
			Go.addTween(scorePanel.transform.positionTo(2f, new Vector3(scorePanel.transform.position.x, scorePanel.transform.position.y + 450, scorePanel.transform.position.z)));
			Go.addTween(scorePanel.transform.scaleTo(2f, 1.5f));

			yield return new WaitForSeconds(4f);

			if(onClose != null)
				onClose();
		}

		private void onLeftButtonClicked()
		{
			onButtonPressed(true);
		}

		private void onRightButtonClicked()
		{
			onButtonPressed();
		}

		private void onButtonPressed(bool isLeft = false)
		{
			// Presses are ignored once every entry has been consumed.
			if(_bonusResults.Count == 0)
				return;
			
			float duration = 0.1f;

			// Both buttons are disabled at once, and updateButtonsState then enables only the
			// opposite one: a right press (state 2) enables left, and a left press (state 0)
			// enables right.
			setEnableLeft(false);
			setEnableRight(false);
		
			float bowStep = 20f;
			int nextState = 2;                       //2 because right bow is pressed

			if(isLeft){
				nextState = 0;                       //0 because left bow is pressed
				bowStep *= -1;
			}

			updateButtonsState(nextState);
		
			// Completing the running tweens jumps the bow and the stick to their end values, so
			// the new bow target is computed from a settled position and rapid presses lose no
			// steps.
			if(bowTween != null)
				bowTween.complete();
		
			if(stickMoveTween != null)
				stickMoveTween.complete();

			Vector3 bowPos = new Vector3(bow.transform.position.x + bowStep, bow.transform.position.y, bow.transform.position.z);
		
			bowTween             = bow.transform.positionTo(duration, bowPos);
			bowTween.setOnCompleteHandler((tween) => 
			{
			});
		
			GoTweenConfig stickTweenConfig = new GoTweenConfig();
			// Tweens stateProp from the current state to nextState over a third of the bow
			// duration, so a move from 0 to 2 passes through state 1 and shows all three stick
			// sprites.
			IntTweenProperty stickMoveProperty = new IntTweenProperty("stateProp", nextState);
			stickTweenConfig.addTweenProperty(stickMoveProperty);
			// This handler runs after the entry below has been added and removed, so the particles
			// see the new score, and an empty queue here means this was the last press.
			stickMoveTween       = new GoTween(this, duration / 3, stickTweenConfig, (tween) => 
			                                      { 
				updateParticles(); 
				playRandomSound(sparksSounds);
				playRandomSound(stickSounds);

				if(_bonusResults.Count == 0)
					endBonus();
				});
		
			// Entry values are truncated to int; for example, a queue holding 25, 10 and 5 shows
			// 25, 35 and then 40 over three presses.
			scoreProp += (int)_bonusResults[0].EntryValue;

			_bonusResults.Remove(_bonusResults[0]);
		
			Go.addTween(stickMoveTween);
			Go.addTween(bowTween);
		}

		private void updateButtonsState(int state)
		{
			if(_bonusResults.Count == 0)
			{
				setEnableLeft(false);
				setEnableRight(false);
			}
			else
			{
				switch(state)
				{
				case 0:
					setEnableLeft(false);
					setEnableRight(true);
					break;
				
				case 1:
					setEnableLeft(false);
					setEnableRight(false);
					break;
				
				case 2:
					setEnableLeft(true);
					setEnableRight(false);
					break;
				}
			}
		}

		private void generateResults()
		{
			UnlimitedLengthWithInventoryBonusResultsGenerator BonusResultsGenerator = BonusResultsGeneratorFactory.GetResultsGenerator(
				BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory) as 
				UnlimitedLengthWithInventoryBonusResultsGenerator;
			// Entries are drawn from the denominations 5 to 25 and may repeat, so their count, and
			// with it the number of presses, comes from finalScore and the generator.
			_bonusResults        = BonusResultsGenerator.GenerateBonusResultWithRepetitions(finalScore, new List<int> {5, 10, 15, 20, 25});
		}

		private void initParticleSystems()
		{
			randomOnPress				= playRandomOnPressParticleGroup.GetComponentsInChildren<ParticleSystem>();
			sizeByScore					= changeStartSizeByScoreParticleGroup.GetComponentsInChildren<ParticleSystem>();
			originalSizes				= new float[sizeByScore.Length];

			for(int i = 0; i < sizeByScore.Length; i++)
			{
				originalSizes[i]		= sizeByScore[i].startSize;
				// Size-driven systems start at half their original size before the first press.
				sizeByScore[i].startSize= sizeByScore[i].startSize * 0.5f;
			}

			lifetimeByScore				= changeStartLifetimeByScoreParticleGroup.GetComponentsInChildren<ParticleSystem>();
			originalLifetimes			= new float[lifetimeByScore.Length];

			for(int i = 0; i < originalLifetimes.Length; i++)
			{
				originalLifetimes[i]	= lifetimeByScore[i].startLifetime;
				// Lifetime-driven systems start with zero lifetime, so they emit nothing visible
				// until the score grows.
				lifetimeByScore[i].startLifetime = 0f;
			}

			winParticles				= winnigParticlesGroup.GetComponentsInChildren<ParticleSystem>();
		}

		private void updateParticles()
		{
			playRandomParticle();

			updateSizeOfParticles();

			updateLifetimeOfParticles();

			didStartBySizeParticles		= true;
		}

		private void playRandomParticle()
		{
			// The integer Range excludes its maximum, so any index from 0 to Length-1 can be
			// chosen.
			int num						= UnityEngine.Random.Range(0, randomOnPress.Length);

			randomOnPress[num].Play();
		}

		private void playRandomSound(List<AudioClip> sounds)
		{
			int num                     = UnityEngine.Random.Range(0, sounds.Count);

			SoundManager.sharedManager().playEffect(sounds[num]);
		}

		private void updateSizeOfParticles()
		{
			// The ratio is cut to steps of 1/20 and square-rooted; for example, 30 of 100 gives
			// 0.3, and its square root is about 0.548 of the original size.
			float          score				= (float)scoreProp/(float)finalScore;

			score                       = Mathf.Sqrt( (int)(score*20)/20f );

			// At the full ratio the size drops to zero, so these particles vanish on the final
			// press.
			if(score == 1)
				score = 0f;

			for(int i = 0; i < sizeByScore.Length; i++)
			{
				sizeByScore[i].startSize= originalSizes[i] * score;

				if(!didStartBySizeParticles)
					sizeByScore[i].Play();
			}
		}

		private void updateLifetimeOfParticles()
		{
			float          score				= (float)currentScore/(float)finalScore;

			if(score < 0.25f)
				score = 0f;

			// The ratio is cut to fifths and squared; this only decides whether playback starts.
			// For example, 0.3 gives 0.2 squared, 0.04, which is above 0, so playback starts; any
			// ratio below 0.25 gives 0.
			score                           = Mathf.Pow( (int)(score*5)/5f, 2 );

			for(int i = 0; i < lifetimeByScore.Length; i++)
			{
				// The lifetime itself follows the raw ratio of score to target, not the stepped
				// value.
				lifetimeByScore[i].startLifetime = originalLifetimes[i] * ( (float)scoreProp/(float)finalScore );

				if(!didStartByLifetimeParticles && score > 0f)
				{
					lifetimeByScore[i].Play();

					// The flag is set only after the last system has started, so every system gets
					// Play once.
					if(i == lifetimeByScore.Length - 1)
						didStartByLifetimeParticles = true;
				}
			}
		}

		private void setEnableLeft(bool enable)
		{
			leftButton.enabled = enable;

			float newAlpha = 1f;

			// Disabled buttons are dimmed to a quarter of their opacity, and their colour is kept.
			if(!enable)
				newAlpha = 0.25f;
			
			tk2dSprite button = leftButton.gameObject.GetComponent<tk2dSprite>();

			button.color = new Color(button.color.r, button.color.g, button.color.b, newAlpha);
		}

		private void setEnableRight(bool enable)
		{
			rightButton.enabled = enable;

			float newAlpha = 1f;
			
			if(!enable)
				newAlpha = 0.25f;
			
			tk2dSprite button = rightButton.gameObject.GetComponent<tk2dSprite>();
			
			button.color = new Color(button.color.r, button.color.g, button.color.b, newAlpha);
		}
	}
}
