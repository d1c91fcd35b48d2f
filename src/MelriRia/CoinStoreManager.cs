/*
 * A lazily created shared manager that prepares the coin store and opens its screen. A caller
 * passes store configuration to parse, which picks a layout by type string, downloads that
 * layout's images through CachingManager and then calls OnStoreReady. getCoinStore opens a screen
 * at once when the store is ready. Otherwise it records one StoreOpenRequest, shows a loading
 * screen whose timeout calls OnStoreFailed, and asks the service for the daily sale; OnStoreReady
 * or OnStoreFailed then answers the request. Each opened screen subscribes to billing events that
 * set boughtInCoinStore, and the screen's close handler reads that flag to choose promotions, then
 * unsubscribes. Pack lists and discounts come from CoinStoreService, and ReportPurchase sends
 * purchase analytics before validating the receipt.
 */
using System;
using System.Collections.Generic;
using AudienceNetwork;
using MelriRia.Api;
using UnityEngine;

namespace MelriRia
{
    public class CoinStoreManager
    {
        private const string productHost = "https://cdn.example/";

        /// <summary>
        /// Created once per manager in the constructor; its OnFailure event leads to OnStoreFailed,
        /// and it supplies every pack list and discount lookup below.
        /// </summary>
        private CoinStoreService coinStoreService;
        /// <summary>
        /// Set by parse and read by openCoinStore; if it matches none of the five type constants,
        /// parse does nothing and openCoinStore builds no screen.
        /// </summary>
        private string storeType;
        /// <summary>
        /// Two slots used by the horizontal and one-click layouts: slot 0 holds the background,
        /// slot 1 the selection bar or the coins image.
        /// </summary>
        private Texture2D[] textures;
        /// <summary>
        /// Maps a display option key, or one of the fixed names such as "backgroundImage" or
        /// "selector", to its downloaded texture; each successful combined or horizontal download
        /// replaces it.
        /// </summary>
        private Dictionary<string, Texture2D> displayOptionsDictionary;
        private string sale_id;
        private Player player;

        private static CoinStoreManager _instance;
        /// <summary>
        /// Builds the manager on first read, so later reads share one service, one readiness flag
        /// and one pending request.
        /// </summary>
        public static CoinStoreManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CoinStoreManager();
                }
                return _instance;
            }
        }

        public static readonly string COINSTORE_SOURCE = "COINSTORE";
        public static readonly string DYNAMIC_NO_MORE_COINS_SOURCE = "DYNAMIC_NO_MORE_COINS";
        public static readonly string SINGLE_PACK_SOURCE = "SINGLE_PACK";
        public static readonly string SLIDING_OFFER_SOURCE = "SLIDING_OFFER";

        /// <summary>
        /// Compared with String.Equals, which is ordinal and case-sensitive, so the type string
        /// from the caller must match exactly.
        /// </summary>
        public static readonly string REGULAR_STORE_TYPE_STRING = "REGULAR_STORE_TYPE";
        public static readonly string HORIZONTAL_OFFERS_STORE_TYPE_STRING = "HORIZONTAL_OFFERS_STORE_TYPE";
        public static readonly string ONE_CLICK_STORE_TYPE_STRING = "ONE_CLICK_STORE_TYPE";
        public static readonly string COMBINED_STORE_TYPE_STRING = "COMBINED_STORE_TYPE";
        public static readonly string HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE_STRING = "HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE";

        /// <summary>
        /// Set to true only by OnStoreReady and never reset here; once true, parse ignores new data
        /// and OnStoreFailed stops reporting analytics.
        /// </summary>
        public bool canStoreBeDsiplayed {get; private set;}
        /// <summary>
        /// True from the end of openCoinStore until the screen's close handler runs; while true,
        /// getCoinStore refuses to open a second screen.
        /// </summary>
        public bool isCoinStoreOpen {get; private set;}

        public string coinStoreSaleId
        {
            get
            {
                return sale_id;
            }
            set
            {
                // Discounts are cleared only when a non-empty previous id is replaced by a
                // different value. For example "A" to "B" clears them, while null to "A", or "A"
                // to "A", keeps them.
                if (value != sale_id && !String.IsNullOrEmpty(sale_id))
                {
                    coinStoreService.RemoveDiscounts();
                }
                sale_id = value;
            }
        }

        public CoinStoreManager()
        {
            coinStoreService = new CoinStoreService();
            coinStoreService.OnFailure += OnCoinStoreSerivceFailure;
            isCoinStoreOpen = false;
        }

        public void setPlayer(Player player)
        {
            this.player = player;
        }

        /// <summary>
        /// Once the store is ready, new data is not parsed again; the call only serves a pending
        /// request through OnStoreReady.
        /// </summary>
        public void parse(string type, JSONObject storeData)
        {
            if (canStoreBeDsiplayed)
            {
                OnStoreReady();
                return;
            }

            storeType = type;
            if (String.Equals(storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING))
            {
                parseHorizontalOffersStoreJSON(storeData);
            }
            else if (String.Equals(storeType, ONE_CLICK_STORE_TYPE_STRING))
            {
                parseOneClickCoinStoreJSON(storeData);
            }
            else if (String.Equals(storeType, COMBINED_STORE_TYPE_STRING)) 
            {
                parseCombinedStoreJSON(storeData);
            }
            else if (String.Equals(storeType, HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE_STRING))
            {
                // The extended horizontal type uses the combined loader but does not require or
                // load the premium background.
                parseCombinedStoreJSON(storeData, false);
            }
            else if (String.Equals(storeType, REGULAR_STORE_TYPE_STRING)) 
            {
                // The regular layout needs no downloaded images, so it becomes ready at once.
                OnStoreReady();
            }
        }

        private void OnCoinStoreSerivceFailure()
        {
            OnStoreFailed("failed getting response from daily sale");
        }

        public void getCoinStore(string resourceRequestTag, GameObject parent, StoreCurrencyType storeCurrentType, Action<ICoinStoreScreen> onCoinStoreResponse)
        {
            // When the store is already open, the callback receives null and nothing else happens.
            if (isCoinStoreOpen)
            {
                LogManager.instance.LogError("Coin Store Is Already Open");
                onCoinStoreResponse(null);
                return;
            }
            // When ready, the screen is built synchronously and handed straight to the callback.
            if (canStoreBeDsiplayed)
            {
                onCoinStoreResponse(openCoinStore(resourceRequestTag, parent, storeCurrentType));
            }
            else
            {
                // Only one request is kept; a second call made while waiting replaces the first,
                // and the first callback is never invoked.
                waitingForStoreReady = true;
                storeOpenRequest = new StoreOpenRequest(onCoinStoreResponse, storeCurrentType, resourceRequestTag, parent);
                // Both loading variants get a timeout argument of 20 and call OnStoreFailed on
                // timeout, which shows the alert if the request is still pending.
                if (GameConfig.data.HAS_COIN_STORE_CONNECTING_SCREEN)
                {
                    LoadingManager.instance.startCoinStoreLoading(20, "Please Wait", () =>
                    {
                        OnStoreFailed("store loading timed out");
                    });
                }
                else
                {
                    LoadingManager.instance.startLoading(20, "Please Wait", () =>
                    {
                        OnStoreFailed("store loading timed out");
                    });
                }
                // The completion callback is empty, so the pending request is answered only
                // through OnStoreReady or OnStoreFailed.
                coinStoreService.LoadDailySale(player, () => {});
            }
        }

        /// <summary>
        /// waitingForStoreReady is cleared before the screen opens, so a later OnStoreReady call
        /// (for example, from a second parse) will not open another screen for the same request.
        /// </summary>
        private void OnStoreReady()
        {
            canStoreBeDsiplayed = true;
            if (waitingForStoreReady)
            {
                waitingForStoreReady = false;
                storeOpenRequest.onCoinStoreResponse(openCoinStore(storeOpenRequest.resourceRequestTag, storeOpenRequest.parent, storeOpenRequest.storeCurrentType));
                LoadingManager.instance.stopLoading();
                storeOpenRequest = null;
            }
        }

        /// <summary>
        /// Analytics are sent only while the store has never become ready. The alert, loading stop
        /// and request clearing happen only while a request is pending, so failures that arrive
        /// later change nothing else.
        /// </summary>
        private void OnStoreFailed(string Message)
        {
            if (!canStoreBeDsiplayed)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    {"Message", Message}
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("STORE_RELATED_ERROR", parameters);
            }
            if (waitingForStoreReady)
            {
                waitingForStoreReady = false;
                DialogManager.sharedManager().displayAlert("connect to internet", "Please Connect To Internet\nAnd Try Again", "OK", storeOpenRequest.resourceRequestTag);
                LoadingManager.instance.stopLoading();
                storeOpenRequest = null;
            }
        }

        private bool waitingForStoreReady;
        private StoreOpenRequest storeOpenRequest;

        /// <summary>
        /// Keeps the arguments of a deferred getCoinStore call so that OnStoreReady can open the
        /// screen with them later.
        /// </summary>
        private class StoreOpenRequest
        {

            public StoreOpenRequest(Action<ICoinStoreScreen> onCoinStoreResponse, StoreCurrencyType storeCurrentType, string resourceRequestTag, GameObject parent)
            {
                this.onCoinStoreResponse = onCoinStoreResponse;
                this.storeCurrentType = storeCurrentType;
                this.resourceRequestTag = resourceRequestTag;
                this.parent = parent;
            }

            public Action<ICoinStoreScreen> onCoinStoreResponse {get; private set;}
            public StoreCurrencyType storeCurrentType { get; private set; }
            public string resourceRequestTag { get; private set; }
            public GameObject parent { get; private set; }
        }

        /// <summary>
        /// The layout is picked from storeType. The horizontal and one-click screens read textures
        /// filled by their parsers, and the combined and extended screens read
        /// displayOptionsDictionary. Billing handlers are added on every open and removed in the
        /// close handler, so each open is paired with exactly one removal when its screen closes.
        /// </summary>
        private ICoinStoreScreen openCoinStore(string resourceRequestTag, GameObject parent, StoreCurrencyType storeCurrentType)
        {
            ICoinStoreScreen coinStoreScreen = null;
            if (String.Equals(storeType, REGULAR_STORE_TYPE_STRING)) 
            {
                 coinStoreScreen = CoinStoreScreen.Create(resourceRequestTag, parent);
            }
            else if (String.Equals(storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING))
            {
                coinStoreScreen = HorizontalOffersCoinStoreScreen.Create(resourceRequestTag, parent, textures[0], textures[1]);
            }
            else if (String.Equals(storeType, ONE_CLICK_STORE_TYPE_STRING))
            {
                coinStoreScreen = OneClickCoinStoreScreen.Create(resourceRequestTag, parent, textures[0], textures[1]);
            }
                else if (String.Equals(storeType, COMBINED_STORE_TYPE_STRING) || String.Equals(storeType, HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE_STRING))
            {
                coinStoreScreen = CombinedCoinStore.Create(resourceRequestTag, displayOptionsDictionary, storeCurrentType);
            }
            AnalyticsManager.sharedManager().reportEvent("Opened Coin Store", null);
            BillingManager.sharedManager().OnPurchasedCancelled += OnCoinStorePurchasedCancelled;
            BillingManager.sharedManager().OnPurchaseOccured += onStorePurchase;
            // Reset for each opening, so a purchase in an earlier session does not suppress the
            // "closed without buying" promotion.
            boughtInCoinStore = false;
            // The "closed without buying" placement is shown only when no purchase event came
            // during this opening; the general store-closed placement is shown on every close.
            coinStoreScreen.onCoinStoreClosed += () => {
                if (!boughtInCoinStore)
                {
                    AdManager.instance.showPromotion(AdManager.STORE_CLOSED_WITHOUT_BUYING_PLACEMENT);
                }

                isCoinStoreOpen = false;
                AdManager.instance.showPromotion(AdManager.STORE_CLOSED_PLACEMENT);

                if (BillingManager.sharedManager() != null)
                {
                    BillingManager.sharedManager().OnPurchasedCancelled -= OnCoinStorePurchasedCancelled;
                    BillingManager.sharedManager().OnPurchaseOccured -= onStorePurchase;
                }
            };
            // Set only after the screen exists and its handlers are attached.
            isCoinStoreOpen = true;
            return coinStoreScreen;
        }

        private bool boughtInCoinStore;

        /// <summary>
        /// Loads the daily sale, then passes the service's salePromoImageURL to the callback.
        /// </summary>
        public void getDailySale(Action<string> OnSalePromoImageURL)
        {
            coinStoreService.LoadDailySale(player, () =>
            {
                OnSalePromoImageURL(coinStoreService.salePromoImageURL);
            });
        }

        /// <summary>
        /// Returns the service's own list, not a copy, so changes made by callers affect the
        /// service.
        /// </summary>
        public List<CoinPackData> getCoinPacks()
        {
            return coinStoreService.coinPacks;
        }

        /// <summary>
        /// An unknown item id only logs an error; no discount is stored for it.
        /// </summary>
        public void ApplyDiscount(string itemId, string discountId, int discountPercent)
        {
            CoinPackData pack = coinStoreService.getAvailablePackById(itemId);
            if (pack != null)
            {
                pack.ApplyDiscount(discountId, discountPercent);
            }
            else
            {
                LogManager.sharedManager.LogError("CoinStoreManager::could not apply discount, could not find pack by item id:" + itemId);
            }
        }

        public string getDefaultCoinPack()
        {
            return coinStoreService.defaultCoinPack;
        }

        public List<CoinPackData> getPremiumCoinPacks()
        {
            return coinStoreService.premiumCoinPacks;
        }

        public delegate void OnStorePurchase(CoinPackData packData, string reciept);

        /// <summary>
        /// Increments the player's event counter, then reports PURCHASE with the pack fields plus
        /// receipt, source, placement and saleId. The keys added are all distinct, so
        /// Dictionary.Add does not throw on them. Validation runs afterwards; a valid receipt
        /// reports "valid purchase" and, when an AppsFlyer dev key is configured, a USD revenue
        /// event with pack.dollars, while an invalid one reports only "invalid purchase".
        /// </summary>
        public static void ReportPurchase(Player player, CoinPackData pack, string reciept, string source, string placement, string saleId)
        {
            player.increaseEventCounter();
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                {"packID", pack.coinPackTag},
                {"coins", pack.totalCoins.ToString()},
                {"dollars", pack.dollars.ToString()},
                {"premiumCoins", pack.premiumCoins.ToString()},
                {"discountId", pack.discountId}
            };
            parameters.Add("reciept", reciept);
            parameters.Add("source", source);
            parameters.Add("placement", placement);
            parameters.Add("saleId", saleId);
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("PURCHASE", parameters);
            PurchaseValidator.validatePurchase(player, pack, reciept, () =>
            {
                AnalyticsManager.sharedManager().reportEvent("valid purchase", null);
                if (!String.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY)) 
                {
                    AppsFlyer.setCurrencyCode("USD");
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    eventValues.Add(AFInAppEvents.REVENUE, pack.dollars.ToString());
                    eventValues.Add(AFInAppEvents.CURRENCY, "USD");
                    AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, eventValues);
                }
            }, () =>
            {
                AnalyticsManager.sharedManager().reportEvent("invalid purchase", null);
            });

        }

        /// <summary>
        /// A URL-to-name lookup is built so the returned texture requests can be keyed back by
        /// name. For example, displayOptions {"A":"u1","B":"u2"} with background "u3" and selector
        /// "u4" loads [u1,u2,u3,u4] and yields {"A","B","backgroundImage","selector"} mapped to
        /// their textures. If two entries share a URL, Dictionary.Add throws an ArgumentException.
        /// </summary>
        private void parseCombinedStoreJSON(JSONObject storeData, bool hasPremiumCoins = true)
        {
            bool hasEverything = storeData.hasFieldOfType("backgroundImage", JSONObject.Type.STRING)
                                && storeData.hasFieldOfType("selector", JSONObject.Type.STRING)
                                && storeData.hasFieldOfType("displayOptions", JSONObject.Type.OBJECT);
            if (hasPremiumCoins)
            {
                hasEverything = hasEverything && storeData.hasFieldOfType("premiumbackgroundImage", JSONObject.Type.STRING);
            }
            if (hasEverything)
            {
                string backgroundImage = storeData.GetField("backgroundImage").str;
                string selector = storeData.GetField("selector").str;
                Dictionary <string, string> displayOptionURLlookup = new Dictionary<string, string>();

                List < string > displayOptionEnumStrings= storeData.GetField("displayOptions").keys;
                List<string> imagesToLoad = new List<string>();
                foreach (string enumString in displayOptionEnumStrings)
                {
                    string url = storeData.GetField("displayOptions").GetField(enumString).str;
                    imagesToLoad.Add(url);
                    displayOptionURLlookup.Add(url, enumString);
                }
                imagesToLoad.Add(backgroundImage);
                displayOptionURLlookup.Add(backgroundImage, "backgroundImage");
                imagesToLoad.Add(selector);
                displayOptionURLlookup.Add(selector, "selector");
                if (hasPremiumCoins)
                {
                    string premiumbackgroundImage = storeData.GetField("premiumbackgroundImage").str;
                    imagesToLoad.Add(premiumbackgroundImage);
                    displayOptionURLlookup.Add(premiumbackgroundImage, "premiumbackgroundImage");
                }
                CachingManager.instance.LoadImagesFromCacheOrWeb(imagesToLoad.ToArray(), this, (CachingManager.TextureRequest[] TextureRequests, System.Object sender) =>
                {
                    // Results are accepted only when the sender is this manager, so callbacks for
                    // other requesters are ignored.
                    if (sender == this)
                    {
                        displayOptionsDictionary = new Dictionary<String, Texture2D>();
                        foreach(CachingManager.TextureRequest textureRequest in TextureRequests)
                        {
                            displayOptionsDictionary.Add(displayOptionURLlookup[textureRequest.url], textureRequest.texture);
                        }
                        OnStoreReady();
                    }
                }, (System.Object sender) =>
                {
                    // OnStoreFailed runs before the sender check, so a failure reported for any
                    // sender ends a pending request.
                    OnStoreFailed("failed downloading store images for combined store");
                    if (sender == this)
                    {
                        Debug.LogError("Could not load images for store");
                    }
                });
            }
            else
            {
                // Missing fields are only logged; the store stays not ready and a pending request
                // ends only when the loading timeout fires.
                Debug.LogError("Store is missing image addresses");
            }
        }

        private void parseHorizontalOffersStoreJSON(JSONObject storeData)
        {
            bool hasEverything = storeData.hasFieldOfType("backgroundImage", JSONObject.Type.STRING)
                                && storeData.hasFieldOfType("selectionBar", JSONObject.Type.STRING);
            int numberOfTexturesToLoad = 2;
            // The array is replaced even when the required fields are missing, which drops any
            // textures from an earlier parse.
            textures = new Texture2D[numberOfTexturesToLoad];
            if (hasEverything)
            {
                string backgroundImage = storeData.GetField("backgroundImage").str;
                string selectionBar = storeData.GetField("selectionBar").str;
                Dictionary<string, string> displayOptionURLlookup = new Dictionary<string, string>();

                List<string> imagesToLoad = new List<string>();

                imagesToLoad.Add(backgroundImage);
                displayOptionURLlookup.Add(backgroundImage, "backgroundImage");
                imagesToLoad.Add(selectionBar);
                displayOptionURLlookup.Add(selectionBar, "selectionBar");

                CachingManager.instance.LoadImagesFromCacheOrWeb(imagesToLoad.ToArray(), this, (CachingManager.TextureRequest[] TextureRequests, System.Object sender) =>
                {
                    if (sender == this)
                    {
                        displayOptionsDictionary = new Dictionary<String, Texture2D>();
                        foreach (CachingManager.TextureRequest textureRequest in TextureRequests)
                        {
                            displayOptionsDictionary.Add(displayOptionURLlookup[textureRequest.url], textureRequest.texture);
                        }
                        // These writes go to the shared instance's array, which is the same array
                        // as this.textures only when this object is the singleton.
                        instance.textures[0] = displayOptionsDictionary["backgroundImage"];
                        instance.textures[1] = displayOptionsDictionary["selectionBar"];
                        OnStoreReady();
                    }
                }, (System.Object sender) =>
                {
                    OnStoreFailed("failed downloading store images for horizontal store");
                    if (sender == this)
                    {
                        Debug.LogError("Could not load images for store");
                    }
                });
            }
            else
            {
                Debug.LogError("Store is missing image addresses");
            }
        }

        /// <summary>
        /// Starts two independent downloads. Both callbacks capture the same counter, which starts
        /// at 2, so OnStoreReady runs once, after the second texture arrives, whichever finishes
        /// first.
        /// </summary>
        private void parseOneClickCoinStoreJSON(JSONObject storeData)
        {
            if (storeData.hasFieldOfType("backgroundImage", JSONObject.Type.STRING)
                && storeData.hasFieldOfType("coinsImage", JSONObject.Type.STRING))
            {
                int numberOfTexturesToLoad = 2;
                textures = new Texture2D[numberOfTexturesToLoad];

                string backgroundImage = storeData.GetField("backgroundImage").str;
                string coinsImage = storeData.GetField("coinsImage").str;

                CachingManager.instance.LoadImageFromCacheOrWeb(backgroundImage, this, (Texture2D texture, System.Object sender) =>
                {
                    instance.textures[0] = texture;
                    numberOfTexturesToLoad--;
                    if (numberOfTexturesToLoad == 0)
                    {
                        OnStoreReady();
                    }
                }, null);
                CachingManager.instance.LoadImageFromCacheOrWeb(coinsImage, this, (Texture2D texture, System.Object sender) =>
                {
                    instance.textures[1] = texture;
                    numberOfTexturesToLoad--;
                    if (numberOfTexturesToLoad == 0)
                    {
                        OnStoreReady();
                    }
                }, null);
            }
            else
            {
                // The same required-field check as above fails here, so the store stays not ready
                // and a pending request waits for the timeout.
                LogManager.instance.LogError("horizontalOffers store should have background image and selection bar");
            }
        }

        /// <summary>
        /// Subscribed in openCoinStore while a screen is open; shows the purchase-cancelled
        /// promotion.
        /// </summary>
        public void OnCoinStorePurchasedCancelled()
        {
            AdManager.instance.showPromotion(AdManager.PURCHASE_CANCELLED_PLACEMENT);
        }

        /// <summary>
        /// Subscribed in openCoinStore; marks the current opening as having a purchase, which
        /// suppresses the "closed without buying" promotion.
        /// </summary>
        public void onStorePurchase()
        {
            boughtInCoinStore = true;
        }

        public delegate void OnCoinStoreClosed();
    }
}
