/*
 * Wraps one inbox message that applies a coin-store discount to a set of items and can ask for the
 * store to be opened. The constructor collects the item identifiers, the discount id and a percent
 * from the inbox JSON. ApplyAction passes each item with that id and percent to CoinStoreManager.
 * It then reports the discount id to analytics and raises OnOpenStore, but only when that event
 * has a subscriber.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class DiscountInboxAction : IInboxAction
    {
        public InboxActionType type
        {
            get
            {
                return InboxActionType.INBOX_DISCOUNT;
            }
        }

        private string _id = string.Empty;
		public string id
		{
			get
			{
				return _id;
			}
		}
        /// <summary>
        /// Stays 0 when "coin_increase_percent" is not an integer string, because TryParse writes 0
        /// to its out value when it fails.
        /// </summary>
        public int coinIncreasePercent { get; private set; }

        /// <summary>
        /// Filled in the order of inboxAction.keys; entries whose value is "none" are left out.
        /// </summary>
        private List<string> discountItems = new List<string>();

        #region IInboxAction implementation

        /// <summary>
        /// Discounts are applied to every item even when nobody listens to OnOpenStore; only the
        /// analytics report and the store opening depend on a subscriber.
        /// </summary>
        public void ApplyAction()
        {
            foreach (string item in discountItems)
            {
                CoinStoreManager.instance.ApplyDiscount(item, _id, coinIncreasePercent);
            }	
			
            if (OnOpenStore != null)
            {
				Dictionary<string, string> parameters = new Dictionary<string, string>() {
				{ "discountId",_id}
				};
	             AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_DISCOUNT", parameters);
                OnOpenStore();
            }
        }

        public void RegisterMessageDisplay(InboxMessageDisplay messageDisplay)
        {
        }
        #endregion

        public DiscountInboxAction(JSONObject inboxAction)
        {

            foreach (string key in inboxAction.keys)
            {
                // Any key containing "item" counts, so "item1" and "discount_item" both add their
                // string value.
                if (key.Contains("item"))
                {
                    string item = inboxAction.GetField(key).str;
                    if ((discountItems != null) && (item != "none"))
                    {
                        discountItems.Add(item);
                    }
                }
            }
			_id = inboxAction.GetField("discount_id").str;
         int tempCoinIncreasePercent;
			int.TryParse(inboxAction.GetField("coin_increase_percent").str,out tempCoinIncreasePercent);
			coinIncreasePercent = tempCoinIncreasePercent;
        }

        public event Action<int, Vector3> OnAddBalance;


        public event Action OnOpenStore;

        public event Action<int, int, List<string>> OnFreeSpinsAdd;

        public event Action<List<string>, FBGiftsService.GIFT_TYPE> OnSendGift;


    }
}
