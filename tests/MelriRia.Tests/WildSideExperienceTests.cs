using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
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

		static string SourceFolder([CallerFilePath] string file = null)
		{
			return Path.GetDirectoryName(file);
		}

		/// <summary>reels[i] is the only symbol drawn on reel i (a reel whose special symbol hit its limit gets NORMAL_1).</summary>
		protected void Load(string tag, params SYMBOLS[] reels)
		{
			new GameObject("GameConfig").AddComponent<GameConfig>();
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			AppSettingsManager.Init();
			string resources = EngineLoop.ResourcesFolder;
			EngineLoop.ResourcesFolder = Path.Combine(SourceFolder(), "Data", "side");
			GameObject go = new GameObject(MachineSettings.PREFAB_NAME);
			go.SetActive(false);
			settings = go.AddComponent<MachineSettings>();
			settings.MACHINE_TAG = tag;
			try { settings.Deserialize(); }
			finally { EngineLoop.ResourcesFolder = resources; }
			settings.symbolOddsTable.useSymbolOddsTable = true;
			for (int i = 0; i < reels.Length; i++)
				Array.Find(settings.symbolOddsTable.table, row => row.symbol == reels[i]).odds[i] = 1;
			go.SetActive(true);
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
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N4 = SYMBOLS.NORMAL_4, N5 = SYMBOLS.NORMAL_5, W = SYMBOLS.WILD;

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
	}
}
