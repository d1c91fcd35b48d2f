using System.Globalization;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class SettingsLocalisationTests : EngineTest
	{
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
				GameObject prefab = Prefab("SettingsScreen", typeof(SettingsScreen));
				SettingsScreen settings = prefab.GetComponent<SettingsScreen>();
				settings.muteButton = InboxPromotionTests.Child<tk2dUIItem>(prefab, "Mute");
				settings.supportButton = InboxPromotionTests.Child<tk2dUIItem>(prefab, "Support");
				settings.closeButton = InboxPromotionTests.Child<tk2dUIItem>(prefab, "Close");
				settings.versionLabel = InboxPromotionTests.Child<tk2dTextMesh>(prefab, "Version");
				Lobby lobby = LobbyApp.Start();
				Assert.Equal("en", LocalizationManager.sharedManager.LoadedLanguage);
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
	}
}
