using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using MelriRia.Example;
using Xunit;
using static MelriRia.Example.FirstScene;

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
			offer.connectButton = FirstScene.Child<tk2dUIItem>(prefab, "Connect");
			offer.closeButton = FirstScene.Child<tk2dUIItem>(prefab, "Close");
			offer.rewardTextObject = FirstScene.Child<tk2dTextMesh>(prefab, "Reward").gameObject;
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
	
		/// <summary>
		/// A more-games press without more-games data opens the ad URL that the start asked getAdUrl.php for, and reports both
		/// events to reportevent.php with the standard and shared parameters.
		/// </summary>
		[Fact]
		public void MoreGamesPressIsReportedToTheServerWithStandardAndSharedParameters()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			Server.QueueReply("getAdUrl.php", "{\"adUrl\":\"http://example.org/more\",\"app_id\":\"other\"}");
			Lobby lobby = LobbyApp.Start();
			string deviceId = InboxPromotionTests.AppPlayer().getDeviceId();
			AnalyticsManager.sharedManager().setSharedParameter("ab_group", "B");
			try
			{
				Assert.True(InboxPromotionTests.RunUntilAnswered(() => AdManager.instance.adUrl != ""));
				lobby.lobbyGUI.OnMoreGamesPress();
				Assert.True(InboxPromotionTests.RunUntilAnswered(() => Received("MORE_GAMES", deviceId) != null && Received("MORE_GAMES_OPENED", deviceId) != null));
				Dictionary<string, string> press = Received("MORE_GAMES", deviceId);
				Assert.Contains("http://example.org/more", EngineLoop.OpenedUrls);
				Assert.Equal("other", press["to_app_id"]);
				Assert.Equal("link", press["source"]);
				Assert.Equal("B", press["ab_group"]);
				Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
			}
			finally
			{
				AnalyticsManager.sharedManager().removeSharedParameter("ab_group", null);
			}
		}

		/// <summary>
		/// The lobby's opening placement answers a video promotion: it shows once its image is loaded and the game has cached a
		/// video; the player's press plays it, and the reward is paid once, when the network reports it watched.
		/// </summary>
		[Fact]
		public void RewardedVideoPromotionPaysItsCoinsWhenTheVideoIsWatched()
		{
			ForgetEarlierAdManagers();
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			GameObject prefab = Prefab("VideoPromoScreen", typeof(BoxCollider), typeof(Screen), typeof(VideoPromoScreen));
			VideoPromoScreen promo = prefab.GetComponent<VideoPromoScreen>();
			Serialized(promo, "m_PromoImageRenderer", FirstScene.Child<SpriteRenderer>(prefab, "Image"));
			Serialized(promo, "m_VideoBtn", FirstScene.Child<tk2dUIItem>(prefab, "Watch"));
			Serialized(promo, "m_CoinsTextObject", FirstScene.Child<tk2dTextMesh>(prefab, "Coins").gameObject);
			Serialized(promo, "m_CoinsSprite", FirstScene.Child<SpriteRenderer>(prefab, "CoinsIcon").gameObject);
			Serialized(promo, "m_GemsTextObject", FirstScene.Child<tk2dTextMesh>(prefab, "Gems").gameObject);
			Serialized(promo, "m_GemsSprite", FirstScene.Child<SpriteRenderer>(prefab, "GemsIcon").gameObject);
			Server.QueueReply("getpromotionbyplacement.php", "{\"success\":true,\"promotion\":\"video_promotion\",\"promotion_data\":{\"success\":true,\"saleid\":\"video1\",\"image\":\""
				+ Server.HostFile("promo/video.png", InboxPromotionTests.Png(400, 300)) + "\",\"pack\":{\"coin_reward\":750,\"gem_reward\":0,\"displayCoinsNumber\":true}}}");
			LobbyApp.Start();
			Player player = InboxPromotionTests.AppPlayer();
			long before = player.getBalance();

			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<VideoPromoScreen>() != null));
			EngineLoop.RunFrames(2);
			VideoPromoScreen shown = Object.FindObjectOfType<VideoPromoScreen>();
			Assert.Equal(Tools.getNumericFormatString(750), shown.transform.Find("Coins").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(before, player.getBalance());
			shown.transform.Find("Watch").GetComponent<tk2dUIItem>().SimulateClick();
			shown.transform.Find("Watch").GetComponent<tk2dUIItem>().SimulateClick();   // a second press finds the video used up
			EngineLoop.RunFrames(2);

			Assert.Equal(before + 750, player.getBalance());
			Assert.Null(Object.FindObjectOfType<VideoPromoScreen>());
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Received("VIDEO_AD_SEEN", player.getDeviceId()) != null));
			Assert.Equal("750", Received("VIDEO_AD_SEEN", player.getDeviceId())["coin_reward"]);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// The in-house network asks the server for a sliding ad every 120 seconds: the icon slides in with the server's image,
		/// a press opens the ad's link and is reported, and the icon slides out.
		/// </summary>
		[Fact]
		public void SlidingAdSlidesInEveryTwoMinutesAndItsPressOpensTheAd()
		{
			ForgetEarlierAdManagers();
			Player player = CardHost.Managers();
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameObject prefab = Prefab("IconSlider", typeof(AdSlider));
			AdSlider slider = prefab.GetComponent<AdSlider>();
			slider.btn_icon = FirstScene.Child<tk2dUIItem>(prefab, "Button");
			slider.s_icon = FirstScene.Child<SpriteRenderer>(prefab, "Icon").gameObject;
			slider.s_icon.AddComponent<BoxCollider>();
			Server.QueueReply("getSlidingAd.php", "{\"ads\":[{\"ad_image_url\":\"" + Server.HostFile("ads/slide.png", InboxPromotionTests.Png(100, 50))
				+ "\",\"ad_url\":\"http://example.org/slide\",\"ad_duration\":\"4\"}]}");

			EngineLoop.RunSeconds(119f);
			Assert.Null(Object.FindObjectOfType<AdSlider>());
			EngineLoop.RunSeconds(1.5f);
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<AdSlider>() != null));
			EngineLoop.RunSeconds(2.5f);
			AdSlider shown = Object.FindObjectOfType<AdSlider>();
			float edge = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.5f, 0f)).x;
			Assert.Equal(edge - 50f, shown.transform.position.x, 3);   // slid in: its right side at the view's edge

			shown.btn_icon.SimulateClick();
			EngineLoop.RunSeconds(1.5f);
			Assert.Contains("http://example.org/slide", EngineLoop.OpenedUrls);
			Assert.Equal(edge + 50f, shown.transform.position.x, 3);   // slid out
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Received("SLIDING_OFFER_CLICKED", player.getDeviceId()) != null));
			Assert.Equal("4", Received("SLIDING_OFFER_SHOWN", player.getDeviceId())["duration shown"]);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// A collect schedules the local notification for the next collect; turning notifications off in the settings cancels
		/// it and tells the push service, turning them on schedules it again.
		/// </summary>
		[Fact]
		public void CollectSchedulesItsNotificationAndTheSettingsToggleCancelsAndRestoresIt()
		{
			Area730.Notifications.AndroidNotifications.Scheduled.Clear();   // static, as the device's list
			LobbyApp.Config();
			LobbyApp.LobbyPrefab(s => s.hasSpecialLobbySettingsScreen = true);
			GameObject prefab = Prefab("LobbySettingsScreen", typeof(Screen), typeof(ControlableSettingsScreen));
			ControlableSettingsScreen settings = prefab.GetComponent<ControlableSettingsScreen>();
			settings.supportButton = FirstScene.Child<tk2dUIItem>(prefab, "Support");
			settings.closeButton = FirstScene.Child<tk2dUIItem>(prefab, "Close");
			foreach (string name in new[] { "Notifications", "Facebook" })
			{
				tk2dUIItem toggle = FirstScene.Child<tk2dUIItem>(prefab, name);
				FirstScene.Child<tk2dSprite>(toggle.gameObject, "Sprite");
				FirstScene.Child<tk2dTextMesh>(toggle.gameObject, "Text");
				if (name == "Notifications") settings.toggleNotificationButton = toggle; else settings.toggleFacebookButton = toggle;
			}
			settings.FBButtonObject = settings.toggleFacebookButton.gameObject;
			settings.versionLabelInvisibleButton = FirstScene.Child<tk2dTextMesh>(prefab, "VersionTaps");
			settings.versionTextObject = FirstScene.Child<TMPro.TextMeshPro>(prefab, "Version").gameObject;
			settings.musicSlider = FirstScene.Child<tk2dUIScrollbar>(prefab, "Music");
			settings.effectsSlider = FirstScene.Child<tk2dUIScrollbar>(prefab, "Effects");
			new GameObject("OneSignalHelper").AddComponent<OneSignalHelper>();
			Lobby lobby = LobbyApp.Start();
			Player player = InboxPromotionTests.AppPlayer();
			Assert.Empty(Area730.Notifications.AndroidNotifications.Scheduled);   // the first collect is due now

			((LobbyGUI)lobby.lobbyGUI).collectButton.button.SimulateClick();
			long due = (long)(player.getNextCollectDate() - System.DateTime.Now).TotalSeconds;
			Area730.Notifications.Notification collect = Assert.Single(Area730.Notifications.AndroidNotifications.Scheduled);
			Assert.Equal(0, collect.Id);
			Assert.InRange(collect.DelayMilliseconds, (due - 2) * 1000, (due + 1) * 1000);
			Assert.InRange(due, 3 * 3600 - 5, 3 * 3600);   // the default interval, three hours

			lobby.lobbyGUI.OnSettingsPress();
			EngineLoop.RunFrames(2);
			ControlableSettingsScreen shown = Object.FindObjectOfType<ControlableSettingsScreen>();
			shown.toggleNotificationButton.SimulateClick();
			Assert.False(player.getNotificationState());
			Assert.Empty(Area730.Notifications.AndroidNotifications.Scheduled);
			Assert.Equal("disabled", OneSignal.Tags["notification_state"]);
			shown.toggleNotificationButton.SimulateClick();
			Assert.True(player.getNotificationState());
			Assert.Equal(0, Assert.Single(Area730.Notifications.AndroidNotifications.Scheduled).Id);
			Assert.Equal("enabled", OneSignal.Tags["notification_state"]);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// The gift button of the Vegas lobby for a player who is not logged in to Facebook: the lobby asks for the friends
		/// permission (prefab "PermissionScreen"), its OK starts the login, the stand-in answers cancelled, and so no friends
		/// are asked for, no gift screen opens and no gift is sent. First, a quick swipe to the left over the lobby's scroll area
		/// turns to the next page.
		/// </summary>
		[Fact]
		public void GiftsButtonWithoutFacebookAsksForTheLoginAndSendsNothingWhenItIsCancelled()
		{
			LobbyApp.Config();
			VegasLobbyPrefab();
			GameObject permission = Prefab(LobbyApp.LOBBY + "/PermissionScreen", typeof(Screen), typeof(FBGiftsNoPermissonScreen));
			Fill(permission.GetComponent<FBGiftsNoPermissonScreen>());
			Prefab(LobbyApp.LOBBY + "/FBGiftScreen", typeof(Screen), typeof(VegasFBGiftServiceScreen));
			LobbyApp.Start();
			VegasSlotsLobbyGUI gui = Object.FindObjectOfType<VegasSlotsLobbyGUI>();

			Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.transform.position = new Vector3(0f, 0f, -10f);
			foreach (float x in new[] { 2f, 1.5f, -2f })
			{
				Input.SetMouse(camera.WorldToScreenPoint(new Vector3(x, 0f, 0f)), x > 0f);
				EngineLoop.Step();
			}
			EngineLoop.RunSeconds(1f);
			Assert.Equal("indicator_on", gui.m_PageIndicator[1].GetComponent<tk2dSprite>().CurrentSprite.name);

			gui.giftsButton.SimulateClick();
			EngineLoop.RunFrames(2);
			FBGiftsNoPermissonScreen ask = Object.FindObjectOfType<FBGiftsNoPermissonScreen>();
			Assert.NotNull(ask);
			((tk2dUIItem)typeof(FBGiftsNoPermissonScreen).GetField("m_OKButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ask)).SimulateClick();
			EngineLoop.RunSeconds(2f);

			Assert.Null(Object.FindObjectOfType<FBGiftsNoPermissonScreen>());
			Assert.False(FacebookManager.instance.isLoggedIn());
			Assert.False(FBGiftsService.instance.GotResponse);   // the friends were never asked for
			gui.giftsButton.SimulateClick();   // asked again, as nothing changed
			EngineLoop.RunFrames(2);
			Assert.NotNull(Object.FindObjectOfType<FBGiftsNoPermissonScreen>());
			Assert.Null(Object.FindObjectOfType<VegasFBGiftServiceScreen>());
			Assert.Empty(Server.ReceivedEvents("GIFT_SENT"));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// A friend's free-spins gift for nine machines, claimed in the Vegas lobby's inbox, opens the machine selection
		/// (prefab "FreeSpinsMachinesSelection") with two pages: its next button turns to the second, and a swipe to the left
		/// over it turns back (the screen's own mapping), moving the machines and the page's dot with it.
		/// </summary>
		[Fact]
		public void FreeSpinsGiftOpensTheMachineSelectionWhosePagesTurnByButtonAndSwipe()
		{
			string[] machines = Enumerable.Range(0, 9).Select(i => "Machine" + i).ToArray();
			LobbyApp.Config(System.Array.ConvertAll(machines, m => new StageRequirements { stageName = m }));
			string device = System.Guid.NewGuid().ToString();
			PlayerPreferencesWriter.SetString(GameData.DEVICE_ID_ENTRY_TAG, device);
			VegasLobbyPrefab();
			InboxPromotionTests.InboxPrefab();
			GameObject prefab = new GameObject("FreeSpinsMachinesSelection");
			prefab.SetActive(false);
			prefab.AddComponent<Screen>();
			FreeSpinsMachineSelection selection = Fill(prefab.AddComponent<FreeSpinsMachineSelection>());
			VegasSlotsMachineButton machine = Fill(FirstScene.Child<VegasSlotsMachineButton>(prefab.transform.Find("m_Container").gameObject, "Machine"));
			machine.gameObject.AddComponent<BoxCollider>();
			machine.machineLockLayer = FirstScene.Child<VegasSlotsMachineLockLayer>(machine.gameObject, "Lock");
			Serialized(selection, "machineButton", machine);
			Transform swipe = prefab.transform.Find("m_tk2dSwipe");
			swipe.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 1f);
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY + "/FreeSpinsMachinesSelection", prefab);
			Server.QueueInboxMessage(device, "{\"type\":\"gift\",\"text\":\"Free spins from a friend\",\"actions\":[{\"type\":\"fb_gift\",\"gift_type\":\"FREESPINS\",\"sender_id\":\"7\",\"amount\":\"10\",\"bet\":\"100\",\"stages\":[\""
				+ string.Join("\",\"", machines) + "\"]}]}");
			LobbyApp.Start();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => InboxService.instance.messageCount == 1));

			Object.FindObjectOfType<VegasSlotsLobbyGUI>().inboxButton.GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrames(2);
			Object.FindObjectOfType<InboxMessageDisplay>().claimButton.SimulateClick();
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<FreeSpinsMachineSelection>() != null));
			GameObject shown = Object.FindObjectOfType<FreeSpinsMachineSelection>().gameObject;
			Transform container = shown.transform.Find("m_Container");
			float start = container.position.x;
			System.Action<int> assertPage = page =>
			{
				Assert.Equal(start - 400f * page, container.position.x, 3);
				Assert.Equal(new[] { "indicator_on", "indicator_off" }[page], shown.transform.Find("indicationSprite").GetComponent<tk2dSprite>().CurrentSprite.name);
			};
			assertPage(0);
			shown.transform.Find("m_NextPage").GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunSeconds(1f);
			assertPage(1);

			Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.transform.position = new Vector3(0f, 0f, -100f);   // behind the screens, which ScreenManager stacks from z -30
			foreach (float x in new[] { 2f, 1.5f, -2f })
			{
				Input.SetMouse(camera.WorldToScreenPoint(new Vector3(x, 0f, 0f)), x > 0f);
				EngineLoop.Step();
			}
			EngineLoop.RunSeconds(1f);
			assertPage(0);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>The Vegas lobby stage: VegasSlotsLobbyGUI (three empty pages, settings menu, collect button), Lobby and VegasSlotsLobby.</summary>
		static void VegasLobbyPrefab()
		{
			GameObject root = LobbyApp.Root();
			VegasSlotsLobbyGUI gui = root.AddComponent<VegasSlotsLobbyGUI>();   // started before Lobby, which reads what the GUI's Start sets
			Lobby lobby = root.AddComponent<Lobby>();
			VegasSlotsLobby vegas = root.AddComponent<VegasSlotsLobby>();
			lobby.lobbyGUI = gui;
			Serialized(vegas, "m_GUI", gui);
			gui.m_Pages = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				gui.m_Pages[i] = new GameObject("Page" + i);
				gui.m_Pages[i].SetActive(false);
				EngineLoop.RegisterPrefab("VegasPage" + i, gui.m_Pages[i]);
			}
			gui.m_PageIndicator = System.Array.ConvertAll(new[] { 0, 1, 2 }, i => FirstScene.Child<tk2dSprite>(gui.gameObject, "Indicator" + i).gameObject);
			gui.dropDownMenu = Fill(FirstScene.Child<VegasSlotsSettingsDropDownMenu>(gui.gameObject, "Menu"));
			gui.collectButton = Fill(FirstScene.Child<VegasSlotsCollectButton>(gui.gameObject, "Collect"));
			gui.gameObject.AddComponent<InstantLobbyInOutAnimationController>();
			Fill(gui);
			gui.scrollArea.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 1f);
			gui.inboxButton.AddComponent<tk2dUIItem>();
			gui.coinStoreCollectIndication.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));   // its shine
			gui.coinStoreCollectIndication.AddComponent<CoinStoreCollectIndicationAnimation>().indication = gui.coinStoreCollectIndication;
			EngineLoop.RegisterPrefab(LobbyApp.LOBBY, root);
		}

		/// <summary>Gives each empty object field of the component (its engine and tk2d parts, as a prefab holds them) a child of its own.</summary>
		static T Fill<T>(T component) where T : Component
		{
			for (System.Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(component) != null)
						continue;
					if (f.FieldType.IsArray)
						f.SetValue(component, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType == typeof(GameObject))
						f.SetValue(component, FirstScene.Child<tk2dTextMesh>(component.gameObject, f.Name).gameObject);
					else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && (f.FieldType.Namespace == "UnityEngine" || f.FieldType.Namespace == "TMPro" || f.FieldType.Name.StartsWith("tk2d")))
					{
						Component child = new GameObject(f.Name).AddComponent(f.FieldType);
						child.transform.parent = component.transform;
						if (child is tk2dUIItem)
							child.gameObject.AddComponent<tk2dSprite>();
						f.SetValue(component, child);
					}
				}
			return component;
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
