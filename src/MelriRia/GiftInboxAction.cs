using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A coin gift in the inbox: applying it adds its "coins" to the balance, with the coins
	/// flying from the message's row when one is shown.
	/// </summary>
	public class GiftInboxAction : IInboxAction
	{
		public InboxActionType type
		{
			get
			{
				return InboxActionType.INBOX_GIFT;
			}
		}

		private int coins;
		private InboxMessageDisplay messageDisplay;

		/// <summary>
		/// An unparsable "coins" value becomes 0.
		/// </summary>
		public GiftInboxAction(JSONObject inboxAction)
		{
			int.TryParse(inboxAction.GetField("coins").str, out coins);
		}

		public void ApplyAction()
		{
			Vector3 position = messageDisplay != null ? messageDisplay.transform.position : Vector3.zero;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_GIFT", new Dictionary<string, string> { { "coins", coins.ToString() } });
			if (OnAddBalance != null)
				OnAddBalance(coins, position);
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
