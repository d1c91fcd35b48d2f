/*
 * Drives each side experience through spins of a machine whose reels are fixed by Load from the
 * SideExperienceTest base. Each test checks the experience's result data, the side experience wins
 * and the player's balance. Spin plays one spin, and Reload or Reopen reads the player's data
 * again so that saved progress can be checked across a restart. Data picks one experience's result
 * out of a spin. Tests whose trigger is random spin until it fires, with a bound on the number of
 * spins.
 */
using System.Linq;
using MelriRia;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	public class MeterSideExperienceTests : SideExperienceTest
	{
		/// <summary>
		/// Short names for the normal symbols, passed to Load as the symbols the five reels are
		/// given.
		/// </summary>
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N4 = SYMBOLS.NORMAL_4, N5 = SYMBOLS.NORMAL_5;

		/// <summary>Spins until a result carries T (at most max spins); returns it and counts the spins.</summary>
		SpinResult SpinUntil<T>(int max, ref int spins) where T : class, ISideExperienceResultData
		{
			// A null return means max spins ran without a T result; spins is passed by ref so the
			// caller can work out a reward from the count.
			for (int i = 0; i < max; i++)
			{
				SpinResult result = Spin();
				spins++;
				if (Data<T>(result) != null)
					return result;
			}
			return null;
		}

		[Fact]
		public void SymbolSideBarCollectsItsSymbolKeepsTheCountAcrossAReloadAndPaysAtTheGoal()
		{
			// Reel 1 shows three NORMAL_2 a spin; the goal is 9, each worth 10% of the 250 total bet.
			Load("SIDE_SYMBOL_SIDE_BAR", N1, N2, N3, N4, N5);
			// The total bet is Bet * 25, which is 250 with the per-line bet of 10, so each
			// collected symbol is worth 25.
			SpinResult first = Spin();
			SymbolSideExperienceData bar = Data<SymbolSideBarSideExperienceResultData>(first).data;
			Assert.Equal("NORMAL_2", bar.symbolToCollect);
			// 3 symbols × 25 = 75 after the first spin.
			Assert.Equal(75, bar.currentReward);
			Assert.Equal(0, first.sideExperincesWins);
			Spin();

			// The 6 symbols collected so far must survive the reload for the third spin to reach
			// the goal of 9.
			Reload();
			long balance = player.getBalance();
			SpinResult last = Spin();

			// 9 symbols × 25 = 225.
			Assert.Equal(225, last.sideExperincesWins);
			Assert.Equal(1f, Data<SymbolSideBarSideExperienceResultData>(last).data.progress);
			// The balance moves only by the 25-line total bet and the spin's winAmount.
			Assert.Equal(balance - Bet * 25 + last.winAmount, player.getBalance());
			// Paid and started again from nothing.
			Assert.Equal(75, Data<SymbolSideBarSideExperienceResultData>(Spin()).data.currentReward);
		}

		[Fact]
		public void PuzzleGathersTenPiecesOverSpinsAndPaysAShareOfTheBetsMade()
		{
			Load("SIDE_PUZZLE", N1, N2, N3, N4, N5);
			int spins = 0;
			// Pieces arrive at random, so up to 1000 spins are allowed.
			SpinResult done = SpinUntil<PuzzleSideExperienceResultData>(1000, ref spins);

			Assert.NotNull(done);
			// The reward is 1% of the total bet of every spin made while gathering; for example,
			// 40 spins × 250 × 0.01 = 100.
			long reward = (long)(spins * Bet * 25 * 0.01f);
			Assert.Equal(reward, Data<PuzzleSideExperienceResultData>(done).reward);
			Assert.Equal(reward, done.sideExperincesWins);

			// The next puzzle starts from nothing.
			SpinResult next = Spin();
			// The finished puzzle's data is gone from the next spin, which pays nothing.
			Assert.Null(Data<PuzzleSideExperienceResultData>(next));
			Assert.Equal(0, next.sideExperincesWins);
		}

		[Fact]
		public void CoinRainPaysThreeTimesTheSpinsTotalBet()
		{
			Load("SIDE_COIN_RAIN", N1, N2, N3, N4, N5);
			int spins = 0;
			// The rain is random, so up to 3000 spins are allowed.
			SpinResult rain = SpinUntil<CoinRainSideExperienceResultData>(3000, ref spins);

			Assert.NotNull(rain);
			// 3 × the 250 total bet = 750.
			Assert.Equal(750, Data<CoinRainSideExperienceResultData>(rain).winAmount);
			Assert.Equal(750, rain.sideExperincesWins);
		}

		/// <summary>The player's data read again and the machine joined anew, then its opening symbols shown as Machine.Start shows them (with each side experience's saved state).</summary>
		ResultSet Reopen()
		{
			Reload();
			ResultSet shown = service.getResultSet(settings.MACHINE_TABLE_DIMENSIONS.numOfColumns, settings.MACHINE_TABLE_DIMENSIONS.numOfRows);
			// Adds each side experience's saved state to the freshly drawn symbols; the reload
			// checks read it from here.
			service.addInitialSideExperienceData(shown);
			return shown;
		}

		static T Data<T>(ResultSet shown) where T : class, ISideExperienceResultData
		{
			// Returns null when the result carries no data of type T, and the first match when
			// there are several.
			return shown.GetSideExperiencesResultData().OfType<T>().FirstOrDefault();
		}

		[Fact]
		public void NightOfTheWolfFillsItsBarFromBonusSymbolsKeepsItAcrossAReloadAndPaysItTimesThePickMultiplier()
		{
			Load("SIDE_NIGHT_OF_THE_WOLF", N1, N2, SYMBOLS.BOUNUS_NORMAL, N3, N4);
			NightOfTheWolfSideExperienceResultData bar = Data<NightOfTheWolfSideExperienceResultData>(Spin());
			// Reel 3 shows three bonus symbols a spin, each adding 1% of the 250 total bet.
			int perSpin = 3;
			// One spin adds 3 to the bar and 3 × 2.5 (1% of 250) to the collect value.
			Assert.Equal(perSpin, bar.barProgression);
			Assert.Equal(perSpin * 2.5f, bar.collectValue);

			NightOfTheWolfSideExperienceResultData shown = Data<NightOfTheWolfSideExperienceResultData>(Reopen());
			Assert.Equal(perSpin, shown.barProgression);
			Assert.Equal(perSpin * 2.5f, shown.collectValue);

			// The first spin already counts, so the count starts at 1; the loop stops at the first
			// spin that pays or at 200 spins.
			int spins = 1;
			SpinResult paid;
			do { paid = Spin(); spins++; }
			while (Data<NightOfTheWolfSideExperienceResultData>(paid).spinReward == 0 && spins < 200);

			bar = Data<NightOfTheWolfSideExperienceResultData>(paid);
			// The bar holds 100, so it fills on spin (100 + 2) / 3 = 34, with 34 × 3 = 102 bonus
			// symbols.
			Assert.Equal((100 + perSpin - 1) / perSpin, spins);
			Assert.Equal(spins * perSpin, bar.barProgression);
			Assert.InRange(bar.pickingMultiplier, 1, 20);
			// The paid win is the bar's reward times the pick's multiplier, which is 1 to 20.
			Assert.Equal(bar.spinReward * bar.pickingMultiplier, paid.sideExperincesWins);
			Assert.True(bar.spinReward >= bar.collectValue);
			// The bar starts again from nothing.
			Assert.Equal(perSpin, Data<NightOfTheWolfSideExperienceResultData>(Spin()).barProgression);
		}

		[Fact]
		public void BunnyHopMovesOnEachDiceKeepsItsPlaceAndBoardAcrossAReloadAndPaysTheCellsItLandsOn()
		{
			Load("SIDE_BUNNY_HOP", N1, N2, N3, N4, N5);
			// The board as first shown; its cells are compared with the board seen after the
			// reload.
			BunnyHopSideExperienceBoard board = Data<BunnyHopSideExperienceResultData>(Reopen()).m_Board;
			int position = 0;
			for (int i = 0; i < 3; i++)
			{
				SpinResult hop = Spin();
				BunnyHopSideExperienceResultData moves = Data<BunnyHopSideExperienceResultData>(hop);
				Assert.InRange(moves.m_DiceResult, 1, 6);
				// Every cell is a coin (2 x the per-line bet of 10) until taken; a lap pays 1 x the bet.
				Assert.Equal(moves.m_BunnyMoves.Sum(m => m.Reward), hop.sideExperincesWins);
				// A move pays nothing, one coin cell (20), or a lap (10).
				Assert.All(moves.m_BunnyMoves, m => Assert.Contains(m.Reward, new long[] { 0, 10, 20 }));
				// The board has ten cells and the position wraps; for example, 8 + 5 steps lands
				// on cell 3.
				position = (position + moves.m_BunnyMoves.Sum(m => m.Steps)) % 10;
			}
			// The cell the bunny stopped on reads NONE.
			Assert.Equal(eBunnyHopCellType.NONE, board.getCellType(position));

			BunnyHopSideExperienceResultData shown = Data<BunnyHopSideExperienceResultData>(Reopen());
			// Both the place and every cell's type must match after the reload.
			Assert.Equal(position, shown.m_BunnyPosition);
			Assert.All(Enumerable.Range(0, 10), c => Assert.Equal(board.getCellType(c), shown.m_Board.getCellType(c)));
			long balance = player.getBalance();
			SpinResult next = Spin();
			Assert.Equal(next.sideExperincesWins, Data<BunnyHopSideExperienceResultData>(next).m_BunnyMoves.Sum(m => m.Reward));
			Assert.Equal(balance - Bet * 25 + next.winAmount, player.getBalance());
		}

		[Fact]
		public void CluedoStartsAGameOnThreeCharactersAndPaysTheGamesWinsOnceEverySuspectIsGone()
		{
			// Reel 5 shows three NORMAL_5 characters every spin; three characters are two suspects; five rounds.
			Load("SIDE_CLUEDO", N1, N1, N1, N2, N5);
			AdditionalOdds("CLUEDO");
			long balance = player.getBalance();

			SpinResult start = Spin();
			// Three characters on the first spin start a game.
			Assert.True(Data<CluedoSideExperienceResultData>(start).isNewGame);
			SpinResult round = Spin();
			Assert.False(Data<CluedoSideExperienceResultData>(round).isGameOver);
			SpinResult won = Spin();

			CluedoSideExperienceResultData end = Data<CluedoSideExperienceResultData>(won);
			Assert.True(end.isWon && end.isGameOver);
			Assert.True(start.winAmount > 0);
			// The final round's total is the sum of the earlier rounds' wins.
			Assert.Equal(start.winAmount + round.winAmount, end.winAmount);
			Assert.Equal(end.winAmount, won.sideExperincesWins);
			// The game's rounds are free: only the first spin is charged.
			Assert.Equal(balance - Bet * 25 - (long)(Bet * 25 * settings.FEATURE_TAX_PERCENTAGE) + start.winAmount + round.winAmount + won.winAmount, player.getBalance());
			// Paid once; the next spin is charged and starts a new game.
			Assert.True(Data<CluedoSideExperienceResultData>(Spin()).isNewGame);
		}

		[Fact]
		public void GoldenReelsPlaysItsRoundOnThreeBonusSymbolsAndPaysItsWins()
		{
			// The first three reels are given the bonus symbol, which triggers the round.
			Load("SIDE_GOLDEN_REELS", SYMBOLS.BONUS, SYMBOLS.BONUS, SYMBOLS.BONUS, N1, N2);
			SpinResult result = Spin();

			GoldenReelsResultData round = Data<GoldenReelsResultData>(result);
			// Three triggers give 11 spins.
			Assert.Equal(11, round.spinEvents.Length);
			// The round's win is the sum of its eleven spins' wins.
			Assert.Equal(round.spinEvents.Sum(e => e.win), round.win);
			Assert.True(round.win > 0);
			Assert.Equal(round.win, result.sideExperincesWins);
		}

		[Fact]
		public void RewardFromSymbolSpinsItsWheelOnThreeSymbolsAndPaysTheBetMultiplier()
		{
			Load("SIDE_REWARD_FROM_SYMBOL", N1, N2, N3, N4, N5);
			long balance = player.getBalance();
			SpinResult result = Spin();

			RewardFromSymbolSideExperienceResultData wheel = Data<RewardFromSymbolSideExperienceResultData>(result);
			// The only slice: 7 x the per-line bet of 10.
			Assert.Equal(70, wheel.m_WinAmount);
			Assert.Equal(70, result.sideExperincesWins);
			// Exactly three symbols on the reel at index 4 carry the wheel's symbol data.
			Assert.Equal(3, result.resultSet.actualSymbols[4].Count(s => s.sideExperiences.OfType<RewardFromSymbolSideExperienceSymbolData>().Any()));
			// This spin is charged the total bet plus the feature tax on it.
			Assert.Equal(balance - Bet * 25 - (long)(Bet * 25 * settings.FEATURE_TAX_PERCENTAGE) + result.winAmount, player.getBalance());
		}

		[Fact]
		public void LuckyCallPaysFiveHundredTimesTheTotalBetWhenTheServersOddsCallIt()
		{
			SYMBOLS[] reels = { N1, N2, N3, N4, N5 };
			// The server's odds reply; a multiplier of 500 gives 500 × 250 = 125000.
			ServerOdds(reels, "{\"type\":\"LUCKY_CALL_DATA\",\"odds\":1,\"multiplier\":500}");
			Load("SIDE_LUCKY_CALL", reels);
			// The scene's game config lists the prize's bundle; version 0 is one that needs no download.
			UnityEngine.Object.FindObjectOfType<GameConfig>().AssetBundles = new System.Collections.Generic.List<AssetBundleConfiguration> { new AssetBundleConfiguration { name = LuckyCallExperience.BUNDLE_NAME } };
			// Runs frames until OddsId() reads "side" before the spin that uses those odds.
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => OddsId() == "side"));

			SpinResult result = Spin();

			Assert.Equal(125000, Data<LuckyCallData>(result).win);
			Assert.Equal(125000, result.sideExperincesWins);
		}

		[Fact]
		public void FrenzyProgressiveValuesGrowEachSpinAreKeptAcrossAReloadAndPayTheTierTheBonusWheelLandsOn()
		{
			// Three bonus symbols start the Fortune Frenzy wheel every spin.
			Load("SIDE_FRENZY", SYMBOLS.BONUS, SYMBOLS.BONUS, SYMBOLS.BONUS, N1, N2);
			// The bonus is fixed to Fortune Frenzy and the machine is reloaded so that the new
			// settings are in use.
			settings.BONUS_CONFIGURATION.fixedOptionBonus = true;
			settings.BONUS_CONFIGURATION.fixedOptionBonusType = FixedOptionBonusType.FortuneFrenzy;
			Reload();
			Spin();
			// Each bonus is settled before the next spin.
			service.addBonusToSpinResult(0);
			FrenzyProgressiveValuesResultData grown = Data<FrenzyProgressiveValuesResultData>(Spin());
			service.addBonusToSpinResult(0);

			// Per-line bet 10: the mini tier seeded at 400 x 10, then 0.48% of each spin's taxed total bet.
			long taxed = Bet * 25 + (long)(Bet * 25 * settings.FEATURE_TAX_PERCENTAGE);
			// Two spins each add 0.48% of the taxed bet to the mini seed of 4000, and 0.1% to the
			// grand seed of 400000 × 10.
			Assert.Equal(4000 + 2 * taxed * 0.0048f, grown.MiniJackpotBetIncrecmentAmountDict[10], 3);
			Assert.Equal(4000000 + 2 * taxed * 0.001f, grown.GrandJackpotBetIncrecmentAmountDict[10], 3);

			FrenzyProgressiveValuesResultData shown = Data<FrenzyProgressiveValuesResultData>(Reopen());
			// The grown values survive the reload.
			Assert.Equal(grown.MiniJackpotBetIncrecmentAmountDict[10], shown.MiniJackpotBetIncrecmentAmountDict[10], 3);
			Assert.Equal(grown.GrandJackpotBetIncrecmentAmountDict[10], shown.GrandJackpotBetIncrecmentAmountDict[10], 3);

			// Spins up to 3000 times until the wheel lands on a jackpot tier.
			for (int i = 0; i < 3000; i++)
			{
				SpinResult spun = Spin();
				var wheel = (FortuneFrenzyBonusResultData)spun.bonusResult.bonusResultData;
				var tier = wheel.WheelResultsList.Select(r => r.BigWheelPrize.Type).FirstOrDefault(t => t != FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR && t != FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS);
				// REGULAR here means that no jackpot tier was found; such a spin's bonus is
				// settled and the loop goes on.
				if (tier == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR)
				{
					service.addBonusToSpinResult(spun.bonusResult.bonusScore);
					continue;
				}
				var values = spun.resultSet.GetSideExperiencesResultData().OfType<FrenzyProgressiveValuesResultData>().ToList();
				// values[0] holds the tier values as they stood before this wheel paid.
				var before = tier == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI ? values[0].MiniJackpotBetIncrecmentAmountDict
					: tier == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR ? values[0].MinorJackpotBetIncrecmentAmountDict
					: tier == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MAJOR ? values[0].MajorJackpotBetIncrecmentAmountDict : values[0].GrandJackpotBetIncrecmentAmountDict;
				long value = (long)before[10];
				// The tier's value is the prize of its slice, added to the bonus score in per-line bets, and the tier starts again.
				Assert.Equal(value, wheel.WheelResultsList.First(r => r.BigWheelPrize.Type == tier).Reward);
				// The tier's value enters the bonus score divided by the per-line bet of 10; a
				// value of 5000 adds 500 rather than 5000.
				Assert.Equal(wheel.WheelResultsList.Sum(r => r.Reward) - value + value / 10, spun.bonusResult.bonusScore);
				// The four tier dictionaries in values[1] hold three entries in all.
				Assert.Equal(3, values[1].MiniJackpotBetIncrecmentAmountDict.Count + values[1].MinorJackpotBetIncrecmentAmountDict.Count
					+ values[1].MajorJackpotBetIncrecmentAmountDict.Count + values[1].GrandJackpotBetIncrecmentAmountDict.Count);
				long balance = player.getBalance();
				service.addBonusToSpinResult(spun.bonusResult.bonusScore);
				// The balance grows by score × bonus multiplier × per-line bet.
				Assert.Equal(balance + (long)spun.bonusResult.bonusScore * spun.bonusResult.bonusMultiplier * Bet, player.getBalance());
				return;
			}
			Assert.Fail("the wheel never landed on a jackpot tier");
		}
	}
}
