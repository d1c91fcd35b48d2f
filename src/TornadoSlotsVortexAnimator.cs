/*
 * Drives a vortex effect made of three particle layers and an explosion. startVortexAnimation
 * plays the layers and, 0.2 seconds later, starts slow-starting spin tweens on them: 36 turns over
 * 8.3 seconds for the inner layer, 12 turns for the outer and 4 for the debris, both over 7.8
 * seconds. stopVortexAnimation halts only the particle emission, and runExplosionAnimation plays
 * the explosion on its own.
 */
using System.Collections;
using UnityEngine;

public class TornadoSlotsVortexAnimator : MonoBehaviour
{
	[SerializeField] private GameObject debreeVortexSystem;
	[SerializeField] private GameObject innerVortexSystem;
	[SerializeField] private GameObject outerVortexSystem;
	[SerializeField] private GameObject explosionSystem;

	private ParticleSystem debreeParticleSystem;
	private ParticleSystem innerParticleSystem;
	private ParticleSystem outerParticleSystem;
	private ParticleSystem explosionParticleSystem;
	private GoTween debreeRotation;
	private GoTween innerRotation;
	private GoTween outerRotation;

	void Awake()
	{
		innerParticleSystem = innerVortexSystem.GetComponent<ParticleSystem>();
		outerParticleSystem = outerVortexSystem.GetComponent<ParticleSystem>();
		debreeParticleSystem = debreeVortexSystem.GetComponent<ParticleSystem>();
		explosionParticleSystem = explosionSystem.GetComponent<ParticleSystem>();
	}

	public IEnumerator startVortexAnimation()
	{
		// Destroys any inner and outer spins still running from a previous call, so a restart does
		// not stack a new spin on top of an old one.
		if (innerRotation != null)
			innerRotation.destroy();

		if (outerRotation != null)
			outerRotation.destroy();

		innerParticleSystem.Play ();
		outerParticleSystem.Play ();
		debreeParticleSystem.Play ();
		// Waits 0.2 seconds so the particles are already emitting before the rotation begins.
		yield return new WaitForSeconds (0.2f);
		innerRotation = innerVortexSystem.transform.rotationTo (8.3f, new Vector3 (0, 0, 360 * 36), true);
		// SineIn starts slowly and speeds up, so each spin accelerates over its duration.
		innerRotation.easeType = GoEaseType.SineIn;
		Go.addTween(innerRotation);
		outerRotation = outerVortexSystem.transform.rotationTo (7.8f, new Vector3 (0, 0, 360 * 12), true);
		outerRotation.easeType = GoEaseType.SineIn;
		Go.addTween(outerRotation);

		debreeRotation = debreeVortexSystem.transform.rotationTo (7.8f, new Vector3 (0, 0, 360 * 4), true);
		debreeRotation.easeType = GoEaseType.SineIn;
		Go.addTween(debreeRotation);
		yield break;
	}

	public void stopVortexAnimation()
	{
		// The rotation tweens are not stopped here and keep turning until they finish.
		innerParticleSystem.Stop ();
		outerParticleSystem.Stop ();
		debreeParticleSystem.Stop ();
	}

	public void runExplosionAnimation()
	{
		explosionParticleSystem.Play ();
	}


}
