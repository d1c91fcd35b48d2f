/*
 * Wraps the Unibiller store library behind one lazily created shared instance. The constructor
 * subscribes to Unibiller's ready, restore, failure and completion events and then calls
 * Initialise, so the first sharedManager call starts store setup. onBillerReady caches the item
 * list and sets the ready flag only when the reported state is neither SUCCESS_WITH_ERRORS nor
 * CRITICAL_ERROR. Buy checks Unibiller's errors and the ready flag, keeps the caller's callback in
 * a single field and starts the purchase. onPurchased then invokes that callback and
 * OnPurchaseOccured, while onFailed turns the first error into an alert or raises
 * OnPurchasedCancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using System;

public class BillingManager
{

    #region Constants

    /// <summary>
    /// Shown for store and setup failures such as a failed store connection, an unknown purchase id
    /// or a rejected billing request.
    /// </summary>
    private static readonly string STORE_SETTINGS_ERROR_MESSAGE = "Please check store settings";
    /// <summary>
    /// The embedded newline splits the alert text over two lines.
    /// </summary>
    private static readonly string INTERNET_CONNECTION_ERROR = "Please check your \n" + "internet connection";
    private static readonly string BILLER_NOT_READY_MESSAGE = "Store is not ready please wait";

    #endregion

    #region Delegates

    public delegate void OnPurchaseComplete(PurchasableItem purchasedItem, string receipt);

    #endregion

    #region Events

    public event System.Action OnPurchasedCancelled;
    public event System.Action OnPurchaseOccured;

    #endregion

    #region Public Methods

    /// <summary>
    /// The first call constructs the instance, which subscribes to Unibiller and starts its
    /// initialization; later calls return that same object.
    /// </summary>
    public static BillingManager sharedManager()
    {
        if (instance == null)
        {
            instance = new BillingManager();
        }

        return instance;
    }

    /// <summary>
    /// Store problems go to analytics as a STORE_RELATED_ERROR event, with the text under the
    /// "Message" key.
    /// </summary>
    private void SendStoreRelatedError(string message)
    {
        var parameters = new Dictionary<string, string>()
        {
            {"Message", message },
        };

        AnalyticsManager.sharedManager().reportEventWithStandardParameters("STORE_RELATED_ERROR", parameters);
    }

    // Need to call this in some constructor so I can initialize unibiller
    public void Wake()
    {
    }

    /// <summary>
    /// Errors are checked before readiness, so an initialization error shows its mapped message
    /// rather than the not-ready one. Either refusal shows an alert and returns without storing the
    /// callback.
    /// </summary>
    public void Buy(PurchasableItem item, OnPurchaseComplete onPurchaseComplete)
    {

        // Any error Unibiller has recorded blocks the purchase, but only the first is reported and
        // mapped to a message.
        if (0 < Unibiller.Errors.Length)
        {
            SendStoreRelatedError("biller could not initalise purchase at its current state: " + Unibiller.Errors[0].ToString());
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessageString(Unibiller.Errors[0]), "OK", GameConfig.data.FIRST_STAGE);
            return;
        }

        if (!billerIsReady)
        {
            SendStoreRelatedError("biller could not initalise purchase when not ready");
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, BILLER_NOT_READY_MESSAGE, "OK", GameConfig.data.FIRST_STAGE);
            return;
        }

        // Only one callback is held; a second Buy before the first purchase completes replaces it.
        // It is not cleared after a purchase, so it stays set until the next Buy.
        this.onPurchaseComplete = onPurchaseComplete;

        // Attempt to purchase the consumable
        Unibiller.initiatePurchase(item, string.Empty);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Maps an error to one of three texts. NSE_BILLER_NOT_READY gives the not-ready text,
    /// UNITYBILLING_ITEM_UNAVAILABLE_FROM_STORE and any value not listed give the internet text,
    /// and every other listed case gives the store settings text.
    /// </summary>
    private string getErrorMessageString(UnibillError error)
    {
        string errorMessage = string.Empty;
        switch (error)
        {
            case UnibillError.ANDROID_COULD_NOT_CONNECT_TO_STORE:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.ANDROID_ITEM_UNAVAILABLE_FROM_MANAGED_STORE_FATAL:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.PURCHASE_UNABLE_TO_CONNECT_TO_STORE:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.UNIBILL_PURCHASE_ID_UNKNOWN:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.UNITYBILLING_ITEM_UNAVAILABLE_FROM_STORE:
                errorMessage = INTERNET_CONNECTION_ERROR;
                break;
            case UnibillError.BLACKBERRY_BID_REJECTED:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.BLACKBERRY_BILLING_NOT_SET_UP:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.BLACKBERRY_INVALID_PIN:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.BLACKBERRY_SHOULD_NOT_BILL:
                errorMessage = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case UnibillError.NSE_BILLER_NOT_READY:
                errorMessage = BILLER_NOT_READY_MESSAGE;
                break;
            default:
                errorMessage = INTERNET_CONNECTION_ERROR;
                break;
        }

        return errorMessage;
    }

    #endregion

    #region Variables

    private static BillingManager instance;
    bool isWaitingForBillerCallback;
    PurchasableItem[] items;
    bool billerIsReady;
    /// <summary>
    /// Set by Buy and read by onPurchased when Unibiller reports a completed purchase.
    /// </summary>
    OnPurchaseComplete onPurchaseComplete;

    #endregion

    #region Getters

    public PurchasableItem[] getItems() { return items; }
    public bool isBillerReady() { return billerIsReady; }
    public bool hasItem(string itemTag)
    {
        // True when Unibiller knows the id; DynamicNoMoreCoins uses this to drop server packs the
        // store does not carry.
        return Unibiller.GetPurchasableItemById(itemTag) != null;
    }
    public PurchasableItem getItemByTag(string itemTag) { return Unibiller.GetPurchasableItemById(itemTag); }

    #endregion

    #region Initialization Codes

    /// <summary>
    /// The handlers are attached before Initialise, so onBillerReady is already in place when
    /// Unibiller reports its state.
    /// </summary>
    public BillingManager()
    {
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;

        isWaitingForBillerCallback = true;
        Unibiller.Initialise();
    }

    void onBillerReady(UnibillState state)
    {
        isWaitingForBillerCallback = false;

  		MelriRia.LogManager.instance.Log("onBillerReady:" + state);

        // Both error states leave billerIsReady false and items unset, so Buy keeps refusing
        // purchases.
        if (state == UnibillState.SUCCESS_WITH_ERRORS || state == UnibillState.CRITICAL_ERROR)
        {
            foreach (var error in Unibiller.Errors)
            {
                MelriRia.LogManager.instance.LogError("Biller Error:" + error.ToString());
            }

            string message = string.Empty;
            // The error list is checked for length, so an error state with no recorded errors
            // reports an empty message.
            if (0 < Unibiller.Errors.Length)
            {
                message = Unibiller.Errors[0].ToString();
            }

            SendStoreRelatedError("biller initalised with error:" + message);

            MelriRia.LogManager.instance.LogError("Biller Error");
        }
        else
        {
            // An empty item list is only logged; the biller is still marked ready.
            items = Unibiller.AllPurchasableItems;

            if (items.Length == 0)
                MelriRia.LogManager.instance.LogError("no purchaseable items!");

            billerIsReady = true;
        }
    }

    #endregion

    #region Buy Buy Buy!!!!

    /// <summary>
    /// Resolves the pack id through Unibiller, logs an unknown id, and forwards to the item
    /// overload, wrapping the Action in an OnPurchaseComplete delegate.
    /// </summary>
    public void Buy(string packID, Action<PurchasableItem, string> onBuyComplete)
    {
        var item = getItemByTag(packID);
        if (item == null)
        {
            LogManager.sharedManager.LogError("Could not find pack id:" + packID);
        }

        Buy(item, (purchasedItem, reciept) =>
              {
                  onBuyComplete(purchasedItem, reciept);


              });
    }

    #endregion

    #region Callbacks

    void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    /// <summary>
    /// The success promotion is requested before the stored callback runs, and OnPurchaseOccured is
    /// raised last.
    /// </summary>
    void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);

        Debug.Log(string.Format("{0} has now been purchased {1} times.",
                e.PurchasedItem.name,
                Unibiller.GetPurchaseCount(e.PurchasedItem)));


        AdManager.instance.showPromotion(AdManager.PURCHASE_SUCCESS_PLACEMENT);
        if (onPurchaseComplete != null)
        {
            onPurchaseComplete(e.PurchasedItem, e.Receipt);
        }

        if (this.OnPurchaseOccured != null)
        {
            OnPurchaseOccured();
        }
    }

    /// <summary>
    /// Recorded Unibiller errors take priority: they show the mapped alert and return, so
    /// OnPurchasedCancelled is not raised even for a user cancel. Other non-cancel reasons show the
    /// internet message.
    /// </summary>
    void onFailed(PurchaseFailedEvent failedEvent)
    {
        LogManager.instance.LogError("Purchase failed: " + failedEvent.PurchasedItem.Id);
        if (0 < Unibiller.Errors.Length)
        {
            SendStoreRelatedError("biller failed purchase with error:" + Unibiller.Errors[0].ToString());
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessageString(Unibiller.Errors[0]), "OK", GameConfig.data.FIRST_STAGE);
            return;
        }

        if (failedEvent.Reason == PurchaseFailureReason.UserCancelled)
        {
            LogManager.instance.Log("Purchase cancelled: " + failedEvent.PurchasedItem.Id);
            if (this.OnPurchasedCancelled != null)
            {
                this.OnPurchasedCancelled();
            }
        }
        else
        {
            SendStoreRelatedError("biller failed purchase with an uknown error");
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, INTERNET_CONNECTION_ERROR, "OK", GameConfig.data.FIRST_STAGE);
        }
    }

    #endregion

}
