/*
 * Lazily created singleton component that owns one ad-network component per AdNetworkId and shows
 * an interstitial by walking a per-placement priority list in a coroutine, one network after
 * another, until one reports a displayed ad. Server requests made through Reporter fill in
 * settings (ad URL and action, display flag, more-games tiles, sliding ad, per-placement
 * priorities, video reward info), and their callbacks update fields or call back the caller.
 * Promotions are fetched by placement, loaded into one reusable data object per type, and raised
 * through onShowPromotion. Sale promos and promotions that finish while the startTransition flag
 * is set are held until endTransition. Chartboost rewarded-video callbacks are routed to the
 * request stored by showVideoAd, so showVideoAd must run before those callbacks, and setPlayer
 * must run before showPromotion, ShowInterstitial or getVideoAdInfoForUser can reach the server
 * with a player.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using MelriRia;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace MelriRia
{
    /// <summary>
    /// Reached through instance. Create adds this component to a new GameObject, and the
    /// interstitial, promotion and video callbacks below all run on that one object.
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        public const string DEFAULT_AD_URL = "";
        public const bool DEFAULT_SD_DISPLAY_ADS = true;
        /// <summary>
        /// Compared with the "action" field of the getAdUrl.php response in LoadAdUrl. Any other
        /// value leaves moreGamesAction as it was.
        /// </summary>
        public const string OPEN_URL_ACTION_STRING = "openurl";
        public const string OPEN_CHARTBOOST_MORE_APPS_STRING = "openchartboostmoreapps";

        //Promotion Types
        public const string SLIDING_PACK_PROMOTION = "slider_pack_promotion";
        /// <summary>
        /// Together with the sliding-pack string above, these are compared with the "promotion"
        /// field in showPromotionByPromotionType and with IPromotionData.promotionType in
        /// onPromotionDataLoadFinish. A type matching none of them loads nothing.
        /// </summary>
        public const string SINGLE_PACK_PROMOTION = "single_pack_promotion";
        public const string MACHINE_PROMOTION = "machine_promotion";
        public const string VIDEO_PROMOTION = "video_promotion";
        public const string EMAIL_PROMOTION = "email_promotion";
        public const string FACEBOOK_CONNECT_PROMOTION = "fb_connection_promotion";
        public const string INFORMATION_PROMOTION = "information_promotion";
        public const string URL_PROMOTION = "url_promotion";

        /// <summary>
        /// Name given to the GameObject that Create builds to host this component and its ad
        /// networks.
        /// </summary>
        static readonly string GameObjectName = "AdService";

        // Placements
        public static readonly string EXIT_MACHINE_PLACEMENT = "Exit Machine";
        /// <summary>
        /// Placement names, readable labels sent to the server. Only the four keys in
        /// adNetworksPriorities have a priority list before any server fetch, so any other
        /// placement needs ShowInterstitial with refreshPriorityList true to get one.
        /// </summary>
        public static readonly string STORE_CLOSED_PLACEMENT = "Store Closed";
        public static readonly string PURCHASE_CANCELLED_PLACEMENT = "Purchase Cancelled";
        public static readonly string ENTER_MACHINE_SLIDER_PLACEMENT = "Enter Machine Slider";
        public static readonly string OPENED_LOBBY_PLACEMENT = "Open Lobby";
        public static readonly string PURCHASE_SUCCESS_PLACEMENT = "Purchase Success";
        public static readonly string ENTER_MACHINE_PLACEMENT = "Enter Machine";
        public static readonly string STARTED_DOWNLOADING_MACHINE_PLACEMENT = "Started Downloading Machine";
        public static readonly string CLOSED_SLIDER_PLACEMENT = "Closed Slider Promotion";
        public static readonly string STORE_CLOSED_WITHOUT_BUYING_PLACEMENT = "Store Closed Without Buying";
        public static readonly string LAST_SPIN_BEFORE_NO_MORE_COINS_PLACMENT = "Last Spin Before No More Coins";
        public static readonly string BIG_WIN_PLACEMENT = "Big Win";
        public static readonly string MEGA_WIN_PLACEMENT = "Mega Win";
        public static readonly string ULTRA_WIN_PLACEMENT = "Ultra Win";
        public static readonly string JACKPOT_WIN_PLACEMENT = "Jackpot Win";

        /// <summary>
        /// One data object per promotion type, reused for every load of that type. A second load of
        /// the same type works on the same instance that a subscriber may still hold from
        /// onShowPromotion.
        /// </summary>
        public SinglePackDealData singlePackData = new SinglePackDealData();
        FacebookPromotionData facebookConnectPromotion = new FacebookPromotionData();
        InformationPromotionData informationPromotionData = new InformationPromotionData();
        URLPromotionData urlPromotionData = new URLPromotionData();
        SlidingOfferDealData slidingOfferData = new SlidingOfferDealData();
        EmailPromotionData emailPromotionData = new EmailPromotionData();
        MachinePromoData machinePromotionData = new MachinePromoData();
        VideoPromoData videoPromoData = new VideoPromoData();

        /// <summary>
        /// Set by setPlayer and pushed to every network. showPromotion sends nothing while this is
        /// null, and ShowInterstitial reads level and score from it when DISABLE_ADS_TO_NEW_PLAYER
        /// is on.
        /// </summary>
        private IPlayer player;
        /// <summary>
        /// Raised for every registered network through OnInterstitialShow and OnInterstitialClosed.
        /// The network id and placement are dropped, so subscribers cannot tell which network
        /// showed the ad.
        /// </summary>
        public Action onInterstitialShow;
        public Action onInterstitialClosed;

        /// <summary>
        /// Starting at MinValue makes the one-day check in openSalePromo pass on the first call.
        /// </summary>
        private DateTime lastSalePromoDisplayTime = DateTime.MinValue;
        private string salePromoImageURL;

        /// <summary>
        /// Forwarded to every network by setResourceRequestTag.
        /// </summary>
        private string resourceRequestTag = string.Empty;

        /// <summary>
        /// Filled by preFetchMoreGames. hasMoreGamesData needs a non-empty list and a non-null
        /// background URL before showMoreGames will download anything.
        /// </summary>
        private List<MoreGamesTileData> moreGamesData;
        private string moreGamesBackground;

        /// <summary>
        /// Several image failures in one showMoreGames call can each reach
        /// onCantOpenMoreGamesScreen. This flag lets the fallback run only once per call, and
        /// showMoreGames resets it.
        /// </summary>
        bool wasMoreGamesScreenFaildCalled = false;
        public event Action<UnityEngine.Texture2D, InterstitialData> onShowNetworkInterstital;
        public event Action<UnityEngine.Texture2D> onSalePromoDisplay;
        public event Action<IPromotionData, string> onShowPromotion;

        // Video Ad Events
        private static readonly string VIDEO_ALERT_NAME = "VideoAdComponent";
        private static readonly string REPORT_VIDEO_AD_REQUESTED = "VIDEO_AD_REQUESTED";
        /// <summary>
        /// Analytics event names: SEEN is sent by onVideoSeen with the reward amounts, FAILED by
        /// onFailedToLoadVideo with the error.
        /// </summary>
        private static readonly string REPORT_VIDEO_AD_SEEN = "VIDEO_AD_SEEN";
        private static readonly string REPORT_VIDEO_AD_FAILED = "VIDEO_AD_FAILED";
        /// <summary>
        /// Awake subscribes videoPromoData to OnVideoAdReady and OnVideoSeen, so these events have
        /// subscribers even when no screen is listening.
        /// </summary>
        public event System.Action OnNoVideo;
        public event System.Action OnVideoAdReady;
        public event System.Action OnVideoFail;
        public event System.Action OnVideoSeen;

        /// <summary>
        /// OPEN_URL_ACTION is the default value, so until LoadAdUrl sets another action the
        /// more-games fallback opens adUrl.
        /// </summary>
        public enum MoreGamesAction
        {
            OPEN_URL_ACTION,
            OPEN_CHARTBOOST_MORE_APPS
        }

        /// <summary>
        /// Sale-promo state. The texture is held here when it finishes loading during a transition.
        /// m_ShouldDisplayPromo marks it for endTransition, and m_PromoIsLoading stops
        /// openSalePromo from starting a second load.
        /// </summary>
        Texture2D m_PromoTexture;
        bool m_IsInTransition = false;
        bool m_ShouldDisplayPromo = false;
        bool m_PromoIsLoading = false;

        AdMobCustomInterstitial mAdMobMediationManager;

        /// <summary>
        /// Member names must match the strings in the server's "adNetworks" list exactly, because
        /// getAdNetworksPriority uses Enum.Parse, which is case-sensitive by default.
        /// </summary>
        public enum AdNetworkId
        {
            Chartboost,
            MelriRia,
            AppLovin,
            AdMob,
            FBAudience
        }

        /// <summary>
        /// Built-in order for four placements, all five networks in the same order.
        /// getAdNetworksPriority clears and refills a placement's list in place, or adds one for a
        /// new placement.
        /// </summary>
        private Dictionary<string, List<AdNetworkId>> adNetworksPriorities = new Dictionary<string, List<AdNetworkId>>()
        {
            {"Level Up", new List<AdNetworkId>(){AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}},
            {"NoMoreCoins", new List<AdNetworkId>(){AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}},
            {"Application UnPause", new List<AdNetworkId>(){AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}},
            {"pressed back with score '0'", new List<AdNetworkId>(){AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}}
        };

        /// <summary>
        /// Filled in Awake by RegisterAdNetworks with exactly one component for each of the five
        /// AdNetworkId values.
        /// </summary>
        private Dictionary<AdNetworkId, AdNetwork> adNetworksDictionary = new Dictionary<AdNetworkId, AdNetwork>();

        private static AdManager _instance = null;
        /// <summary>
        /// Unity's overloaded == reports a destroyed component as null, so after the object is
        /// destroyed the next access builds a new AdService object with fresh state.
        /// </summary>
        public static AdManager instance { 
            get
            {
                if (_instance == null) {
                    _instance = Create();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Also true when instance was never read, and it does not create anything, so callers can
        /// check it without creating the manager as a side effect.
        /// </summary>
        public static bool wasDestroyed {
            get
            {
                if (_instance == null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Counts the delegates subscribed to onSalePromoDisplay.
        /// </summary>
        public int getNumberOfSubscribers() {
            return onSalePromoDisplay.GetInvocationList().Length;
        }

        /// <summary>
        /// The tag is stored and pushed to each registered network. When the manager is reached
        /// through instance, Awake has already registered all five networks, so every one receives
        /// it.
        /// </summary>
        public void setResourceRequestTag(string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
            foreach (AdNetwork adNetwork in adNetworksDictionary.Values)
            {
                adNetwork.SetResourceRequestTag(this.resourceRequestTag);
            }
        }

        /// <summary>
        /// Indexes the dictionary directly, so an id that was not registered throws
        /// KeyNotFoundException. All five enum values are registered in Awake.
        /// </summary>
        public AdNetwork getAdNetwork(AdNetworkId adNetworkID)
        {
            return adNetworksDictionary[adNetworkID]; 
        }

        /// <summary>
        /// AddComponent runs Awake at once on the new active GameObject, so the networks and event
        /// hookups exist before instance returns.
        /// </summary>
        private static AdManager Create()
        {
            GameObject go = new GameObject(GameObjectName);
            AdManager am = go.AddComponent<AdManager>();
            return am;
        }

        /// <summary>
        /// Stores the player and passes it to each registered network, the same way
        /// setResourceRequestTag passes its tag.
        /// </summary>
        public void setPlayer(IPlayer player) {
            this.player = player;
            foreach (AdNetwork adNetwork in adNetworksDictionary.Values)
            {
                adNetwork.SetPlayer(player);
            }
        }

        public void setSalePromoImageURL(string salePromoImageURL) {
            this.salePromoImageURL = salePromoImageURL;
        }

        /// <summary>
        /// Server-driven settings: LoadAdUrl sets adUrl, AdAppID and moreGamesAction, and
        /// LoadShouldDisplayAds sets shouldDisplayAds. Awake gives adUrl and shouldDisplayAds their
        /// starting values.
        /// </summary>
        public string adUrl { get; private set; }
        public string AdAppID { get; private set; }
        public bool shouldDisplayAds { get; private set; }
        public MoreGamesAction moreGamesAction { get; private set; }

        /// <summary>
        /// Holds at most one promotion that finished during a transition. A later one in the same
        /// transition replaces it, and endTransition raises and clears it.
        /// </summary>
        PendingPromotion pendingPromotion;

        /// <summary>
        /// Ads stay enabled until getShouldDisplayAds.php answers otherwise. videoPromoData is
        /// hooked to the ready and seen events so it can follow video availability.
        /// </summary>
        void Awake()
        {
            this.adUrl = String.Empty;
            this.shouldDisplayAds = true;
            RegisterAdNetworks();

            OnVideoAdReady += videoPromoData.OnVideoAdReady;
            OnVideoSeen += videoPromoData.OnVideoSeen;
        }

        /// <summary>
        /// Five networks are added in enum order. The MelriRia network is cast back to its concrete
        /// type because only it exposes onShowNetworkInterstitial. The Chartboost rewarded-video
        /// events are static, so OnDestroy removes these same handlers.
        /// </summary>
        private void RegisterAdNetworks()
        {
            RegisterAdNetwork<ChartboostAdNetwork>(AdNetworkId.Chartboost);
            RegisterAdNetwork<MelriRiaAdNetwork>(AdNetworkId.MelriRia);
            RegisterAdNetwork<AppLovinAdNetwork>(AdNetworkId.AppLovin);
            RegisterAdNetwork<AdMobAdNetwork>(AdNetworkId.AdMob);
            RegisterAdNetwork<FacebookAudienceAdNetwork>(AdNetworkId.FBAudience);

            MelriRiaAdNetwork melriRiaAdNetwork = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
            melriRiaAdNetwork.onShowNetworkInterstitial += OnShowNetworkInterstitial;

            ChartboostSDK.Chartboost.didCompleteRewardedVideo += onVideoSeen;
            ChartboostSDK.Chartboost.didDismissRewardedVideo += onDismissRewardedVideo;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += onFailedToLoadVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo += onCloseVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo += onCacheVideo;
        }

        /// <summary>
        /// Each network is a component on this same GameObject, so it lives and dies with the
        /// manager. Dictionary.Add throws if the same id is registered twice.
        /// </summary>
        private void RegisterAdNetwork<T>(AdNetworkId adNetworkId) where T : AdNetwork
        {
            AdNetwork adNetwork = gameObject.AddComponent<T>() as AdNetwork;
            adNetworksDictionary.Add(adNetworkId, adNetwork);

            adNetwork.onInterstitialShow += OnInterstitialShow;
            adNetwork.onInterstitialClosed += OnInterstitialClosed;
            adNetwork.onInterstitialLoadFailed += OnInterstitialLoadFailed;
        }

        /// <summary>
        /// Passes the MelriRia network's own interstitial (texture and data) to outside subscribers
        /// of onShowNetworkInterstital.
        /// </summary>
        private void OnShowNetworkInterstitial(Texture2D texture, InterstitialData interstitialData)
        {
            if (onShowNetworkInterstital != null)
            {
                onShowNetworkInterstital(texture, interstitialData);
            }
        }

        private void OnInterstitialShow(AdNetworkId adNetworkId, string placement)
        {
            if (onInterstitialShow != null)
            {
                onInterstitialShow();
            }
        }

        private void OnInterstitialClosed(AdNetworkId adNetworkId, string placement)
        {
            if (onInterstitialClosed != null)
            {
                onInterstitialClosed();
            }
        }

        private void OnInterstitialLoadFailed(AdNetworkId adNetworkId, string placement)
        {
        }

        void Start()
        {
        }

        /// <summary>
        /// On a parsed response, the placement's list is created if missing, then cleared and
        /// refilled in the order the server gives. A name that is not an AdNetworkId is logged and
        /// skipped, so ["AdMob","Foo","Chartboost"] becomes [AdMob, Chartboost]. onCompletion runs
        /// only inside the parsed branch, so when parsing fails, a waiting interstitial never
        /// starts.
        /// </summary>
        public void getAdNetworksPriority(string placement, Action onCompletion)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>() { { "placement", placement } };
            ServerRequest request = Reporter.getStandardServerRequestWithParameters(this.player, fields);
            request.sendRequest("getAdNetworksPriority.php", delegate(ServerResponse www)
            {
                LogManager.sharedManager.Log("getAdNetworksPriority:" + www.text);
                JSONObject response = new JSONObject(www.text, false);
                if (response)
                {
                    if (!adNetworksPriorities.ContainsKey(placement))
                    {
                        adNetworksPriorities.Add(placement, new List<AdNetworkId>());
                    }
                    adNetworksPriorities[placement].Clear();

                    JSONObject adNetworksJson = response.GetField("adNetworks");
                    foreach (JSONObject adNetwork in adNetworksJson.list)
                    {
                        try
                        {
                            AdNetworkId adNetworkId = (AdNetworkId)Enum.Parse(typeof(AdNetworkId), adNetwork.str);
                            adNetworksPriorities[placement].Add(adNetworkId);
                        }
                        catch (ArgumentException)
                        {
                            LogManager.sharedManager.LogError(string.Format("Failed converting the '{0}' string to AdNetworkId enum", adNetwork.str));
                        }
                    }

                    if (onCompletion != null)
                    {
                        onCompletion();
                    }
                }
            });
        }

        /// <summary>
        /// Returns the stored list itself, not a copy. It is null until a preFetchMoreGames
        /// response has been handled.
        /// </summary>
        public List<MoreGamesTileData> getMoreGamesTilesList() {
            return this.moreGamesData;
        }

        private bool hasMoreGamesData() {
            if (this.moreGamesData == null || this.moreGamesData.Count == 0 || this.moreGamesBackground == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports the press with source "link" and AdAppID, then follows moreGamesAction. It opens
        /// adUrl, or shows Chartboost More Apps when they are cached and opens adUrl when they are
        /// not. In that second case it always asks Chartboost to cache More Apps again for the next
        /// press.
        /// </summary>
        public void onCantOpenMoreGamesScreen() 
        {
            if (!wasMoreGamesScreenFaildCalled)
            {
                wasMoreGamesScreenFaildCalled = true;
            //if the game has no more games data or game has bad urls and we need to go to the url action
                reportMoreGamesPress("link", AdAppID);

                switch (instance.moreGamesAction)
                {
                    case MoreGamesAction.OPEN_URL_ACTION:
                        Tools.openUrl(instance.adUrl);
                        break;
                    case MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS:
                        if (ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default))
                        {
                            ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
                            LogManager.sharedManager.Log("Chartboost show more apps called");

                            AnalyticsManager.sharedManager().reportEvent("Chartboost show more apps called", null);
                        }
                        else
                        {
                            Tools.openUrl(instance.adUrl);
                        }
                        ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
                        break;
                    default:
                        Tools.openUrl(instance.adUrl);
                        break;
                }
            }
        }
        /// <summary>
        /// The list is pre-sized with one null per tile so each download can write to its own
        /// index. The counter and background are shared by all the callbacks, and whichever
        /// download finishes last calls onMoreGamesLoaded. With 3 tiles, if the background arrives
        /// first, the third tile callback sees counter 3 and fires. If the background arrives last,
        /// its own check sees counter 3 and fires.
        /// </summary>
        public void showMoreGames(Action<Texture2D, List<Texture2D>> onMoreGamesLoaded) 
        {
            this.wasMoreGamesScreenFaildCalled = false;
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("MORE_GAMES_OPENED");
            if (hasMoreGamesData())
            {
                LoadingManager.sharedManager().startLoading(35, "Loading...");
                //needed for tile and images
                Texture2D background = null;
                List<Texture2D> tileTextures = new List<Texture2D>(this.getMoreGamesTilesList().Count);
                for (int i = 0; i < getMoreGamesTilesList().Count; i++)
                {
                    tileTextures.Add(null);
                }

                int texturesFinishedDownloading = 0;
                // The background callback checks the same completion condition as the tile
                // callbacks, so it can fire when it is the last download to arrive. Its failure
                // handler nulls moreGamesBackground, so hasMoreGamesData is false until a new
                // preFetchMoreGames response.
                CachingManager.instance.LoadImageFromCacheOrWeb(this.moreGamesBackground, this, delegate(Texture2D texture, object sender)
                {
                    //dowloading background
                    background = texture;
                    if (texturesFinishedDownloading == instance.getMoreGamesTilesList().Count && background != null)
                    {
                        //if all textures downlaoded and background not null
                        LoadingManager.instance.stopLoading();
                        onMoreGamesLoaded(background, tileTextures);
                    }
            
                },  delegate(object sender) 
                {
                
                    LogManager.sharedManager.LogError("Could Not Download Background for More Games");
                    LoadingManager.instance.stopLoading();
                    this.moreGamesBackground = null;
                    onCantOpenMoreGamesScreen();
                });
                int tileIndex = 0;
                //dowloading images
                foreach (MoreGamesTileData tileData in instance.getMoreGamesTilesList())
                {
                    // The tile index is passed as the sender object and cast back, so each texture
                    // lands at its tile's position whatever order the downloads finish in.
                    CachingManager.instance.LoadImageFromCacheOrWeb(tileData.ImageURL, tileIndex, delegate(Texture2D texture, object sender)
                    {
                        int _index = (int)sender;
                        tileTextures[_index] = texture;
                        texturesFinishedDownloading++;
                        if (texturesFinishedDownloading == instance.getMoreGamesTilesList().Count && background != null)
                        {
                            //if all textures downlaoded and background not null
                            LoadingManager.instance.stopLoading();
                            onMoreGamesLoaded(background, tileTextures);
                        }
            
                    },  delegate(object sender) 
                    {
                        LogManager.sharedManager.LogError("Could Not Download tile for More Games");
                        LoadingManager.instance.stopLoading();
                        this.onCantOpenMoreGamesScreen();
                    });
                    tileIndex++;
                }
            }
            else {
                this.onCantOpenMoreGamesScreen();
            }
        }

        /// <summary>
        /// isWide and tileIndex are added only when a tile is given, as for presses on a specific
        /// tile. The fallback in onCantOpenMoreGamesScreen passes none.
        /// </summary>
        public void reportMoreGamesPress(string source, string app_id, MoreGamesTileData tileData = null) {
            LogManager.sharedManager.Log("More Games app_id:" + app_id);
            Dictionary<string, string> eventParams = new Dictionary<string, string>()
            {
                {"source", source},
                {"to_app_id", app_id}
            };
            if (tileData != null)
            {
                eventParams.Add("isWide", tileData.isWide.ToString());
                eventParams.Add("tileIndex", tileData.index.ToString());
            }
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("MORE_GAMES", eventParams);
        }

        /// <summary>
        /// Returns at once when complete data is already held, so at most one successful fetch is
        /// used. Each tile's image and the background are requested with no callbacks only to warm
        /// CachingManager, and showMoreGames later loads them from there. isWide is set only for
        /// the string "1".
        /// </summary>
        public void preFetchMoreGames(Player player)
        { //load more games
            if (hasMoreGamesData())
            {
                return;
            }

            List<MoreGamesTileData> moreGamesDataList = new List<MoreGamesTileData>();
            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("getmoregames.php", delegate(ServerResponse www)
            {
                LogManager.sharedManager.Log("getmoregames:" + www.text);
                JSONObject response = new JSONObject(www.text, false);
                if (response != null)
                { //cache all pictures
                    JSONObject moreGamesJSON = response.GetField("more_games_data");
                    for (int i = 0; i < moreGamesJSON.Count; i++)
                    {
                        JSONObject moreGameInfoData = moreGamesJSON[i];
                        JSONObject imageJSON = moreGameInfoData.GetField("game_image_url");
                        JSONObject urlJSON = moreGameInfoData.GetField("game_url");
                        JSONObject isWideJSON = moreGameInfoData.GetField("isWide");
                        JSONObject appIdJSON = moreGameInfoData.GetField("app_id");
                        //pre load images
                        CachingManager.instance.LoadImageFromCacheOrWeb(imageJSON.str, null, null, null);
                        MoreGamesTileData moreGamesTileData = new MoreGamesTileData();
                        moreGamesTileData.GameURL = urlJSON.str;
                        moreGamesTileData.ImageURL = imageJSON.str;
                        moreGamesTileData.app_id = appIdJSON.str;
                        if (isWideJSON.str.Equals("1"))
                        {
                            moreGamesTileData.isWide = true;
                        }
                        moreGamesDataList.Add(moreGamesTileData);
                    }
                }
                JSONObject moreGamesBackground = response.GetField("more_games_background");
                if (moreGamesBackground != null && moreGamesBackground[0] != null)
                {
                    string backgroundImageURL = moreGamesBackground[0].str;
                    if (backgroundImageURL != null)
                    {
                        CachingManager.instance.LoadImageFromCacheOrWeb(backgroundImageURL, this, null, null);
                    }
                }
                //finished gettting list back
                this.moreGamesData = moreGamesDataList;
                this.moreGamesBackground = moreGamesBackground[0].str;
            });
        }

        /// <summary>
        /// onCompletion is always called, even when parsing fails or no ads come back, and then
        /// gets an AdData with default fields. Only the first ad is used. Duration is kept only
        /// when it parses to a positive integer: "30" sets 30 seconds, while "0" or "abc" leave the
        /// default.
        /// </summary>
        public void fetchSlidingAd(IPlayer player, System.Action<AdData> onCompletion)
        {
            AdData sliderData = new AdData();
            ServerRequest request = Reporter.getStandardServerRequest(player);
            request.sendRequest("getSlidingAd.php", delegate(ServerResponse www)
            {
                LogManager.sharedManager.Log("getSlidingAd:" + www.text);
                JSONObject response = new JSONObject(www.text, false);
                if (response)
                {
                    JSONObject slidingAdJson = response.GetField("ads");
                    if (slidingAdJson != null && slidingAdJson.Count > 0)
                    {
                        JSONObject oneAdObject = slidingAdJson[0];
                        JSONObject oneAdImageURL = oneAdObject.GetField("ad_image_url");
                        JSONObject oneAdURL = oneAdObject.GetField("ad_url");
                        JSONObject oneAdDuration = oneAdObject.GetField("ad_duration");
                        sliderData.ImageURL = oneAdImageURL.str;
                        sliderData.AdURL = oneAdURL.str;
                        int durationInSec = 0;
                        int.TryParse(oneAdDuration.str, out durationInSec);
                        if (durationInSec > 0)
                        {
                            sliderData.Duration_Sec = durationInSec;
                        }
                    }
                }
                if (onCompletion != null)
                {
                    onCompletion(sliderData);
                }
            });
        }

        /// <summary>
        /// Each setting is changed only when its field is present, so a partial response keeps
        /// earlier values. An action string matching neither constant leaves moreGamesAction
        /// unchanged.
        /// </summary>
        public void LoadAdUrl(IPlayer player)
        {
            ServerRequest request = Reporter.getStandardServerRequest(player);
            request.sendRequest("getAdUrl.php", delegate(ServerResponse www)
            {
                LogManager.sharedManager.Log("getAdUrl:" + www.text);
                JSONObject response = new JSONObject(www.text, false);
                if (response)
                {
                    JSONObject adUrlJSON = response.GetField("adUrl");
                    if (adUrlJSON)
                    {
                        this.adUrl = adUrlJSON.str;
                    }
                    JSONObject actionJSON = response.GetField("action");
                    if (actionJSON)
                    {
                        if (actionJSON.str.Equals(AdManager.OPEN_URL_ACTION_STRING))
                        {
                            this.moreGamesAction = AdManager.MoreGamesAction.OPEN_URL_ACTION;
                        }
                        else if (actionJSON.str.Equals(AdManager.OPEN_CHARTBOOST_MORE_APPS_STRING))
                        {
                            this.moreGamesAction = AdManager.MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS;
                        }
                    }
                    JSONObject appIDJSON = response.GetField("app_id");
                    if (appIDJSON)
                    {
                        this.AdAppID = appIDJSON.str;
                    }
                }
            });
        }

        /// <summary>
        /// The flag changes only when the response parses and contains shouldDisplayAds, otherwise
        /// it stays true from Awake or keeps its last server value. ShowInterstitial checks it
        /// before doing anything.
        /// </summary>
        public void LoadShouldDisplayAds(IPlayer player)
        {
            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("getShouldDisplayAds.php", delegate(ServerResponse www)
            {
                LogManager.sharedManager.Log("getShouldDisplayAds:" + www.text);
                JSONObject response = new JSONObject(www.text, false);
                if (response)
                {
                    JSONObject shouldDisplayAdsJSON = response.GetField("shouldDisplayAds");
                    if (shouldDisplayAdsJSON)
                    {
                        this.shouldDisplayAds = shouldDisplayAdsJSON.b;
                    }
                }
            });
        }

        /// <summary>
        /// Without a player nothing is sent. A promotion is loaded only when the response has a
        /// boolean success that is true, a string "promotion" and an object "promotion_data".
        /// Otherwise a warning is logged and nothing is shown.
        /// </summary>
        public void showPromotion(string placement)
        {
            if (player != null)
            {

                ServerRequest request = Reporter.getStandardServerRequest(player);
                request.addField("placement", placement);
                request.sendRequest("getpromotionbyplacement.php", delegate(ServerResponse www)
                {
                    LogManager.instance.Log("the promotion for placement " + placement + " is " + www.text);

                    JSONObject response = new JSONObject(www.text, false);
                    bool showedAbsolutPromotion = false;
                    if (response)
                    {
                        //replies with relevant messages
                        if (response.hasFieldOfType("success", JSONObject.Type.BOOL) && response.GetField("success").b)
                        {
                            if (response.hasFieldOfType("promotion", JSONObject.Type.STRING) && response.hasFieldOfType("promotion_data", JSONObject.Type.OBJECT))
                            {
                                string promotion = response.GetField("promotion").str;
                                showPromotionByPromotionType(promotion, response.GetField("promotion_data"), placement);
                                showedAbsolutPromotion = true;
                            }
                            else
                            {
                                LogManager.sharedManager.LogWarnning("did not find promotion field in response");
                            }
                        }
                    }
                    else
                    {
                        LogManager.sharedManager.LogWarnning("failed to parse getpromotionbyplacement response");
                    }
                });
            }
        }

        /// <summary>
        /// The type strings are all different, so at most one branch runs. Each loadData is given
        /// onPromotionDataLoadFinish, which decides whether to show, hold or drop the result.
        /// </summary>
        private void showPromotionByPromotionType(string promotion, JSONObject data, string placement)
        {
            if (promotion.Equals(AdManager.SLIDING_PACK_PROMOTION))
            {
                slidingOfferData.loadData(data, placement ,onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.SINGLE_PACK_PROMOTION))
            {
                singlePackData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.EMAIL_PROMOTION))
            {
                emailPromotionData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.FACEBOOK_CONNECT_PROMOTION))
            {
                facebookConnectPromotion.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.URL_PROMOTION))
            {
                urlPromotionData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.INFORMATION_PROMOTION))
            {
                informationPromotionData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.MACHINE_PROMOTION))
            {
                machinePromotionData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
            if (promotion.Equals(AdManager.VIDEO_PROMOTION))
            {
                videoPromoData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }
        }

        /// <summary>
        /// A ready promotion is held in pendingPromotion during a transition, or else raised at
        /// once. With no onShowPromotion subscriber it is dropped and not retried. Promotions that
        /// are not ready are only logged, and only for four of the types.
        /// </summary>
        void onPromotionDataLoadFinish(IPromotionData dealData, string placement)
        {
            if (dealData.isReadyToDisplay)
            {
                if (m_IsInTransition)
                {
                    pendingPromotion = new PendingPromotion(dealData, placement);
                }
                else if (onShowPromotion != null)
                {
                    onShowPromotion(dealData, placement);
                }
            }
            else
            {
                if (dealData.promotionType.Equals(AdManager.SLIDING_PACK_PROMOTION))
                {
                    LogManager.sharedManager.Log("Sliding pack promotion is not ready");
                }
                if (dealData.promotionType.Equals(AdManager.EMAIL_PROMOTION))
                {
                    LogManager.sharedManager.Log("Email promotion is not ready");
                }
                if (dealData.promotionType.Equals(AdManager.SINGLE_PACK_PROMOTION))
                {
                    LogManager.sharedManager.Log("SinglePack promotion is not ready");
                }
                else if (dealData.promotionType.Equals(AdManager.FACEBOOK_CONNECT_PROMOTION))
                {
                    LogManager.sharedManager.Log("FB connection promotion is not ready");
                }
            }
        }

        /// <summary>
        /// Builds an AdMob interstitial with the ad unit id that GameConfig gives for this
        /// placement. Its AdLoaded event then starts the same priority walk as the non-experimental
        /// path, so nothing happens until that load succeeds.
        /// </summary>
        private void ShowExperimentalAdMobMediationInterstital(string placement, bool refreshPriorityList)
        {
	        GoogleMobileAds.Api.InterstitialAd admobInterstitial = new GoogleMobileAds.Api.InterstitialAd(GameConfig.data.getAdMobAdUnitId(placement));
	        admobInterstitial.AdLoaded += (object sender, EventArgs args) => {
                PreShowInterstitialCoroutine(placement, refreshPriorityList);
            };
	        AdRequest request = new AdRequest.Builder ().Build();
	        admobInterstitial.LoadAd(request);
        }

        /// <summary>
        /// The priority list is copied before the coroutine walks it, so a later refresh that
        /// clears and refills the live list cannot change the iteration. Changing a List during
        /// foreach throws. With refresh off, the placement must already have an entry or the lookup
        /// throws.
        /// </summary>
        private void PreShowInterstitialCoroutine(string placement, bool refreshPriorityList)
        {
            if (refreshPriorityList)
            {
                this.getAdNetworksPriority(placement, delegate()
                {
                    StartCoroutine(ShowInterstitialCoroutine(placement, new List<AdNetworkId>(this.adNetworksPriorities[placement])));
                });
            }
            else
            {
                StartCoroutine(ShowInterstitialCoroutine(placement, new List<AdNetworkId>(this.adNetworksPriorities[placement])));
            }

        }

        /// <summary>
        /// When DISABLE_ADS_TO_NEW_PLAYER is set, a player at level 1 with score 0 gets no ad, and
        /// setPlayer must have been called first. shouldDisplayAds false also stops everything
        /// before any network is asked.
        /// </summary>
        public void ShowInterstitial(string placement, bool refreshPriorityList = true)
        {
            bool isNewPlayer = false;
            if (GameConfig.data.DISABLE_ADS_TO_NEW_PLAYER)
            {
                isNewPlayer = this.player.getLevel() == 1 && this.player.getScore() == 0;
            }

            if (!shouldDisplayAds || isNewPlayer) 
            {
                return; //Don't show ad if disabled.
            }

            if (GameConfig.data.USE_EXPERIMENTAL_ADMOB_MEDIATION)
            {
                ShowExperimentalAdMobMediationInterstital(placement, refreshPriorityList);
            }
            else
            {
                PreShowInterstitialCoroutine(placement, refreshPriorityList);
            }
        }

        /// <summary>
        /// Tries networks in list order. AppLovin is skipped when it is already processing this
        /// placement. Each network gets up to about 5 seconds of frame time: with 60 fps it is
        /// polled about 300 times before the timeout. The walk stops at the first network that
        /// reports a displayed ad, and after a failure or a timeout it moves on. An empty list
        /// shows nothing.
        /// </summary>
        IEnumerator ShowInterstitialCoroutine(string placement, List<AdNetworkId> adNeworksPriortyByPlacement)
        {
            const float MaxProcessingTime=5f;
            LogManager.sharedManager.Log(adNeworksPriortyByPlacement.ToString());
            foreach (AdNetworkId adNetworkId in adNeworksPriortyByPlacement)
            {
                AdNetwork currAdNetwork=adNetworksDictionary[adNetworkId];
                if (currAdNetwork.AdNetworkId == AdNetworkId.AppLovin && currAdNetwork.IsInterstitialBeingProcessed(placement)) {
                    continue;
                }

                float timeBeingProcessed = 0f;
                LogManager.sharedManager.Log(String.Format("Trying to show interstitial for placement '{0}' using {1}", placement, adNetworkId.ToString()));
                currAdNetwork.ShowInterstitial(placement);
                bool isBeingPorcessed = true;
                while (isBeingPorcessed)
                {
                    isBeingPorcessed = currAdNetwork.IsInterstitialBeingProcessed(placement);
                    // Time is added before the yield, so each check uses the previous frame's
                    // delta. One stalled frame of several seconds can therefore end the wait on
                    // the next check.
                    timeBeingProcessed += Time.deltaTime;
                    //stops trying ad network after 5 secs (for some reason not responding)
                    if (MaxProcessingTime < timeBeingProcessed)
                    {
                        LogManager.sharedManager.LogWarnning("Time Out Interstitial For:" + placement + " Using " + currAdNetwork.ToString());
                        isBeingPorcessed = false;
                    }
                    yield return null;
                }
                if (currAdNetwork.IsInterstitialDisplayed(placement))
                { // inerstitial was displayed
                    LogManager.sharedManager.Log("Interstitial Shown For:" + placement + " Using " + currAdNetwork.ToString());
                    break;
                }else if (currAdNetwork.IsInterstitialLoadFailed(placement))
                {  //the AN for some reson could not download ad
                    LogManager.sharedManager.Log("Interstitial Load Failed For:" + placement + " Using" + currAdNetwork.ToString());
                }
            }
        }

        /// <summary>
        /// Opens at most once per day of local time. If the last display was at 10:00, a call at
        /// 09:59 the next day gives about 0.9993 days and does nothing. Nothing happens either when
        /// a SalePromoScreen already exists in the scene or when an image load is already running.
        /// </summary>
        public void openSalePromo()
        {
            if (DateTime.Now.Subtract(lastSalePromoDisplayTime).TotalDays >= 1)
            {
                SalePromoScreen foundPromotionScreen = (SalePromoScreen)FindObjectOfType(typeof(SalePromoScreen));
                if (foundPromotionScreen)
                {
                    LogManager.sharedManager.LogWarnning("Trying to open sale promo: sale promo already open");
                }
                else
                { //if no other promotion screen is displayed
                    if (!m_PromoIsLoading)
                    {
                        m_PromoIsLoading = true;
                        LoadPromoImageFromURL(salePromoImageURL);
                    }
                    else
                    {
                        LogManager.sharedManager.LogWarnning("requested to open sale promo while a sale promo is already loading");
                    }
                }
            }
        }

        /// <summary>
        /// The failure handler clears the loading flag, so the next openSalePromo can try again. On
        /// success, OnPromoImageLoadFinished clears it.
        /// </summary>
        private void LoadPromoImageFromURL(string imageUrl)
        {
            LogManager.sharedManager.Log("Start loading image: " + imageUrl);
            CachingManager.instance.LoadImageFromCacheOrWeb(imageUrl, this, OnPromoImageLoadFinished, delegate(object sender)
            {
                this.m_PromoIsLoading = false;
                LogManager.sharedManager.LogError("Could not load Promo Image, Not Displaying");
            });
        }

        /// <summary>
        /// Outside a transition the promo is raised if anyone subscribes, and the display time is
        /// stamped either way, so the one-day wait starts even with no subscriber. Inside a
        /// transition the texture is held for endTransition.
        /// </summary>
        private void OnPromoImageLoadFinished(Texture2D texture, object sender)
        {
            m_PromoIsLoading = false;
            if (!m_IsInTransition)
            {
                if (onSalePromoDisplay != null)
                {
                    onSalePromoDisplay(texture);
                    m_ShouldDisplayPromo = false;
                }
                lastSalePromoDisplayTime = DateTime.Now;
            }
            else
            {
                m_PromoTexture = texture;
                m_ShouldDisplayPromo = true;
            }
        }

        /// <summary>
        /// A single flag, not a counter: two startTransition calls are both undone by one
        /// endTransition.
        /// </summary>
        public void startTransition()
        {
            LogManager.sharedManager.Log("Start transition");
            m_IsInTransition = true;
        }

        /// <summary>
        /// The held sale promo is shown before the held promotion. Each is raised only when it has a
        /// subscriber; without one it is dropped.
        /// </summary>
        public void endTransition()
        {
            // Stamping the time here starts the one-day wait in openSalePromo even when no
            // subscriber was there to receive the texture.
            if (m_ShouldDisplayPromo)
            {
                if (onSalePromoDisplay != null)
                {
                    onSalePromoDisplay(m_PromoTexture);
                }
                m_ShouldDisplayPromo = false;
                lastSalePromoDisplayTime = DateTime.Now;
            }

            if (pendingPromotion != null)
            {
                if (onShowPromotion != null)
                {
                    onShowPromotion(pendingPromotion.promotionData, pendingPromotion.placement);
                }
                pendingPromotion = null;
            }

            LogManager.sharedManager.Log("End transition");
            m_IsInTransition = false;
        }

        /// <summary>
        /// The cast works because RegisterAdNetworks always stores a MelriRiaAdNetwork under this
        /// id. Pausing and resuming are left to that network.
        /// </summary>
        public void PauseShowingSlidingOffers()
        {
            MelriRiaAdNetwork melriRiaAdNetwork = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
            melriRiaAdNetwork.PauseShowingSlidingOffers();
        }

        public void ContinueShowingSlidingOffers()
        {
            MelriRiaAdNetwork melriRiaAdNetwork = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
            melriRiaAdNetwork.ContinueShowingSlidingOffers();
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Chartboost's events are static and outlive this component. Removing the handlers stops
        /// the SDK from calling a destroyed manager. A manager recreated by instance subscribes
        /// again in its Awake.
        /// </summary>
        private void OnDestroy()
        {
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= onVideoSeen;
            ChartboostSDK.Chartboost.didDismissRewardedVideo -= onDismissRewardedVideo;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= onFailedToLoadVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo -= onCloseVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo -= onCacheVideo;
        }

        /// <summary>
        /// Readiness is checked only at the HomeScreen location. When nothing is cached, it asks
        /// Chartboost to cache, and onCacheVideo raises OnVideoAdReady once the video arrives.
        /// </summary>
        public void checkVideoAdReady()
        {
            
            if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.HomeScreen))
            {
                if (OnVideoAdReady != null)
                {
                    OnVideoAdReady();
                }
            }
            else
            {
                ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.HomeScreen);
            }
        }

        /// <summary>
        /// The request is stored before the video is shown, so the completion and dismiss callbacks
        /// can find it. When no video is cached, only an error is logged, and the request's
        /// callbacks are never called.
        /// </summary>
        public void showVideoAd(VideoAdRequest request )
        {
            if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.HomeScreen))
            {
                m_PendingVideoAdRequest = request;
                ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.HomeScreen);
            }
            else
            {
                LogManager.sharedManager.LogError("Video Ad requested when the video ad is not ready!");
            }
            
        }

        /// <summary>
        /// Carries the reward amounts sent to analytics and the callbacks that Chartboost
        /// completion or dismissal invokes, each receiving this same request.
        /// </summary>
        public class VideoAdRequest
        {
            public System.Action<VideoAdRequest> onSuccess;
            public System.Action<VideoAdRequest> onDismiss;

            public VideoAdRequest(long coin_reward, long gem_reward, System.Action<VideoAdRequest> on_success, System.Action<VideoAdRequest> on_dismiss)
            {
                coinReward = coin_reward;
                gemReward = gem_reward;
                onSuccess = on_success;
                onDismiss = on_dismiss;
            }

            public long coinReward { get; private set; }
            public long gemReward { get; private set; }
        }
        /// <summary>
        /// Replaced by each showVideoAd that finds a video and never cleared, so a later Chartboost
        /// callback works on the most recent request.
        /// </summary>
        VideoAdRequest m_PendingVideoAdRequest = null;

        /// <summary>
        /// Ignores the location passed in and checks HomeScreen again before raising
        /// OnVideoAdReady.
        /// </summary>
        private void onCacheVideo(ChartboostSDK.CBLocation loc)
        { //when cached notify via OnVideoAdReady
            if (this.OnVideoAdReady != null && ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.HomeScreen))
            {
                this.OnVideoAdReady();
            }
        }

        /// <summary>
        /// The reward number from Chartboost is not used. Analytics gets the request's coin and gem
        /// amounts, then OnVideoSeen is raised, then the request's onSuccess runs, in that order.
        /// </summary>
        private void onVideoSeen(ChartboostSDK.CBLocation cbLoc, int reward)
        {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(REPORT_VIDEO_AD_SEEN, new Dictionary<string, string>
            {
                { "coin_reward", m_PendingVideoAdRequest.coinReward.ToString()},
                { "gem_reward", m_PendingVideoAdRequest.gemReward.ToString()},
            });

            if (this.OnVideoSeen != null)
            {
                this.OnVideoSeen();
            }
            m_PendingVideoAdRequest.onSuccess(m_PendingVideoAdRequest);
        }

        private void onCloseVideo(ChartboostSDK.CBLocation cbLoc)
        {
        }

        /// <summary>
        /// The failure is reported to analytics only while no Chartboost view is visible.
        /// ImpressionAlreadyVisible raises no event, NoAdFound raises OnNoVideo, and every other
        /// error raises OnVideoFail.
        /// </summary>
        private void onFailedToLoadVideo(ChartboostSDK.CBLocation cbLoc, ChartboostSDK.CBImpressionError cbError)
        {
            if (!ChartboostSDK.Chartboost.isAnyViewVisible())
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("error", cbError.ToString());
                AnalyticsManager.sharedManager().reportEventWithStandardParameters(REPORT_VIDEO_AD_FAILED, parameters);
            }

            switch (cbError)
            {
                case ChartboostSDK.CBImpressionError.ImpressionAlreadyVisible:
                    {
                        break;
                    }
                case ChartboostSDK.CBImpressionError.NoAdFound:
                    {
                        // no video loaded notify
                        if (this.OnNoVideo != null)
                        {
                            this.OnNoVideo();
                        }
                        break;
                    }
                default:
                    {
                        // there was an error with the video - notify
                        if (this.OnVideoFail != null)
                        {
                            this.OnVideoFail();
                        }
                        break;
                    }
            }
            
        }

        /// <summary>
        /// Passes the dismissal to the stored request's onDismiss with the request itself.
        /// </summary>
        private void onDismissRewardedVideo(ChartboostSDK.CBLocation obj)
        {
            m_PendingVideoAdRequest.onDismiss(m_PendingVideoAdRequest);
        }



        /// <summary>
        /// Fields missing from the response keep their defaults: false, 0 coins, 0 gems. Numbers
        /// are truncated by the casts, so 12.7 coins becomes 12. The callback runs only when the
        /// response parses, so a failed request leaves the caller without an answer.
        /// </summary>
        public void getVideoAdInfoForUser(Action<bool, long, int> callback)
        {
            ServerRequest request = Reporter.getStandardServerRequest(this.player);
            request.sendRequest("getVideoAdPromotion.php", delegate(ServerResponse www)
            {
                LogManager.sharedManager.Log("getVideoAdPromotion:" + www.text);
                JSONObject response = new JSONObject(www.text, false);
                if (response)
                {
                    bool shouldShow = false;
                    long coinReward = 0;
                    int gemReward = 0;
                    JSONObject showJSON = response.GetField("show");
                    if (showJSON)
                    {
                        shouldShow = showJSON.b;
                    }
                    JSONObject coinRewardJSON = response.GetField("reward_coins");
                    if (coinRewardJSON)
                    {
                        coinReward = (long)coinRewardJSON.n;
                    }
                    JSONObject gemRewardJSON = response.GetField("reward_gems");
                    if (gemRewardJSON)
                    {
                        gemReward = (int)gemRewardJSON.n;
                    }
                    callback(shouldShow, coinReward, gemReward);
                }
            });
        }

        /// <summary>
        /// Promotion and placement held during a transition until endTransition raises them through
        /// onShowPromotion.
        /// </summary>
        private class PendingPromotion
        {
            public PendingPromotion(IPromotionData promotionData, string placement)
            {
                this.promotionData = promotionData;
                this.placement = placement;
            }

            public IPromotionData promotionData { get; private set; }
            public string placement { get; private set; }
        }
    }
}
