using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	/// <summary>The race win pop-up, noting the prize it shows.</summary>
	public class NotingCompetitionWinScreen : MonoBehaviour, ICompetitionWinScreen
	{
		public string winAmount;
		public void Create(string title, string info, string win_amount) { winAmount = win_amount; }
		public Action OnClose { get; set; }
		public Action OnCollect { get; set; }
		public Action OnCollectShare { get; set; }
		public Vector3 CollectButtonPosition { get { return Vector3.zero; } }
	}

	public class ChallengeTests : EngineTest
	{
		static void RaceLobby(LobbyStageSettings settings)
		{
			settings.hasRace = true;
			Prefab("RaceManager", typeof(RaceManager));
			Prefab("CompetitionWinScreen", typeof(NotingCompetitionWinScreen));
		}

		[Fact]
		public void RaceCountsEligibleSpinsOfItsMachinesKeepsProgressOnTheServerAndPaysThePrizeOnceAtTheEnd()
		{
			GameConfig config = LobbyApp.Config(new StageRequirements { stageName = "MachineA" });
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 1000000);
			Server.StartRace("{\"raceID\":\"race1\",\"raceType\":\"collect_coins\",\"raceMachines\":\"MachineA-NotInThisApp\",\"racePrizes\":[\"25000\",\"5000\"],"
				+ "\"timeLeftInSeconds\":3600,\"infoPollInterval\":600,\"minRaceBet\":10,\"maxRaceBet\":1000,\"raceTitle\":\"Race\",\"raceDescription\":\"Collect coins\"}");
			LobbyApp.LobbyPrefab(RaceLobby);
			Lobby lobby = LobbyApp.Start();
			RaceManager race = UnityEngine.Object.FindObjectOfType<RaceManager>();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => race.isRaceEnabled));
			Assert.Equal(new List<string> { "MachineA" }, race.raceMachines);
			Assert.Equal(25000, race.prizePool);
			Assert.True(race.getSortedLeaderBoardDesc()[0].isThisTheActualPlayer);

			Player player = LobbyApp.PlayerOf(lobby);
			SpinService service = new SpinService(Settings("QUICK_HIT", "MachineA"), new MachineData("MachineA"));
			service.setPlayer(player);
			service.handleRaceSideExperience(new RaceStageData(race));
			long wins = 0;
			for (int i = 0; i < 12; i++)
				wins += service.spin(100, 5, new SpinOptions()).winAmount;   // 100 a line: in the race's bet range
			service.spin(1, 5, new SpinOptions());       // below the range: not counted
			service.spin(2000, 5, new SpinOptions());    // above it
			Assert.True(wins > 0);
			Assert.Equal(wins, race.score);
			Assert.Equal(12 * 500, race.totalBetProperty);
			race.pollInfoManualy();   // the board shows the progress the server got
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => race.getSortedLeaderBoardDesc()[0].playerScore == wins));

			Server.EndRace();
			long balance = player.getBalance();
			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, RaceLobby));
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<NotingCompetitionWinScreen>() != null));
			Assert.Equal(balance + 25000, player.getBalance());
			Assert.Equal("25,000", UnityEngine.Object.FindObjectOfType<NotingCompetitionWinScreen>().winAmount);
			Assert.False(UnityEngine.Object.FindObjectOfType<RaceManager>().isRaceEnabled);

			player = LobbyApp.PlayerOf(LobbyApp.Restart(config, RaceLobby));   // paid once
			EngineLoop.RunSeconds(1f);
			System.Threading.Thread.Sleep(300);
			EngineLoop.RunSeconds(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<NotingCompetitionWinScreen>());
			Assert.Equal(balance + 25000, player.getBalance());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		static string DataFolder([CallerFilePath] string file = "")
		{
			return Path.Combine(Path.GetDirectoryName(file), "Data", "jackpots");
		}

		/// <summary>Machine settings as Machine loads them (MachineSettings.Deserialize on the settings prefab), under the given machine tag.</summary>
		static MachineSettings Settings(string dataTag, string machineTag)
		{
			string resources = EngineLoop.ResourcesFolder;
			EngineLoop.ResourcesFolder = DataFolder();
			GameObject go = new GameObject(MachineSettings.PREFAB_NAME);
			go.SetActive(false);
			MachineSettings settings = go.AddComponent<MachineSettings>();
			settings.MACHINE_TAG = dataTag;
			try { settings.Deserialize(); }
			finally { EngineLoop.ResourcesFolder = resources; }
			settings.MACHINE_TAG = machineTag;
			go.SetActive(true);
			return settings;
		}

		[Fact]
		public void QuickHitPoolsGrowWithEachSpinsBetAndAreKeptPerMachine()
		{
			LobbyApp.Config();
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			AppSettingsManager.Init();
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 1000000);
			MachineSettings a = Settings("QUICK_HIT", "MachineA");
			MachineSettings b = Settings("QUICK_HIT", "MachineB");
			Player player = new Player();
			AnalyticsManager.sharedManager().setPlayer(player);
			player.loadQuickHitData(a.MACHINE_TAG);
			player.setInitialQuickHitJackpots(a);
			SpinService service = new SpinService(a, new MachineData(a.MACHINE_TAG));
			service.setPlayer(player);

			for (int i = 0; i < 3; i++)
				service.spin(1000, 5, new SpinOptions());   // total bet 5000: 1% is 50, shared in ninths
			Assert.Equal(5000 + 3 * 19, player.quickHitJackpotNine);   // floor(3.5/9 * 50)
			Assert.Equal(1000 + 3 * 5, player.quickHitJackpotSix);     // floor(1/9 * 50)
			service.spin(10, 5, new SpinOptions());   // 1% of 50 rounds to nothing
			Assert.Equal(5057, player.quickHitJackpotNine);

			Player next = new Player();   // the next start
			next.loadQuickHitData(b.MACHINE_TAG);
			Assert.Equal(0, next.quickHitJackpotNine);
			next.loadQuickHitData(a.MACHINE_TAG);
			Assert.Equal(5057, next.quickHitJackpotNine);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
