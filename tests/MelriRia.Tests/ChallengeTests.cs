using System.IO;
using System.Runtime.CompilerServices;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class ChallengeTests : EngineTest
	{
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
