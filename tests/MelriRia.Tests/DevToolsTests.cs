/*
 * Tests two developer tools inside the simulated engine loop: the automatic machine test running
 * under the test runner, and the machine settings editor saving and loading its XML. Each test
 * creates the objects it needs, drives EngineLoop by frames or seconds, and then checks the
 * outcome. IntegrationTest.LastResult is static and holds the automatic test's verdict, so each
 * test that reads it first sets it back to null.
 */
using System.IO;
using MelriRia;
using MelriRia.Example;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class DevToolsTests : EngineTest
	{
		/// <summary>On the start's running machine, the automatic test's computer player spins and the test passes after its three spins.</summary>
		[Fact]
		public void MachineAutomaticTestPassesAfterThreeSpinsOnTheRunningMachine()
		{
			// The scene runs 3 seconds before the machine opens, and the machine must be open
			// before the MachineView lookup below can find it.
			FirstScene.Build();
			EngineLoop.RunSeconds(3f);
			FirstScene.OpenMachine();
			// Clearing the static verdict means the wait below only stops on a result from this
			// run.
			IntegrationTest.LastResult = null;
			new GameObject("TestRunner").AddComponent<UnityTest.TestRunner>();
			new GameObject("AutomaticTest").AddComponent<MachineAutomaticTest>();
			int spins = 0;
			// The handler is attached before any frame runs, so every spin the computer player
			// makes is counted.
			Object.FindObjectOfType<MachineView>().onSpinEnd += () => spins++;

			// Pop-ups are closed on every check while waiting, and the wait gives up at the 120f
			// limit.
			Assert.True(EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return IntegrationTest.LastResult != null; }, 120f));
			Assert.True(IntegrationTest.LastResult);
			Assert.Equal(3, spins);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>The editor writes the machine's settings data as Assets/Content/TAG/MachineSettings.xml, which the game's reader and the editor's Load read back.</summary>
		[Fact]
		public void MachineSettingsEditorSavesTheSettingsXmlAndLoadsItBack()
		{
			new GameObject("GameConfig").AddComponent<GameConfig>();
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			GameObject machine = new GameObject(FirstScene.MACHINE);
			MachineSettings settings = machine.AddComponent<MachineSettings>();
			settings.MACHINE_TAG = FirstScene.MACHINE;
			// Deserialize fills settings.data for the tag, and enableLineControl is then set to
			// true, so the round trip has a changed value to check.
			settings.Deserialize();
			settings.data.enableLineControl = true;
			MachineSettingsEditor editor = machine.AddComponent<MachineSettingsEditor>();
			editor.machineSettingsData = settings.data;

			// Save and Load run with the current directory set to this project folder, under which
			// the machine's Assets/Content folder was created. The finally block restores the old
			// directory.
			string project = Path.Combine(EngineLoop.PersistentDataPath, "project");
			Directory.CreateDirectory(Path.Combine(project, "Assets", "Content", FirstScene.MACHINE));
			string workingDirectory = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(project);
			try
			{
				editor.Save();
				// With the data cleared, Load has to rebuild it from the saved file.
				editor.machineSettingsData = null;
				editor.Load();
			}
			finally { Directory.SetCurrentDirectory(workingDirectory); }
			Assert.True(editor.machineSettingsData.enableLineControl);
			Assert.Equal(settings.NUMBER_OF_LINES, editor.machineSettingsData.numberOfLines);

			// The resources folder points at the saved content, so the game's own MachineSettings
			// reader finds the same file.
			EngineLoop.ResourcesFolder = Path.Combine(project, "Assets", "Content");
			MachineSettings read = new GameObject("read").AddComponent<MachineSettings>();
			read.MACHINE_TAG = FirstScene.MACHINE;
			read.Deserialize();
			Assert.True(read.ENABLE_LINE_CONTROL);
		}

		[Fact]
		public void MachineAutomaticTestFailsOnALoggedErrorUnderTheTestRunner()
		{
			IntegrationTest.LastResult = null;
			new GameObject("TestRunner").AddComponent<UnityTest.TestRunner>();
			new GameObject("AutomaticTest").AddComponent<MachineAutomaticTest>();
			// Three frames are enough for the automatic test to create its AIPlayer.
			EngineLoop.RunFrames(3);
			Assert.NotNull(Object.FindObjectOfType<AIPlayer>());
			Debug.LogWarning("a warning is not a failure");
			EngineLoop.RunFrames(2);
			// A warning leaves the verdict unset.
			Assert.Null(IntegrationTest.LastResult);

			Debug.LogError("something broke");
			EngineLoop.RunFrames(2);
			// One logged error turns the verdict to false within two frames.
			Assert.False(IntegrationTest.LastResult);
		}
	}
}
