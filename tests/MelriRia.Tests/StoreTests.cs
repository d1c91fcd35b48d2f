/*
 * Tests the coin store and the purchase offers from the lobby and the machine, as code-built
 * prefabs driven through the engine loop. Each test queues the game server's replies, starts the
 * lobby or the machine, clicks buttons and reads the player's balance back. Paid purchases follow
 * one order: register a paid receipt on the server, call Unibiller.CompleteNextPurchaseForTest,
 * then click. After the click, the test waits for the "valid purchase" log line. Every log message
 * is captured in a list so these lines can be checked.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using MelriRia.Example;
using Xunit;

namespace MelriRia.Tests
{
	public class StoreTests : EngineTest
	{
		/// <summary>
		/// Texts of every Unity log message received while this test runs, matched whole by the
		/// purchase tests ("valid purchase", "invalid purchase").
		/// </summary>
		readonly List<string> log = new List<string>();
		Player player;
		LobbyGUI gui;

		public StoreTests()
		{
			// The handler is added per test instance and taken off again in Dispose, so earlier
			// tests' instances do not keep collecting messages.
			Application.logMessageReceived += onLog;
		}

		public override void Dispose()
		{
			// Unsubscribed before base.Dispose resets the engine loop, so nothing it logs while
			// shutting down reaches this test's list.
			Application.logMessageReceived -= onLog;
			base.Dispose();
		}

		void onLog(string text, string stack, LogType type)
		{
			log.Add(text);
		}

		/// <summary>
		/// A bare, active child GameObject, used where the code under test only needs an object to
		/// switch on and off or to move.
		/// </summary>
		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		static tk2dTextMesh Text(GameObject parent, string name)
		{
			return FirstScene.Child<tk2dTextMesh>(parent, name);
		}

		/// <summary>The lobby started with the regular coin store, the loading screen and the alert dialog as code-built prefabs.</summary>
		CoinStoreScreen OpenStore()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();

			// The lobby can show a loading screen, so one is registered with a bar and a label.
			// The first store test checks it is gone once the store is up.
			GameObject loading = Prefab("LoadingScreen", typeof(LoadingScreen));
			loading.GetComponent<LoadingScreen>().loadingBarSprite = Child(loading, "bar");
			loading.GetComponent<LoadingScreen>().loadingLabel = Text(loading, "label");

			// The alert dialog used for failed purchases: two buttons, their text objects and the
			// message text, all of which the Dialog component fills in.
			GameObject alert = Prefab("Alert", typeof(Screen), typeof(Dialog));
			Dialog dialog = alert.GetComponent<Dialog>();
			dialog.button1 = FirstScene.Child<tk2dUIItem>(alert, "b1");
			dialog.button2 = FirstScene.Child<tk2dUIItem>(alert, "b2");
			dialog.button1TextObject = Text(alert, "t1").gameObject;
			dialog.button2TextObject = Text(alert, "t2").gameObject;
			dialog.messageTextObject = Text(alert, "message").gameObject;

			GameObject store = Prefab("CoinStoreScreen", typeof(Screen), typeof(CoinStoreScreen), typeof(CoinStoreCollectComponent));
			CoinStoreScreen screen = store.GetComponent<CoinStoreScreen>();
			CoinStoreCollectComponent collect = store.GetComponent<CoinStoreCollectComponent>();
			collect.collectButton = FirstScene.Child<tk2dUIItem>(store, "collect");
			collect.amountText = Text(store, "amount");
			collect.readyIndication = Child(store, "ready");
			collect.firstBonusIndication = Child(store, "first");
			screen.closeButton = FirstScene.Child<tk2dUIItem>(store, "close");
			screen.buyButton = FirstScene.Child<tk2dUIItem>(store, "buy");
			// Exactly three pack slots. Each gets its CoinPackButton texts and a selector that
			// starts hidden, so only the screen's own choice of default pack turns one on.
			screen.coinPackButtons = new tk2dUIItem[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject b = Child(store, "pack" + i);
				CoinPackButton pack = b.AddComponent<CoinPackButton>();
				pack.coinAmountText = Text(b, "coins");
				pack.percentText = Text(b, "percent");
				pack.totalCoinsText = Text(b, "total");
				pack.priceText = Text(b, "price");
				pack.selector = Child(b, "selector");
				// Hidden here so that an active selector can only come from the store selecting
				// that pack.
				pack.selector.SetActive(false);
				screen.coinPackButtons[i] = b.AddComponent<tk2dUIItem>();
			}

			// The prefabs must be registered before Start, because the lobby and the store load
			// them by name once they run.
			Lobby lobby = LobbyApp.Start();
			player = LobbyApp.PlayerOf(lobby);
			gui = Object.FindObjectOfType<LobbyGUI>();
			gui.openStoreButton.SimulateClick();
			// The store opens asynchronously after the button click, so frames run until it
			// exists, failing after 10 seconds.
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CoinStoreScreen>() != null, 10f));
			// Two more frames let the screen fill its pack buttons from the server's list before
			// the test reads them.
			EngineLoop.RunFrames(2);
			return Object.FindObjectOfType<CoinStoreScreen>();
		}

		[Fact]
		public void StoreShowsTheServersPacksWithTheDefaultPackSelected()
		{
			CoinStoreScreen store = OpenStore();
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
			var shown = new List<string>();
			foreach (tk2dUIItem item in store.coinPackButtons)
			{
				CoinPackButton b = item.GetComponent<CoinPackButton>();
				// One line per slot: pack id, price text, total coins text and whether its
				// selector is on. This makes the order and the default selection one comparison.
				shown.Add(b.coinPackID + " " + b.priceText.text + " " + b.totalCoinsText.text + " " + b.selector.activeSelf);
			}
			Assert.Equal(new List<string> {
				"coinpack1 $1.99 " + Tools.getNumericFormatString(10000) + " False",
				"coinpack2 $4.99 " + Tools.getNumericFormatString(35000) + " True",
				"coinpack3 $9.99 " + Tools.getNumericFormatString(85000) + " False" }, shown);
			// The message lists every engine exception caught, so a failing run shows what went
			// wrong.
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void CoinStoreCollectPaysItsAmountOnceThenWaits()
		{
			CoinStoreCollectComponent collect = OpenStore().GetComponent<CoinStoreCollectComponent>();
			long before = player.getBalance();
			// 500 + 20 * 1 = 520 coins, the amount the collect button shows and then pays.
			Assert.Equal(Tools.getNumericFormatString(500 + 20 * 1), collect.amountText.text);
			Assert.True(collect.readyIndication.activeSelf);
			Assert.True(collect.firstBonusIndication.activeSelf);

			collect.collectButton.SimulateClick();
			Assert.Equal(before + 520, player.getBalance());
			// After one collect, the bonus is marked as taken on the player and the app no longer
			// offers it. A second click therefore pays nothing.
			Assert.True(player.hasTakenCoinStoreBonus);
			Assert.False(AppEnvironment.instance.canCollectCoinStoreBonus());
			Assert.False(collect.readyIndication.activeSelf);
			collect.collectButton.SimulateClick();
			Assert.Equal(before + 520, player.getBalance());
			Assert.True(AppEnvironment.instance.canCollect());   // the hourly collect is apart
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void UnpaidPurchaseAddsNoCoinsAndShowsTheFailure()
		{
			CoinStoreScreen store = OpenStore();
			long before = player.getBalance();
			// No purchase is completed for the billing layer here, so the buy fails. The balance
			// must not change, and the alert's message must mention the internet connection.
			store.buyButton.SimulateClick();
			EngineLoop.RunFrames(2);
			Assert.Equal(before, player.getBalance());
			Dialog alert = Object.FindObjectOfType<Dialog>();
			Assert.NotNull(alert);
			Assert.Contains("internet connection", alert.messageTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void PaidPurchaseAddsThePacksCoinsOnceAndIsValidatedByTheServer()
		{
			CoinStoreScreen store = OpenStore();
			long before = player.getBalance();
			// Slot 2 selects coinpack3, whose 85000 coins the balance must gain.
			store.coinPackButtons[2].SimulateClick();
			Server.AddPaidReceipt("test-receipt-coinpack3", "coinpack3");
			// Queued after the server holds the receipt and before the buy click, so the purchase
			// completes with a receipt the server can validate.
			Unibiller.CompleteNextPurchaseForTest();
			store.buyButton.SimulateClick();
			// The coins arrive right after the click. The server's validation comes later and is
			// awaited through the log.
			Assert.Equal(before + 85000, player.getBalance());
			Assert.True(EngineLoop.RunUntil(() => log.Contains("valid purchase"), 10f));

			// No second CompleteNextPurchaseForTest is queued for this click, so the balance has
			// to stay at before + 85000.
			store.buyButton.SimulateClick();   // not paid again
			EngineLoop.RunFrames(2);
			Assert.Equal(before + 85000, player.getBalance());
			Assert.DoesNotContain("invalid purchase", log);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void PaidSinglePackDealAddsItsCoinsOnceAndIsValidatedByTheServer()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();
			InboxPromotionTests.OfferPrefab("SinglePackScreen", typeof(SinglePackScreen));
			// The promotion reply is queued before the lobby starts, because the lobby asks for
			// its placement's promotion at start. The image is served from a hosted 400 x 300 PNG.
			Server.QueueReply("getpromotionbyplacement.php", "{\"success\":true,\"promotion\":\"single_pack_promotion\",\"promotion_data\":{\"success\":true,\"saleid\":\"deal1\","
				+ "\"pack\":{\"coinPackTag\":\"dealpack\",\"dollars\":4.99,\"coins\":30000,\"freeCoins\":5000,\"premiumCoins\":3},\"image\":\"" + Server.HostFile("store/deal.png", InboxPromotionTests.Png(400, 300)) + "\"}}");
			player = LobbyApp.PlayerOf(LobbyApp.Start());
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<SinglePackScreen>() != null));
			EngineLoop.RunFrames(2);
			long before = player.getBalance(), premium = player.getPremiumBalance();

			Server.AddPaidReceipt("test-receipt-dealpack", "dealpack");
			Unibiller.CompleteNextPurchaseForTest();
			Object.FindObjectOfType<SinglePackScreen>().button.SimulateClick();
			EngineLoop.RunFrames(2);
			// The deal's coins and free coins are paid together: 30000 + 5000 = 35000, plus 3
			// premium coins. The offer screen closes after the purchase.
			Assert.Equal(before + 35000, player.getBalance());
			Assert.Equal(premium + 3, player.getPremiumBalance());
			Assert.Null(Object.FindObjectOfType<SinglePackScreen>());
			Assert.True(EngineLoop.RunUntil(() => log.Contains("valid purchase"), 10f));
			Assert.DoesNotContain("invalid purchase", log);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		/// <summary>The machine of the start, opened from the lobby, with its player's balance set below the bet and the store not loaded (no more coins shows the alert, not the store).</summary>
		static Player OpenMachineWithTooFewCoins()
		{
			// The daily sale is refused so that no sale screen is involved in these machine tests.
			Server.QueueReply("getdailysale.php", "{\"success\":false}");
			MelriRia.Example.FirstScene.Build();
			// Both coin prefabs are registered so that a purchase's coin animation finds its
			// objects.
			foreach (string coin in new[] { Tools.k_coinToShootAtBalanceName, Tools.k_premiumCoinToShootAtBalanceName })
				Prefab(coin);   // the coins a purchase shoots at the balance
			EngineLoop.RunSeconds(3f);
			MelriRia.Example.FirstScene.OpenMachine();
			Player p = InboxPromotionTests.AppPlayer();
			// Sets the balance to exactly 24 whatever the start gave, by adding the difference.
			// For example, from 1000 this adds -976.
			p.addBalance(24 - p.getBalance());
			return p;
		}

		[Fact]
		public void SlidingOfferInAMachineSellsItsPackOnlyOnceSlidOut()
		{
			// The sliding offer needs a camera tagged MainCamera in the scene.
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject prefab = Prefab("SlidingOfferScreen", typeof(BoxCollider), typeof(tk2dUIItem), typeof(SlidingOffer));
			SlidingOffer offer = prefab.GetComponent<SlidingOffer>();
			offer.sliderGraphics = FirstScene.Child<SpriteRenderer>(prefab, "Graphics").gameObject;
			offer.sliderButton = FirstScene.Child<tk2dUIItem>(prefab, "Tab").gameObject;
			offer.OfferButton = FirstScene.Child<tk2dUIItem>(prefab, "Offer").gameObject;
			player = OpenMachineWithTooFewCoins();
			// Coins 10000 plus free coins 2000 give the 12000 checked after the purchase. The 300
			// x 100 image becomes the slider's sprite, whose width is asserted below.
			Server.QueueReply("getpromotionbyplacement.php", "{\"success\":true,\"promotion\":\"slider_pack_promotion\",\"promotion_data\":{\"success\":true,\"saleid\":\"slide1\","
				+ "\"pack\":{\"coinPackTag\":\"sliderpack\",\"dollars\":1.99,\"coins\":10000,\"freeCoins\":2000},\"image\":\"" + Server.HostFile("store/slider.png", InboxPromotionTests.Png(300, 100)) + "\"}}");
			MelriRia.Example.FirstScene.MachineGUI().spinButton.UIButton.SimulateClick();   // no more coins: the machine asks for its placement's promotion
			Assert.True(InboxPromotionTests.RunUntilAnswered(() => Object.FindObjectOfType<SlidingOffer>() != null));
			EngineLoop.RunFrames(2);
			SlidingOffer shown = Object.FindObjectOfType<SlidingOffer>();
			// The slider's sprite is built from the downloaded image, so its texture is 300 wide.
			Assert.Equal(300, shown.sliderGraphics.GetComponent<SpriteRenderer>().sprite.texture.width);

			Server.AddPaidReceipt("test-receipt-sliderpack", "sliderpack");
			Unibiller.CompleteNextPurchaseForTest();
			shown.OfferButton.GetComponent<tk2dUIItem>().SimulateClick();   // still slid in: no purchase
			EngineLoop.RunFrames(2);
			// The offer button does nothing while the offer is slid in, so the queued purchase is
			// not used and the balance stays at 24.
			Assert.Equal(24, player.getBalance());
			float x = shown.sliderGraphics.transform.localPosition.x;
			shown.sliderButton.GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunSeconds(1f);
			// The last argument is the precision of 1 decimal place, allowing for where the slide
			// animation stops after one second.
			Assert.Equal(x - 240f, shown.sliderGraphics.transform.localPosition.x, 1);   // the 300 wide offer slides out, 60 kept off screen
			shown.OfferButton.GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrames(2);
			// The queued purchase is used only now, adding 10000 + 2000 to the 24 left.
			Assert.Equal(24 + 12000, player.getBalance());
			Assert.True(EngineLoop.RunUntil(() => log.Contains("valid purchase"), 10f));
			Assert.DoesNotContain("invalid purchase", log);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void DynamicNoMoreCoinsOffersTheServersPacksInsteadOfTheAlertAndSellsOneWhenPaid()
		{
			GameObject prefab = Prefab("DynamicNoMoreCoins", typeof(Screen), typeof(DynamicNoMoreCoinsScreen));
			DynamicNoMoreCoinsScreen screen = prefab.GetComponent<DynamicNoMoreCoinsScreen>();
			screen.backgroundObject = FirstScene.Child<SpriteRenderer>(prefab, "Background").gameObject;
			screen.closeButtonObject = FirstScene.Child<tk2dUIItem>(prefab, "Close").gameObject;
			screen.coinsAmountText = FirstScene.Child<TMPro.TextMeshPro>(prefab, "Coins");
			screen.priceText = FirstScene.Child<TMPro.TextMeshPro>(prefab, "Price");
			screen.UIItemPrefab = Prefab("HitArea", typeof(BoxCollider), typeof(tk2dUIItem));
			// Two packs are offered. The first (1.99, 10000 coins) is the one whose amount and
			// price the screen shows. The second (9.99, 70000 + 15000) is the one bought.
			Server.QueueReply("getdynamicnomorecoins.php", "{\"success\":true,\"saleid\":\"nmc1\",\"showCoinsAmountText\":true,\"image\":\"" + Server.HostFile("store/nomorecoins.png", InboxPromotionTests.Png(600, 480))
				+ "\",\"packs\":[{\"coinPackTag\":\"nomorecoinsoffer\",\"dollars\":1.99,\"coins\":10000,\"freeCoins\":0},{\"coinPackTag\":\"nomorecoinspack\",\"dollars\":9.99,\"coins\":70000,\"freeCoins\":15000,\"premiumCoins\":0}]}");
			player = OpenMachineWithTooFewCoins();

			MelriRia.Example.FirstScene.MachineGUI().spinButton.UIButton.SimulateClick();
			EngineLoop.RunFrames(3);
			DynamicNoMoreCoinsScreen shown = Object.FindObjectOfType<DynamicNoMoreCoinsScreen>();
			Assert.NotNull(shown);
			// With the dynamic screen available, the no-more-coins alert dialog must not be shown.
			Assert.Null(Object.FindObjectOfType<Dialog>());
			Assert.Equal(Tools.getNumericFormatString(10000), shown.coinsAmountText.text);
			Assert.Equal(Tools.getPriceString(1.99), shown.priceText.text);

			Vector3 packPosition = shown.getPurchasedItemPoistion("nomorecoinspack");
			// The screen builds its hit areas from UIItemPrefab, so the pack's button is found as
			// the tk2dUIItem placed at the position the screen reports for that pack tag.
			tk2dUIItem pack = System.Array.Find(shown.GetComponentsInChildren<tk2dUIItem>(), i => i.transform.position == packPosition);
			Server.AddPaidReceipt("test-receipt-nomorecoinspack", "nomorecoinspack");
			Unibiller.CompleteNextPurchaseForTest();
			pack.SimulateClick();
			EngineLoop.RunFrames(2);
			// 70000 coins + 15000 free coins = 85000, added to the 24 left.
			Assert.Equal(24 + 85000, player.getBalance());
			Assert.True(EngineLoop.RunUntil(() => log.Contains("valid purchase"), 10f));
			Assert.DoesNotContain("invalid purchase", log);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
