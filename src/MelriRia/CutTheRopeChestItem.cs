using UnityEngine;
using System.Collections;

namespace MelriRia
{
	// Cut the rope's treasure chest item.
	public class CutTheRopeChestItem : MonoBehaviour {

		// The ftreasure chest.
		public tk2dSpriteAnimator m_Chest;
		// The chest's rope.
		public GameObject m_Rope;
		// The particle to play when the treasure chest is opened.
		public GameObject m_coinsParticle;
		// The sound to play when the treasure chest falls.
		public AudioClip m_ChestFallSound;

		// The chest's interval height.
		private float m_height;

		public SpriteRenderer m_ropeNormalStateSpriteRenderer;
		public SpriteRenderer m_ropeGlowSpriteRenderer;

		// The chest's rigid body 2D.
		private Rigidbody2D m_chestRigidBody;

		// The current glow animation coroutine.
		private IEnumerator m_glowCourotine;

		// Is the game over.
		private bool m_isGameOver = false;

		// Tween flow.
		private GoTweenFlow tweenFlow;

		// Is chest connected.
		private bool isChestConnected = true;
		// Start chest animation delay time.
		private float START_CHEST_ANIMATION_DELAY = 1f;
		// End animation delay time.
		private float END_ANIMATION_DELAY = 1.5f;

		// The range in which a random force will be added to the chest.
		public float m_addForceRange = 50;
		// The initial chest's starting velocity.
		public float m_startVelocity = 50;

		#region main functions

		// Use this for initialization
		void Awake ()
		{
			// One flow is shared by every glow run of this chest.
			tweenFlow = new GoTweenFlow ();
		}

		void Start ()
		{
			// make the glow rope sprite completely transparent, the normal state sprite renderer complettly opaque.
			m_ropeNormalStateSpriteRenderer.color += new Color( 0, 0, 0, -m_ropeNormalStateSpriteRenderer.color.a + 255);
			// Subtracting the current alpha leaves alpha at exactly zero.
			m_ropeGlowSpriteRenderer.color -= new Color( 0, 0, 0, m_ropeGlowSpriteRenderer.color.a );

			// clear the coins particle.
			m_coinsParticle.SetActive(false);
			// set the height.
			m_height = m_Chest.transform.position.y;
			// find the chest's rigid body.
			m_chestRigidBody = m_Chest.gameObject.GetComponent<Rigidbody2D>();
			// set the chest's initial velocity.
			m_chestRigidBody.velocity = new Vector2( Random.Range(-m_startVelocity, m_startVelocity), 0 );

			// start the add force coroutine.
			StartCoroutine( addForceCoroutine() );
			// start the rope glow animation coroutine.
			StartRopeGlowAnimation();
		}
		#endregion

		#region public methods

		// Start rope glow animation.
		public void StartRopeGlowAnimation()
		{
			if(m_glowCourotine != null)
			{
				return;
			}
			m_glowCourotine = playRopeGlowAnimationCoroutine();
			StartCoroutine( m_glowCourotine );
		}

		private IEnumerator playRopeGlowAnimationCoroutine()
		{
			tweenFlow.autoRemoveOnComplete = false;
			// Fade in over 2 seconds, then fade out over 2 seconds, for a 4-second cycle that the
			// loop restarts.
			tweenFlow.insert(0f, m_ropeGlowSpriteRenderer.Fade(2, 1f));
			tweenFlow.insert(2f, m_ropeGlowSpriteRenderer.Fade(2, 0f));
			tweenFlow.play();

			while(!m_isGameOver)
			{
				yield return new WaitForSeconds(4);
				tweenFlow.goToAndPlay(0, true);
			}
		}

		// Stop rope glow animation.
		public void StopRopeGlowAnimation()
		{
			m_isGameOver = true;
			if(m_glowCourotine != null)
			{
				StopCoroutine( m_glowCourotine );
				m_glowCourotine = null;
			}

			tweenFlow.complete ();
			tweenFlow.destroy();

			m_ropeGlowSpriteRenderer.color -= new Color( 0, 0, 0, m_ropeGlowSpriteRenderer.color.a );
		}

		// Is the rope between the two vectors.
		public bool IsRopeBetweenVectors(Vector3 start, Vector3 end)
		{
			bool returnValue = false;

			// At least one swipe end must be at or above the chest's starting height.
			if(start.y >= m_height || end.y >= m_height)
			{
				// The rope's x must lie between the two swipe x values in either direction; equal
				// x counts.
				if(start.x <= m_Rope.transform.position.x)
				{
					if(end.x >= m_Rope.transform.position.x)
                      returnValue = true;
				}
				if(end.x <= m_Rope.transform.position.x)
				{
					if(start.x >= m_Rope.transform.position.x)
                      returnValue = true;
				}
			}
			return returnValue;
		}

		// Animate the chest opening.
		public void OpenChestAnimation(System.Action onComplete)
		{
			// Clearing this ends the push loop after its current wait.
			isChestConnected = false;
			StartCoroutine( openChestCoroutine(onComplete) );
		}

		#endregion

		#region private methods

		private IEnumerator addForceCoroutine()
		{
			// Every 3 seconds an impulse of up to m_addForceRange is added in the current
			// direction of travel, so the swing keeps going; zero velocity is pushed left.
			while(isChestConnected)
			{
				// if the chest is moving right, add a positive force.
				if(m_chestRigidBody.velocity.x > 0)
				{
					m_chestRigidBody.AddForce( new Vector2( Random.Range( 0, m_addForceRange), 0), ForceMode2D.Impulse );
				}
				// otherwise, add a negative force.
				else
				{
					m_chestRigidBody.AddForce( new Vector2( Random.Range(-m_addForceRange, 0), 0), ForceMode2D.Impulse );
				}
				// wait three seconds.
				yield return new WaitForSeconds(3);
			}
		}

		// The chest opening animation.
		private IEnumerator openChestCoroutine(System.Action onComplete)
		{

			// disable the hinge joint 2d.
			m_Rope.GetComponent<HingeJoint2D>().enabled = false;

			// make the rope top invisible.
			Go.addTween( m_ropeNormalStateSpriteRenderer.Fade(0.5f, 0) );
			// The wait matches the 0.5-second rope fade.
			yield return new WaitForSeconds(0.5f);

			// play the falling sound.
			SoundManager.sharedManager().playEffect( m_ChestFallSound );
			yield return new WaitForSeconds( START_CHEST_ANIMATION_DELAY );

			// hide the rope.
			m_Rope.SetActive(false);
			// play the treasure chest animation.
			m_Chest.Play();
			yield return new WaitForSeconds(END_ANIMATION_DELAY);

			// display the coins particle.
			m_coinsParticle.SetActive(true);

			if(onComplete != null)
			{
				onComplete();
			}
		}

		#endregion

		#region proprties

		// Get the chest's position.
		public Vector3 ChestPosition
		{
			get{ return m_Chest.transform.position; }
		}

		#endregion
	}
}
