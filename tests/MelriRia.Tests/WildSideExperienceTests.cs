using System;
using System.IO;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	/// <summary>
	/// A machine joined as AppEnvironment and Machine.Start join it: settings read by
	/// MachineSettings.Deserialize from Data/side/TAG/MachineSettings.xml, the settings prefab's reel odds
	/// table, then the player, MachineData, SpinService and setPlayer.
	/// </summary>
	public abstract class SideExperienceTest : EngineTest
	{
		protected const long Bet = 10;
		protected MachineSettings settings;
		protected Player player;
		protected SpinService service;

		/// <summary>reels[i] is the only symbol drawn on reel i (a reel whose special symbol hit its limit gets NORMAL_1).</summary>
		protected void Load(string tag, params SYMBOLS[] reels)
		{
			settings = SlotTest.ReadSettings(Path.Combine(TestsFolder(), "Data", "side"), tag, reels);
			Reload();
		}

		/// <summary>The player's data read again from the saved prefs, and the machine joined anew.</summary>
		protected void Reload()
		{
			player = new Player();
			AnalyticsManager.sharedManager().setPlayer(player);
			service = new SpinService(settings, new MachineData(settings.MACHINE_TAG));
			service.setPlayer(player);
		}

		/// <summary>The machine's extra odds table that the side experience switches to (the same reels), and the machine joined anew.</summary>
		protected void AdditionalOdds(string identifier)
		{
			settings.symbolOddsTables = new[] { new SymbolOddsTableData { useSymbolOddsTable = true, symbolOddsIdentifier = identifier, table = settings.symbolOddsTable.table } };
			Reload();
		}

		/// <summary>The next odds poll answers reels[i] as the only symbol of reel i, this side experience's odds and odds id "side".</summary>
		protected static void ServerOdds(SYMBOLS[] reels, string sideExperience)
		{
			string probabilities = string.Join(",", reels.Select(r => "[" + string.Join(",", Enumerable.Range(1, 12).Select(i => r.ToString() == "NORMAL_" + i ? 1 : 0)) + "]"));
			Server.QueueReply("getgameconstants.php", "{\"oddsInfo\":{\"spinsOddsList\":[{\"oddsType\":\"RegularSpinsOdds\",\"maxSpinsDuration\":0,\"probabilitiesArray\":[" + probabilities
				+ "]}]},\"addedsymbols\":[{},{},{},{},{}],\"sideExperiences\":[" + sideExperience + "],\"odds_id\":\"side\"}");
		}

		protected string OddsId()
		{
			return SlotTest.OddsId(service);
		}

		protected SpinResult Spin()
		{
			return (SpinResult)service.spin(Bet, (int)settings.NUMBER_OF_LINES, null);
		}

		protected static T Data<T>(SpinResult result) where T : class, ISideExperienceResultData
		{
			return result.resultSet.GetSideExperiencesResultData().OfType<T>().FirstOrDefault();
		}

		protected static string[] Column(SpinResult result, int reel)
		{
			return result.resultSet.actualSymbols[reel].Select(s => s.itemIdentifier).ToArray();
		}
	}

	public class WildSideExperienceTests : SideExperienceTest
	{
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N4 = SYMBOLS.NORMAL_4, N5 = SYMBOLS.NORMAL_5, N8 = SYMBOLS.NORMAL_8, W = SYMBOLS.WILD, S = SYMBOLS.SCATTER;

		[Fact]
		public void ExpandedWildFillsItsReelAndTurnsWildsOnOtherReelsNormal()
		{
			Load("SIDE_EXPANDED_WILD", N1, W, N2, N3, W);

			SpinResult result = Spin();

			Assert.All(result.resultSet.actualSymbols[1], s => Assert.Equal(10, s.symbolIdentifier));
			Assert.All(Column(result, 1), id => Assert.Equal("WILD", id));
			Assert.DoesNotContain(result.resultSet.actualSymbols[4], s => s.symbolIdentifier == 10);
			Assert.NotNull(Data<WildExpandedSideExperienceResultData>(result));
		}

		[Fact]
		public void SymbolsToWildTurnsTheChosenSymbolWild()
		{
			Load("SIDE_SYMBOLS_TO_WILD", N2, N2, N2, N1, N3);

			SpinResult result = Spin();

			for (int reel = 0; reel < 3; reel++)
				Assert.All(result.resultSet.actualSymbols[reel], s =>
				{
					Assert.Equal("WILD", s.itemIdentifier);
					Assert.Equal((int)SYMBOLS.NORMAL_2, s.sideExperiences.OfType<SymbolsToWildSideExperienceSymbolData>().Single().preSymbolType);
				});
			Assert.DoesNotContain(result.resultSet.actualSymbols.SelectMany(c => c), s => s.itemIdentifier == "NORMAL_2");
			Assert.Equal("NORMAL_2", Data<SymbolsToWildSideExperienceResultData>(result).sharedSymbolTag);
		}

		[Fact]
		public void WildMultiplierMultipliesTheWinByEachWildsFactorAndPaysIt()
		{
			Load("SIDE_WILD_MULTIPLIER", W, N1, N1, N2, N3);
			long balance = player.getBalance();

			SpinResult result = Spin();

			// One wild (one special per reel) drawing x3: the extra two times the line wins is paid on top.
			long lineWins = result.winAmount - result.sideExperincesWins;
			Assert.True(lineWins > 0);
			Assert.Equal(2 * lineWins, result.sideExperincesWins);
			Assert.Equal(3, result.resultSet.actualSymbols.SelectMany(c => c).Single(s => s.symbolIdentifier == 10)
				.sideExperiences.OfType<WildMultiplierSideExperienceSymbolData>().Single().multiplier);
			Assert.Equal(balance - Bet * 25 + result.winAmount, player.getBalance());
		}

		[Fact]
		public void WildLineWinMultiplierPaysTheExtraOfEachLineThroughAWild()
		{
			Load("SIDE_WILD_LINE_MULTIPLIER", W, N1, N1, N2, N3);
			long balance = player.getBalance();

			SpinResult result = Spin();

			// The wild (reel 0, row 0) is WILD x3 in the list: only the lines through it pay twice their win on top.
			long throughWild = result.lineWinsList.Where(w => w.winningSymbols.Contains(new Vector2(0, 0))).Sum(w => w.winAmount);
			Assert.True(throughWild > 0 && throughWild < result.winAmount - result.sideExperincesWins);
			Assert.Equal(2 * throughWild, result.sideExperincesWins);
			Assert.Equal(2 * throughWild, Data<WildWinLineMultiplierSideExperienceResultData>(result).WinAmount);
			Assert.Equal(balance - Bet * 25 + result.winAmount, player.getBalance());
		}

		[Fact]
		public void MirrorReelsCopiesTheLeftReelsOntoTheRightAndPutsATallWildInTheMiddle()
		{
			Load("SIDE_MIRROR_REELS", N1, N1, N3, N4, N5);

			SpinResult result = Spin();

			Assert.Equal(Column(result, 0), Column(result, 4));
			Assert.Equal(Column(result, 1), Column(result, 3));
			Assert.All(result.resultSet.actualSymbols[2], s => Assert.Equal(10, s.symbolIdentifier));
			Assert.All(Column(result, 2), id => Assert.Equal("TALL_WILD", id));
			Assert.Contains(result.lineWinsList, w => w.winningSymbols.Count == 5);
		}

		// Side experiences that turn ordinary cells into wilds before the calculation, each keeping the cell's
		// symbol in its side data: how many wilds the settings (or, for Genie, the server's odds) ask for.
		public static TheoryData<string, string, int, Func<ResultSymbolData, string>> WildsPlaced = new TheoryData<string, string, int, Func<ResultSymbolData, string>>
		{
			// The genie's odds come from the server: always, no cooldown, 2 wilds (max is exclusive); only on a losing spin.
			{ "SIDE_GENIE", "{\"type\":\"GENIE_SIDE_EXPERIENCE\",\"spinsCoolDown\":0,\"ExperienceDisplayOdds\":1,\"minNumOfWildsToChange\":2,\"maxNumOfWildsToChange\":3}", 2,
				s => s.sideExperiences.OfType<GenieSideExperienceSymbolData>().Single().m_origItemIdentifier },
			{ "SIDE_MATCH_ANY", null, 3, s => s.sideExperiences.OfType<MatchAnySideExperienceSymbolData>().Single().origItemIdentifier },
			{ "SIDE_WILD_DRAGON", null, 15, s => s.sideExperiences.OfType<WildDragonSideExperienceSymbolData>().Single().origItemIdentifier },
			{ "SIDE_JUMPING_WILDS", null, 4, s => s.sideExperiences.OfType<JumpingWildsSideExperienceSymbolData>().Single().preItemIdentifier },
		};

		[Theory, MemberData(nameof(WildsPlaced))]
		public void SideExperiencePlacesItsWildsOverOrdinarySymbols(string tag, string serverOdds, int wilds, Func<ResultSymbolData, string> original)
		{
			SYMBOLS[] reels = { N1, N2, N3, N4, N5 };
			if (serverOdds != null)
				ServerOdds(reels, serverOdds);
			Load(tag, reels);
			if (serverOdds != null)
				Assert.True(InboxPromotionTests.RunUntilAnswered(() => OddsId() == "side"));

			SpinResult result = Spin();

			var cells = result.resultSet.actualSymbols.SelectMany((column, reel) => column.Select(s => (reel, s))).ToList();
			Assert.Equal(wilds, cells.Count(c => c.s.itemIdentifier == "WILD"));
			Assert.All(cells, c =>
			{
				string drawn = reels[c.reel].ToString();
				if (c.s.itemIdentifier == "WILD")
				{
					Assert.Equal(10, c.s.symbolIdentifier);
					Assert.Equal(drawn, original(c.s));
				}
				else
					Assert.Equal(drawn, c.s.itemIdentifier);
			});
		}

		[Fact]
		public void AllWaysWildTurnsOneWeightedReelWild()
		{
			Load("SIDE_ALL_WAYS_WILD", N1, N2, N3, N4, N5);

			SpinResult result = Spin();

			// The default reel weights {0, 4, 7, 10, 0} pick one of the middle reels.
			int[] wildReels = Enumerable.Range(0, 5).Where(r => result.resultSet.actualSymbols[r].All(s => s.symbolIdentifier == 10)).ToArray();
			int reel = Assert.Single(wildReels);
			Assert.InRange(reel, 1, 3);
			Assert.All(result.resultSet.actualSymbols[reel], s =>
			{
				Assert.Equal("ALLWAYSWILD", s.itemIdentifier);
				Assert.Single(s.sideExperiences.OfType<AllWaysWildSideExperienceSymbolData>());
			});
		}

		[Fact]
		public void WildPathTurnsTheCellsOnEachPathSymbolsWalkWild()
		{
			Load("SIDE_WILD_PATH", N1, N2, N5, N3, N4);

			SpinResult result = Spin();

			// Every NORMAL_5 walks one way to the edge; the ordinary cells on its walk turn wild.
			var walks = result.resultSet.actualSymbols[2].Select(s => s.sideExperiences.OfType<WildPathSideExperienceSymbolData>().Single()).ToList();
			Assert.All(Column(result, 2), id => Assert.Equal("NORMAL_5", id));
			Assert.All(walks, w => Assert.True(w.isWildPathSymbol));
			var onWalks = walks.SelectMany(w => w.wildSwapVectorShouldSwap.Values).Where(p => p.shouldTransformToWild)
				.Select(p => ((int)p.columnAndRow.x, (int)p.columnAndRow.y)).Distinct().OrderBy(c => c).ToList();
			var wild = Enumerable.Range(0, 5).SelectMany(c => Enumerable.Range(0, 3).Where(r => result.resultSet.actualSymbols[c][r].itemIdentifier == "WILD").Select(r => (c, r))).ToList();
			Assert.NotEmpty(wild);
			Assert.Equal(onWalks, wild);
			Assert.All(wild, c => Assert.Equal(10, result.resultSet.actualSymbols[c.c][c.r].symbolIdentifier));
		}

		[Fact]
		public void OnReelsWildMarksTheTopOfEveryReelDuringFreeSpinsOnly()
		{
			Load("SIDE_ON_REELS_WILD", S, S, S, N2, N3);

			SpinResult paid = Spin();
			Assert.True(paid.hasScatter);
			Assert.DoesNotContain(paid.resultSet.actualSymbols.SelectMany(c => c), s => s.sideExperiences.OfType<OnReelsWildSymbolData>().Any());

			SpinResult free = Spin();
			Assert.True(free.isFreeSpin);
			for (int reel = 0; reel < 5; reel++)
				Assert.Single(free.resultSet.actualSymbols[reel][0].sideExperiences.OfType<OnReelsWildSymbolData>());
		}

		[Fact]
		public void OnReelsWildStampsOnlyTheWildsOnTheMachinesReels()
		{
			MelriRia.Example.FirstScene.Build();
			MachineSettings prefab = Resources.Load<GameObject>(MelriRia.Example.FirstScene.MACHINE + "/" + MachineSettings.PREFAB_NAME).GetComponent<MachineSettings>();
			SlotTest.SetReels(prefab.symbolOddsTable, new[] { W, N1, N2, N3, N4 });
			EngineLoop.RunSeconds(3f);
			MelriRia.Example.FirstScene.OpenMachine();
			MachineView view = UnityEngine.Object.FindObjectOfType<MachineView>();
			ISpinResult spun = null;
			view.onSpinStart += r => spun = r;
			MelriRia.Example.FirstScene.Spin();

			// The director as the spin director builds it on the machine's reels, once the reels show the spin.
			OnReelsWildWin win = (OnReelsWildWin)new OnReelsWildDirector(view.getReelSystem()).getExperienceWinForPosition(spun, SideExperienceWinPosition.AFTER_SCATTER_DISPLAY);
			int wilds = spun.resultSet.actualSymbols.SelectMany(c => c).Count(s => s.symbolIdentifier == (int)W);
			Assert.InRange(wilds, 1, 3);
			Assert.Equal(wilds, win.getSymbolsSideExperienceData().Count);
			Assert.All(win.getSymbolsSideExperienceData(), d => Assert.Equal((int)W, d.Symbol.symbolIndex));
		}

		[Fact]
		public void TornadoMakesTheCentreWildAndALoneNormal1ShufflesTheGridOnAFollowUpSpin()
		{
			// The scatter reel holds one SCATTER over NORMAL_1s; the centre (reel 2, row 2) turns wild, leaving one NORMAL_1.
			Load("SIDE_TORNADO", N2, N3, S, N3, N2);
			AdditionalOdds("TORNADO_FOLLOW_UP_ODDS");

			SpinResult first = Spin();
			Assert.Equal("WILD", first.resultSet.actualSymbols[2][2].itemIdentifier);
			Assert.Equal("NORMAL_1", first.resultSet.actualSymbols[2][2].sideExperiences.OfType<TornadoSlotsMiddleSymbolData>().Single().originalItemIdentifier);
			Assert.Equal(1, first.resultSet.actualSymbols.SelectMany(c => c).Count(s => s.itemIdentifier == "NORMAL_1"));
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			string[] before = Others(first);

			// The whirlwind spin deals the previous grid's other cells again, shuffled, around the wild centre.
			SpinResult whirl = Spin();
			Assert.Equal("WILD", whirl.resultSet.actualSymbols[2][2].itemIdentifier);
			Assert.Equal(before.OrderBy(id => id), Others(whirl).OrderBy(id => id));
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
		}

		static string[] Others(SpinResult result)
		{
			return result.resultSet.actualSymbols.SelectMany((c, reel) => c.Where((s, row) => reel != 2 || row != 2)).Select(s => s.itemIdentifier).ToArray();
		}

		[Fact]
		public void ConsecutiveWinsTurnsItsSymbolWildOnceTheStreakReachesItsNumberOfWins()
		{
			Load("SIDE_CONSECUTIVE_WINS", N1, N1, N1, N2, N3);
			AdditionalOdds("NORMAL_2_odds_table");

			SpinResult first = Spin();
			Assert.Equal(1, Data<ConsecutiveWinsSideExperienceResultData>(first).WinningStreak);
			Assert.All(Column(first, 3), id => Assert.Equal("NORMAL_2", id));

			// After one win NORMAL_2 (numberOfWins 1) is wild: the NORMAL_1 lines run to four.
			SpinResult second = Spin();
			Assert.Equal(2, Data<ConsecutiveWinsSideExperienceResultData>(second).WinningStreak);
			Assert.All(second.resultSet.actualSymbols[3], s => Assert.Equal(10, s.symbolIdentifier));
			Assert.Contains(second.lineWinsList, w => w.winningSymbols.Count == 4);
		}

		[Fact]
		public void TeslaChargesOnEachNormal8AndSpendsTheChargeOnAWildInTheCascadeMachine()
		{
			Load("SIDE_TESLA", N8, N2, N3, N4, N5);
			CascadingSpinService cascading = new CascadingSpinService(settings, new MachineData(settings.MACHINE_TAG));
			cascading.setPlayer(player);

			ISpinResult spun = cascading.spin(Bet, (int)settings.NUMBER_OF_LINES, null);

			// Three NORMAL_8 charge three sparks, and a charge under 10 turns one ordinary cell wild.
			var cells = spun.resultSet.actualSymbols.SelectMany(c => c).ToList();
			Assert.Equal(3, cells.Count(s => s.sideExperiences.OfType<TeslaSideExperienceSymbolData>().Any(d => d.shouldShootParticles)));
			ResultSymbolData wild = Assert.Single(cells, s => s.itemIdentifier == "WILD");
			TeslaSideExperienceSymbolData data = wild.sideExperiences.OfType<TeslaSideExperienceSymbolData>().Single();
			Assert.True(data.shouldTurnWild);
			Assert.StartsWith("NORMAL_", data.originalItemIdentifier);
		}

		[Fact]
		public void DragonChiliCascadesTheWholeColumnOfAJackpotInTheBottomRowOnASpinWithoutLineWins()
		{
			// 6 reels of 5 rows; reel 0 all JACKPOT, the others ordinary symbols that make no line.
			Load("SIDE_DRAGON_CHILI", SYMBOLS.JACKPOT, N2, N3, N4, N5, N8);
			CascadingSpinService cascading = new CascadingSpinService(settings, new MachineData(settings.MACHINE_TAG));
			cascading.setPlayer(player);
			long balance = player.getBalance();

			CascadingSpinResult first = (CascadingSpinResult)cascading.spin(Bet, (int)settings.NUMBER_OF_LINES, null);
			Assert.Empty(first.lineWinsList);
			Assert.True(first.hasCascade);
			DragonChiliSideExperienceData data = first.resultSet.GetSideExperiencesResultData().OfType<DragonChiliSideExperienceData>().Single();
			Assert.False(data.useBigDragon);
			var pattern = Assert.Single(data.cascadePatterns);
			Assert.Equal(Enumerable.Range(0, 5).Select(row => (0, row)).OrderBy(c => c), pattern.Select(p => (p.x, p.y)).OrderBy(c => c));
			Assert.Equal(balance - Bet * 25 + first.winAmount, player.getBalance());
			balance = player.getBalance();

			// The cascade step clears that column and refills it; the other reels stay, and nothing is charged.
			CascadingSpinResult next = (CascadingSpinResult)cascading.spin(Bet, (int)settings.NUMBER_OF_LINES, null);
			Assert.Equal(Enumerable.Range(0, 5).Select(row => new Vector2(0, row)), next.resultSet.GetSideExperiencesResultData().OfType<CascadeSideExperienceData>().Single().symbolsToCascade.OrderBy(v => v.y));
			for (int reel = 1; reel < 6; reel++)
				Assert.Equal(first.resultSet.actualSymbols[reel].Select(s => s.itemIdentifier), next.resultSet.actualSymbols[reel].Select(s => s.itemIdentifier));
			Assert.Equal(balance + next.winAmount, player.getBalance());
		}

		[Fact]
		public void DragonChiliBigDragonStaysUpThroughTheFreeSpinsAndLeavesWhenTheyEnd()
		{
			Load("SIDE_DRAGON_CHILI", S, S, S, N2, N3, N4);
			SlotTest.SetReels(settings.freeSpinSymbolOddsTable, new[] { N5, N8, N2, N3, N4, N5 });
			CascadingSpinService cascading = new CascadingSpinService(settings, new MachineData(settings.MACHINE_TAG));
			cascading.setPlayer(player);
			GameObject machine = new GameObject("machine");
			machine.SetActive(false);
			DragonChiliAnimator animator = machine.AddComponent<DragonChiliAnimator>();
			animator.reelsBackground = new GameObject("background");
			animator.warnningSign = new GameObject("warning");
			animator.warnningSign.AddComponent<SpriteRenderer>();
			GameObject bigDragon = new GameObject("bigDragon");
			bigDragon.transform.SetParent(machine.transform);
			animator.bigDragon = bigDragon.AddComponent<DragonChiliBabyDragon>();
			animator.bigDragon.flameObject = new GameObject("flame");
			DragonChiliDisplayer displayer = machine.AddComponent<DragonChiliDisplayer>();
			displayer.dragonChiliAnimator = animator;
			machine.SetActive(true);
			DragonChiliDirector director = new DragonChiliDirector();

			// Each spin as the spin director and Machine.spinEnded take it: the scatter spin brings the big dragon in, 15 free spins follow.
			bool exited = false;
			for (int spin = 0; spin < 20 && !exited; spin++)
			{
				ISpinResult result = cascading.spin(Bet, (int)settings.NUMBER_OF_LINES, null);
				foreach (SideExperienceWinPosition position in new[] { SideExperienceWinPosition.AFTER_SCATTER_DISPLAY, SideExperienceWinPosition.BEFORE_SPIN_END })
				{
					IWin win = director.getExperienceWinForPosition(result, position);
					if (win != null)
						displayer.DisplaySideExperience(win, false, amount => { });
					exited |= win != null && ((DragonChiliSideExperienceWin)win).SwitchToNormalAnim;
				}
				EngineLoop.RunSeconds(4f);
				if (spin == 0)
					Assert.Equal(250f, animator.bigDragon.transform.position.y, 1f);
				displayer.DisplaySideExperienceOnSpinEnd();
			}

			// The free spins' end takes the big dragon back down.
			Assert.True(exited);
			Assert.Equal(0f, animator.bigDragon.transform.position.y, 1f);
		}
	}
}
