/*
 * Turns one inbox JSON action into a gift that can be applied later. The constructor reads every
 * field once, RegisterMessageDisplay may attach the row shown for it, and ApplyAction reports an
 * analytics event and then raises the one event that matches the gift type. Whatever listens to
 * those events does the crediting or sending, so with no listener, applying only reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A Facebook friend's gift or request in the inbox, by "gift_type": COINS adds "amount" coins,
	/// FREESPINS gives "amount" free spins at "bet" on the "stages" listed, and a REQUEST_ type
	/// sends the asked-for gift back to "sender_id".
	/// </summary>
	public class FBGiftAction : IInboxAction
	{
		public InboxActionType type
		{
			get
			{
				return InboxActionType.INBOX_FB_GIFT;
			}
		}

		private FBGiftsService.GIFT_TYPE giftType;
		private string senderId;
		private int amount;
		private int bet;
		private List<string> stages = new List<string>();
		private InboxMessageDisplay messageDisplay;

		public FBGiftAction(JSONObject inboxAction)
		{
			// Enum.Parse throws for a gift_type name that is not in GIFT_TYPE, so such an action
			// fails to build.
			giftType = (FBGiftsService.GIFT_TYPE)Enum.Parse(typeof(FBGiftsService.GIFT_TYPE), inboxAction.GetField("gift_type").str);
			senderId = inboxAction.GetField("sender_id").str;
			// An unparsable amount, such as "ten", leaves 0, and bet and stages stay 0 and empty
			// when their fields are absent.
			int.TryParse(inboxAction.GetField("amount").str, out amount);
			if (inboxAction.HasField("bet"))
				int.TryParse(inboxAction.GetField("bet").str, out bet);
			if (inboxAction.HasField("stages"))
				foreach (JSONObject stage in inboxAction.GetField("stages").list)
					stages.Add(stage.str);
		}

		public void ApplyAction()
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_FB_GIFT", new Dictionary<string, string> { { "gift_type", giftType.ToString() } });
			switch (giftType)
			{
			case FBGiftsService.GIFT_TYPE.COINS:
				if (OnAddBalance != null)
					OnAddBalance(amount, messageDisplay != null ? messageDisplay.transform.position : Vector3.zero);
				break;
			case FBGiftsService.GIFT_TYPE.FREESPINS:
				if (OnFreeSpinsAdd != null)
					OnFreeSpinsAdd(amount, bet, stages);
				break;
			// A request is answered by sending a gift of the requested kind back to its one
			// sender.
			case FBGiftsService.GIFT_TYPE.REQUEST_COINS:
				if (OnSendGift != null)
					OnSendGift(new List<string> { senderId }, FBGiftsService.GIFT_TYPE.COINS);
				break;
			case FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS:
				if (OnSendGift != null)
					OnSendGift(new List<string> { senderId }, FBGiftsService.GIFT_TYPE.FREESPINS);
				break;
			}
		}

		public void RegisterMessageDisplay(InboxMessageDisplay messageDisplay)
		{
			this.messageDisplay = messageDisplay;
		}

		public event Action<int, Vector3> OnAddBalance;

		public event Action OnOpenStore;

		public event Action<int, int, List<string>> OnFreeSpinsAdd;

		public event Action<List<string>, FBGiftsService.GIFT_TYPE> OnSendGift;
	}
}
