/*
 * Defines player state: coin and premium balances, level, score, collect and last-played dates,
 * last bet index, daily bonus data, per-machine progressive jackpots, quick-hit jackpot values and
 * audio settings. Money-like values are long, while levels, indices and day counts are int.
 * onBalanceChanged is the only event declared, and the interface does not say which calls raise
 * it. Dates are exchanged as DateTime values through paired get and set methods.
 */
using System;

namespace MelriRia
{
	public interface IPlayer
	{
		event Action onBalanceChanged;
		bool showMachinePreviewScreen { get; set; }
		bool quickSpinSelected { get; set; }
		void addBalance(long change);

		void addPremiumBalance(long change);

		void addLevel(int level);

		void addScore(long change);

		/// <summary>
		/// Tests whether a bet of the given long amount can be placed; the rule itself belongs to
		/// the implementation.
		/// </summary>
		bool canBet(long bet);

		DateTime getNextCollectDate();

		DateTime getNextCoinStoreCollectDate();

		void setNextCollectDate(DateTime nextCollectDate);

		long getBalance();

		long getPremiumBalance();

		int getLevel();

		int getLastBetIndex();

		DateTime getLastPlayedDate();

		void setLastPlayedDate(DateTime lastPlayedDate);

		int getConcurrentDaysPlayed();

		void setConcurrentDaysPlayed(int concurrentDaysPlayed);

		void setLastBetIndex(int lastBetIndex);

		long getScore();

		void levelUp();

		string getDeviceId();

		bool hasSeenBonus();

		void setHasSeenBonus(bool hasSeenBonus);

		void increaseEventCounter();
		
		long getEventCounter();

		string getDailyBonusData();

		string getFacebookID();

		string getLastPlayedVersion();

		/// <summary>
		/// Progressive jackpots are stored per machine tag, with one setter and one getter for each
		/// of the bronze, silver and gold tiers.
		/// </summary>
		void setBronzeProgressiveJackpot(string machineTag, long newJackpotValue);
		void setSilverProgressiveJackpot(string machineTag, long newJackpotValue);
		void setGoldProgressiveJackpot(string machineTag, long newJackpotValue);

		void setDailyBonusData(string dailyBonusData);

		long getBronzeJackpot(string machineTag);
		long getSilverJackpot(string machineTag);
		long getGoldJackpot(string machineTag);
		/// <summary>
		/// Quick-hit values are written by jackpot type and machine tag, but they are read back
		/// through seven fixed properties, three through nine, that take no tag.
		/// </summary>
		void setQuickHitJackpot(eJackpotType jackpotType, string machineTag, long newJackpotValue);

		long quickHitJackpotThree { get; }
		long quickHitJackpotFour { get; }
		long quickHitJackpotFive { get; }
		long quickHitJackpotSix { get; }
		long quickHitJackpotSeven { get; }
		long quickHitJackpotEight { get; }
		long quickHitJackpotNine { get; }
		float soundEffectVolume { get; set; }
		float musicVolume { get; set; }
		bool seenCollectIndic { get; set; }
		TrailData trailData { get; }
		long Jackpot { get; }
	}
}
