/*
 * Checks that the loading manager shows a loading screen with the given label, calls its timeout
 * callback only once the simulated time has passed, and then removes the screen. The test first
 * builds a ResourceManager and a LoadingScreen prefab with a bar and a label, and only then starts
 * loading.
 */
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class LoadingTests : EngineTest
	{
		[Fact]
		public void LoadingScreenShowsAndTimesOutAfterSimulatedSeconds()
		{
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			GameObject prefab = Prefab("LoadingScreen", typeof(LoadingScreen));
			LoadingScreen screen = prefab.GetComponent<LoadingScreen>();
			screen.loadingBarSprite = new GameObject("bar");
			screen.loadingBarSprite.transform.parent = prefab.transform;
			screen.loadingLabel = new GameObject("label").AddComponent<tk2dTextMesh>();
			screen.loadingLabel.transform.parent = prefab.transform;

			bool timedOut = false;
			LoadingManager.sharedManager().startLoading(3f, "Wait", () => timedOut = true);
			// The screen is looked for only after two frames have run.
			EngineLoop.RunFrames(2);

			LoadingScreen shown = Object.FindObjectOfType<LoadingScreen>();
			Assert.NotNull(shown);
			Assert.Equal("Wait", shown.loadingLabel.text);
			// The timeout is 3 s, so the callback has not run after 2 s but has run after 3.5 s in
			// total.
			EngineLoop.RunSeconds(2f);
			Assert.False(timedOut);
			EngineLoop.RunSeconds(1.5f);
			Assert.True(timedOut);
			EngineLoop.RunFrames(2);
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
		}
	}
}
