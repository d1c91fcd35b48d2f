using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses
{
	// The controller of the cut the rope bonus game.
	public class CutTheRopeBonusController : AbstractBonus {

		// The instructions object.
		public SpriteRenderer m_instructions;
		// The particle displayed when the player touches the screen.
		public GameObject m_touchParticle;
		// The particle displayed when the player cuts a rope.
		public GameObject m_cutTheRopeParticle;
		// One of the ropes.
		public GameObject rope;
		// The win screen object.
		public GameObject m_winScreen;
		// The background music to be played.
		public AudioClip m_backgroundMusic;
		// The sound to play on win.
		public AudioClip m_winSound;
		// The sound to play when a rope is cut.
		public AudioClip m_cutRopeSound;
		// The bush object.
		public GameObject m_bush;
		// An array of all of the chests.
		public CutTheRopeChestItem[] m_chests;

		// the bonus end callback
		private System.Action<int> onBonusEnd;
		// the score amount
		private int scoreAmount;

		// the seconds to wait before finishing the game
		public float END_BONUS_DELAY = 3f;

		private Vector3 WIN_SCREEN_END_POSITION;
		private Vector3 startPos;
		private Vector3 endPos;
		private Vector3 m_bushStartPosition;
		private Vector3 m_bushEndPosition;

		// the screen component
		private Screen m_screen;
		// the win text component
		private ITextComponent m_winText;

		// is the game over.
		private bool gameOver = false;

		// The picked chest.
		private CutTheRopeChestItem m_pickedChest;

		private void Awake()
		{
			// The win text is fetched before the win screen is deactivated, and StartBonus writes
			// to it, so StartBonus must not run before Awake.
			m_winText = (ITextComponent)m_winScreen.GetComponentInChildren(typeof(ITextComponent));
			m_winScreen.SetActive(false);
			m_cutTheRopeParticle.SetActive(true);
			m_screen = GetComponent<Screen>();
			m_screen.onFinishSlideIn += setObjectsPositions;
		}

		// Use this for initialization
		void Start ()
		{
			SoundManager.sharedManager().crossInBackgroundMusic(m_backgroundMusic);
			m_touchParticle.SetActive(false);
			StartCoroutine(bushAnimationCoroutine());
			changeRopeGlowAnimationStatus(true);
		}

		public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
		{
			// set the fields
			this.scoreAmount = scoreAmount;
			this.onBonusEnd = onBonusEnd;
			// set the score
			m_winText.text =  Tools.getNumericFormatString(scoreAmount);
		}

		private void setObjectsPositions()
		{
			// The z offset of 5 places the win screen in front of the controller along the camera
			// axis; positions are taken after the slide-in so they reflect the final on-screen
			// layout.
			WIN_SCREEN_END_POSITION = transform.position - new Vector3( 0, 0, 5f );
			m_bushStartPosition = m_bush.transform.position;
			// The bush travels 1500 units to the right of where it started, then snaps back to its
			// start position.
			m_bushEndPosition = m_bushStartPosition + new Vector3(1500, 0);
		}

		// Update is called once per frame
		void Update ()
		{
			if( !gameOver )
			{
				// Mouse and touch input are both checked, so on a device with touch the first
				// touch's position wins over the mouse.
				if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
				{
					if(Input.touchCount > 0)
						startPos = Input.GetTouch(0).position;
					else
						startPos = Input.mousePosition;

					m_touchParticle.SetActive(true);
					// The particle is placed at the raw screen position before the conversion
					// below, so it is positioned in screen units for this first frame.
					m_touchParticle.transform.position = startPos;
					// Swipe points are kept in world space so they can be compared directly with
					// rope and chest positions.
					startPos = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(startPos);

				}
				if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) || Input.GetMouseButton(0))
				{
					if(Input.touchCount > 0)
						endPos = Input.GetTouch(0).position;
					else
						endPos = Input.mousePosition;
						
					endPos = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(endPos);
					m_touchParticle.transform.position = endPos;
					// The cut is tested on every move frame against the fixed swipe start, so a
					// long drag that crosses a rope counts even before release.
					isRopeCut(startPos, endPos);
				}
				if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)  || Input.GetMouseButtonUp(0))
				{
					if(Input.touchCount > 0){
						endPos = Input.GetTouch(0).position;
					}
					else{
						endPos = Input.mousePosition;
					}
					endPos = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(endPos);
					m_touchParticle.SetActive(false);
					isRopeCut(startPos, endPos);
				}
			}
		}

		private void isRopeCut(Vector3 start, Vector3 end)
		{
			// go over all of the chests and see if a rope has been swiped.
			foreach(CutTheRopeChestItem chest in m_chests)
			{
				if(chest.IsRopeBetweenVectors(start, end))
				{
					// the chest has been picked.
					m_pickedChest = chest;
					// Only the first rope crossed is taken; a swipe over several ropes still picks
					// a single chest.
					break;
				}
			}
			// if m_pickedchest is not null, set the flag that the game is over.
			if(m_pickedChest != null)
			{
				changeRopeGlowAnimationStatus(false);
				SoundManager.sharedManager().playEffect( m_cutRopeSound );
				// Instructions fade to zero alpha over 0.3 seconds.
				Go.addTween( m_instructions.Fade( 0.3f, 0 ) );
				// open the chest.
				m_pickedChest.OpenChestAnimation( () =>
				{
					// on complete, play the win animation.
					playWinAnimation();
				} );
				// clear the touch particle.
				m_touchParticle.SetActive(false);
				m_cutTheRopeParticle.SetActive(false);
				// Setting this stops further input handling and ends the bush loop, so the picked
				// chest cannot be replaced.
				gameOver = true;
			}
		}

		private void playWinAnimation()
		{
			SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
			SoundManager.sharedManager().playEffect( m_winSound );

			// set the win screen active.
			m_winScreen.SetActive( true );

			// animate the win screen appearing.
			GoTweenFlow tweenFlow = new GoTweenFlow ();
			m_winScreen.transform.localScale = Vector3.zero;
			m_winScreen.transform.position = m_pickedChest.ChestPosition;
			tweenFlow.insert( 0f, m_winScreen.transform.scaleTo( 1f, Vector3.one ) );
			tweenFlow.insert( 0f, m_winScreen.transform.positionTo( 1f, WIN_SCREEN_END_POSITION ) );
			// Starting at 1 second, the scale tween to the same size acts as a three-second hold,
			// so the flow lasts 4 seconds before closing.
			tweenFlow.insert( 1f, m_winScreen.transform.scaleTo( 3f, Vector3.one ) );
			tweenFlow.setOnCompleteHandler ((_tween) => {
				//set spin shortcut
				SoundManager.sharedManager().crossInSpinSound();
				m_screen.Close(()=>{
					if(onBonusEnd != null) {
						// The score given to StartBonus is returned unchanged; the chest choice
						// does not affect the win.
						onBonusEnd(scoreAmount);
					}
				});
			});
			
			tweenFlow.play();
		}

		private IEnumerator bushAnimationCoroutine()
		{
			// The first bush pass waits 3 to 6 seconds, then each pass takes 4 to 6 seconds and
			// starts every 7 to 15 seconds.
			yield return new WaitForSeconds( Random.Range(3f, 6f) );
			while(!gameOver)
			{
				// The wait between passes is always longer than a pass, so tweens do not overlap.
				GoTween tween = m_bush.transform.positionTo(Random.Range(4f, 6f), m_bushEndPosition);
				tween.setOnCompleteHandler( (_tween) => {
					m_bush.transform.position = m_bushStartPosition;
				});
				yield return new WaitForSeconds( Random.Range(7f, 15f) );
			}
		}

		private void changeRopeGlowAnimationStatus(bool glow)
		{
			foreach(CutTheRopeChestItem chest in m_chests)
			{
				if( glow == true)
					chest.StartRopeGlowAnimation();
				else
					chest.StopRopeGlowAnimation();
			}
		}
	}
}
