using System;
using System.Diagnostics;
using MelriRia;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class InboxPromotionTests : EngineTest
	{
		/// <summary>Runs frames until cond() holds, giving the HTTP thread real time; false after 10 real seconds.</summary>
		internal static bool RunUntilAnswered(Func<bool> cond)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!cond())
			{
				if (sw.Elapsed.TotalSeconds > 10) return false;
				EngineLoop.Step();
				System.Threading.Thread.Sleep(2);
			}
			return true;
		}

		/// <summary>The player that AppEnvironment created and handed to the managers.</summary>
		internal static Player AppPlayer()
		{
			return (Player)typeof(AppEnvironment).GetField("player", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(AppEnvironment.instance);
		}

		internal static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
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
				GameObject row = Prefab("InboxRow", typeof(InboxMessageDisplay));
				InboxMessageDisplay rowDisplay = row.GetComponent<InboxMessageDisplay>();
				rowDisplay.messageTextObject = Child<tk2dTextMesh>(row, "text").gameObject;
				rowDisplay.claimButton = Child<tk2dUIItem>(row, "claim");
				GameObject inbox = Prefab("Inbox", typeof(InboxServiceUser));
				InboxServiceUser inboxUser = inbox.GetComponent<InboxServiceUser>();
				inboxUser.messageDisplayPrefab = row;
				inboxUser.messagesParent = inbox.transform;
				inboxUser.closeButton = Child<tk2dUIItem>(inbox, "close");

				Server.QueueInboxMessage(player.getDeviceId(),
					"{\"type\":\"gift\",\"text\":\"A gift for you\",\"actions\":[{\"type\":\"coin_gift\",\"coins\":\"500\"}]}");
				bool polled = false;
				InboxService.instance.PollInbox(() => polled = true);
				Assert.True(RunUntilAnswered(() => polled));
				Assert.Equal(1, InboxService.instance.messageCount);
				Assert.Equal(1, InboxService.instance.getNumberOfGifts());

				// The lobby opens the inbox screen this way (VegasSlotsLobby.gui_onInboxClick).
				GameObject screen = (GameObject)UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("Inbox"));
				screen.GetComponent<InboxServiceUser>().Setup(InboxService.instance, InboxServiceUser.INBOX_OPEN_CONTEXT.LOBBY);
				EngineLoop.Step();
				InboxMessageDisplay shown = screen.GetComponentInChildren<InboxMessageDisplay>();
				Assert.Equal("A gift for you", shown.messageTextObject.GetComponent<tk2dTextMesh>().text);

				long before = player.getBalance();
				InboxMessage message = InboxService.instance.getMessageByID(FirstId());
				shown.claimButton.SimulateClick();
				shown.claimButton.SimulateClick();   // a second tap while the claim is on its way
				Assert.True(RunUntilAnswered(() => InboxService.instance.messageCount == 0));
				EngineLoop.RunFrames(2);
				Assert.Equal(before + 500, player.getBalance());
				Assert.Null(screen.GetComponentInChildren<InboxMessageDisplay>());

				// Claiming the claimed message again, or polling again, adds nothing.
				bool answered = false;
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

		static string FirstId()
		{
			foreach (InboxMessage m in InboxService.instance.messages)
				return m.id;
			return null;
		}
	}
}
