// Stand-in of Unibill: the store is ready at once and knows any item id asked for, but answers unpaid: every purchase fails, unless a test arms one success.
using System;
using System.Collections.Generic;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum UnibillError
{
    ANDROID_COULD_NOT_CONNECT_TO_STORE,
    ANDROID_ITEM_UNAVAILABLE_FROM_MANAGED_STORE_FATAL,
    PURCHASE_UNABLE_TO_CONNECT_TO_STORE,
    UNIBILL_PURCHASE_ID_UNKNOWN,
    UNITYBILLING_ITEM_UNAVAILABLE_FROM_STORE,
    BLACKBERRY_BID_REJECTED,
    BLACKBERRY_BILLING_NOT_SET_UP,
    BLACKBERRY_INVALID_PIN,
    BLACKBERRY_SHOULD_NOT_BILL,
    NSE_BILLER_NOT_READY,
}

public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

public class PurchasableItem
{
    public string Id { get; private set; }
    public string name { get; private set; }

    public PurchasableItem(string id)
    {
        Id = id;
        name = id;
    }
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem { get; private set; }
    public string Receipt { get; private set; }

    public PurchaseEvent(PurchasableItem item, string receipt)
    {
        PurchasedItem = item;
        Receipt = receipt;
    }
}

public class PurchaseFailedEvent
{
    public PurchasableItem PurchasedItem { get; private set; }
    public PurchaseFailureReason Reason { get; private set; }

    public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason)
    {
        PurchasedItem = item;
        Reason = reason;
    }
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<bool> onTransactionsRestored;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;

    static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
    static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
    static bool completeNextPurchase;

    public static UnibillError[] Errors { get { return new UnibillError[0]; } }

    public static PurchasableItem[] AllPurchasableItems { get { return new List<PurchasableItem>(items.Values).ToArray(); } }

    // Answers at once, so handlers subscribed before the call hear the ready state.
    public static void Initialise()
    {
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    // The store's catalogue is open: any non-empty id is an item (the game's packs come from its server).
    public static PurchasableItem GetPurchasableItemById(string id)
    {
        if (string.IsNullOrEmpty(id)) return null;
        PurchasableItem item;
        if (!items.TryGetValue(id, out item))
        {
            item = new PurchasableItem(id);
            items[id] = item;
        }
        return item;
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        int count;
        return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
    }

    public static void initiatePurchase(PurchasableItem item, string developerPayload)
    {
        if (item == null)
        {
            UnityEngine.Debug.LogError("Unibiller: initiatePurchase called with no item");
            return;
        }
        if (completeNextPurchase)
        {
            completeNextPurchase = false;
            int count;
            purchaseCounts.TryGetValue(item.Id, out count);
            purchaseCounts[item.Id] = count + 1;
            if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, "test-receipt-" + item.Id));
            return;
        }
        if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(item, PurchaseFailureReason.PaymentDeclined));
    }

    // For tests only (nothing in src/ or the example calls it): the next purchase succeeds instead of failing.
    public static void CompleteNextPurchaseForTest()
    {
        completeNextPurchase = true;
    }
}
