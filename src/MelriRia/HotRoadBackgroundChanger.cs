/*
 * Plays two fire particle systems when the background changes and stops them on restore; Awake
 * stops them so they begin off.
 */
using UnityEngine;

namespace MelriRia
{
	public class HotRoadBackgroundChanger : MonoBehaviour, IBackgroundChanger
	{
		[SerializeField]
		private ParticleSystem m_LeftFire;
		[SerializeField]
		private ParticleSystem m_RightFire;

		public void ChangeBackground()
		{
			m_LeftFire.Play();
			m_RightFire.Play();
		}

		public void RestoreBackground()
		{
			m_LeftFire.Stop();
			m_RightFire.Stop();
		}

		private void Awake()
		{
			m_LeftFire.Stop();
			m_RightFire.Stop();
		}
	}
}
