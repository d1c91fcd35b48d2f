/*
 * A serializable flag for whether a bet multiplier applies, together with its int multiplier.
 */
namespace MelriRia
{
	[System.Serializable]
	public struct QuickHitJackpotBetMultiplierConfig
	{
		public bool hasBetMultiplier;
		public int betMultiplier;
	}
}
