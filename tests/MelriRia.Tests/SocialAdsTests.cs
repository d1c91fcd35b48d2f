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
	}
}
