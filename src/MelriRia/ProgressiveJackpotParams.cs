/*
 * A serializable progressive jackpot setup: type, match count, starting amount, rise per tick and
 * minimum bet, all as ints.
 */
namespace MelriRia
{
	[System.Serializable]
	public struct ProgressiveJackpotParams
	{
		public eJackpotType jackpotType;
		public int numOfMatches;
		public int initialJackpot;
		public int jackpotRisePerTick;
		public int minimumBet;
	}
}
