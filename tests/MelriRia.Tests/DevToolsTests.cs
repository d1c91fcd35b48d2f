using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class DevToolsTests : EngineTest
	{
		// MachineAutomaticTest passing after three spins needs a machine that completes its spins (see the report).
		[Fact]
		public void MachineAutomaticTestFailsOnALoggedErrorUnderTheTestRunner()
		{
			IntegrationTest.LastResult = null;
			new GameObject("TestRunner").AddComponent<UnityTest.TestRunner>();
			new GameObject("AutomaticTest").AddComponent<MachineAutomaticTest>();
			EngineLoop.RunFrames(3);
			Assert.NotNull(Object.FindObjectOfType<AIPlayer>());
			Debug.LogWarning("a warning is not a failure");
			EngineLoop.RunFrames(2);
			Assert.Null(IntegrationTest.LastResult);

			Debug.LogError("something broke");
			EngineLoop.RunFrames(2);
			Assert.False(IntegrationTest.LastResult);
		}
	}
}
