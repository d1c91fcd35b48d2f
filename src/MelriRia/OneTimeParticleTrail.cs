using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A particle trail that is flown to a target once: when it arrives, its particle systems stop
	/// emitting and the object is removed once the particles left have had time to fade.
	/// </summary>
	public class OneTimeParticleTrail : MonoBehaviour
	{
		public float destroyDelay = 1f;

		public void DestroyParticles()
		{
			foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			{
				particles.Stop();
			}
			Destroy(gameObject, destroyDelay);
		}
	}
}
