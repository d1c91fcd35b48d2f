using System;
using System.Linq;
using MelriRia;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	public class RespinSideExperienceTests : SideExperienceTest
	{
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N4 = SYMBOLS.NORMAL_4, N5 = SYMBOLS.NORMAL_5, N6 = SYMBOLS.NORMAL_6, N7 = SYMBOLS.NORMAL_7, S = SYMBOLS.SCATTER, W = SYMBOLS.WILD;

		/// <summary>Free and follow-up spins draw from a table of their own: reels[i] is the only symbol drawn on reel i.</summary>
		void FreeSpinOdds(params SYMBOLS[] reels)
		{
			settings.freeSpinSymbolOddsTable.useSymbolOddsTable = true;
			for (int i = 0; i < reels.Length; i++)
				Array.Find(settings.freeSpinSymbolOddsTable.table, row => row.symbol == reels[i]).odds[i] = 1;
			Reload();
		}

		[Fact]
		public void RespinTriggeredByAFullFirstReelHoldsTheRespinSymbolForItsFreeFollowUpSpins()
		{
			Load("SIDE_RESPIN", N1, N2, N3, N4, N5);
			long balance = player.getBalance();

			// Reel 0 full of NORMAL_1 starts a round of 2 respins: the trigger spin is paid, the 2 respins are not.
			for (int spin = 0; spin < 3; spin++)
			{
				SpinResult result = Spin();
				Assert.Equal(spin > 0, result.isFreeSpin);
				Assert.All(Column(result, 0), id => Assert.Equal("NORMAL_8", id));
				Assert.Equal(2 - spin, Data<RespinSideExperienceResultData>(result).spins);
				balance += (spin == 0 ? -Bet * 25 : 0) + result.winAmount;
				Assert.Equal(balance, player.getBalance());
				Assert.Equal(spin < 2 ? FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN : FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
			}

			// The round is over: the next spin is paid again.
			SpinResult next = Spin();
			Assert.False(next.isFreeSpin);
			Assert.Equal(balance - Bet * 25 + next.winAmount, player.getBalance());
		}

		[Fact]
		public void AFullFirstReelThatLandsWithScattersKeepsTheScatterFreeSpinsAndStartsNoRespin()
		{
			Load("SIDE_RESPIN", N1, S, S, S, N5);

			SpinResult result = Spin();

			Assert.True(result.hasScatter);
			Assert.True(result.freeSpins > 0);
			Assert.Equal(3, result.resultSet.actualSymbols.SelectMany(c => c).Count(s => s.symbolIdentifier == (int)S));
			Assert.Null(Data<RespinSideExperienceResultData>(result));
			Assert.Equal(result.freeSpins, service.getCurrentFreeSpins());
			Assert.NotEqual(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
		}

		[Fact]
		public void FreeSpinNumberGeneratorGivesEachScatterItsDrawnNumberOfFreeSpins()
		{
			Load("SIDE_FREE_SPIN_NUMBER", S, S, S, N2, N3);

			SpinResult result = Spin();

			// Three scatters, each drawing 7 (the only number configured).
			Assert.True(result.hasScatter);
			Assert.Equal(21, result.freeSpins);
			Assert.Equal(21, service.getCurrentFreeSpins());
			Assert.Equal(new[] { 7, 7, 7 }, result.resultSet.actualSymbols.SelectMany(c => c)
				.SelectMany(s => s.sideExperiences.OfType<FreeSpinNumberGeneratorSymbolData>()).Select(d => d.FreeSpinResult));

			long balance = player.getBalance();
			SpinResult free = Spin();
			Assert.True(free.isFreeSpin);
			Assert.Equal(balance + free.winAmount, player.getBalance());
			Assert.Equal(20 + 21, service.getCurrentFreeSpins());
		}

		[Fact]
		public void AdditionalFreeSpinsFromSymbolAddsTheSymbolsSpinsDuringFreeSpinsOnly()
		{
			Load("SIDE_FREE_SPINS_FROM_SYMBOL", S, S, S, N2, N2);

			SpinResult paid = Spin();
			int scatterSpins = paid.freeSpins;
			Assert.True(scatterSpins > 0);
			Assert.DoesNotContain(paid.resultSet.actualSymbols.SelectMany(c => c), s => s.sideExperiences.Count > 0);

			SpinResult free = Spin();

			// Each NORMAL_2 draws 1-3 free spins; the symbol itself counts as one of them.
			int added = free.resultSet.actualSymbols.SelectMany(c => c)
				.SelectMany(s => s.sideExperiences.OfType<AdditionalFreeSpinsSymbolDataSideExperience>()).Sum(d => d.AdditionalFreeSpins - 1);
			Assert.True(added > 0);
			Assert.Equal(scatterSpins + added, free.freeSpins);
			Assert.Equal(scatterSpins - 1 + scatterSpins + added, service.getCurrentFreeSpins());
		}

		[Fact]
		public void StickySymbolsHoldTheScatterSpinsStickySymbolThroughTheFreeSpins()
		{
			Load("SIDE_STICKY_SYMBOLS", S, S, S, N2, N3);
			FreeSpinOdds(N4, N4, N4, N4, N4);

			SpinResult paid = Spin();
			Assert.True(paid.hasScatter);
			long balance = player.getBalance();

			// The free spin draws NORMAL_4 everywhere, yet reel 3 keeps the NORMAL_2 it stuck on.
			SpinResult free = Spin();
			Assert.True(free.isFreeSpin);
			Assert.All(Column(free, 3), id => Assert.Equal("NORMAL_2", id));
			Assert.All(free.resultSet.actualSymbols[3], s => Assert.Equal((int)N2, s.symbolIdentifier));
			Assert.All(Column(free, 4), id => Assert.Equal("NORMAL_4", id));
			Assert.Equal(balance + free.winAmount, player.getBalance());
		}

		[Fact]
		public void StickySymbolsHoldTheStickiesThatLandOnAFreeSpinThatRetriggersTheScatter()
		{
			Load("SIDE_STICKY_SYMBOLS", S, S, S, N4, N3);
			settings.data.sideExperiencesConfiguration.stickyOnFirstScatterSpin = false;
			settings.freeSpinSymbolOddsTable.table[(int)N4].odds[3] = 1;
			FreeSpinOdds(S, S, S, N2, N5);
			UnityEngine.Random.InitState(1);
			Assert.True(Spin().hasScatter);

			// Every free spin shows three scatters again; reel 3 draws NORMAL_2 or NORMAL_4 per cell, and a NORMAL_2 sticks.
			SpinResult free;
			do { free = Spin(); Assert.True(free.isFreeSpin && free.hasScatter); } while (!Column(free, 3).Contains("NORMAL_2"));
			bool[] stuck = Column(free, 3).Select(id => id == "NORMAL_2").ToArray();
			for (int spin = 0; spin < 4; spin++)
			{
				free = Spin();
				Assert.True(free.isFreeSpin);
				for (int row = 0; row < stuck.Length; row++)
					if (stuck[row])
						Assert.Equal("NORMAL_2", Column(free, 3)[row]);
			}
		}

		[Fact]
		public void AWildInTheMiddleHoldsTheLineWinsForFreeRespinsCountsThemDownAndRewardsTheirEnd()
		{
			// StickyLineWinsDuringRespin starts the respins, RespinsLeft reports them, RewardOnTrigger pays 5x the line bet at their end.
			Load("SIDE_STICKY_LINE_WINS", N1, N1, W, N2, N3);
			FreeSpinOdds(N4, N5, N6, N7, N4);
			long balance = player.getBalance();

			for (int spin = 0; spin < 3; spin++)
			{
				SpinResult result = Spin();
				Assert.Equal(spin > 0, result.isFreeSpin);
				balance += (spin == 0 ? -Bet * 25 : 0) + result.winAmount;
				Assert.Equal(balance, player.getBalance());
				RespinsLeftResultData left = Data<RespinsLeftResultData>(result);
				if (spin < 2)
				{
					Assert.Equal(2 - spin, left.NumOfRespinsLeft);
					Assert.Equal(spin == 0, left.IsFirstRespin);
					Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
					Assert.Equal(0, result.sideExperincesWins);
				}
				else
				{
					Assert.Null(left);
					Assert.Equal(Bet * 5, result.sideExperincesWins);
					Assert.True(result.winAmount > result.sideExperincesWins);
					Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
				}
				if (spin > 0)
				{
					// The held line wins (reels 0-2) keep their symbol and the wilds; reels 3-4 are drawn anew.
					Assert.All(result.resultSet.actualSymbols[0], s => Assert.Equal("NORMAL_4_STICKY", s.itemIdentifier));
					Assert.All(Column(result, 2), id => Assert.Equal("WILD_STICKY", id));
					Assert.All(Column(result, 3), id => Assert.Equal("NORMAL_7", id));
				}
			}

			Assert.False(Spin().isFreeSpin);
		}

		[Fact]
		public void TallSymbolLockKeepsAReelLockedForTheRestOfTheFreeSpins()
		{
			Load("SIDE_TALL_SYMBOL_LOCK", S, S, S, N3, N4);
			settings.freeSpinSymbolOddsTable.table[(int)N7].odds[3] = 1;
			FreeSpinOdds(N5, N5, N5, N2, N6);
			UnityEngine.Random.InitState(7);
			Assert.True(Spin().hasScatter);

			// In free spins reel 3 draws NORMAL_2 or NORMAL_7 per cell; once a NORMAL_2 lands, the whole reel stays NORMAL_2.
			SpinResult result;
			do { result = Spin(); } while (!Data<TallSymbolLockSideExperienceResultData>(result).LockedReels.Contains(3));
			for (int spin = 0; spin < 4; spin++)
			{
				Assert.All(result.resultSet.actualSymbols[3], s => Assert.Equal((int)N2, s.symbolIdentifier));
				Assert.Equal(new[] { 3 }, Data<TallSymbolLockSideExperienceResultData>(result).LockedReels);
				result = Spin();
				Assert.True(result.isFreeSpin);
			}
		}

		[Fact]
		public void SecondStrikeGivesAFreeSpinOfTheLastReelsWithThePlacedSymbolsTurnedIntoTheWinningOne()
		{
			Load("SIDE_SECOND_STRIKE", N1, N1, N1, N2, N3);
			UnityEngine.Random.InitState(3);

			// About one winning spin in five places 3-5 extra NORMAL_1 for a free follow-up spin.
			SpinResult strike;
			do { strike = Spin(); } while (service.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN);
			SecondStrikeResultData data = Data<SecondStrikeResultData>(strike);
			Assert.Equal((int)N1, data.winningSymbol);
			Assert.InRange(data.symbolData.Length, 3, 5);
			long balance = player.getBalance();

			SpinResult follow = Spin();
			Assert.True(follow.isFreeSpin);
			Assert.Equal(balance + follow.winAmount, player.getBalance());
			for (int reel = 0; reel < 5; reel++)
				for (int row = 0; row < 3; row++)
				{
					bool placed = strike.resultSet.actualSymbols[reel][row].sideExperiences.OfType<SecondStrikeSymbolData>().Any(d => d.isPlacedSymbol);
					Assert.Equal(placed || reel < 3 ? "NORMAL_1" : reel == 3 ? "NORMAL_2" : "NORMAL_3", follow.resultSet.actualSymbols[reel][row].itemIdentifier);
				}
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
		}

		[Fact]
		public void SecondStrikeLeavesASpinWhoseLineWinsAreAllWildPaidWithNoStrike()
		{
			Load("SIDE_SECOND_STRIKE", W, W, W, W, W);
			settings.data.symbolGeneratorConfiguration.symbolLimits.Add(new SymbolLimitConfiguration { symbol = W, maxQuantity = 15 });
			Reload();
			long balance = player.getBalance();

			SpinResult result = Spin();

			Assert.NotEmpty(result.lineWinsList);
			Assert.All(result.lineWinsList, w => Assert.Equal(W, w.symbolType));
			Assert.Null(Data<SecondStrikeResultData>(result));
			Assert.Equal(balance - Bet * 25 + result.winAmount, player.getBalance());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
		}

		[Fact]
		public void SymbolsRewardFreeSpinsAwardsItsSpinsWhenEnoughTargetSymbolsLand()
		{
			Load("SIDE_SYMBOLS_REWARD_FREE_SPINS", N2, N2, N2, N3, N4);

			// Nine NORMAL_2 (the target count), no scatter: 5 free spins that the next spin uses.
			SpinResult paid = Spin();
			Assert.True(paid.hasScatter);
			Assert.Equal(5, paid.freeSpins);
			Assert.Equal(5, service.getCurrentFreeSpins());
			Assert.True(Spin().isFreeSpin);
		}

		[Fact]
		public void AdditionalFreeSpinsFromSymbolCreditsItsSpinsOnAFreeSpinWithoutAScatter()
		{
			Load("SIDE_FREE_SPINS_FROM_SYMBOL", S, S, S, N2, N2);
			FreeSpinOdds(N1, N3, N4, N2, N5);
			UnityEngine.Random.InitState(1);
			int scatterSpins = Spin().freeSpins;

			SpinResult free = Spin();

			int added = free.resultSet.actualSymbols.SelectMany(c => c)
				.SelectMany(s => s.sideExperiences.OfType<AdditionalFreeSpinsSymbolDataSideExperience>()).Sum(d => d.AdditionalFreeSpins - 1);
			Assert.True(added > 0);
			Assert.Equal(added, free.freeSpins);
			Assert.Equal(scatterSpins - 1 + added, service.getCurrentFreeSpins());
		}

		[Fact]
		public void JackpotEligibilityMarksTheSymbolsByTheLineBet()
		{
			Load("SIDE_JACKPOT_ELIGIBILITY", N1, N2, N3, N4, N5);

			foreach (long bet in new long[] { 10, 20 })
			{
				SpinResult result = (SpinResult)service.spin(bet, (int)settings.NUMBER_OF_LINES, null);
				Assert.All(result.resultSet.actualSymbols.SelectMany(c => c), s =>
					Assert.Equal(bet >= 20, s.sideExperiences.OfType<JackpotEligibilitySideExperienceSymbolData>().Single().IsEligible));
			}
		}

		[Fact]
		public void DetectReelStateRaisesItsTriggerAndEnforceReelStateSetsTheTriggeredReel()
		{
			Load("SIDE_REEL_STATE", N1, N2, N3, N4, N5);

			SpinResult result = Spin();

			Assert.Equal("N1_ON_FIRST_REEL", Data<TriggerResultData>(result).trigger);
			Assert.NotNull(Data<EnforceReelStateResultData>(result));
			Assert.Equal(new[] { "NORMAL_1", "NORMAL_7", "NORMAL_1" }, Column(result, 4));
			Assert.Equal((int)N7, result.resultSet.actualSymbols[4][1].symbolIdentifier);
		}

		[Fact]
		public void BlankSymbolsPaddingBlanksEveryOtherRowStartingWhereEachReelsOddsSay()
		{
			Load("SIDE_BLANK_PADDING", N1, N1, N1, N1, N1);

			SpinResult result = Spin();

			// Odds 1 blanks rows 0 and 2, odds 0 blanks row 1.
			for (int reel = 0; reel < 5; reel++)
				for (int row = 0; row < 3; row++)
					Assert.Equal((row + reel) % 2 == 0 ? (int)SYMBOLS.BLANK : (int)N1, result.resultSet.actualSymbols[reel][row].symbolIdentifier);
		}

		[Fact]
		public void OddsTableChangeForFreeSpinsDrawsTheAwardedSpinsFromTheTableForTheirCount()
		{
			Load("SIDE_ODDS_TABLE_CHANGE", N1, N2, N3, N4, N5);
			SymbolOddsTableData table = new SymbolOddsTableData { useSymbolOddsTable = true, symbolOddsIdentifier = "FS_4" };
			for (int reel = 0; reel < 5; reel++)
				table.table[(int)N6].odds[reel] = 1;
			settings.symbolOddsTables = new[] { table };
			Reload();

			Spin();
			service.addFreeSpinsToSpinResult(4);

			// The 4 free spins awarded (by a selection screen) use table FS_4; the paid spin after them the regular one again.
			for (int spin = 0; spin < 4; spin++)
			{
				SpinResult free = Spin();
				Assert.True(free.isFreeSpin);
				Assert.All(free.resultSet.actualSymbols.SelectMany(c => c), s => Assert.Equal("NORMAL_6", s.itemIdentifier));
			}
			SpinResult paid = Spin();
			Assert.False(paid.isFreeSpin);
			Assert.Equal(new[] { "NORMAL_1", "NORMAL_1", "NORMAL_1" }, Column(paid, 0));
		}

		[Fact]
		public void SymbolOddsScatterChangeRaisesTheChosenSymbolsOddsDuringTheFreeSpins()
		{
			Load("SIDE_SYMBOL_ODDS_SCATTER_CHANGE", S, S, S, N3, N4);
			// Only NORMAL_2 can be chosen; during free spins it is drawn as NORMAL_2_sod with weight 1000.
			settings.data.sideExperiencesConfiguration.symbolOddsScatterChangeValues = new SymbolOddsScatterChangeValues(new[] { 0, 1, 0, 0, 0, 0, 0, 0 }, 1000);
			FreeSpinOdds(N1, N1, N1, N1, N1);
			UnityEngine.Random.InitState(5);

			SpinResult paid = Spin();
			Assert.True(paid.hasScatter);
			Assert.Equal(2, Data<SymbolOddsScatterChangeSideExperienceResultData>(paid).ChosenSymbol);
			Assert.DoesNotContain(paid.resultSet.actualSymbols.SelectMany(c => c), s => s.itemIdentifier == "NORMAL_2_sod");

			SpinResult free = Spin();
			Assert.True(free.isFreeSpin);
			Assert.True(free.resultSet.actualSymbols.SelectMany(c => c).Count(s => s.itemIdentifier == "NORMAL_2_sod") > 10);
		}

		static string[][] Ids(SpinResult result)
		{
			return result.resultSet.actualSymbols.Select(c => c.Select(s => s.itemIdentifier).ToArray()).ToArray();
		}

		[Fact]
		public void ConstReelsChangedDuringFreeSpinsDrawsTheAwardedFreeSpinsFromTheirFeatureReels()
		{
			// mightyzeusslots' strips hold NORMAL_1-9, WILD and SCATTER; its free-spin strips (the feature reels for 3 spins) NORMAL_1-4 only.
			Load("mightyzeusslots");
			UnityEngine.Random.InitState(1);
			string[] featureSymbols = { "NORMAL_1", "NORMAL_2", "NORMAL_3", "NORMAL_4" };

			SpinResult paid = Spin();
			Assert.Contains(Ids(paid).SelectMany(c => c), id => !featureSymbols.Contains(id));
			// The scatter selection screen awards the 3 free spins.
			service.addFreeSpinsToSpinResult(3);

			SpinResult free = Spin();
			Assert.True(free.isFreeSpin);
			Assert.All(Ids(free).SelectMany(c => c), id => Assert.Contains(id, featureSymbols));
		}

		[Fact]
		public void SelectConstReelByItemTurnsTheThresholdsSymbolWildWhenTheCollectedItemsReachIt()
		{
			// In free spins every NORMAL_1 on reels 1-4 is collected; at 3 the NORMAL_4 on reels 1-4 turn wild, once.
			Load("wildlionslots");
			UnityEngine.Random.InitState(2);
			while (!Spin().hasScatter) { }

			int collected = 0;
			for (int spin = 0; spin < 10; spin++)
			{
				SpinResult free = Spin();
				Assert.True(free.isFreeSpin);
				var cells = free.resultSet.actualSymbols.Skip(1).SelectMany(c => c).ToList();
				int items = cells.Count(s => s.itemIdentifier == "NORMAL_1");
				Assert.Equal(items, cells.Count(s => s.sideExperiences.OfType<SelectConstReelByItemSideExperienceSymbolData>().Any(d => d.isCollectible)));
				bool crossed = collected < 3 && collected + items >= 3;
				collected += items;
				Assert.Equal(crossed, cells.Any(s => s.itemIdentifier == "NORMAL_4_WILD"));
				Assert.All(cells.Where(s => s.itemIdentifier == "NORMAL_4_WILD"), s => Assert.Equal((int)W, s.symbolIdentifier));
				if (crossed)
					Assert.DoesNotContain(cells, s => s.itemIdentifier == "NORMAL_4");
			}
			Assert.True(collected >= 3);
		}

		[Fact]
		public void ThunderCatExpandsItsFeatureSymbolOnAFreeFollowUpSpinAndThenShowsTheTriggeringGrid()
		{
			Load("thundercatslots");
			UnityEngine.Random.InitState(3);

			// A scatter picks the feature symbol NORMAL_1 (and its reels) for the free spins.
			SpinResult result;
			do { result = Spin(); } while (Data<ThunderCatSideExperienceResultData>(result) == null);
			Assert.True(Data<ThunderCatSideExperienceResultData>(result).ShouldAnimateReels);
			Assert.Equal(N1, Data<ThunderCatSideExperienceResultData>(result).FeatureSymbol);

			// A free spin with NORMAL_1 on two or more reels (a paying count) gets a follow-up spin.
			do { result = Spin(); Assert.True(result.isFreeSpin); } while (service.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN);
			string[][] trigger = Ids(result);
			int[] reels = Enumerable.Range(0, 5).Where(r => trigger[r].Contains("NORMAL_1")).ToArray();
			long balance = player.getBalance();

			// The follow-up pays every line for NORMAL_1 on that many reels, then shows the triggering grid again.
			SpinResult follow = Spin();
			Assert.False(Data<ThunderCatSideExperienceResultData>(follow).ShouldAnimateReels);
			Assert.Equal(trigger, Ids(follow));
			for (int reel = 0; reel < 5; reel++)
				Assert.All(follow.resultSet.actualSymbols[reel], s =>
				{
					ThunderCatSideExperienceSymbolData data = s.sideExperiences.OfType<ThunderCatSideExperienceSymbolData>().Single();
					Assert.Equal("NORMAL_1", data.NewItemIdentifier);
					Assert.Equal(reels.Contains(reel), data.ShouldExpand);
				});
			Assert.Equal((int)settings.NUMBER_OF_LINES, follow.lineWinsList.Count);
			Assert.All(follow.lineWinsList, w => Assert.Equal(5, w.winningSymbols.Count));
			Assert.Equal(balance + follow.winAmount, player.getBalance());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN, service.hasFollowUpSpin());
		}

		[Fact]
		public void SymbolSwappingMarksTheCellsItSwapsOnAPaidSpin()
		{
			// Odds 1, always five cells, by the non-uniform method.
			Load("SIDE_SYMBOL_SWAPPING", N1, N2, N3, N4, N5);
			settings.data.sideExperiencesConfiguration.oddsPerNumOfSymbolsToSwap = new[] { 0, 0, 0, 0, 1 };
			Reload();

			SpinResult result = Spin();

			var swapped = result.resultSet.actualSymbols.SelectMany(c => c).Where(s => s.sideExperiences.OfType<SymbolSwappingSideExperienceSymbolData>().Any()).ToList();
			Assert.InRange(swapped.Count, 1, 5);
			Assert.All(swapped, s =>
			{
				SymbolSwappingSideExperienceSymbolData data = s.sideExperiences.OfType<SymbolSwappingSideExperienceSymbolData>().Single();
				Assert.True(data.shouldChangeSymbol);
				Assert.Equal(e_swappingMethod.NON_UNIFORM, data.swappingMethod);
				Assert.Equal(s.itemIdentifier, data.originalItemIdentifier);
			});
		}

		[Fact]
		public void HotRoadFillsItsBarOnScatterSpinsAddsFreeSpinsAndPlaysTheSuperBonusAtTheAverageBet()
		{
			Load("SIDE_HOT_ROAD", S, S, S, N2, N3);
			FreeSpinOdds(N1, N1, N1, N2, N3);

			// Each paid spin has three scatters: the bar gains one and the reward adds 3 free spins.
			SpinResult first = Spin();
			HotRoadExperienceResultData data = Data<HotRoadExperienceResultData>(first);
			Assert.Equal((3, 1, 5), (data.FreeSpinWon, data.CurrentCollected, data.BaseFreeSpins));
			Assert.Equal(first.specialWins.Single(w => w.symbolType == S).winAmount, first.freeSpins);
			Assert.Equal(first.freeSpins, service.getCurrentFreeSpins());
			long freeWin = 0;
			while (service.getCurrentFreeSpins() > 0)
				freeWin = Spin().winAmount;

			// The second fills the bar (target 2): the super bonus adds 20 - 5 more spins, played at the average bet of the paid spins.
			SpinResult second = (SpinResult)service.spin(3 * Bet, (int)settings.NUMBER_OF_LINES, null);
			data = Data<HotRoadExperienceResultData>(second);
			Assert.Equal((3, 2, 20), (data.FreeSpinWon, data.CurrentCollected, data.BaseFreeSpins));
			Assert.Equal(first.freeSpins + 15, second.freeSpins);
			SpinResult super = Spin();
			Assert.True(super.isFreeSpin);
			Assert.Equal(2 * Bet, super.bet);
			Assert.Equal(2 * freeWin, super.winAmount);
		}

		[Fact]
		public void HotRoadBarKeptPastItsTargetFromAMachineWithAHigherTargetPlaysTheSuperBonusOnTheNextScatter()
		{
			Load("SIDE_HOT_ROAD", S, S, S, N2, N3);
			HotRoadExperienceConfigutarions road = settings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions;
			road.BarCollectionTarget = 3;
			FreeSpinOdds(N1, N1, N1, N2, N3);
			// The bar is shared by the Hot Road machines: two scatter spins fill it to 2 of this machine's 3.
			for (int i = 0; i < 2; i++)
			{
				Assert.Equal(5, Data<HotRoadExperienceResultData>(Spin()).BaseFreeSpins);
				while (service.getCurrentFreeSpins() > 0)
					Spin();
			}

			// A machine whose bar fills at 2: its next scatter takes the bar to 3 and plays the super bonus.
			road.BarCollectionTarget = 2;
			Reload();
			SpinResult next = Spin();
			HotRoadExperienceResultData data = Data<HotRoadExperienceResultData>(next);
			Assert.Equal((3, 3, 20), (data.FreeSpinWon, data.CurrentCollected, data.BaseFreeSpins));
			SpinResult super = Spin();
			Assert.True(super.isFreeSpin);
			Assert.Equal(Bet, super.bet);
		}
	}
}
