using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class SocialAdsTests : EngineTest
	{
		[Fact]
		public void FacebookConnectFromTheLobbyFailsWithoutPayingTheReward()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab(s => s.hasFacebookConnect = true);
			GameObject prefab = Prefab("FacebookConnectRewardScreen", typeof(FacebookConnectRewardScreen));
			FacebookConnectRewardScreen offer = prefab.GetComponent<FacebookConnectRewardScreen>();
			offer.connectButton = InboxPromotionTests.Child<tk2dUIItem>(prefab, "Connect");
			offer.closeButton = InboxPromotionTests.Child<tk2dUIItem>(prefab, "Close");
			offer.rewardTextObject = InboxPromotionTests.Child<tk2dTextMesh>(prefab, "Reward").gameObject;
			Lobby lobby = LobbyApp.Start();
			Player player = InboxPromotionTests.AppPlayer();
			long before = player.getBalance();

			lobby.lobbyGUI.OnFacebookPress();
			EngineLoop.RunFrames(2);
			FacebookConnectRewardScreen shown = Object.FindObjectOfType<FacebookConnectRewardScreen>();
			Assert.Equal(Tools.getNumericFormatString(GameConfig.data.getFBConnectRewardForPlayer(player)), shown.rewardTextObject.GetComponent<tk2dTextMesh>().text);
			shown.connectButton.SimulateClick();   // the stand-in's login answers cancelled
			EngineLoop.RunFrames(5);

			Assert.False(FacebookManager.instance.isLoggedIn());
			Assert.False(player.didConnectToFB());
			Assert.Equal(before, player.getBalance());
			Assert.NotNull(Object.FindObjectOfType<FacebookConnectRewardScreen>());   // the offer stays open
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	
		/// <summary>
		/// The level-up interstitial (Machine asks for it this way) with the server's network order: the in-house network
		/// shows the server's interstitial, except for a new player (level 1, no score) where DISABLE_ADS_TO_NEW_PLAYER.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void LevelUpInterstitialFollowsTheServerPriorityAndSkipsNewPlayers(bool newPlayer)
		{
			bool shown = !newPlayer;
			ForgetEarlierAdManagers();
			LobbyApp.Config().disableAdsToNewPlayer = true;
			Player player = new Player();
			if (!newPlayer)
				player.addScore(500);
			AnalyticsManager.sharedManager().setPlayer(player);   // as AppEnvironment hands the player out
			AdManager.instance.setPlayer(player);
			Texture2D shownImage = null;
			InterstitialData shownAd = null;
			AdManager.instance.onShowNetworkInterstital += (texture, ad) => { shownImage = texture; shownAd = ad; };
			if (shown)   // a reply queued and never asked for would answer the next test
			{
				Server.QueueReply("getAdNetworksPriority.php", "{\"adNetworks\":[\"Chartboost\",\"MelriRia\"]}");
				Server.QueueReply("getinterstitial.php", "{\"interstitials\":[{\"interstitial_image_url\":\"" + Server.HostFile("ads/inter.png", InboxPromotionTests.Png(320, 480))
					+ "\",\"ad_url\":\"http://example.org/ad\",\"to_app_id\":\"other\"}]}");
			}

			AdManager.instance.ShowInterstitial("Level Up", true);
			if (!shown)
			{
				System.Threading.Thread.Sleep(300);   // time enough for the server to answer, had it been asked
				EngineLoop.RunFrames(10);
				Assert.Null(shownAd);
			}
			else
			{
				Assert.True(InboxPromotionTests.RunUntilAnswered(() => shownAd != null));
				Assert.Equal(320, shownImage.width);
				Assert.Equal("http://example.org/ad", shownAd.AdURL);
			}
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	
		/// <summary>A more-games press without more-games data reports both events to reportevent.php with the standard and shared parameters.</summary>
		[Fact]
		public void MoreGamesPressIsReportedToTheServerWithStandardAndSharedParameters()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			Lobby lobby = LobbyApp.Start();
			string deviceId = InboxPromotionTests.AppPlayer().getDeviceId();
			AnalyticsManager.sharedManager().setSharedParameter("ab_group", "B");
			try
			{
				lobby.lobbyGUI.OnMoreGamesPress();
				Assert.True(InboxPromotionTests.RunUntilAnswered(() => Received("MORE_GAMES", deviceId) != null && Received("MORE_GAMES_OPENED", deviceId) != null));
				Dictionary<string, string> press = Received("MORE_GAMES", deviceId);
				Assert.Equal("link", press["source"]);
				Assert.Equal("B", press["ab_group"]);
				Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
			}
			finally
			{
				AnalyticsManager.sharedManager().removeSharedParameter("ab_group", null);
			}
		}

		static Dictionary<string, string> Received(string eventTag, string deviceId)
		{
			return Server.ReceivedEvents(eventTag).Find(e => e.TryGetValue("device_id", out string id) && id == deviceId);
		}

		/// <summary>The Chartboost SDK's events are static: drop the handlers of earlier tests' ad managers, as a new process would start.</summary>
		static void ForgetEarlierAdManagers()
		{
			foreach (System.Reflection.FieldInfo f in typeof(ChartboostSDK.Chartboost).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				if (typeof(System.Delegate).IsAssignableFrom(f.FieldType))
					f.SetValue(null, null);
		}
}
}
