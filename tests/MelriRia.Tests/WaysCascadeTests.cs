using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	public class WaysCascadeTests : SlotTest
	{
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, SC = SYMBOLS.SCATTER;

		// Ways = product of the matching cells on each reel from the first; a scatter reel holds one
		// scatter over two NORMAL_1.
		[Theory]
		[InlineData(new[] { N1, N1, N1, N2, N2 }, 3 * 3 * 3 * 50)]        // NORMAL_1 x3 pays 50
		[InlineData(new[] { N1, SC, N1, N1, N2 }, 3 * 2 * 3 * 3 * 200)]   // NORMAL_1 x4 pays 200
		[InlineData(new[] { N2, N1, N1, N1, N1 }, 0)]                     // not on the first reel
		public void WaysMachinePaysEveryWayOfTheRunFromTheFirstReel(SYMBOLS[] reels, long perBet)
		{
			Load("SLOT_WAYS", reels);
			Assert.Equal(perBet * Bet, Spin().winAmount);
		}

		// Runs of at least MIN_MATCH along rows and columns; every cell of a run pays its symbol's
		// multiplier (NORMAL_1: 2, NORMAL_2: 1).
		[Theory]
		[InlineData(new[] { N1, N1, N1, N2, N2 }, 8, 42)]   // 5 columns (9x2 + 6x1) + 3 rows of 3 NORMAL_1 (9x2)
		[InlineData(new[] { N1, N1, N2, N2, N1 }, 5, 24)]   // the rows hold no run of 3
		public void MatchAnyMachinePaysRunsAlongRowsAndColumns(SYMBOLS[] reels, int runs, long perBet)
		{
			Load("SLOT_MATCH_ANY", reels, s =>
			{
				s.payTableData.useTableData = true;
				s.payTableData.data = new[]
				{
					new SymbolPayData(N1, new[] { 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER),
					new SymbolPayData(N1, new[] { 3 }, PayTableValue.PayTableValueType.MIN_MATCH),
					new SymbolPayData(N2, new[] { 1 }, PayTableValue.PayTableValueType.BET_MULTIPLIER),
					new SymbolPayData(N2, new[] { 3 }, PayTableValue.PayTableValueType.MIN_MATCH),
				};
			});
			ISpinResult result = Spin();
			Assert.Equal(runs, result.lineWinsList.Count);
			Assert.Equal(perBet * Bet, result.winAmount);
		}

		[Fact]
		public void CascadeCollapsesTheWinsRefillsAndPaysEachStepUntilNoWinIsLeft()
		{
			Load("SLOT_CASCADE", new SYMBOLS[0], FourSymbols);
			Assert.IsType<CascadingSpinService>(service);

			for (int attempt = 0; attempt < 200; attempt++)
			{
				long balance = player.getBalance();
				List<long> stepWins = new List<long>();
				CascadingSpinResult step = (CascadingSpinResult)Spin();
				string[][] before = Ids(step);
				HashSet<Vector2> won = new HashSet<Vector2>(step.lineWinsList.SelectMany(w => w.winningSymbols));
				while (step.hasCascade)
				{
					Assert.True(step.winAmount > 0);
					Assert.Equal(BIG_WIN_TYPE.NONE, step.bigWinType);
					Assert.False(step.isLastInSequence);
					stepWins.Add(step.winAmount);
					step = (CascadingSpinResult)Spin();
					if (stepWins.Count == 1)
					{
						// The survivors of the first step keep their order at the bottom of each reel.
						string[][] after = Ids(step);
						for (int c = 0; c < before.Length; c++)
						{
							string[] kept = before[c].Where((id, r) => !won.Contains(new Vector2(c, r))).ToArray();
							Assert.Equal(kept, after[c].Skip(after[c].Length - kept.Length));
						}
					}
				}
				Assert.True(step.isLastInSequence);
				if (stepWins.Count < 2)
					continue;
				Assert.Equal(stepWins.Sum() + step.lineWinAmount, step.winAmount);
				Assert.Equal(balance - 50 + step.winAmount, player.getBalance());
				return;
			}
			Assert.Fail("no cascade of two paying steps in 200 spins");
		}

		/// <summary>Every reel draws NORMAL_1 to NORMAL_4 alike, so that cascades of several steps come often.</summary>
		static void FourSymbols(MachineSettings s)
		{
			foreach (SYMBOLS symbol in new[] { N1, N2, SYMBOLS.NORMAL_3, SYMBOLS.NORMAL_4 })
				System.Array.Find(s.symbolOddsTable.table, row => row.symbol == symbol).odds = new[] { 1, 1, 1, 1, 1, 0 };
		}

		/// <summary>
		/// The cascade machine in the running program (the start's machine built from Data/slots/SLOT_CASCADE):
		/// one click of spin runs every step on the reels through CascadingSpinDirector and CascadingSpinAnimator,
		/// and each step pays the balance as it is shown.
		/// </summary>
		[Fact]
		public void CascadeMachineShowsEachStepOnItsReelsAndPaysItAsShown()
		{
			const string tag = "SLOT_CASCADE";
			MelriRia.Example.FirstScene.Build(System.IO.Path.Combine(TestsFolder(), "Data", "slots", tag));
			MachineSettings prefab = Resources.Load<GameObject>(tag + "/" + MachineSettings.PREFAB_NAME).GetComponent<MachineSettings>();
			SetReels(prefab.symbolOddsTable, new SYMBOLS[0]);
			FourSymbols(prefab);
			Prefab(tag + "/smokePuff");
			foreach (string clip in new[] { "cascade_hit", "collapse_sound" })
				EngineLoop.RegisterPrefab(tag + "/" + clip, new AudioClip { name = clip });
			EngineLoop.RunSeconds(3f);
			MelriRia.Example.FirstScene.OpenMachine();
			MachineView view = Object.FindObjectOfType<MachineView>();
			Player player = InboxPromotionTests.AppPlayer();
			var steps = new List<(CascadingSpinResult result, long balance)>();
			view.onSpinStart += r => steps.Add(((CascadingSpinResult)r, player.getBalance()));

			for (int attempt = 0; attempt < 100; attempt++)
			{
				steps.Clear();
				MelriRia.Example.FirstScene.Spin();
				Assert.Empty(EngineLoop.Exceptions);
				Assert.True(steps.Last().result.isLastInSequence);
				Assert.All(steps.Take(steps.Count - 1), s => Assert.True(s.result.hasCascade && !s.result.isLastInSequence));
				if (steps.Count < 3)
					continue;
				// Each step after the first was paid its own line win when it came on the reels.
				for (int k = 1; k < steps.Count; k++)
					Assert.Equal(steps[k - 1].balance + steps[k].result.lineWinAmount, steps[k].balance);
				Assert.Equal(steps.Last().balance, player.getBalance());
				Assert.Equal(steps.Take(steps.Count - 1).Sum(s => s.result.winAmount) + steps.Last().result.lineWinAmount, steps.Last().result.winAmount);
				// The reels show the last step's symbols.
				ReelSystem reels = view.getReelSystem();
				string[][] shown = reels.reelsList.Select(r => r.symbolList.Select(s => ((SYMBOLS)s.symbolIndex).ToString()).ToArray()).ToArray();
				Assert.Equal(Ids(steps.Last().result), shown);
				Assert.All(reels.reelsList.SelectMany(r => r.symbolList), s => Assert.True(s.gameObject.activeSelf));
				return;
			}
			Assert.Fail("no cascade of two paying steps in 100 spins");
		}

		static string[][] Ids(ISpinResult result)
		{
			return result.resultSet.actualSymbols.Select(c => c.Select(s => s.itemIdentifier).ToArray()).ToArray();
		}
	}
}
