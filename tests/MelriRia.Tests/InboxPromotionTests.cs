/*
 * Tests lobby features that are driven by server replies: inbox gifts, the special gift, placement
 * promotions (URL, information, email, offers, machine), the daily sale, more games, contact us,
 * the news stand, and banners. Each test builds prefabs under the names the lobby loads, using
 * Prefab and Child. It queues the server's replies, or hosts PNG heads built by Png, starts the
 * lobby, and waits with RunUntilAnswered, because answers arrive from the HTTP thread in real
 * time. It then simulates clicks and checks balances, screens, opened URLs and recorded
 * exceptions. AppPlayer reaches the player that AppEnvironment holds privately, so balance changes
 * can be checked against it.
 */
using System;
using System.Diagnostics;
using MelriRia;
using UnityEngine;
using MelriRia.Example;
using Xunit;
using static MelriRia.Example.FirstScene;

namespace MelriRia.Tests
{
	public class InboxPromotionTests : EngineTest
	{
		/// <summary>Runs frames until cond() holds, giving the HTTP thread real time; false after 10 real seconds.</summary>
		internal static bool RunUntilAnswered(Func<bool> cond)
		{
			// A Stopwatch measures real time rather than engine time, since the HTTP thread runs
			// on the wall clock.
			Stopwatch sw = Stopwatch.StartNew();
			while (!cond())
			{
				if (sw.Elapsed.TotalSeconds > 10) return false;
				// Each check advances one frame, then sleeps 2 ms so the HTTP thread gets to run.
				EngineLoop.Step();
				System.Threading.Thread.Sleep(2);
			}
			return true;
		}

		/// <summary>The player that AppEnvironment created and handed to the managers.</summary>
		internal static Player AppPlayer()
		{
			// Reads AppEnvironment.instance's private instance field "player" by reflection.
			return (Player)typeof(AppEnvironment).GetField("player", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(AppEnvironment.instance);
		}


		/// <summary>The inbox screen (prefab "Inbox"): a row (prefab "InboxRow") with its text and claim button for each message, and its close button.</summary>
		internal static void InboxPrefab()
		{
			// The row prefab: one copy per message, each with its text and claim button.
			GameObject row = Prefab("InboxRow", typeof(InboxMessageDisplay));
			InboxMessageDisplay rowDisplay = row.GetComponent<InboxMessageDisplay>();
			rowDisplay.messageTextObject = Child<tk2dTextMesh>(row, "text").gameObject;
			rowDisplay.claimButton = Child<tk2dUIItem>(row, "claim");
			GameObject inbox = Prefab("Inbox", typeof(InboxServiceUser));
			InboxServiceUser inboxUser = inbox.GetComponent<InboxServiceUser>();
			// Rows are made from the row prefab and placed under the inbox's own transform.
			inboxUser.messageDisplayPrefab = row;
			inboxUser.messagesParent = inbox.transform;
			inboxUser.closeButton = Child<tk2dUIItem>(inbox, "close");
		}

		[Fact]
		public void InboxGiftFetchedShownAndClaimedAddsItsCoinsOnce()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			LobbyApp.Start();
			Player player = AppPlayer();
			// The lobby's handler (VegasSlotsLobby.InboxService_onBalanceAdd) adds the gift to the player.
			Action<int, Vector3> onBalanceAdd = (coins, position) => player.addBalance(coins);
			InboxService.instance.onBalanceAdd += onBalanceAdd;
			try
			{
				InboxPrefab();

				// Queued for this player's device id: a gift message with one coin_gift action of
				// 500 coins.
				Server.QueueInboxMessage(player.getDeviceId(),
					"{\"type\":\"gift\",\"text\":\"A gift for you\",\"actions\":[{\"type\":\"coin_gift\",\"coins\":\"500\"}]}");
				bool polled = false;
				InboxService.instance.PollInbox(() => polled = true);
				// PollInbox calls back when the poll completes, and the message count is read only
				// after that.
				Assert.True(RunUntilAnswered(() => polled));
				Assert.Equal(1, InboxService.instance.messageCount);
				Assert.Equal(1, InboxService.instance.getNumberOfGifts());

				// The lobby opens the inbox screen this way (VegasSlotsLobby.gui_onInboxClick).
				GameObject screen = (GameObject)UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("Inbox"));
				screen.GetComponent<InboxServiceUser>().Setup(InboxService.instance, InboxServiceUser.INBOX_OPEN_CONTEXT.LOBBY);
				// One frame lets the screen create its row for the message.
				EngineLoop.Step();
				InboxMessageDisplay shown = screen.GetComponentInChildren<InboxMessageDisplay>();
				Assert.Equal("A gift for you", shown.messageTextObject.GetComponent<tk2dTextMesh>().text);

				long before = player.getBalance();
				// The message is fetched before the claim so it can be claimed again further down.
				// FirstId gives the id of the first message.
				InboxMessage message = InboxService.instance.getMessageByID(FirstId());
				shown.claimButton.SimulateClick();
				// Because the balance check below expects exactly 500 more, the second tap must
				// add nothing.
				shown.claimButton.SimulateClick();   // a second tap while the claim is on its way
				// The message leaves the service once its claim is answered, and the row goes with
				// it.
				Assert.True(RunUntilAnswered(() => InboxService.instance.messageCount == 0));
				EngineLoop.RunFrames(2);
				Assert.Equal(before + 500, player.getBalance());
				Assert.Null(screen.GetComponentInChildren<InboxMessageDisplay>());

				// Claiming the claimed message again, or polling again, adds nothing.
				bool answered = false;
				// Both the success and the failure callback set the flag, so answered staying
				// false means neither callback ran.
				InboxService.instance.ClaimMessage(message, () => answered = true, (f, r) => answered = true);
				polled = false;
				InboxService.instance.PollInbox(() => polled = true);
				Assert.True(RunUntilAnswered(() => polled));
				EngineLoop.RunFrames(5);
				Assert.False(answered);
				Assert.Equal(0, InboxService.instance.messageCount);
				Assert.Equal(before + 500, player.getBalance());
				Assert.Empty(EngineLoop.Exceptions);
			}
			finally
			{
				InboxService.instance.onBalanceAdd -= onBalanceAdd;
			}
		}

		/// <summary>The head of a PNG of this size: what a downloaded image needs to load as a texture here.</summary>
		internal static byte[] Png(int width, int height)
		{
			// A fixed 29-byte head whose size fields start at zero. Only those fields are written
			// below.
			byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0 };
			// The width's low 16 bits go big-endian into bytes 18 and 19. For example, 300 gives 1
			// and 44. Bytes 16 and 17 stay zero, so widths up to 65535 fit.
			png[18] = (byte)(width >> 8); png[19] = (byte)width;
			// The height goes into bytes 22 and 23 the same way. For example, 200 gives 0 and 200.
			png[22] = (byte)(height >> 8); png[23] = (byte)height;
			return png;
		}

		[Fact]
		public void SpecialGiftIsShownInTheLobbyAndPaidWhenClosed()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			GameObject prefab = Prefab("SpecialGiftScreen", typeof(BoxCollider), typeof(Screen), typeof(SpecialGiftScreen));
			SpecialGiftScreen gift = prefab.GetComponent<SpecialGiftScreen>();
			gift.background = Child<SpriteRenderer>(prefab, "Background").gameObject;
			gift.coinGraphicsObject = Child<SpriteRenderer>(prefab, "Coins").gameObject;
			gift.closeButton = Child<tk2dUIItem>(prefab, "Close").gameObject;
			gift.messageTextObject = Child<tk2dTextMesh>(prefab, "Message").gameObject;
			gift.giftAmountTextObject = Child<tk2dTextMesh>(prefab, "Amount").gameObject;
			// The reply gives 2500 coins, one level, the message text, and the URLs of two PNGs
			// hosted with HostFile.
			Server.QueueReply("specialgift.php", "{\"isgift\":true,\"coinsgift\":\"2500\",\"levelsgift\":\"1\",\"gifttext\":\"Happy birthday\",\"graphicURL\":\""
				+ Server.HostFile("gift/main.png", Png(300, 200)) + "\",\"coinGraphicsURL\":\"" + Server.HostFile("gift/coins.png", Png(64, 64)) + "\"}");
			// The reply is queued before Start, so it is waiting when the lobby asks for it.
			LobbyApp.Start();
			Player player = AppPlayer();
			long balance = player.getBalance();
			int level = player.getLevel();

			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<SpecialGiftScreen>() != null));
			SpecialGiftScreen shown = UnityEngine.Object.FindObjectOfType<SpecialGiftScreen>();
			Assert.Equal("Happy birthday", shown.messageTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.Equal(Tools.getNumericFormatString(2500), shown.giftAmountTextObject.GetComponent<tk2dTextMesh>().text);
			// A width of 300 shows the background came from the hosted Png(300, 200).
			Assert.Equal(300f, shown.background.GetComponent<SpriteRenderer>().sprite.texture.width);
			Assert.Equal(balance, player.getBalance());   // paid on closing

			shown.closeButton.GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrames(2);
			Assert.Equal(balance + 2500, player.getBalance());
			// Closing adds the 2500 coins and one level.
			Assert.Equal(level + 1, player.getLevel());
			Assert.Null(UnityEngine.Object.FindObjectOfType<SpecialGiftScreen>());
			// The failure message lists every recorded exception.
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>The lobby opening asks for its placement's promotion; the stand-in answers this one.</summary>
		static void QueueLobbyPromotion(string promotion, string data)
		{
			// The promotion name is inserted as a JSON string, and data is inserted raw as a JSON
			// object.
			Server.QueueReply("getpromotionbyplacement.php", "{\"success\":true,\"promotion\":\"" + promotion + "\",\"promotion_data\":" + data + "}");
		}

		/// <summary>URL and information promotions take the same path: image loaded, screen shown, its button closes it (a URL promotion opens its link).</summary>
		[Theory]
		[InlineData("url_promotion", "URLPromotionScreen", "http://example.org/offer")]
		[InlineData("information_promotion", "InformationPromotionScreen", null)]
		public void LobbyPlacementPromotionIsShownWithItsImageAndClosedByItsButton(string promotion, string prefabName, string link)
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			// A link selects URLPromotionScreen, and no link selects InformationPromotionScreen.
			GameObject prefab = Prefab(prefabName, typeof(BoxCollider), typeof(Screen), link != null ? typeof(URLPromotionScreen) : typeof(InformationPromotionScreen));
			SpriteRenderer background = Child<SpriteRenderer>(prefab, "Background");
			tk2dUIItem button = Child<tk2dUIItem>(prefab, "Button");
			GameObject close = Child<tk2dUIItem>(prefab, "Close").gameObject, collider = Child<tk2dUIItem>(prefab, "Collider").gameObject;
			if (link != null)
			{
				URLPromotionScreen s = prefab.GetComponent<URLPromotionScreen>();
				s.backgroundObject = background.gameObject; s.button = button; s.closeButtonObject = close; s.closeColliderObject = collider;
			}
			else
			{
				InformationPromotionScreen s = prefab.GetComponent<InformationPromotionScreen>();
				s.backgroundObject = background.gameObject; s.button = button; s.closeButtonObject = close; s.closeColliderObject = collider;
			}
			// With a null link, string concatenation inserts nothing, so the information promotion
			// gets an empty url.
			QueueLobbyPromotion(promotion, "{\"success\":true,\"pack\":{\"url\":\"" + link + "\"},\"image\":\"" + Server.HostFile("promo/" + promotion + ".png", Png(400, 300)) + "\"}");
			LobbyApp.Start();

			// The search uses the runtime type of the prefab's IPromotionScreen component, so one
			// check serves both screen types.
			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType(prefab.GetComponent<IPromotionScreen>().GetType()) != null));
			// Two frames give the shown screen time to apply its image.
			EngineLoop.RunFrames(2);
			GameObject shown = ((Component)UnityEngine.Object.FindObjectOfType(prefab.GetComponent<IPromotionScreen>().GetType())).gameObject;
			Assert.Equal(400, shown.transform.Find("Background").GetComponent<SpriteRenderer>().sprite.texture.width);
			// The screen's own button closes it. A URL promotion also opens its link, which is
			// checked through OpenedUrls.
			shown.transform.Find("Button").GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrames(2);
			Assert.Null(UnityEngine.Object.FindObjectOfType(prefab.GetComponent<IPromotionScreen>().GetType()));
			if (link != null)
				Assert.Contains(link, EngineLoop.OpenedUrls);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>The lobby opened with the email promotion (prize 7000 coins and 3 premium coins) answered for its placement: the promotion's screen (background, submit and close buttons, email field, instructions, message) and the loading screen that covers the sending.</summary>
		static void EmailPromotionLobby()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			GameObject prefab = Prefab("EmailPromotionScreen", typeof(BoxCollider), typeof(Screen), typeof(EmailPromotionScreen));
			EmailPromotionScreen email = prefab.GetComponent<EmailPromotionScreen>();
			email.backgroundObject = Child<SpriteRenderer>(prefab, "Background").gameObject;
			email.submitButton = Child<tk2dUIItem>(prefab, "Submit");
			email.closeButton = Child<tk2dUIItem>(prefab, "Close");
			email.textinputEmail = Child<tk2dUITextInput>(prefab, "Email");
			// Bare objects are enough for the instructions and the message, because the tests only
			// read or set whether they are active.
			email.emailInsturctions = new GameObject("Instructions");
			email.emailMessage = new GameObject("Message");
			email.graphicsLayer = prefab;
			LoadingScreen loading = Prefab("LoadingScreen", typeof(LoadingScreen)).GetComponent<LoadingScreen>();   // covers the sending
			loading.loadingBarSprite = new GameObject("bar");
			loading.loadingLabel = Child<tk2dTextMesh>(loading.gameObject, "label");
			// The prize is 7000 coins and 3 premium coins, and the image is a hosted 400 × 300
			// head.
			QueueLobbyPromotion("email_promotion", "{\"success\":true,\"pack\":{\"coins\":7000,\"premiumCoins\":3},\"image\":\"" + Server.HostFile("promo/email.png", Png(400, 300)) + "\"}");
			LobbyApp.Start();
		}

		[Fact]
		public void EmailPromotionPaysItsPrizeForAnEmailTheServerAccepts()
		{
			EmailPromotionLobby();
			Player player = AppPlayer();
			long balance = player.getBalance(), premium = player.getPremiumBalance();

			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<EmailPromotionScreen>() != null));
			EngineLoop.RunFrames(2);
			EmailPromotionScreen shown = UnityEngine.Object.FindObjectOfType<EmailPromotionScreen>();
			shown.textinputEmail.Text = "not-an-email";
			shown.submitButton.SimulateClick();
			// The malformed text is rejected locally, and the message object is turned on without
			// the screen closing.
			Assert.True(shown.emailMessage.activeSelf);   // refused on the spot
			// A fresh address is built from 8 hex characters of a new Guid, so each run submits
			// one not sent before.
			shown.textinputEmail.Text = "player" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
			shown.submitButton.SimulateClick();
			// The screen closing shows the server accepted the email, after which the prize is
			// checked.
			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<EmailPromotionScreen>() == null));
			Assert.Equal(balance + 7000, player.getBalance());
			Assert.Equal(premium + 3, player.getPremiumBalance());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void EmailPromotionTakesANewEmailAfterTheServerRefusesOneAndPaysItsPrize()
		{
			EmailPromotionLobby();
			Player player = AppPlayer();
			long balance = player.getBalance();

			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<EmailPromotionScreen>() != null));
			EngineLoop.RunFrames(2);
			EmailPromotionScreen shown = UnityEngine.Object.FindObjectOfType<EmailPromotionScreen>();
			// The message is hidden first, so the wait below only ends when the server's refusal
			// turns it on.
			shown.emailMessage.SetActive(false);
			shown.textinputEmail.Text = "player@.example.org";   // a typo the form lets through and the server refuses
			shown.submitButton.SimulateClick();
			Assert.True(RunUntilAnswered(() => shown.emailMessage.activeSelf));
			// After the refusal, the email field is emptied for a new entry.
			Assert.Equal(string.Empty, shown.textinputEmail.Text);
			shown.textinputEmail.Text = "player" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
			shown.submitButton.SimulateClick();
			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<EmailPromotionScreen>() == null));
			Assert.Equal(balance + 7000, player.getBalance());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void MoreGamesFromTheServerAreShownAsTilesThatOpenTheirGame()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			// The tile stays inactive as a template. Both the small and the wide tile fields point
			// to it.
			GameObject tile = new GameObject("Tile");
			tile.SetActive(false);
			MoreGamesTile tileScript = tile.AddComponent<MoreGamesTile>();
			tileScript.onPressed = Child<tk2dUIItem>(tile, "Button");
			tileScript.backgroundSprite = Child<SpriteRenderer>(tile, "Image").gameObject;
			GameObject prefab = Prefab("MoreGamesScreen", typeof(BoxCollider), typeof(Screen), typeof(MoreGamesScreen));
			MoreGamesScreen screen = prefab.GetComponent<MoreGamesScreen>();
			screen.moreGamesTileSmall = tile;
			screen.moreGamesTileWide = tile;
			screen.closeButton = Child<tk2dUIItem>(prefab, "Close");
			screen.backgroundSprite = Child<SpriteRenderer>(prefab, "Background").gameObject;
			screen.graphicsLayer = prefab;
			LoadingScreen loading = Prefab("LoadingScreen", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
			loading.loadingBarSprite = new GameObject("bar");
			loading.loadingLabel = Child<tk2dTextMesh>(loading.gameObject, "label");
			// Server data: one non-wide tile with its image, game URL and app id, plus one
			// background image.
			Server.QueueReply("getmoregames.php", "{\"more_games_data\":[{\"game_image_url\":\"" + Server.HostFile("more/tile.png", Png(180, 120))
				+ "\",\"game_url\":\"http://example.org/poker\",\"isWide\":\"0\",\"app_id\":\"poker\"}],\"more_games_background\":[\"" + Server.HostFile("more/bg.png", Png(800, 600)) + "\"]}");
			Lobby lobby = LobbyApp.Start();
			// Wait until AdManager holds the parsed tile list before the screen is opened.
			Assert.True(RunUntilAnswered(() => AdManager.instance.getMoreGamesTilesList() != null));

			lobby.lobbyGUI.OnMoreGamesPress();
			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<MoreGamesTile>() != null));
			MoreGamesTile shown = UnityEngine.Object.FindObjectOfType<MoreGamesTile>();
			// Width 180 comes from the tile's hosted image, and width 800 from the screen's
			// background.
			Assert.Equal(180, shown.backgroundSprite.GetComponent<SpriteRenderer>().sprite.texture.width);
			Assert.Equal(800, UnityEngine.Object.FindObjectOfType<MoreGamesScreen>().backgroundSprite.GetComponent<SpriteRenderer>().sprite.texture.width);
			EngineLoop.RunFrames(2);
			// Pressing the tile opens its game URL.
			shown.onPressed.SimulateClick();
			Assert.Contains("http://example.org/poker", EngineLoop.OpenedUrls);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void ContactUsFormIsSentOnlyWhenCompleteAndClosesWhenAnswered()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			GameObject prefab = Prefab("ContactUs", typeof(BoxCollider), typeof(Screen), typeof(ContactUsScreen));
			ContactUsScreen form = prefab.GetComponent<ContactUsScreen>();
			form.supportButton = Child<tk2dUIItem>(prefab, "Send");
			form.closeButton = Child<tk2dUIItem>(prefab, "Close");
			form.characterCounter = Child<tk2dTextMesh>(prefab, "Counter");
			form.textinputName = Child<tk2dUITextInput>(prefab, "Name");
			form.textinputEmail = Child<tk2dUITextInput>(prefab, "Email");
			form.textinputContent = Child<tk2dUITextInput>(prefab, "Message");
			form.textinputContent.unSelectedStateGO = Child<SpriteRenderer>(form.textinputContent.gameObject, "Frame").gameObject;
			form.nameInstructions = new GameObject("NameHint");
			form.emailInsturctions = new GameObject("EmailHint");
			form.messageInstructions = Child<Transform>(prefab, "MessageHint").gameObject;
			// The message hint starts hidden, so the check below shows the incomplete send turned
			// it on.
			form.messageInstructions.SetActive(false);
			form.graphicsLayer = prefab;
			LoadingScreen loading = Prefab("LoadingScreen", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
			loading.loadingBarSprite = new GameObject("bar");
			loading.loadingLabel = Child<tk2dTextMesh>(loading.gameObject, "label");
			Lobby lobby = LobbyApp.Start();

			lobby.lobbyGUI.OnContactUsPress();
			EngineLoop.RunFrames(2);
			ContactUsScreen shown = UnityEngine.Object.FindObjectOfType<ContactUsScreen>();
			shown.textinputName.Text = "Ann";
			shown.textinputEmail.Text = "ann@example.org";
			shown.supportButton.SimulateClick();   // no message yet
			Assert.True(shown.messageInstructions.activeSelf);
			// The form stays open after a refused send.
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<ContactUsScreen>());
			shown.textinputContent.Text = "My coins are gone";
			shown.supportButton.SimulateClick();
			// When the complete form's send is answered, the form closes.
			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<ContactUsScreen>() == null));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>An offer promotion's prefab: Screen and the screen script with its background, action button (with the hit box it sizes), close button and close area.</summary>
		internal static GameObject OfferPrefab(string name, Type screen)
		{
			GameObject prefab = Prefab(name, typeof(BoxCollider), typeof(Screen), screen);
			tk2dUIItem button = Child<tk2dUIItem>(prefab, "Button");
			// The action button gets its own BoxCollider.
			button.gameObject.AddComponent<BoxCollider>();
			Component script = prefab.GetComponent(screen);
			// The four fields are set by name through reflection, because the screen type only
			// arrives at run time. GetField without binding flags finds public fields only, so
			// each screen type needs these as public fields.
			screen.GetField("backgroundObject").SetValue(script, Child<SpriteRenderer>(prefab, "Background").gameObject);
			screen.GetField("button").SetValue(script, button);
			screen.GetField("closeButtonObject").SetValue(script, Child<tk2dUIItem>(prefab, "Close").gameObject);
			screen.GetField("closeColliderObject").SetValue(script, Child<tk2dUIItem>(prefab, "Collider").gameObject);
			return prefab;
		}

		/// <summary>The one-button alert that a refused purchase shows.</summary>
		internal static void AlertPrefab()
		{
			// The dialog gets two buttons, their text objects, and a message text.
			GameObject alert = Prefab("Alert", typeof(Screen), typeof(Dialog));
			Dialog dialog = alert.GetComponent<Dialog>();
			dialog.button1 = Child<tk2dUIItem>(alert, "b1");
			dialog.button2 = Child<tk2dUIItem>(alert, "b2");
			dialog.button1TextObject = Child<tk2dTextMesh>(alert, "t1").gameObject;
			dialog.button2TextObject = Child<tk2dTextMesh>(alert, "t2").gameObject;
			dialog.messageTextObject = Child<tk2dTextMesh>(alert, "message").gameObject;
		}

		/// <summary>The single pack (bought at the billing stand-in, which answers unpaid) and the Facebook connection (whose login the stand-in cancels) take the same path: shown with the image, their button pays nothing, the screen stays until closed.</summary>
		[Theory]
		[InlineData("single_pack_promotion", typeof(SinglePackScreen), "SinglePackScreen", "{\"coinPackTag\":\"coinpack1\",\"dollars\":1.99,\"coins\":10000,\"freeCoins\":500,\"premiumCoins\":0}")]
		[InlineData("fb_connection_promotion", typeof(FacebookPromotionScreen), "FBConnectionPromotionScreen", "{\"coins\":5000,\"premiumCoins\":2}")]
		public void LobbyOfferPromotionPaysNothingWhenRefusedAndClosesByItsCloseButton(string promotion, Type screen, string prefabName, string pack)
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			OfferPrefab(prefabName, screen);
			AlertPrefab();
			// The sale id and pack are inserted raw. The pack's JSON comes from the test data.
			QueueLobbyPromotion(promotion, "{\"success\":true,\"saleid\":\"sale1\",\"pack\":" + pack + ",\"image\":\"" + Server.HostFile("promo/" + promotion + ".png", Png(400, 300)) + "\"}");
			LobbyApp.Start();
			Player player = AppPlayer();
			long balance = player.getBalance(), premium = player.getPremiumBalance();

			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType(screen) != null));
			EngineLoop.RunFrames(2);
			Transform shown = ((Component)UnityEngine.Object.FindObjectOfType(screen)).transform;
			Assert.Equal(400, shown.Find("Background").GetComponent<SpriteRenderer>().sprite.texture.width);
			// Five frames give the button's action time to run. Neither balance may move, and the
			// screen must stay.
			shown.Find("Button").GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrames(5);
			Assert.Equal(balance, player.getBalance());
			Assert.Equal(premium, player.getPremiumBalance());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(screen));
			// Only the close button removes the screen.
			shown.Find("Close").GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrames(2);
			Assert.Null(UnityEngine.Object.FindObjectOfType(screen));
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void DaysSaleIsShownInTheLobbyFromTheStartWithItsImageAndClosedByItsCloseButton()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			// Tagged MainCamera so that Camera.main finds it.
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			SalePromoScreen sale = Prefab("SalePromoScreen", typeof(Screen), typeof(SalePromoScreen)).GetComponent<SalePromoScreen>();
			sale.backgroundSprite = Child<SpriteRenderer>(sale.gameObject, "Background").gameObject;
			sale.closeButton = Child<tk2dUIItem>(sale.gameObject, "Close");
			sale.buyButton = Child<tk2dUIItem>(sale.gameObject, "Buy");
			// The daily sale reply has a hosted 500-wide image.
			Server.QueueReply("getdailysale.php", "{\"success\":true,\"storeType\":\"REGULAR_STORE_TYPE\",\"image\":\"" + Server.HostFile("sale/day.png", Png(500, 400)) + "\"}");
			LobbyApp.Start();

			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<SalePromoScreen>() != null));
			EngineLoop.RunFrames(2);
			SalePromoScreen shown = UnityEngine.Object.FindObjectOfType<SalePromoScreen>();
			Assert.Equal(500, shown.backgroundSprite.GetComponent<SpriteRenderer>().sprite.texture.width);
			shown.closeButton.SimulateClick();
			EngineLoop.RunFrames(2);
			Assert.Null(UnityEngine.Object.FindObjectOfType<SalePromoScreen>());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void MachinePromotionInTheLobbyOpensItsMachine()
		{
			GameObject prefab = Prefab("MachinePromoScreen", typeof(Screen), typeof(MachinePromoScreen));
			MachinePromoScreen promo = prefab.GetComponent<MachinePromoScreen>();
			// The four private fields are set through reflection, by pairing each field name with
			// its child object.
			foreach (var (field, value) in new (string, object)[] { ("m_PromoImageRenderer", Child<SpriteRenderer>(prefab, "Image")), ("m_PlayBtn", Child<tk2dUIItem>(prefab, "Play")),
				("m_DownloadProgressContainer", Child<Transform>(prefab, "Progress").gameObject), ("m_DownloadTextObject", Child<tk2dTextMesh>(prefab, "ProgressText").gameObject) })
				typeof(MachinePromoScreen).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(promo, value);
			// The promotion's pack lists the first scene's machine.
			QueueLobbyPromotion("machine_promotion", "{\"success\":true,\"saleid\":\"m1\",\"pack\":{\"machines\":[\"" + MelriRia.Example.FirstScene.MACHINE + "\"]},\"image\":\""
				+ Server.HostFile("promo/machine.png", Png(400, 300)) + "\"}");
			// Building the first scene starts the app, which asks for the queued promotion.
			MelriRia.Example.FirstScene.Build();

			Assert.True(RunUntilAnswered(() => UnityEngine.Object.FindObjectOfType<MachinePromoScreen>() != null));
			EngineLoop.RunFrames(2);
			Transform shown = UnityEngine.Object.FindObjectOfType<MachinePromoScreen>().transform;
			Assert.Equal(400, shown.Find("Image").GetComponent<SpriteRenderer>().sprite.texture.width);
			shown.Find("Play").GetComponent<tk2dUIItem>().SimulateClick();
			// Pressing Play loads the machine. The wait has a limit of 10f.
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<MachineView>() != null, 10f));
			// The stage name switching to the machine shows the promotion opened it.
			Assert.Equal(MelriRia.Example.FirstScene.MACHINE, AppEnvironment.instance.getStageName());
			Assert.Null(UnityEngine.Object.FindObjectOfType<MachinePromoScreen>());
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void NewsStandShowsTheServersItemsOnceLoadedAndALinkItemOpensItsLink()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			LobbyApp.Start();
			GameObject item = new GameObject("Item");
			// The item stays inactive as the template the stand copies for each server item.
			item.SetActive(false);
			item.AddComponent<tk2dUIItem>();
			PandaNewsStandItem itemScript = item.AddComponent<PandaNewsStandItem>();
			itemScript.sprite = item.AddComponent<SpriteRenderer>();
			GameObject standObject = new GameObject("NewsStand");
			standObject.SetActive(false);
			standObject.AddComponent<SwipeDetection>();
			SwipeAnimationComponent strip = standObject.AddComponent<SwipeAnimationComponent>();
			// Each page is shown for 5.
			strip.m_PAGE_DISPALY_DURATION = 5f;
			PandaNewsStand stand = standObject.AddComponent<PandaNewsStand>();
			// The item template goes into the private m_ItemPrefab field through reflection.
			typeof(PandaNewsStand).GetField("m_ItemPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(stand, itemScript);
			// The first item, OPEN_URL, carries a link. The second, NO_CTA, has none. Their widths
			// of 320 and 330 tell them apart.
			Server.QueueReply("getnewsstand.php", "{\"data\":[{\"type\":\"OPEN_URL\",\"imgurl\":\"" + Server.HostFile("news/url.png", Png(320, 120)) + "\",\"url\":\"http://example.org/news\",\"promoid\":\"n1\"},"
				+ "{\"type\":\"NO_CTA\",\"imgurl\":\"" + Server.HostFile("news/info.png", Png(330, 120)) + "\",\"promoid\":\"n2\"}]}");
			stand.Create(AppPlayer());   // as PandaLobby.Create does
			// The stand object is activated only after Create has been given the player.
			standObject.SetActive(true);

			// The wait ends once the strip holds exactly the two server pages.
			Assert.True(RunUntilAnswered(() => strip.m_SwipePages != null && strip.m_SwipePages.Length == 2));
			Assert.Equal(320, strip.m_SwipePages[0].GetComponent<PandaNewsStandItem>().sprite.sprite.texture.width);
			Assert.Equal(330, strip.m_SwipePages[1].GetComponent<PandaNewsStandItem>().sprite.sprite.texture.width);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<PandaNewsStandItem>(), i => i.gameObject.activeInHierarchy);   // the default item is gone
			// Clicking the OPEN_URL page opens its link.
			strip.m_SwipePages[0].GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Contains("http://example.org/news", EngineLoop.OpenedUrls);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void LobbyBannersFromTheServerArePlacedOnTheMachineButtons()
		{
			LobbyBannersHandler.onComplete = null;   // static: buttons of earlier runs are gone
			LobbyBannersHandler.canBannersBePlaced = false;
			LobbyApp.Config();
			// The lobby settings are changed so banners are loaded from the server.
			LobbyApp.LobbyPrefab(s => s.loadsBannersFromServer = true);
			GameObject tile = new GameObject("Tile");
			tile.SetActive(false);
			SlotBonanzaLobbyMachineButton button = tile.AddComponent<SlotBonanzaLobbyMachineButton>();
			button.button = Child<tk2dUIItem>(tile, "Button");
			button.enabledState = Child<SpriteRenderer>(tile, "Enabled").gameObject;
			button.disabledState = Child<SpriteRenderer>(tile, "Disabled").gameObject;
			button.bannerPlaceHolder = Child<tk2dSprite>(tile, "Placeholder").gameObject;
			button.bannerLoading = Child<Transform>(tile, "Loading").gameObject;
			button.lockedIcon = Child<Transform>(tile, "Lock").gameObject;
			button.m_VipBadge = Child<Transform>(tile, "Vip").gameObject;
			button.m_VipIdication = Child<Transform>(tile, "VipLock").gameObject;
			// The tile is activated with all its parts assigned, before machine data is set.
			tile.SetActive(true);
			button.SetMachineData(new SlotBonanzaMachineData("Classic5", SlotBonanzaMachineBlockSize.BlockSizeOne));   // before the path is known: the placeholder stays
			Assert.True(button.bannerPlaceHolder.activeSelf);
			string banner = Server.HostFile("banners/Classic5.png", Png(250, 180));
			// The banner is hosted under the machine's name, Classic5. The reply gives only its
			// folder, which is the URL cut at its last '/'.
			Server.QueueReply("getlobbybanners.php", "{\"bannerAddress\":\"" + banner.Substring(0, banner.LastIndexOf('/')) + "\"}");
			LobbyApp.Start();

			// The wait ends when the enabled state receives a sprite.
			Assert.True(RunUntilAnswered(() => button.enabledState.GetComponent<SpriteRenderer>().sprite != null));
			Assert.Equal(250, button.enabledState.GetComponent<SpriteRenderer>().sprite.texture.width);
			// Both the enabled and the disabled state show the 250-wide banner, and the
			// placeholder is hidden.
			Assert.Equal(250, button.disabledState.GetComponent<SpriteRenderer>().sprite.texture.width);
			Assert.False(button.bannerPlaceHolder.activeSelf);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>
		/// Returns the id of the first message in the service's enumeration order, or null when
		/// there are none.
		/// </summary>
		static string FirstId()
		{
			foreach (InboxMessage m in InboxService.instance.messages)
				return m.id;
			return null;
		}
	}
}
