/*
 * Tests slot features by loading a machine with a fixed row of symbols through Load and R,
 * spinning through the slot service, and comparing the spin result with the player's balance. The
 * features covered are scatter free spins, the bonus game, jackpots counted by symbol, the flying
 * sack, and big-win tiers. The assertions only agree with each other when Bet is 10, so the total
 * bet taken by a paid spin is 5 × Bet = 50.
 */
using System.Linq;
using MelriRia;
using Xunit;
using static MelriRia.Example.FirstScene;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	public class FreeSpinBonusTests : SlotTest
	{
		/// <summary>
		/// Short symbol aliases let each reel row be written on one line.
		/// </summary>
		const SYMBOLS N2 = SYMBOLS.NORMAL_2, N3 = SYMBOLS.NORMAL_3, N7 = SYMBOLS.NORMAL_7, N8 = SYMBOLS.NORMAL_8;
		const SYMBOLS SC = SYMBOLS.SCATTER, B = SYMBOLS.BONUS, J = SYMBOLS.JACKPOT;

		[Fact]
		public void ThreeScattersAwardFreeSpinsThatAreCountedDownRetriggeredAndPaidWithoutABet()
		{
			// No free-spin odds table: free spins draw the same scatters again. The settings give no
			// experience during free spins.
			Load("SLOT_FEATURES", R(SC, SC, SC, N2, N2));
			long balance = player.getBalance();

			ISpinResult paid = Spin();
			Assert.True(paid.hasScatter);
			Assert.Equal(5, paid.freeSpins);
			Assert.Equal(5, service.getCurrentFreeSpins());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN, service.hasFollowUpSpin());
			// A paid spin takes the total bet of 50 and adds its win.
			Assert.Equal(balance - 50 + paid.winAmount, player.getBalance());

			balance = player.getBalance();
			long score = player.getScore();
			ISpinResult free = Spin();
			// The cast is needed because isFreeSpin is read from SpinResult, not from ISpinResult.
			Assert.True(((SpinResult)free).isFreeSpin);
			Assert.True(free.winAmount > 0);
			// No bet is taken on a free spin, so the balance rises by exactly the win.
			Assert.Equal(balance + free.winAmount, player.getBalance());
			Assert.Equal(score, player.getScore());
			// Worked count: 5 free spins are awarded, this spin uses one, and its three scatters
			// award 5 more, giving 9.
			Assert.Equal(5 - 1 + 5, service.getCurrentFreeSpins());
			// LastWinAmount adds up the paid spin's win and the free spin's win.
			Assert.Equal(paid.winAmount + free.winAmount, service.LastWinAmount);
		}

		[Fact]
		public void BonusSymbolsStartTheBonusThatPaysScoreTimesMultiplierTimesBet()
		{
			Load("SLOT_FEATURES", R(B, B, B, B, B));
			ISpinResult result = Spin();
			Assert.True(result.hasBonus);
			Assert.Equal(3, result.bonusResult.bonusMultiplier);   // five bonus symbols
			Assert.InRange(result.bonusResult.bonusScore, 75, 625);
			long balance = player.getBalance(), win = result.winAmount;

			// Ending the pending bonus with score 40 pays 40 × multiplier 3 × Bet 10 = 1200, both
			// into the balance and into the spin's win.
			ISpinResult ended = service.addBonusToSpinResult(40);
			Assert.Equal(40 * 3 * Bet, ended.bonusResult.bonusWin);
			Assert.Equal(balance + 1200, player.getBalance());
			Assert.Equal(win + 1200, ended.winAmount);

			service.addBonusToSpinResult(40);   // no bonus pending any more: nothing paid
			Assert.Equal(balance + 1200, player.getBalance());
		}

		[Theory]
		[InlineData(3, 0)]
		[InlineData(4, MachineData.INITIAL_DEFAULT_JACKPOT / 2)]
		[InlineData(5, MachineData.INITIAL_DEFAULT_JACKPOT)]
		public void JackpotSymbolsPayTheMachineJackpotByTheirCount(int jackpots, long win)
		{
			// The first `jackpots` reels become jackpot symbols and the rest stay N3. Three
			// jackpots pay 0, four pay half of INITIAL_DEFAULT_JACKPOT, and five pay all of it.
			SYMBOLS[] reels = { N3, N3, N3, N3, N3 };
			for (int i = 0; i < jackpots; i++)
				reels[i] = J;
			Load("SLOT_FEATURES", reels);
			long balance = player.getBalance();

			ISpinResult result = Spin();

			Assert.Equal(win > 0, result.hasJackpot);
			Assert.Equal(win, result.jackpotWin);
			// The jackpot is the part of winAmount that does not come from line wins.
			Assert.Equal(win, result.winAmount - result.lineWinsList.Sum(w => w.winAmount));
			Assert.Equal(balance - 50 + result.winAmount, player.getBalance());
		}

		[Fact]
		public void CaughtFlyingSackPaysItsMultipleOfTheTotalBetAndAMissedOnePaysNothing()
		{
			Load("SLOT_SACK", R(N3, N2, N3, N2, N3));

			ISpinResult result = Spin();
			Assert.Equal(SackWinType.SMALL, result.sackWinType);
			// The small sack pays 4 × total bet: 4 × 5 × 10 = 200.
			Assert.Equal(4 * 5 * Bet, result.flyingSackWinAmount);
			long balance = player.getBalance();
			// Passing true (caught) pays the amount into the balance and makes it the result's
			// win.
			result = service.addFlyingSackToSpinResult(true, result.flyingSackWinAmount);
			Assert.Equal(balance + 200, player.getBalance());
			Assert.Equal(200, result.winAmount);

			Spin();
			balance = player.getBalance();
			// A missed sack pays nothing, even when an amount of 200 is passed.
			service.addFlyingSackToSpinResult(false, 200);
			Assert.Equal(balance, player.getBalance());
		}

		/// <summary>
		/// The flying sack's screen as Machine.showFlyingSack opens it; the sack is tapped at once, before its first hop:
		/// the coin flies to the win, the screen closes and Machine.onFlyingSackEnd pays the sack's win.
		/// </summary>
		[Fact]
		public void FlyingSackTappedBeforeItsFirstHopClosesItsScreenAndPaysItsWin()
		{
			Load("SLOT_SACK", R(N3, N2, N3, N2, N3));
			ISpinResult result = Spin();
			long balance = player.getBalance();
			// Exceptions from the spin are cleared, so the check at the end only sees those raised
			// by the screen.
			UnityEngine.EngineLoop.Exceptions.Clear();
			CardHost.Sound();
			// Tagged MainCamera so that Camera.main finds it.
			new UnityEngine.GameObject("camera") { tag = "MainCamera" }.AddComponent<UnityEngine.Camera>();
			// The prefab is wired field by field. The close button is the sack itself, with the
			// coin and sprite as its children, and a three-node path for the coin.
			UnityEngine.GameObject prefab = Prefab("flyingSackScreen", typeof(UnityEngine.BoxCollider), typeof(Screen), typeof(FlyingSackScreen));
			FlyingSackScreen sack = prefab.GetComponent<FlyingSackScreen>();
			sack.m_CloseButton = Child<tk2dUIItem>(prefab, "sack");
			sack.m_SackObject = sack.m_CloseButton.gameObject;
			sack.m_SackSprite = Child<UnityEngine.SpriteRenderer>(sack.m_SackObject, "sprite");
			sack.m_CoinObject = Child<UnityEngine.Transform>(sack.m_SackObject, "coin").gameObject;
			sack.m_CoinPath = Child<GoDummyPath>(prefab, "path");
			sack.m_CoinPath.nodes.AddRange(new[] { UnityEngine.Vector3.zero, UnityEngine.Vector3.up, UnityEngine.Vector3.right });
			sack.m_Particle = Child<UnityEngine.ParticleSystem>(prefab, "particles");
			sack.m_DarkLayerSprite = Child<UnityEngine.SpriteRenderer>(prefab, "dark");
			sack.m_instructionsScreen = Child<UnityEngine.Transform>(prefab, "instructions").gameObject;
			sack.scoreText = Child<tk2dTextMesh>(prefab, "score");

			// The screen is used through a copy made with Instantiate, handled only through
			// IFlyingSackScreen.
			IFlyingSackScreen shown = (IFlyingSackScreen)UnityEngine.Object.Instantiate(prefab).GetComponent(typeof(IFlyingSackScreen));
			long? paid = null;
			// On close, the screen's win and caught flag go to the service, and the paid win is
			// recorded.
			shown.setOnClosedAction((win, didCatch) => paid = service.addFlyingSackToSpinResult(didCatch, win).winAmount);
			// The starting coins are the sack's win, alongside a total bet of 5 × Bet.
			shown.setInitialCoinAmount(result.flyingSackWinAmount, 5 * Bet);
			shown.informAboutCoinTargetPosition(UnityEngine.Vector3.zero);
			shown.StartMoving();
			((FlyingSackScreen)shown).m_CloseButton.SimulateClick();
			// Eight seconds cover the coin's flight and the screen closing.
			UnityEngine.EngineLoop.RunSeconds(8f);

			Assert.Empty(UnityEngine.EngineLoop.Exceptions);
			Assert.Equal(200, paid);
			Assert.Equal(balance + 200, player.getBalance());
			Assert.Null(UnityEngine.Object.FindObjectOfType<FlyingSackScreen>());
		}

		// Win over total bet (no tax here): 8 big, 16 mega, 24 ultra.
		[Theory]
		[InlineData(new[] { N8, N8, N8, N3, N3 }, BIG_WIN_TYPE.NONE)]       // 5 x bet
		[InlineData(new[] { N7, N7, N7, N3, N3 }, BIG_WIN_TYPE.BIG_WIN)]    // 10 x bet
		[InlineData(new[] { N8, N8, N8, N8, N3 }, BIG_WIN_TYPE.MEGA_WIN)]   // 20 x bet
		[InlineData(new[] { N8, N8, N8, N8, N8 }, BIG_WIN_TYPE.ULTRA_WIN)]  // 50 x bet
		public void BigWinTierFollowsTheWinToBetRatio(SYMBOLS[] reels, BIG_WIN_TYPE tier)
		{
			Load("SLOT_FEATURES", reels);
			Assert.Equal(tier, Spin().bigWinType);
		}
	}
}
