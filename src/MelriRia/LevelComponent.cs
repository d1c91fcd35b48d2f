/*
 * Computes leveling thresholds and level-up rewards, and works out which bets a level or premium
 * balance unlocks, all through static methods that keep no state of their own. The score needed
 * and the level-up bonus each have two formulas, chosen by
 * GameConfig.data.useVegasCasinoLevelCalculations: a power curve and reward read from
 * AppSettingsManager, or hard-coded tables and tiers. The bet queries read list-shaped settings
 * from AppSettingsManager on every call and walk them in stored order, so the order of those lists
 * decides their results. shouldLevelUp builds on getLevelUpNeededScore, and the max-bet helpers
 * build on getBetsUnlockedForLevel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class LevelComponent : MonoBehaviour
    {
        /// <summary>
        /// does the player have enough score to level up.
        /// </summary>
        /// <returns></returns>
        public static bool shouldLevelUp(IPlayer player)
        {
            double levelUpNeededScore = getLevelUpNeededScore(player.getLevel());

            long playerScore = player.getScore();

            // The long score widens to double for the comparison, and a score exactly equal to the
            // threshold already counts as enough to level up.
            return levelUpNeededScore <= playerScore;
        }

        /// <summary>
        /// Returns the score a player at currentLevel needs before shouldLevelUp reports true, as a
        /// double in both modes.
        /// </summary>
        public static double getLevelUpNeededScore(int currentLevel)
        {
            if(false == GameConfig.data.useVegasCasinoLevelCalculations)
            {
                int baseNeededScoreFactor = AppSettingsManager.Instance.LevelUpBaseNeededScoreFactor;
                int multiplierOfBaseScoreFactorForLeveling = AppSettingsManager.Instance.MultiplierOfBaseScoreFactorForLeveling;

                int neededScorePow = AppSettingsManager.Instance.LevelUpNeededScorePow;
                // In the configured mode the need is the step between two consecutive points of
                // base * level^pow, scaled by the multiplier: with base 100, pow 2, multiplier 2
                // and level 3, the result is (900 - 400) * 2 = 1000.
                double needed = baseNeededScoreFactor * System.Math.Pow(currentLevel, neededScorePow);
                double neededForLastLevel = baseNeededScoreFactor * System.Math.Pow(currentLevel - 1, neededScorePow);
                double neededDiff = needed - neededForLastLevel;

            	return neededDiff * multiplierOfBaseScoreFactorForLeveling;
            }

            double baseNeededScore = 2200000;
            double baseInterval = 0;
            int baseScore = 0;

            Dictionary<int, int> initLevelUpNeededScore = new Dictionary<int, int>
                                                {
                                                  { 1, 1000 },
                                                  { 2, 7000 },
                                                  { 3, 17000 },
                                                  { 4, 35000 },
                                                  { 5, 50000 },
                                                  { 6, 75000 },
                                                  { 7, 95000 },
                                                  { 8, 120000 },
                                                  { 9, 150000 },
                                                  { 10, 200000 },
                                                  { 11, 250000 },
                                                  { 12, 250000 },
                                                  { 13, 350000 },
                                                  { 14, 350000 },
                                                  { 15, 350000 },
                                                  { 16, 400000 },
                                                  { 17, 450000 },
                                                  { 18, 500000 },
                                                  { 19, 550000 },
                                                  { 20, 700000 },
                                                  { 21, 800000 },
                                                  { 22, 900000 },
                                                  { 23, 1000000 },
                                                  { 24, 1100000 },
                                                  { 25, 1200000 },
                                                  { 26, 1300000 },
                                                  { 27, 1400000 },
                                                  { 28, 1500000 },
                                                  { 29, 1600000 },
                                                  { 30, 1700000 },
                                                  { 31, 2200000 }
                                              };

            // Levels 1 to 31 read the fixed table; any other level, including zero and negatives,
            // falls through to the tiers below.
            if(initLevelUpNeededScore.ContainsKey(currentLevel))
            {
                return initLevelUpNeededScore[currentLevel];
            }

            // Increase the interval score required for new levels
            if(currentLevel < 90)
            {
                baseNeededScore = 2200000;
                baseScore = 31;
                baseInterval = 100000;
            }
            else if(currentLevel < 210)
            {
                baseNeededScore = 15000000;
                baseScore = 90;
                baseInterval = 200000;
            }
            else if(currentLevel < 240)
            {
                baseNeededScore = 60000000;
                baseScore = 210;
                baseInterval = 1000000;
            }
            else if(currentLevel < 300)
            {
                baseNeededScore = 110000000;
                baseScore = 240;
                baseInterval = 1000000;
            }
            else if(currentLevel < 450)
            {
                baseNeededScore = 220000000;
                baseScore = 300;
                baseInterval = 2500000;
            }
            else
            {
                baseNeededScore = 595000000;
                baseScore = 450;
                baseInterval = 5000000;
            }

            // Each tier is linear from its own starting level and score. Level 32 gives 2,200,000
            // + 1 * 100,000 = 2,300,000, while level 89 gives 8,000,000 and level 90 restarts at
            // 15,000,000. Mathf.Abs makes levels below a tier's start grow as well, so level 0
            // gives 2,200,000 + 31 * 100,000 = 5,300,000.
            int intervalMultiply = Mathf.Abs ( currentLevel - baseScore );

            return baseNeededScore + ( intervalMultiply * baseInterval );
        }

        /// <summary>
        /// how many score should we give the player for changhing a level.
        /// </summary>
        /// <param name="level">the level that the player just got promoted to.</param>
        /// <returns>coins bonus.</returns>
        public static long getLevelUpBonus(int level)
        {
            if(false == GameConfig.data.useVegasCasinoLevelCalculations)
            {
                if(level < 15)
                {
                    int baseReward = AppSettingsManager.Instance.LevelUpBaseReward;
                    int levelUpRewardRise = AppSettingsManager.Instance.LevelUpRewardRise;

                    // Below level 15 the bonus grows linearly: with a base of 1000 and a rise of
                    // 100, level 10 earns 1000 + 100 * 10 = 2000.
                    return baseReward + levelUpRewardRise * level;
                }

                int levelUpRewardDivider = AppSettingsManager.Instance.LevelUpRewardDivider;

                double neededScore = getLevelUpNeededScore(level);
                double bonusDouble = neededScore / levelUpRewardDivider;
                // From level 15 on, the bonus is the level's needed score divided by the divider,
                // rounded down to a multiple of 50: 12,345 / 10 = 1,234.5 becomes 24 * 50 = 1,200.
                long bonus = System.Convert.ToInt64(System.Math.Floor(bonusDouble / 50) * 50);

                return bonus;
            }

            if (level < 15)
                return 2500;

            if (level < 20)
                return 3000;

            // Subtracting level % 2 gives odd levels the same bonus as the even level below them:
            // levels 20 and 21 both give 4000, and 22 and 23 both give 6000, so the bonus rises
            // 2000 every two levels.
            long boost = 4000 + ( 1000 * (level - 20 - level % 2));

            return boost;        
        }

        public static int getMaxBetForLevel(int level)
        {
            List<int> availableBets = LevelComponent.getBetsUnlockedForLevel(level);

            // The unlocked list is sorted ascending, so its last element is the largest bet; if
            // nothing is unlocked the list is empty and index -1 throws
            // ArgumentOutOfRangeException.
            return availableBets[ availableBets.Count - 1 ];
        }

        public static int getMaxBetIndexForLevel(int level)
        {
            List<int> availableBets = LevelComponent.getBetsUnlockedForLevel(level);

            // Returns -1 when no bet is unlocked for the level.
            return availableBets.Count - 1;            
        }

        public static bool hasBetUnlock(int level)
        {
            List<KeyValuePair<int, int>> levelBetDict =  AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary;

            // FindLast returns default(KeyValuePair<int, int>), with key 0 and value 0, when no
            // entry's key equals level, so comparing against that default tells whether a match
            // exists.
            var test = levelBetDict.FindLast(x => x.Key == level);

            return false == test.Equals(default(KeyValuePair<int, int>));
        }

        public static int getLevelNeededForBet(int bet)
        {
            List<KeyValuePair<int, int>> levelBetDict =  AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary;

            // Returns the key of the first entry, in list order, whose value equals bet; a bet
            // that does not appear in the list reports level 1.
            foreach(var levelBet in levelBetDict )
            {
                if( levelBet.Value == bet )
                {
                    return levelBet.Key;
                }
            }

            return 1;
        }

        /// <summary>
        /// Gets a list of the bets that are allowed for the level.
        /// </summary>
        /// <param name="level">The level to get the allowed bets of.</param>
        /// <returns></returns>
        public static List<int> getBetsUnlockedForLevel(int level)
        {
            // With minBet 0, the level is the only test for any positive bet value.
            return LevelComponent.getBetsUnlockedForLevel(level, 0);
        }

        public static List<int> getBetsUnlockedForLevel(int level, int minBet)
        {
            List<KeyValuePair<int, int>> levelBetDict =  AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary;

            List<int> betsUnlocked = new List<int>();

            foreach (KeyValuePair<int, int> levelBet in levelBetDict)
            {
                // An entry qualifies if its level has been reached or its bet is within minBet.
                // The walk breaks at the first entry that fails both, so later entries are never
                // checked. With entries (1,100), (5,200), (10,500), level 6 and minBet 0 give
                // [100, 200], and minBet 500 adds 500.
                if (levelBet.Key <= level || levelBet.Value <= minBet)
                {
                    betsUnlocked.Add(levelBet.Value);
                    continue;
                }

                break;
            }

            // Sorting makes the last element the largest, which getMaxBetForLevel and
            // getMaxBetIndexForLevel rely on.
            betsUnlocked.Sort();
            return betsUnlocked;
        }

        /// <summary>
        /// Gets a list of the levels where the bets are gettiing unlocked.
        /// </summary>
        /// <param name="level">The level to get the allowed bets of.</param>
        /// <returns></returns>
        public static List<int> getLevelsUnlockedForLevel(int level)
        {
            return LevelComponent.getLevelsUnlockedForLevel(level, 0);
        }

        public static List<int> getLevelsUnlockedForLevel(int level, int minBet)
        {
            List<KeyValuePair<int, int>> levelBetDict =  AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary;

            List<int> levelUnlocked = new List<int>();

            foreach (KeyValuePair<int, int> levelBet in levelBetDict)
            {
                // Uses the same qualifying test and stop rule as getBetsUnlockedForLevel but
                // collects levels instead of bets, so both methods select the same entries for the
                // same arguments.
                if (levelBet.Key <= level || levelBet.Value <= minBet)
                {
                    levelUnlocked.Add(levelBet.Key);
                    continue;
                }

                break;
            }

            levelUnlocked.Sort();
            return levelUnlocked;
        }

		
		/// <summary>
		/// Runs the same walk over the premium bet list, with the balance in the role of the level:
		/// each bet the balance covers, plus any bet at or below minBet, is unlocked until the
		/// first bet above both.
		/// </summary>
		public static List<int> getBetsUnlockedForPremiumBalance(long balance, int minBet)
		{			
			List<int> premiumMachineBets =  AppSettingsManager.Instance.CompletePremiumBetList;

			List<int> betsUnlocked = new List<int>();

			foreach (int machineBet in premiumMachineBets)
			{
				// The walk stops at the first bet that is above both the balance and minBet.
				if (machineBet <= balance || machineBet <= minBet)
				{
					betsUnlocked.Add(machineBet);
					continue;
				}

				break;
			}

			betsUnlocked.Sort();
			return betsUnlocked;
		}

        /// <summary>
        /// Gets the level by a specified index.
        /// </summary>
        /// <param name="indexToFind">The index of the looking level.</param>
        /// <returns>The level at the index specified.</returns>
        public static int getLevelByIndex(int indexToFind)
        {
            int betToDoubleCheck = 0;
            List<KeyValuePair<int, int>> levelBetDict =  AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary;

            // Returns the key stored at indexToFind, or 0 when the index is negative or past the
            // end, because the loop then never matches.
            for (int index = 0; index < levelBetDict.Count; index++)
            {
                if (indexToFind == index)
                {
                    betToDoubleCheck = levelBetDict[index].Key;
                    break;
                }
            }

            return betToDoubleCheck;
        }

        /// <summary>
        /// Gets the exact or higher index by the given amount (taken from level)
        /// </summary>
        /// <param name="i_amount">The bet amount to search with</param>
        /// <returns>the exact bet or higher bet index</returns>
        public static int getMinimumIndexbyAmount(int i_amount)
        {
            int indexResults = 0;
            List<KeyValuePair<int, int>> levelBetDict = AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary;

            // Finds the first index, in list order, whose bet is at least i_amount; when no bet is
            // that large the result is 0, the same as a match at the first entry.
            for (int index = 0; index < levelBetDict.Count; index++)
            {
                int betAmount = levelBetDict[index].Value;
                if (betAmount >= i_amount)
                {
                    indexResults = index;
                    break;
                }
            }

            return indexResults;
        }

        public static int getMinimumBetByLevel(int level)
        {
            List < KeyValuePair < int, int>> minBetList = AppSettingsManager.Instance.MinimalBetPerLevelDictionary;
            // Returns the bet of the first entry whose key is at or above level, so each key acts
            // as the top level of its band: with (10,50) and (20,100), level 5 gives 50 and level
            // 15 gives 100.
            for (int index = 0; index < minBetList.Count; index++)
            {
                if (level <= minBetList[index].Key)
                    return minBetList[index].Value;
            }
            
            // Levels past the last key reuse the last entry's bet; an empty list makes this index
            // -1 and throws.
            return minBetList[minBetList.Count-1].Value;
        }
    }
}
