using System;
using System.Globalization;
using MelriRia.Example;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	/// <summary>The machine of the start (example/FirstScene), opened from the lobby and played through its GUI.</summary>
	public class MachineTests : EngineTest
	{
		MachineGUI gui;
		MachineView view;
		Player player;

		/// <summary>Builds the first scene, lets settings change the machine's settings prefab, then opens the machine from the lobby.</summary>
		void Open(Action<MachineSettings> settings = null)
		{
			FirstScene.Build();
			if (settings != null)
				settings(Resources.Load<GameObject>(FirstScene.MACHINE + "/" + MachineSettings.PREFAB_NAME).GetComponent<MachineSettings>());
			EngineLoop.RunSeconds(3f);
			FirstScene.OpenMachine();
			gui = FirstScene.MachineGUI();
			view = UnityEngine.Object.FindObjectOfType<MachineView>();
			player = InboxPromotionTests.AppPlayer();
		}

		static long Number(tk2dTextMesh label)
		{
			return long.Parse(label.text, NumberStyles.Number, CultureInfo.CurrentCulture);
		}

		/// <summary>Clicks spin and returns the simulated seconds until the reels stopped; then lets the spin end.</summary>
		float SpinAnimationSeconds()
		{
			bool ended = false;
			MachineView.spinEndCallback onEnd = () => ended = true;
			view.onSpinEnd += onEnd;
			float start = Time.time;
			gui.spinButton.UIButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => view.IsSpinAnimationInProgress(), 5f));
			EngineLoop.RunUntil(() => !view.IsSpinAnimationInProgress(), 30f);
			float seconds = Time.time - start;
			EngineLoop.RunUntil(() => ended, 30f);
			view.onSpinEnd -= onEnd;
			return seconds;
		}

		[Fact]
		public void BetUpAndDownMoveAlongTheBetsTheLevelUnlocks()
		{
			Open();
			Assert.Equal(new() { 1, 5, 10, 20 }, LevelComponent.getBetsUnlockedForLevel(1));
			long[] up = new long[4];
			for (int i = 0; i < up.Length; i++)
			{
				gui.betUpButton.SimulateClick();
				up[i] = Number(gui.betLabel);
			}
			Assert.Equal(new long[] { 5, 10, 20, 20 }, up);
			Assert.False(gui.betUpButton.enabled);
			gui.betDownButton.SimulateClick();
			gui.betDownButton.SimulateClick();
			Assert.Equal(5, Number(gui.betLabel));
			Assert.Equal(5 * 25, Number(gui.totalBetLabel));

			gui.betDownButton.SimulateClick();
			Assert.Equal(1, Number(gui.betLabel));
			Assert.False(gui.betDownButton.enabled);
		}

		[Fact]
		public void MaxBetSpinsAtTheLevelsTopBetAndTheLevelUpPaysItsBonusAndUnlocksTheNextBet()
		{
			Open();
			long before = player.getBalance();
			Assert.True(LevelComponent.getLevelUpNeededScore(1) <= 20 * 25);

			FirstScene.Spin(gui.maxBetButton);

			Assert.Equal(20, Number(gui.betLabel));
			Assert.Equal(2, player.getLevel());
			Assert.Equal("2", gui.levelLabel.text);
			long expected = before - 20 * 25 + Number(gui.winLabel) + LevelComponent.getLevelUpBonus(1);
			Assert.Equal(expected, player.getBalance());
			Assert.Equal(expected, Number(gui.balanceLabel));
			gui.betUpButton.SimulateClick();
			Assert.Equal(50, Number(gui.betLabel));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Theory]
		[InlineData(true, 20)]
		[InlineData(false, 25)]
		public void LineButtonsChangeThePlayedLinesOnlyWhereLineControlIsOn(bool lineControl, int lines)
		{
			Open(settings => settings.data.enableLineControl = lineControl);
			gui.linesUp.SimulateClick();
			for (int i = 0; i < 5; i++)
				gui.linesDown.SimulateClick();
			Assert.Equal(lines, Number(gui.LineLabel));
			Assert.Equal(lines, Number(gui.totalBetLabel));

			long before = player.getBalance();
			FirstScene.Spin();
			Assert.Equal(before - lines + Number(gui.winLabel), player.getBalance());
		}

		[Fact]
		public void SpinWithTooFewCoinsOpensTheNoMoreCoinsAlertAndTakesNothing()
		{
			Open();
			player.addBalance(24 - player.getBalance());
			gui.spinButton.UIButton.SimulateClick();
			EngineLoop.RunSeconds(3f);

			Dialog alert = UnityEngine.Object.FindObjectOfType<Dialog>();
			Assert.NotNull(alert);
			Assert.Equal(DialogManager.PURCHASE_ALERT, alert.dialogName);
			Assert.Equal(24, player.getBalance());
			Assert.Equal("0", gui.winLabel.text);
			Assert.False(view.IsSpinAnimationInProgress());
			alert.button1.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<Dialog>());
		}

		[Fact]
		public void HoldingSpinStartsAutoSpinUntilSpinIsClickedAgain()
		{
			Open();
			int spins = 0;
			view.onSpinEnd += () => spins++;
			gui.spinButton.UIButton.SimulatePress();
			EngineLoop.RunSeconds(1.5f);
			gui.spinButton.UIButton.SimulateRelease();
			Assert.True(EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return spins >= 3; }, 60f));

			gui.spinButton.UIButton.SimulateClick();
			EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return false; }, 10f);
			int stopped = spins;
			EngineLoop.RunSeconds(10f);
			Assert.Equal(stopped, spins);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void QuickSpinStopsTheReelsSoonerThanADefaultSpin()
		{
			Open();
			float normal = SpinAnimationSeconds();
			gui.spinButton.btn_quick.SimulateClick();
			float quick = SpinAnimationSeconds();

			Assert.True(quick < normal * 0.75f, $"quick {quick}, normal {normal}");
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PayTableButtonShowsEachSymbolsPays()
		{
			Open();
			gui.payTableButton.SimulateClick();
			BonanzaSlotsInfoScreen info = UnityEngine.Object.FindObjectOfType<BonanzaSlotsInfoScreen>();
			Func<int, string> pays = item => info.itemsArray[item].GetComponentInChildren<TMPro.TextMeshPro>().text;
			Assert.Equal("1200\\n200\\n50\\n7", pays(0));
			Assert.Equal("200\\n80\\n20", pays(3));
		}

		[Fact]
		public void BackButtonLeavesTheMachineForTheLobby()
		{
			Open();
			gui.moreGamesButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Lobby>() != null, 10f));
			EngineLoop.RunSeconds(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<Machine>());
			Assert.Equal(FirstScene.LOBBY, AppEnvironment.instance.getStageName());
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
