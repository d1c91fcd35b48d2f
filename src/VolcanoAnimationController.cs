/*
 * Drives the volcano background effects. play maps each AnimationType to starting one of four
 * particle systems, shaking the background object's position, or stopping all particles for NONE.
 * Awake caches the particle systems from the assigned objects. Start creates a shake and completes
 * it at once, so mShakeTween is set before the first shake request. Each shake completes the
 * previous one before starting, so two shakes never move the background together.
 */
using UnityEngine;

public class VolcanoAnimationController : MonoBehaviour {

	public enum AnimationType {
		BIRDS,
		SHAKE_BIG,
		SHAKE_SMALL,
		SMOKE,
		ERUPTION,
		METEORS,
		NONE,
	};

	/// <summary>
	/// A big shake lasts this many seconds and a small one half as long: 5 / 2f = 2.5 s, using
	/// float division.
	/// </summary>
	public const int EARTHQUAKE_DURATION = 5;
	
	public AudioClip m_EurptionSound;
	public AudioClip m_MeteorsSound;

	private ParticleSystem m_EruptionParticle;
	private ParticleSystem m_SmokeParticle;
	private ParticleSystem m_MeteorsParticle;
	private ParticleSystem m_BirdsParticle;

	private GoTween mShakeTween;
	public GameObject m_BackgroundObject;

	public GameObject m_BlackSmokeObject;
	public GameObject m_EruptionObject;
	public GameObject m_Meteors;
	public GameObject m_Birds;
	
	private void Awake()
	{
		m_SmokeParticle = m_BlackSmokeObject.GetComponent<ParticleSystem>();
		m_EruptionParticle = m_EruptionObject.GetComponent<ParticleSystem>();
		m_MeteorsParticle = m_Meteors.GetComponent<ParticleSystem>();
		m_BirdsParticle = m_Birds.GetComponent<ParticleSystem>();
	}

	private void Start()
	{
		mShakeTween = m_BackgroundObject.transform.shake(EARTHQUAKE_DURATION, new Vector3(5, 10, 0), GoShakeType.Position);
		// Completing at once leaves a finished tween for the first playShakeSmall or playShakeBig
		// to complete.
		mShakeTween.complete();
	}

	public void play(AnimationType type)
	{
		switch(type)
		{
		case AnimationType.BIRDS:
			playBirds();
			break;
		case AnimationType.METEORS:
			playMeteors();
			break;
		case AnimationType.SHAKE_SMALL:
			playShakeSmall();
			break;
		case AnimationType.SHAKE_BIG:
			playShakeBig();
			break;
		case AnimationType.SMOKE:
			playSmoke();
			break;							
		case AnimationType.ERUPTION:
			playEruption();
			break;
		// NONE stops the four particle systems but leaves any running shake alone.
		case AnimationType.NONE:
			playNone();
			break;
		}
	}

	private void playBirds()
	{
		m_BirdsParticle.Play();
	}

	private void playMeteors()
	{
		m_MeteorsParticle.Play();
	}

	private void playNone()
	{
		m_BirdsParticle.Stop();
		m_EruptionParticle.Stop();
		m_SmokeParticle.Stop();
		m_MeteorsParticle.Stop();
	}

	// Update is called once per frame
	void Update () {

	}

	private void playSmoke()
	{
		m_SmokeParticle.Play();
	}

	private void playShakeSmall()
	{
		mShakeTween.complete();
		// The small shake has half the duration and half the x amplitude of the big one (5 instead
		// of 10), with the same y amplitude of 10.
		mShakeTween = m_BackgroundObject.transform.shake(EARTHQUAKE_DURATION/2f, new Vector3(5, 5, 0), GoShakeType.Position);
		mShakeTween.play(); 
	}
	
	private void playShakeBig()
	{
		mShakeTween.complete();
		mShakeTween = m_BackgroundObject.transform.shake(EARTHQUAKE_DURATION, new Vector3(10, 10, 0), GoShakeType.Position);
		mShakeTween.play();
	}

	private void playEruption()
	{
		m_EruptionParticle.Play();
	}

	public void onAnimationComplete(AnimationType type)
	{
	}
}
