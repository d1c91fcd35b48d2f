/*
 * Serializable progress for one challenge; the challenge screen reads accumulated to fill stars
 * and the progress bar.
 */
namespace MelriRia
{
	using UnityEngine;

	[System.Serializable]
	public class PandaChallengeDataPack
	{
		public ePandaTrailChallengeType challengeType;
		[HideInInspector]
		public bool wasCollected;
		[HideInInspector]
		public int accumulated;
	}
}
