using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using MelriRia;
using MelriRia.Example;
using UnityEngine;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	public class SettingsLocalisationTests : EngineTest
	{
		/// <summary>The lobby's settings screen: mute, support and close buttons and the version label.</summary>
		static void SettingsPrefab()
		{
			GameObject prefab = Prefab("SettingsScreen", typeof(SettingsScreen));
			SettingsScreen settings = prefab.GetComponent<SettingsScreen>();
			settings.muteButton = Child<tk2dUIItem>(prefab, "Mute");
			settings.supportButton = Child<tk2dUIItem>(prefab, "Support");
			settings.closeButton = Child<tk2dUIItem>(prefab, "Close");
			settings.versionLabel = Child<tk2dTextMesh>(prefab, "Version");
		}

		[Fact]
		public void LobbySettingsMuteIsKeptAndTextsFallBackToEnglishForAnUnshippedLanguage()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			CultureInfo.CurrentUICulture = new CultureInfo("de-DE");   // the device speaks German; no German file ships
			GameSettingsManager.instance = null;
			try
			{
				LobbyApp.Config();
				LobbyApp.LobbyPrefab();
				SettingsPrefab();
				Lobby lobby = LobbyApp.Start();
				Assert.Equal("en", LocalizationManager.sharedManager.LoadedLanguage);
				Assert.Equal(1f, AudioListener.volume);
				EngineLoop.SetInBackground(true);   // the app in the background is silent, and sounds again when back
				Assert.Equal(0f, AudioListener.volume);
				EngineLoop.SetInBackground(false);
				Assert.Equal(1f, AudioListener.volume);

				lobby.lobbyGUI.OnSettingsPress();
				EngineLoop.RunFrames(2);
				SettingsScreen shown = Object.FindObjectOfType<SettingsScreen>();
				Assert.Equal("Version " + GameConfig.data.APP_VERSION, shown.versionLabel.text);
				shown.muteButton.SimulateClick();
				Assert.Equal(0f, AudioListener.volume);

				// The next run reads the setting back.
				GameSettingsManager.instance = null;
				AudioListener.volume = 1f;
				Assert.True(GameSettingsManager.sharedManager().getMuteSetting());
				Assert.Equal(0f, AudioListener.volume);
				Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
				GameSettingsManager.instance = null;
				AudioListener.volume = 1f;
			}
		}

		/// <summary>
		/// The device's language changes to Spanish while the lobby is open: ResourceManager follows it, the lobby's
		/// localised text is translated again, and the settings opened afterwards show Spanish.
		/// </summary>
		[Fact]
		public void ChangingTheDeviceLanguageTranslatesTheShownTexts()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			try
			{
				Dictionary<string, string> english = JsonSerializer.Deserialize<Dictionary<string, string>>(
					File.ReadAllText(Path.Combine(EngineLoop.ResourcesFolder, "SmartLocalization", "Language.en.json")));
				LobbyApp.Config();
				LobbyApp.LobbyPrefab(s =>
				{
					foreach (string key in english.Keys)   // the lobby shows each text that the English file holds
					{
						tk2dTextMesh text = Child<tk2dTextMesh>(s.gameObject, key);
						text.text = key;
						text.gameObject.AddComponent<LocalisedText>().localisedMesh = text;
					}
				});
				SettingsPrefab();
				Lobby lobby = LobbyApp.Start();
				tk2dTextMesh shownTitle = lobby.transform.Find("Version").GetComponent<tk2dTextMesh>();
				Assert.Equal("en", LocalizationManager.sharedManager.LoadedLanguage);
				Assert.Equal("Version", shownTitle.text);

				CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
				EngineLoop.RunFrames(1);
				Assert.Equal("es", LocalizationManager.sharedManager.LoadedLanguage);
				Assert.Equal("Versión", shownTitle.text);
				foreach (KeyValuePair<string, string> text in english)   // in Spanish: neither the English text nor its bare key, where it has words
					if (text.Value.Any(char.IsLetter))
						Assert.DoesNotContain(lobby.transform.Find(text.Key).GetComponent<tk2dTextMesh>().text, new[] { text.Key, text.Value });

				lobby.lobbyGUI.OnSettingsPress();
				EngineLoop.RunFrames(2);
				Assert.Equal("Versión " + GameConfig.data.APP_VERSION, Object.FindObjectOfType<SettingsScreen>().versionLabel.text);
				Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
				LocalizationManager.sharedManager.ChangeLanguage("en");   // static, as in one run of the program
			}
		}

		/// <summary>
		/// A spin in the machine plays the machine's spin sound on the SoundManager's own source, fading it in, and
		/// fades it out and pauses it when the reels have stopped.
		/// </summary>
		[Fact]
		public void SpinSoundPlaysWhileTheReelsSpinAndFadesOutAfter()
		{
			FirstScene.Build();
			EngineLoop.RunSeconds(3f);
			FirstScene.OpenMachine();
			AudioSource spinSource = SoundManager.sharedManager().GetComponent<AudioSource>();
			Assert.Equal("spin_sound", spinSource.clip.name);
			Assert.False(spinSource.isPlaying);

			FirstScene.MachineGUI().spinButton.UIButton.SimulateClick();
			EngineLoop.RunSeconds(1.1f);
			Assert.True(spinSource.isPlaying);
			Assert.True(spinSource.loop);
			Assert.Equal(1f, spinSource.volume);

			Assert.True(EngineLoop.RunUntil(() => { FirstScene.ClosePopUps(); return !spinSource.isPlaying; }, 30f));
			Assert.Equal(0f, spinSource.volume);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// Music crosses in over the spin sound; a looped effect plays at the effects volume until stopped; an effect
		/// blocked for an interval does not replay within it; a pause (as a Facebook login makes) pauses all sound.
		/// </summary>
		[Fact]
		public void SoundManagerCrossesInMusicBlocksRepeatedEffectsAndPausesWithTheGame()
		{
			CardHost.Sound();
			SoundManager sound = SoundManager.sharedManager();
			AudioSource spinSource = sound.GetComponent<AudioSource>();
			spinSource.clip = new AudioClip { name = "spin" };
			sound.playSpinSound();
			EngineLoop.RunSeconds(1.1f);

			AudioClip music = new AudioClip { name = "bonus music" };
			sound.crossInBackgroundMusic(music, 0.5f);
			EngineLoop.RunSeconds(0.6f);
			Assert.Same(music, sound.secondarySource.clip);
			Assert.True(sound.secondarySource.isPlaying && sound.secondarySource.loop);
			Assert.Equal(1f, sound.secondarySource.volume);
			Assert.False(spinSource.isPlaying);
			Assert.Equal(0f, spinSource.volume);

			AudioSource looped = sound.PlayEffectLooped(new AudioClip { name = "sirens" });
			Assert.True(looped.isPlaying && looped.loop);
			Assert.Equal(sound.effectsValueCoefficient, looped.volume);
			sound.StopEffectLooped(looped);
			Assert.False(looped.isPlaying);

			AudioClip chew = new AudioClip { name = "chew" };
			Assert.True(sound.playEffectAndBlockForInterval(chew, "chew", 0.2f));
			Assert.False(sound.playEffectAndBlockForInterval(chew, "chew", 0.2f));
			System.Threading.Thread.Sleep(250);   // the interval is measured on the clock
			EngineLoop.RunFrames(1);
			Assert.True(sound.playEffectAndBlockForInterval(chew, "chew", 0.2f));

			try
			{
				PauseManager.sharedManager().Pause(PauseManager.PAUSE_CALLER_FB);
				Assert.True(AudioListener.pause);
			}
			finally
			{
				PauseManager.sharedManager().UnPause(PauseManager.PAUSE_CALLER_FB);
			}
			Assert.False(AudioListener.pause);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// A machine whose two bundles are downloaded (version 1, URL from getupdates.php): with the bundles not on the
		/// server, the failure pop-up shows and, once closed, the machine's button works again; the retry downloads them
		/// one after the other, reporting the stage's progress, and opens the machine.
		/// </summary>
		[Fact]
		public void StageDownloadFailureShowsThePopUpAndTheRetryDownloadsAndOpensTheMachine()
		{
			const string art = FirstScene.MACHINE + "Art";
			FirstScene.Build();
			GameConfig config = (GameConfig)GameConfig.data;
			config.AssetBundles.Find(b => b.name == FirstScene.MACHINE).version = 1;
			config.AssetBundles.Add(new AssetBundleConfiguration { name = art, version = 1, assetBundleType = AssetBundleType.Machine });
			config.stageRequirements[0].requiredAssetBundles = new List<string> { FirstScene.MACHINE, art };
			GameObject lobbyPrefab = Resources.Load<GameObject>(FirstScene.LOBBY + "/" + FirstScene.LOBBY);
			GameObject popupPrefab = Prefab("DownloadFailedPopup", typeof(Animator), typeof(LobbyDownloadFailedPopup));
			popupPrefab.GetComponent<LobbyDownloadFailedPopup>().titleTextObject = Child<tk2dTextMesh>(popupPrefab, "Title").gameObject;
			popupPrefab.GetComponent<LobbyDownloadFailedPopup>().descriptionTexObject = Child<tk2dTextMesh>(popupPrefab, "Description").gameObject;
			lobbyPrefab.GetComponentsInChildren<TurboSlotsLobbyGUI>(true)[0]._downloadFailedPopupPrefab = popupPrefab;
			GameObject machineButton = lobbyPrefab.GetComponentsInChildren<TurboSlotsLobbyMachineButton>(true)[0].gameObject;
			TurboSlotsLobbyStageDownloadProgress download = machineButton.AddComponent<TurboSlotsLobbyStageDownloadProgress>();
			download._stageDownloadGroup = Child<Transform>(machineButton, "Download").gameObject;
			download._downloadingTextSprite = Child<tk2dSprite>(download._stageDownloadGroup, "Downloading");
			download._downloadProgressSprite = Child<tk2dClippedSprite>(download._stageDownloadGroup, "Progress");
			download._stageButton = machineButton;
			EngineLoop.RunSeconds(3f);
			string deviceId = InboxPromotionTests.AppPlayer().getDeviceId();
			List<float> progress = new List<float>();
			AssetBundleManager.instance.onDownloadProgressChange += (stage, value) => progress.Add(value);
			TurboSlotsLobbyMachineButton button = Object.FindObjectOfType<TurboSlotsLobbyMachineButton>();
			GameObject downloading = button.GetComponent<TurboSlotsLobbyStageDownloadProgress>()._stageDownloadGroup;

			button.button.SimulateClick();
			Assert.True(downloading.activeSelf);
			Assert.False(button.button.enabled);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<LobbyDownloadFailedPopup>() != null));
			EngineLoop.RunSeconds(3.5f);
			Object.FindObjectOfType<LobbyDownloadFailedPopup>().PopInAnimationCompletedEvent();   // its pop-in animation's event
			EngineLoop.RunFrames(2);
			Assert.Null(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			Assert.True(button.button.enabled);
			Assert.False(downloading.activeSelf);
			Assert.Null(Object.FindObjectOfType<Machine>());
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Server.ReceivedEvents("DOWNLOAD_FAILED").Exists(e => e["device_id"] == deviceId)));

			Server.HostFile(FirstScene.MACHINE + ".unity3d", new byte[] { 1 });
			Server.HostFile(art + ".unity3d", new byte[] { 2 });
			progress.Clear();
			button.button.SimulateClick();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<Machine>() != null));
			Assert.Contains(0.5f, progress);   // the second bundle starts from half of the stage
			Assert.All(progress, value => Assert.InRange(value, 0f, 1f));
			Assert.Equal(1, PlayerPreferencesWriter.GetInt(art + "Version"));
			Assert.False(AssetBundleManager.instance.needToDownloadStage(config.stageRequirements[0]));   // kept in the cache
			EngineLoop.RunSeconds(1f);
			Assert.Equal(FirstScene.MACHINE, AppEnvironment.instance.getStageName());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// Images load through the CachingManager: requests for a URL that is still loading share its one download and
		/// texture; a group completes in request order, and fails when one of its images is missing.
		/// </summary>
		[Fact]
		public void CachingManagerSharesADownloadAndFailsAGroupWithAMissingImage()
		{
			string wide = Server.HostFile("cache/wide.png", InboxPromotionTests.Png(64, 32));
			string small = Server.HostFile("cache/small.png", InboxPromotionTests.Png(16, 16));
			Texture2D first = null, second = null;
			CachingManager.instance.LoadImageFromCacheOrWeb(wide, "first", (texture, sender) => first = texture);
			CachingManager.instance.LoadImageFromCacheOrWeb(wide, "second", (texture, sender) => second = texture);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => first != null && second != null));
			Assert.Same(first, second);
			Assert.Equal(64, first.width);

			CachingManager.TextureRequest[] loaded = null;
			object failed = null;
			CachingManager.instance.LoadImagesFromCacheOrWeb(new[] { small, wide }, "group", (requests, sender) => loaded = requests, sender => failed = sender);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => loaded != null));
			Assert.Equal(new[] { 16, 64 }, new[] { loaded[0].texture.width, loaded[1].texture.width });

			loaded = null;
			CachingManager.instance.LoadImagesFromCacheOrWeb(new[] { small, Server.HostFile("cache/none.png", new byte[0]).Replace("none", "missing") }, "broken",
				(requests, sender) => loaded = requests, sender => failed = sender);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => failed != null));
			Assert.Equal("broken", failed);
			EngineLoop.RunFrames(5);
			Assert.Null(loaded);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
