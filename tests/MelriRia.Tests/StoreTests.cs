using System.Collections.Generic;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class StoreTests : EngineTest
	{
		readonly List<string> log = new List<string>();
		Player player;
		LobbyGUI gui;

		public StoreTests()
		{
			Application.logMessageReceived += onLog;
		}

		public override void Dispose()
		{
			Application.logMessageReceived -= onLog;
			base.Dispose();
		}

		void onLog(string text, string stack, LogType type)
		{
			log.Add(text);
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		static tk2dTextMesh Text(GameObject parent, string name)
		{
			return LobbyApp.Child<tk2dTextMesh>(parent, name);
		}

		/// <summary>The lobby started with the regular coin store, the loading screen and the alert dialog as code-built prefabs.</summary>
		CoinStoreScreen OpenStore()
		{
			LobbyApp.Config();
			LobbyApp.LobbyPrefab();

			GameObject loading = Prefab("LoadingScreen", typeof(LoadingScreen));
			loading.GetComponent<LoadingScreen>().loadingBarSprite = Child(loading, "bar");
			loading.GetComponent<LoadingScreen>().loadingLabel = Text(loading, "label");

			GameObject alert = Prefab("Alert", typeof(Screen), typeof(Dialog));
			Dialog dialog = alert.GetComponent<Dialog>();
			dialog.button1 = LobbyApp.Child<tk2dUIItem>(alert, "b1");
			dialog.button2 = LobbyApp.Child<tk2dUIItem>(alert, "b2");
			dialog.button1TextObject = Text(alert, "t1").gameObject;
			dialog.button2TextObject = Text(alert, "t2").gameObject;
			dialog.messageTextObject = Text(alert, "message").gameObject;

			GameObject store = Prefab("CoinStoreScreen", typeof(Screen), typeof(CoinStoreScreen), typeof(CoinStoreCollectComponent));
			CoinStoreScreen screen = store.GetComponent<CoinStoreScreen>();
			CoinStoreCollectComponent collect = store.GetComponent<CoinStoreCollectComponent>();
			collect.collectButton = LobbyApp.Child<tk2dUIItem>(store, "collect");
			collect.amountText = Text(store, "amount");
			collect.readyIndication = Child(store, "ready");
			collect.firstBonusIndication = Child(store, "first");
			screen.closeButton = LobbyApp.Child<tk2dUIItem>(store, "close");
			screen.buyButton = LobbyApp.Child<tk2dUIItem>(store, "buy");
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
				pack.selector.SetActive(false);
				screen.coinPackButtons[i] = b.AddComponent<tk2dUIItem>();
			}

			Lobby lobby = LobbyApp.Start();
			player = LobbyApp.PlayerOf(lobby);
			gui = Object.FindObjectOfType<LobbyGUI>();
			gui.openStoreButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CoinStoreScreen>() != null, 10f));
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
				shown.Add(b.coinPackID + " " + b.priceText.text + " " + b.totalCoinsText.text + " " + b.selector.activeSelf);
			}
			Assert.Equal(new List<string> {
				"coinpack1 $1.99 " + Tools.getNumericFormatString(10000) + " False",
				"coinpack2 $4.99 " + Tools.getNumericFormatString(35000) + " True",
				"coinpack3 $9.99 " + Tools.getNumericFormatString(85000) + " False" }, shown);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}

		[Fact]
		public void CoinStoreCollectPaysItsAmountOnceThenWaits()
		{
			CoinStoreCollectComponent collect = OpenStore().GetComponent<CoinStoreCollectComponent>();
			long before = player.getBalance();
			Assert.Equal(Tools.getNumericFormatString(500 + 20 * 1), collect.amountText.text);
			Assert.True(collect.readyIndication.activeSelf);
			Assert.True(collect.firstBonusIndication.activeSelf);

			collect.collectButton.SimulateClick();
			Assert.Equal(before + 520, player.getBalance());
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
			store.coinPackButtons[2].SimulateClick();
			Server.AddPaidReceipt("test-receipt-coinpack3", "coinpack3");
			Unibiller.CompleteNextPurchaseForTest();
			store.buyButton.SimulateClick();
			Assert.Equal(before + 85000, player.getBalance());
			Assert.True(EngineLoop.RunUntil(() => log.Contains("valid purchase"), 10f));

			store.buyButton.SimulateClick();   // not paid again
			EngineLoop.RunFrames(2);
			Assert.Equal(before + 85000, player.getBalance());
			Assert.DoesNotContain("invalid purchase", log);
			Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		}
	}
}
