/*
 * Holds the same fields as the progressive jackpot params plus bet-multiplier and display configs.
 * The amounts here are int, while IPlayer exposes the quick-hit jackpot values as long.
 */
namespace MelriRia
{
	[System.Serializable]
	public struct QuickHitJackpotParams
	{
		public eJackpotType jackpotType;
		public int numOfMatches;
		public int initialJackpot;
		public int jackpotRisePerTick;
		public int minimumBet;
		public QuickHitJackpotBetMultiplierConfig QuickHitJackpotBetMultiplierConfig;
		public QuickHitJackpotDisplayConfig QuickHitJackpotDisplayConfig;
	}
}
