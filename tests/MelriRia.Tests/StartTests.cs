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
