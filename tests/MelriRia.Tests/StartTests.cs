using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using MelriRia.Example;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class StartTests : EngineTest
	{
		/// <summary>
		/// The start as the program runs it: AppEnvironment opens the lobby, the lobby's button opens
		/// the machine, and each click on the spin button takes bet x lines from the balance and
		/// credits the win, up to the first spin that wins (before the first level-up adds its bonus).
		/// </summary>
		[Fact]
		public void StartOpensLobbyThenMachineWhoseSpinsTakeTheBetAndCreditTheWin()
		{
			EngineLoop.ResourcesFolder = RepositoryResources();
			FirstScene.Build();
			EngineLoop.RunSeconds(3f);
			Assert.NotNull(Object.FindObjectOfType<Lobby>());
			Assert.Equal(FirstScene.LOBBY, AppEnvironment.instance.getStageName());

			FirstScene.OpenMachine();
			Assert.Null(Object.FindObjectOfType<Lobby>());
			Assert.NotNull(Object.FindObjectOfType<Machine>());
			Assert.Equal(FirstScene.MACHINE, AppEnvironment.instance.getStageName());
			Assert.Equal(FirstScene.LOBBY, AppEnvironment.instance.PreviousStageName);

			MachineGUI gui = FirstScene.MachineGUI();
			long win = 0;
			for (int spin = 0; spin < 7 && win == 0; spin++)
			{
				long before = Number(gui.balanceLabel);
				long bet = Number(gui.betLabel) * Number(gui.LineLabel);
				FirstScene.Spin();
				win = Number(gui.winLabel);
				Assert.Equal(before - bet + win, Number(gui.balanceLabel));
			}
			Assert.True(win > 0);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// The server refuses the login at the start: the connection stage shows the exit alert, whose button quits the
		/// program, and the quit saves the player's prefs on the server.
		/// </summary>
		[Fact]
		public void RefusedLoginQuitsAndTheQuitSavesThePlayersPrefsOnTheServer()
		{
			FirstScene.Build();
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, 123456);   // the coins of earlier runs
			((GameConfig)GameConfig.data).AssetBundles.Insert(0, new AssetBundleConfiguration { name = "connectionstage" });
			GameObject stage = Prefab("connectionstage", typeof(ConnectionStage));
			stage.GetComponent<ConnectionStage>().m_TextObject = FirstScene.Child<tk2dTextMesh>(stage, "Text").gameObject;
			EngineLoop.RegisterPrefab("Alert", Resources.Load<GameObject>(FirstScene.MACHINE + "/Alert"));
			Server.QueueReply("login.php", "{\"isvalid\":false,\"text\":\"Please update\",\"buttontext\":\"Quit\"}");
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<Dialog>() != null));
			EngineLoop.RunFrames(2);
			string deviceId = InboxPromotionTests.AppPlayer().getDeviceId();

			Object.FindObjectOfType<Dialog>().button1.SimulateClick();
			Assert.True(EngineLoop.QuitRequested);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Server.StoredPrefs(deviceId).ContainsKey(GameData.BALANCE_ENTRY_TAG)));
			Assert.Equal("123456", Server.StoredPrefs(deviceId)[GameData.BALANCE_ENTRY_TAG]);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>The repository's Resources/, wherever the test's build output lies.</summary>
		static string RepositoryResources([CallerFilePath] string file = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "Resources"));
		}

		static long Number(tk2dTextMesh label)
		{
			return long.Parse(label.text, NumberStyles.Number, CultureInfo.CurrentCulture);
		}
	}
}
