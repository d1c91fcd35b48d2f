using System.Linq;
using MelriRia;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	public class MeterSideExperienceTests : SideExperienceTest
	{
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N4 = SYMBOLS.NORMAL_4, N5 = SYMBOLS.NORMAL_5;

		/// <summary>Spins until a result carries T (at most max spins); returns it and counts the spins.</summary>
		SpinResult SpinUntil<T>(int max, ref int spins) where T : class, ISideExperienceResultData
		{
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
			SpinResult first = Spin();
			SymbolSideExperienceData bar = Data<SymbolSideBarSideExperienceResultData>(first).data;
			Assert.Equal("NORMAL_2", bar.symbolToCollect);
			Assert.Equal(75, bar.currentReward);
			Assert.Equal(0, first.sideExperincesWins);
			Spin();

			Reload();
			long balance = player.getBalance();
			SpinResult last = Spin();

			Assert.Equal(225, last.sideExperincesWins);
			Assert.Equal(1f, Data<SymbolSideBarSideExperienceResultData>(last).data.progress);
			Assert.Equal(balance - Bet * 25 + last.winAmount, player.getBalance());
			// Paid and started again from nothing.
			Assert.Equal(75, Data<SymbolSideBarSideExperienceResultData>(Spin()).data.currentReward);
		}

		[Fact]
		public void PuzzleGathersTenPiecesOverSpinsAndPaysAShareOfTheBetsMade()
		{
			Load("SIDE_PUZZLE", N1, N2, N3, N4, N5);
			int spins = 0;
			SpinResult done = SpinUntil<PuzzleSideExperienceResultData>(1000, ref spins);

			Assert.NotNull(done);
			long reward = (long)(spins * Bet * 25 * 0.01f);
			Assert.Equal(reward, Data<PuzzleSideExperienceResultData>(done).reward);
			Assert.Equal(reward, done.sideExperincesWins);

			// The next puzzle starts from nothing.
			SpinResult next = Spin();
			Assert.Null(Data<PuzzleSideExperienceResultData>(next));
			Assert.Equal(0, next.sideExperincesWins);
		}

		[Fact]
		public void CoinRainPaysThreeTimesTheSpinsTotalBet()
		{
			Load("SIDE_COIN_RAIN", N1, N2, N3, N4, N5);
			int spins = 0;
			SpinResult rain = SpinUntil<CoinRainSideExperienceResultData>(3000, ref spins);

			Assert.NotNull(rain);
			Assert.Equal(750, Data<CoinRainSideExperienceResultData>(rain).winAmount);
			Assert.Equal(750, rain.sideExperincesWins);
		}
	}
}
