/*
 * Daily bonus tuning with defaults whose three reward shares add up to 1. PandaDailyBonusWheel
 * fills it from JSON or builds one around inspector prizes.
 */
namespace MelriRia
{
	public class PandaDailyBonusSettings
	{
		public DailyBonusItem[] DailyBonusItems;
		public int MAX_DAYS_PLAYED = 7;
		public int MAX_FB_FRIENDS = 10;
		public float AVG_PRIZE_MULTIPLIER = 4;
		public float DAYS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = 0.2f;
		public float FRIENDS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = 0.1f;
		public float SPIN_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = 0.7f;

		public PandaDailyBonusSettings(DailyBonusItem[] dailyBonusPrizes = null)
		{
			DailyBonusItems = dailyBonusPrizes;
		}
	}
}
