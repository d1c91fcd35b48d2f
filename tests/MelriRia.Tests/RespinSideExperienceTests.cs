using System.Linq;
using MelriRia;
using Xunit;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	public class RespinSideExperienceTests : SideExperienceTest
	{
		const SYMBOLS N1 = SYMBOLS.NORMAL_1, N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N4 = SYMBOLS.NORMAL_4, N5 = SYMBOLS.NORMAL_5, S = SYMBOLS.SCATTER;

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
	}
}
