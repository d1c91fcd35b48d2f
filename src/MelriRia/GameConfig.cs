/*
 * Holds the app's configuration as inspector-set fields on one MonoBehaviour, along with the
 * serializable settings classes it nests, and exposes them through the read-only IGameConfig
 * properties. Awake must run before any lookup: it stores the component in the static instance
 * that GameConfig.data returns, clamps the starting balance, copies the android_ keys into the
 * platform-neutral properties, builds name-keyed dictionaries for ad placements, stage bundles and
 * stage requirements, and starts an analytics session. Until then those dictionaries are null, so
 * getStageConfiguration, getStageRequirements, getAdMobAdUnitId and getFBAudiencePlacementID throw
 * NullReferenceException. Static helpers cache device identifiers across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	#region configuration classes
	/// <summary>
	/// Settings for the ad and tracker integration. The LIFESTREET_ properties read this class
	/// through buildConfig.webGLConfig.lifestreetConfigurations rather than through GameConfig's
	/// own lifestreetConfiguration field.
	/// </summary>
	[Serializable]
	public class LifestreetConfiguration
	{
		public bool useLifestreetAdIntegration = false;
		public bool useLifestreetTracker = false;
		public string lifestreetTagSite = string.Empty;
		public string lifestreetTagKey = string.Empty;
		public string lifestreetTagSlot = string.Empty;
		public string lifestreetTrackerURL_APPSTART = string.Empty;
		public string lifestreetTrackerURL_PURCHASE = string.Empty;
	}
	
	/// <summary>
	/// One ad placement. Awake keys ADMOB_CONFIGURATION by placement, and getAdMobAdUnitId returns
	/// adUnitId for that key.
	/// </summary>
	[Serializable]
	public class AdMobPlacementConfiguration
	{
		public string placement;
		public string adUnitId;
	}

	/// <summary>
	/// One placement for the audience network. Awake keys FBAUDIENCE_CONFIGURATION by placement,
	/// and getFBAudiencePlacementID returns adPlacementId.
	/// </summary>
	[Serializable]
	public class FBAudiencePlacementConfiguration
	{
		public string placement;
		public string adPlacementId;
	}

	[Serializable]
	public class AssetBundleConfiguration
	{
		[Tooltip("name of the Asset Bundle, be the same as the name in the 'Content' folder, will also be used when loading content using the resource request tag")]
		public string name;
		[Tooltip("version of the Asset Bundle, version 0 will keep files in resources any version higher than 0 will be downloaded from S3")]
		public int version;
		public AssetBundleType assetBundleType;
		public bool loadFromScene;
		public string sceneFilePath ;		
		[Tooltip("specific version on WebGL platform if the version is 0, serves the same porpuse as version")]
		public int webGLVersion;
		[Tooltip("an option that adds the needed content of the bundle into resources disregarding version number")]
		public bool addStageWithoutContent = false;
		[Tooltip("preloaded bundles are automatically downloaded on startup to be chached for later usage")]
		public bool preload = false;
		
		/// <summary>
		/// Returns version only; webGLVersion is not consulted here.
		/// </summary>
		public int getVersion(){
			return version;
		}
	}
    
	/// <summary>
	/// Page layout, loading bar and background settings for the WebGL build, plus store links and
	/// the integration block the LIFESTREET_ getters read. The color defaults are written as
	/// Color32 byte values and convert implicitly to Color.
	/// </summary>
	[Serializable]
	public class BuildConfigWebGL
	{
		public enum BackgroundRepeat
		{
			REPEAT, REPEAT_X, REPEAT_Y, NO_REPEAT, INITIAL
		};
		public enum BackgroundSize
		{
			AUTO, COVER, INITIAL, LENGTH, PERCENTAGE, CONTAIN
		}
		public enum BackgroundPosition
		{
			PERCENTAGE, LOCATION_PX, INITIAL
		}
		public int canvasHeightPx = 600;
		public int canvasWidthPx = 840;
		public int canvasTopSpacePx = 55;
		public int canvasBottomMarginSpacePx = 10;
		[Space(5f)]
		public int appLoadingBarWidthPx = 300;
		public int appLoadingBarHeightPx = 20;
		public int appLoadingBarTopSpacePx = 510;
		public int appLoadingBarLeftSpacePx = 270;
		public Color appLoadingBarBackgroundColor = new Color32(112, 128, 144, 255);
		public Color appLoadingBarFillColor = new Color32( 32, 77, 116, 255 );
		public Color appLoadingBarTextColor = new Color32( 248, 248, 255, 255);
		[Space(5f)]
		public Color backgroundColor = new Color32( 255, 255, 255, 255 );
		public BackgroundRepeat backgroundRepeat;
		public BackgroundSize backgroundSize;
		public int backgroundSizeValue1 = 0;
		public int backgroundSizeValue2 = 0;
		public int backgroundPositionValue1 = 50;
		public int backgroundPositionValue2 = 50;
		public BackgroundPosition backgroundPosition;
		[Space(5f)]
		public LifestreetConfiguration lifestreetConfigurations;
		[Space(5f)]
		public string storeLinkURLAndroid;
		public string storeLinkURLIos;
		public string storeLinkURLAmazon;

		[Space(5f)]
		public string facebookLikeLinkURL;
 	}

	[Serializable]
	public class BuildConfig 
	{
		public BuildConfigWebGL webGLConfig = new BuildConfigWebGL();
	}
    
    /// <summary>
    /// Per-platform lists of pack identifiers, each starting as an empty list rather than null.
    /// </summary>
    [Serializable]
    public class  BillingConfig
    {
        public List<string> AndroidSpecificPacks = new List<string>();
        public List<string> iOSSpecificPacks = new List<string>();
		public List<string> WebGLSpecificPacks = new List<string>();
        public List<string> AmazonSpecificPacks = new List<string>();
    }
	#endregion configuration classes
	
	public class GameConfig : MonoBehaviour, IGameConfig {
		
		#region implemented properties
		public string APP_VERSION{
			get{ return app_version; }
		} 
		public string APPLOVIN_SDK_KEY{
			get{ return UNIVERSAL_APPLOVIN_SDK_KEY; }
		} 
		public string APP_ID{
			get{ return app_id; }
		}
		public string FB_APP_ID{
			get{ return facebook_app_id;}
		}
		public string FLURRY_API_KEY { get; private set;}
		public string CB_APP_ID { get; private set;}
		public string CB_APP_SIGNATURE { get; private set;}
		public string APPSFLYER_DEV_KEY { get; private set;}
		public string APP_NAME{
			get{ return app_name; }
		}
		public string APPSFLYER_iOS_APP_ID{
			get{ return ios_appsflyer_app_id; }
		}
		public string UNITY_ADS_GAME_ID { get; private set;}
		public string ONE_SIGNAL_APP_ID{
			get{ return one_signal_app_id; }
		}
		public string ONE_SIGNAL_GOOGLE_PROJECT_NUMBER{
			get{ return one_signal_google_project_id; }
		}
		public string ADMOB_AD_UNIT_ID { get; private set;}
		public bool USE_EXPERIMENTAL_ADMOB_MEDIATION{
			get{ return useExperimentalAdmobMediation; }
		}
		public string EXPERIMENTAL_ADMOB_MEDIATION_AD_ID{
			get{ return experimentalAdmobMediationAdID; }
		}
		public Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION { get; private set;}
		public Dictionary<string, FBAudiencePlacementConfiguration> FBAUDIENCE_CONFIGURATION { get; private set;}
		public string GOOGLE_ANALYTICS_ID{
			get{ return google_analytics_id; }
		}
		public bool HAS_LOBBY{
			get{ return hasLobby; }
		}
		public bool HAS_COLLECT_COMPONENT{
			get{ return hasCollectComponent; }
		}
		public bool HAS_COIN_STORE_COLLECT_COMPONENT{
			get{ return hasCoinStoreCollectComponent; }
		}
		public bool HAS_COLLECT_COMPONENT_BONUS{
			get{ return hasCollectComponentBonus; }
		}
		public int NUM_OF_COLLECT_REQUIRED_FOR_BONUS{
			get{ return numberOfCollectsRequiredForBonus; }
		}
		public bool HAS_FEATURED_MACHINE_FROM_SERVER{
			get{ return hasFeaturedMachineFromServer; }
		}
		public bool HAS_MACHINE_FIRST_TIME_EXPERIENCE{
			get{ return hasMachineFirstTimeExperience; }
		}
		public float collectHoursDuration{
			get{ return collectHourDuration; }
		}
		public float collectCoinStoreHoursDuration{
			get{ return collectCoinStoreHourDuration; }
		}
		public bool useVegasCasinoLevelCalculations{
			get{ return _useVegasCasinoLevelCalculations;}
		}
		public int AppHourlyCollectValue{
			get{ return appHourlyCollectValue; }
		}
		public int AppHourlyCollectRiseValue{
			get{ return appHourlyCollectRiseValue; }
		}
		/// <summary>
		/// Reads the first entry of AssetBundles, so list order decides the first stage, and an
		/// empty list throws ArgumentOutOfRangeException.
		/// </summary>
		public string FIRST_STAGE{
			get{ return AssetBundles[0].name; }
		}
		public bool IS_PORTRAIT{
			get{ return isPortrait; }
		}
		public List<AssetBundleConfiguration> ASSET_BUNDLE_CONFIGURATIONS{
			get{ return AssetBundles; }
		}
		public List<StageRequirements> STAGES_REQUIREMENTS{
			get{ return stageRequirements; }
		}
		/// <summary>
		/// A factor at or below zero falls back to 1, so an unset field (0) yields 1, while 1.5 is
		/// returned as 1.5.
		/// </summary>
		public float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING{
			get{ return multiplyBaseScoreNeededForLevelingBy <= 0 ? 1 : multiplyBaseScoreNeededForLevelingBy; }
		}
		public int STARTING_BALANCE{
			get{ return startingBalance ; }
		}
		public int STARTING_PREMIUM_BALANCE{
			get{ return startingPremiumBalance ; }
		}
		public bool DISABLE_ADS_TO_NEW_PLAYER{
			get{ return disableAdsToNewPlayer ; }
		}
		public int FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER{
			get{ return facebookConnectRewardLevelMultiplier; }
		}
		public bool HAS_COIN_STORE_CONNECTING_SCREEN{
			get{ return hasCoinStoreConnectingScreen; }
		}
		public bool HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN{
			get{ return hasCoinStorePurchaseSuccessfulScreen; }
		}
		#endregion
		
		#region inspector properties

		/// <summary>
		/// Backs app_version and APP_VERSION. It is neither public nor marked SerializeField, so
		/// Unity does not serialize it and the inspector cannot change it.
		/// </summary>
		global::System.String UNIVERSAL_APP_VERSION = "1.570";
		public int appHourlyCollectValue = 500;
		public int appHourlyCollectRiseValue = 20;

		/// <summary>
		/// Per-level multiplier for the social connect reward used by getFBConnectRewardForPlayer,
		/// for example 500 at level 3 gives 1500.
		/// </summary>
		public int facebookConnectRewardLevelMultiplier = 500;
		
		[Tooltip("ID of the app when built, will get appended as com.lanvirel.<appid>")]
		public string app_id;
		[Tooltip("The text displayed under the icon on mobile devcies")]
		public string app_name;
		[Tooltip("A path within the project specifing where to get splash screens and icons")]
		public string content_path;
		
		[Tooltip("Should we add collect component to the app")]
		public bool hasCollectComponent = true;
		
		[Tooltip("Should we add collect component to the coinstore screen in this app")]
		public bool hasCoinStoreCollectComponent = false;
		
		[Tooltip("Does app have a progressive collect with a bonus at the end")]
		public bool hasCollectComponentBonus;
		
		[Tooltip("For X collects the X collect will be the actual bonus")]
		public int numberOfCollectsRequiredForBonus = 5;
		
		[Tooltip("A folder used to pull shared assets into resources before pulling from root Content")]
		public string sharedPrefabsFolder = string.Empty;
		
		/// <summary>
		/// Awake clamps this to the range 1000 to 10000, so 500 becomes 1000 and 20000 becomes
		/// 10000 whatever the inspector shows.
		/// </summary>
		[Tooltip("Starting coins balance given to the player")]
		public int startingBalance = 1000;
		
		[Tooltip("Starting premium balance (gems) given to the player")]
		public int startingPremiumBalance = 75;
		
		[SerializeField] bool hasInboxService = false;
		[SerializeField] bool hasForgotToCollectNotification = false;
		
		[SerializeField] bool hasCoinStoreConnectingScreen = false;
		[SerializeField] bool hasCoinStorePurchaseSuccessfulScreen = false;
		
		#region below dictionaries that help with the fast finding of things.
		[HideInInspector]
		public LifestreetConfiguration lifestreetConfiguration = new LifestreetConfiguration();
		public string app_version {
			get{ return UNIVERSAL_APP_VERSION;}
		}
		
		public string appsFlyer_android_googlePlay_link;
		public string appsFlyer_ios_appStore_link;
		public string appsFlyer_amazon_store_link;

		[Tooltip("A public key given by google play, used to make purchases")]
		public string android_public_key;
		
		[Tooltip("The iOS app number from the app store, used to make purchases")]
		public string ios_sku;
		
		/// <summary>
		/// The serialized count is clamped only on read: 4 reads as 6 and 20 reads as 12, while the
		/// stored field keeps its value.
		/// </summary>
		[SerializeField] int _numberOfPacks = 6;
		public int numberOfPacks {
			get{ return Mathf.Clamp(_numberOfPacks, 6, 12); }
		}
		
		[HideInInspector]
		public string fb_like_link;
		
		[Tooltip("An app id given by facebook, used to contact facebook")]
		public string facebook_app_id;
		
		public string amazon_flurry_api_key;
		public string android_flurry_api_key;
		public string ios_flurry_api_key;
		
		public string amazon_chartboost_app_id;
		public string amazon_chartboost_app_signature;
		
		public string android_chartboost_app_id;
		public string android_chartboost_app_signature;
		
		public string ios_chartboost_app_id;
		public string ios_chartboost_app_signature;
		
		public string ios_appsflyer_app_id;
		
		public string android_unity_ads_game_id;
		public string ios_unity_ads_game_id;
		
		public string one_signal_app_id;
		public string one_signal_google_project_id;
		
		public bool useExperimentalAdmobMediation;
		public string experimentalAdmobMediationAdID;
		/// <summary>
		/// Awake builds ADMOB_CONFIGURATION only from the android list; the ios list is read only
		/// by getUniqueIDS.
		/// </summary>
		public List<AdMobPlacementConfiguration> android_admob_configuration;
		public List<AdMobPlacementConfiguration> ios_admob_configuration;
		
		public List<FBAudiencePlacementConfiguration> FBAudience_configuartion;
		public string google_analytics_id;
		
		public BuildConfig buildConfig = new BuildConfig();
		public BillingConfig billingConfig = new BillingConfig();
    
		public bool hasLobby;
		public bool hasFeaturedMachineFromServer;
		public float collectHourDuration;
		public float collectCoinStoreHourDuration;
		public bool isPortrait;
		public bool hasMachineFirstTimeExperience;
		
		public List<AssetBundleConfiguration> AssetBundles;
		public List<StageRequirements> stageRequirements;

		public bool disableAdsToNewPlayer;

		/// <summary>
		/// Set by Awake and by the data setter, so the most recently woken or assigned GameConfig
		/// becomes the shared one.
		/// </summary>
		static GameConfig instance;
		#endregion
		#endregion

		#region implemented methods
		/// <summary>
		/// Collects the configured identifiers and keys in a fixed order, then appends the
		/// non-empty ad unit ids from both ad lists. The fixed fields are added even when they are
		/// null or empty, and duplicates are kept. Both ad lists must be non-null or the loops
		/// throw.
		/// </summary>
		public List<string> getUniqueIDS() {
			List<string> uids = new List<string>();
			uids.Add(app_id);
			uids.Add(app_name);
			uids.Add(android_public_key);
			uids.Add(ios_sku);
			uids.Add(facebook_app_id);
			uids.Add(amazon_flurry_api_key);
			uids.Add(android_flurry_api_key);
			uids.Add(ios_flurry_api_key);
			uids.Add(amazon_chartboost_app_id);
			uids.Add(amazon_chartboost_app_signature);
			uids.Add(android_chartboost_app_id);
			uids.Add(android_chartboost_app_signature);
			uids.Add(ios_chartboost_app_id);
			uids.Add(ios_chartboost_app_signature);
			uids.Add(android_unity_ads_game_id);
			uids.Add(ios_unity_ads_game_id);
			uids.Add(google_analytics_id);
			foreach(AdMobPlacementConfiguration aid in android_admob_configuration){
				if(!string.IsNullOrEmpty(aid.adUnitId)){
					uids.Add(aid.adUnitId);
				}
			}
			foreach(AdMobPlacementConfiguration aid in ios_admob_configuration){
				if(!string.IsNullOrEmpty(aid.adUnitId)){
					uids.Add(aid.adUnitId);
				}
			}
			return uids;
		}
		
		/// <summary>
		/// Cached advertising id, which stays null until a lookup succeeds.
		/// </summary>
		static string advertisingID = null;
		/// <summary>
		/// Returns the cached id when it is set. Otherwise it reaches the current Unity activity
		/// through JNI and asks the advertising id client for getId. Any exception is swallowed and
		/// leaves the cache null, so the next call tries again. The result, possibly null, is
		/// logged and returned.
		/// </summary>
		public static string getAdvertisingIdentifier() {
			if(advertisingID != null) {
				return advertisingID;
			} else {
				try {
					AndroidJavaClass unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
					AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );

					AndroidJavaClass admClient = new AndroidJavaClass( "com.google.android.gms.ads.identifier.AdvertisingIdClient" );
					AndroidJavaObject advertisingClientInfo = admClient.CallStatic<AndroidJavaObject>( "getAdvertisingIdInfo", currentActivity );
					
					advertisingID = advertisingClientInfo.Call<string>( "getId" ).ToString();
				} catch {
				}
				
				LogManager.sharedManager.Log("Id for Advertising is " + advertisingID);
				return advertisingID;
			}
		}

		static string vendorID;
		/// <summary>
		/// The first call sets the cache to string.Empty, so every call returns string.Empty.
		/// </summary>
		public static string getVendorIdentifier() {
			if (vendorID!=null) {
				return vendorID;
			} else {
                vendorID = string.Empty;
                return vendorID;
			}
		}
		#endregion
		
		#region Unity methods
		/// <summary>
		/// instance is assigned first, ahead of the analytics calls and the dictionary building
		/// further down.
		/// </summary>
		private void Awake() {
			instance = this;
			startingBalance = Mathf.Clamp(startingBalance, 1000, 10000);
			
			ADMOB_CONFIGURATION = new Dictionary<string, AdMobPlacementConfiguration>();
			FBAUDIENCE_CONFIGURATION = new Dictionary<string, FBAudiencePlacementConfiguration>();
			
			// Only the android_ values fill these platform-neutral properties; the amazon_ and
			// ios_ fields are not read here.
			CB_APP_ID = android_chartboost_app_id;
			CB_APP_SIGNATURE = android_chartboost_app_signature;
			FLURRY_API_KEY = android_flurry_api_key;
			APPSFLYER_DEV_KEY = UNIVERSAL_APPSFLYER_SDK_KEY;
			UNITY_ADS_GAME_ID = android_unity_ads_game_id;

			// The placement dictionaries must exist before getAdMobAdUnitId or
			// getFBAudiencePlacementID is called, because both call ContainsKey on them directly.
			buildAdMobConfiguration(android_admob_configuration);
			BuildFBAudienceConfiguration(FBAudience_configuartion);
			//report here that the app has started loading
			AnalyticsManager.sharedManager().startSession();
			AnalyticsManager.sharedManager().reportEvent("App Started Loading", null);
			
			// Dictionary.Add throws ArgumentException on a repeated bundle name or stage name, and
			// a null list throws too; either one aborts the rest of Awake after the analytics
			// calls above have already run.
			stageConfigurationsDictionary = new Dictionary<string, AssetBundleConfiguration>();
			foreach(var v in ASSET_BUNDLE_CONFIGURATIONS){
				stageConfigurationsDictionary.Add(v.name , v);
			}
			
			stageRequrementsDictionary = new Dictionary<string, StageRequirements>();
			foreach(var v in stageRequirements){
				stageRequrementsDictionary.Add(v.stageName, v);
			}
		}
		
		/// <summary>
		/// Entries with a null or empty placement are skipped, and a repeated placement throws
		/// ArgumentException.
		/// </summary>
		private void buildAdMobConfiguration(List<AdMobPlacementConfiguration> admobConfiguration) {
			foreach(AdMobPlacementConfiguration config in admobConfiguration) {
				if(!string.IsNullOrEmpty(config.placement)) {
					ADMOB_CONFIGURATION.Add(config.placement, config);
				}
			}
		}

		private void BuildFBAudienceConfiguration(List<FBAudiencePlacementConfiguration> fbAudienceConfiguration) {
			foreach(FBAudiencePlacementConfiguration placement in fbAudienceConfiguration) {
				if(!string.IsNullOrEmpty(placement.placement)) {
					FBAUDIENCE_CONFIGURATION.Add(placement.placement, placement);
				}
			}
		}
		#endregion
		#region helper methods

		Dictionary<string, AssetBundleConfiguration> stageConfigurationsDictionary;
		Dictionary<string, StageRequirements> stageRequrementsDictionary;
		
		/// <summary>
		/// Returns string.Empty for an unknown placement; otherwise it returns the stored adUnitId,
		/// which may itself be null or empty.
		/// </summary>
		public string getAdMobAdUnitId(string placement) {
			string adUnitId = string.Empty;
			if(ADMOB_CONFIGURATION.ContainsKey(placement)) {
				AdMobPlacementConfiguration configurationItem = ADMOB_CONFIGURATION[placement];
				adUnitId = configurationItem.adUnitId;
			}
			return adUnitId;
		}

		/// <summary>
		/// Same lookup pattern as getAdMobAdUnitId: string.Empty for an unknown placement,
		/// otherwise the stored adPlacementId.
		/// </summary>
		public string getFBAudiencePlacementID(string placement) {
			string placementID = string.Empty;
			if(FBAUDIENCE_CONFIGURATION.ContainsKey(placement)) {
				FBAudiencePlacementConfiguration configurationItem = FBAUDIENCE_CONFIGURATION[placement];
				placementID = configurationItem.adPlacementId;
			}
			return placementID;
		}
		#endregion
		
		/// <summary>
		/// With the casino level calculation flag on, every player gets a flat 10000. Otherwise the
		/// result is multiplier times level, for example 500 × level 4 = 2000.
		/// </summary>
		public int getFBConnectRewardForPlayer(Player Player){
			if (useVegasCasinoLevelCalculations) {
				return 10000;
			}
			return FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER * Player.getLevel();
		}
		
		/// <summary>
		/// These getters do not consult the top-level lifestreetConfiguration field, and a null
		/// webGLConfig or lifestreetConfigurations makes them throw.
		/// </summary>
		public bool HAS_LIFESTREET_INTEGRATION {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.useLifestreetAdIntegration; }
		}
		
		public string LIFESTREET_TAG_KEY {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTagKey; }
		}
		
		public string LIFESTREET_TAG_SLOT {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTagSlot; }
		}
		
		/// <summary>
		/// Like its neighbours, this reads the configuration inside buildConfig.webGLConfig.
		/// </summary>
		public string LIFESTREET_TAG_SITE {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTagSite; }
		}
		
		public bool HAS_LIFESTREET_TRACKER {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.useLifestreetTracker; }
		}
		
		public string LIFESTREET_TRACKER_URL_APPSTART {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTrackerURL_APPSTART; }
		}
		
		public string LIFESTREET_TRACKER_URL_PURCHASE {
			get { return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTrackerURL_PURCHASE; }
		}
		
		#region ExperimentalFeatureFlags
		public bool HAS_INBOX_SERVICE{
			get{ return hasInboxService; }
		}
		public bool HAS_FORGOT_TO_COLLECT_NOTIFICATION{
			get{ return hasForgotToCollectNotification; }
		}
		#endregion
		
		[SerializeField] bool _hasStageLoader = false;
		public bool HAS_STAGE_LOADER {
			get { return _hasStageLoader; }
		}
		
		
		[SerializeField] float multiplyBaseScoreNeededForLevelingBy;
		[SerializeField] bool _useVegasCasinoLevelCalculations;
		
		/// <summary>
		/// Looks up the stage by name first. When the name is absent, it takes the stage's
		/// requirements and returns the configuration of the first required bundle. For example, a
		/// stage "A" with no bundle of its own and required bundles ["B", "C"] returns B's
		/// configuration. It returns null if B is also unknown, or if A has no requirements or an
		/// empty list.
		/// </summary>
		public AssetBundleConfiguration getStageConfiguration(string stageName) {
			AssetBundleConfiguration cfg = stageConfigurationsDictionary.ContainsKey(stageName) ? stageConfigurationsDictionary[stageName] : null ;
			if(cfg == null){ //didn't find a configuration equal the the stage name,
				//this might mean that the stage is a scene, with two parts the content and the lobby effect
				//so we try to find their parent
				StageRequirements reqs = getStageRequirements(stageName);
				if(reqs != null && 0 < reqs.requiredAssetBundles.Count){
					cfg = stageConfigurationsDictionary.ContainsKey(reqs.requiredAssetBundles[0]) ? stageConfigurationsDictionary[reqs.requiredAssetBundles[0]] : null ;
				}
			}
			return cfg;
		}
		
		/// <summary>
		/// Returns null for a name that has no requirements entry.
		/// </summary>
		public StageRequirements getStageRequirements(string stageName) {
			if(stageRequrementsDictionary.ContainsKey(stageName)){
				return stageRequrementsDictionary[stageName];
			}
			return null;
		}

        string UNIVERSAL_APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";
        string UNIVERSAL_APPSFLYER_SDK_KEY = "YOUR_APPSFLYER_DEV_KEY";

        /// <summary>
        /// The setter casts to GameConfig, so assigning any other IGameConfig implementation throws
        /// InvalidCastException, while assigning null clears the shared instance.
        /// </summary>
        public static IGameConfig data
        {
            get
            {
                return instance;
            }
            set
            {
                instance = (GameConfig)value;
            }
        }

    }
}
