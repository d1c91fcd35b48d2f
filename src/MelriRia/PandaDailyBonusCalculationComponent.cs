/*
 * Turns daily bonus settings and a player level into coin amounts. Every wheel prize, the friends
 * bonus and the days bonus is a fraction of one base amount: the level's regular collect bonus
 * times the prize multiplier. The constructor copies the primitive settings into fields, so later
 * edits to the settings object do not reach this component.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaDailyBonusCalculationComponent 
	{
		private int MAX_FB_FRIENDS;
		private int MAX_DAYS_PLAYED;
		private int m_Level;
		private float SPIN_BONUS_PERCENTAGE_FROM_TOTAL_REWARD;
		private float FRIENDS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD;
		private float DAYS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD;
		private float AVG_PRIZE_MULTIPLIER;
		
		public PandaDailyBonusCalculationComponent(PandaDailyBonusSettings settings, int level)
		{
			m_Level = level;
			MAX_DAYS_PLAYED = settings.MAX_DAYS_PLAYED;
			MAX_FB_FRIENDS = settings.MAX_FB_FRIENDS;
			AVG_PRIZE_MULTIPLIER = settings.AVG_PRIZE_MULTIPLIER;
			DAYS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = settings.DAYS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD;
			FRIENDS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = settings.FRIENDS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD;
			SPIN_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = settings.SPIN_BONUS_PERCENTAGE_FROM_TOTAL_REWARD;
		}
		
		public DailyBonusItem getRandomDailyBonusItem(DailyBonusItem[] dailyBonusPrizes)
		{
			return Tools.getRandomProperty(dailyBonusPrizes);
		}
		
		public long[] buildPrizesRewardsArray(DailyBonusItem[] m_DailyBonusPrizes)
		{
			long[] o_PrizeRewardArray = new long[m_DailyBonusPrizes.Length];
			
			for (int i = 0; i < o_PrizeRewardArray.Length; i++)
			{
				m_DailyBonusPrizes[i].PrizeIndex = i;
				// Rounds up, so Value 1, a base of 1001 and a spin share of 0.5 give ceil(500.5) =
				// 501. The index and amount are also written onto the item itself, and the wheel
				// later reads them from the randomly picked item.
				long amount = (long)(Mathf.Ceil(m_DailyBonusPrizes[i].Value * calculateAvgPrizeAmount() * SPIN_BONUS_PERCENTAGE_FROM_TOTAL_REWARD));
				m_DailyBonusPrizes[i].PrizeAmount = amount;
				o_PrizeRewardArray[i] = m_DailyBonusPrizes[i].PrizeAmount;
			}
			
			return o_PrizeRewardArray;
		}

		/// <summary>
		/// Truncates after scaling: a regular bonus of 250 with multiplier 4 gives 1000, and 333
		/// with 1.5 gives 499.5, which becomes 499.
		/// </summary>
		private long calculateAvgPrizeAmount()
		{
			int regularBonus = CollectComponent.getCollectBonus(m_Level, eCollectComponentType.REGULAR_COLLECT);
			long baseValue = (long)(regularBonus*AVG_PRIZE_MULTIPLIER);

			return baseValue;
		}
		
		/// <summary>
		/// Friend counts above MAX_FB_FRIENDS are capped. With a cap of 10, a base of 1000 and a
		/// 0.1 share, 4 friends give 1000 × 0.4 × 0.1 = 40, and 25 friends give the full 100. The
		/// result is truncated to a long.
		/// </summary>
		public long calculateFBFriendsBonus( int m_NumberOfFBFriends)
		{
			if(m_NumberOfFBFriends > MAX_FB_FRIENDS)
				m_NumberOfFBFriends = MAX_FB_FRIENDS;
			
			long result = (long)(calculateAvgPrizeAmount()*((float)m_NumberOfFBFriends/(float)MAX_FB_FRIENDS)*FRIENDS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD);
			return result;
		}
		
		/// <summary>
		/// Works like the friends bonus: 10 days with a 7-day cap count as 7, so a base of 7000 and
		/// a 0.2 share give 1400.
		/// </summary>
		public long calculateDaysBonus(int daysPlayed)
		{
			if(daysPlayed > MAX_DAYS_PLAYED)
				daysPlayed = MAX_DAYS_PLAYED;
			
			long result = (long)(calculateAvgPrizeAmount()*((float)daysPlayed/(float)MAX_DAYS_PLAYED)*DAYS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD); 
			return result;
		}
	}
}
