using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The star prefab that flies to the level bar when experience is gained: its sprite and the
	/// trail particles that follow it.
	/// </summary>
	public class ExperienceGainStar : MonoBehaviour
	{
		public SpriteRenderer starSprite;
		public new ParticleSystem particleSystem;
	}
}
