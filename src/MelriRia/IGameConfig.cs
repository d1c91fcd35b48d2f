/*
 * App-wide settings exposed as get-only properties. They cover string ids and keys for external
 * services, feature flags, starting balances, collect timings and rises, a leveling factor, and
 * lists of asset bundle configurations and stage requirements. Methods look up a stage's
 * configuration and requirements by name, an ad id by placement, and a connect reward for a given
 * player. No setters are declared, so callers cannot change settings through this interface.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public interface IGameConfig
    {
        string APP_ID { get; }

        string APP_VERSION { get; }

        string FB_APP_ID { get; }

        string APPLOVIN_SDK_KEY { get; }

        string FLURRY_API_KEY { get; }

        string CB_APP_ID { get; }

        string CB_APP_SIGNATURE { get; }

        string APPSFLYER_DEV_KEY { get; }

        string APP_NAME { get; }

        string APPSFLYER_iOS_APP_ID { get; }

        string UNITY_ADS_GAME_ID { get; }

        string ONE_SIGNAL_APP_ID { get; }

        string ONE_SIGNAL_GOOGLE_PROJECT_NUMBER { get; }

        bool HAS_LIFESTREET_INTEGRATION { get; }

        string LIFESTREET_TAG_KEY { get; }

        string LIFESTREET_TAG_SLOT { get; }

        string LIFESTREET_TAG_SITE { get; }

        bool HAS_LIFESTREET_TRACKER { get; }

        string LIFESTREET_TRACKER_URL_APPSTART { get; }

        string LIFESTREET_TRACKER_URL_PURCHASE { get; }

        bool USE_EXPERIMENTAL_ADMOB_MEDIATION { get; }

        string EXPERIMENTAL_ADMOB_MEDIATION_AD_ID { get; }

        /// <summary>
        /// A dictionary keyed by string with AdMobPlacementConfiguration values.
        /// </summary>
        Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION { get; }

        Dictionary<string, FBAudiencePlacementConfiguration> FBAUDIENCE_CONFIGURATION { get; }

        string GOOGLE_ANALYTICS_ID {get;}

        /// <summary>
        /// collectHoursDuration and collectCoinStoreHoursDuration are floats, so fractional hours
        /// can be represented.
        /// </summary>
        float collectHoursDuration { get; }

        float collectCoinStoreHoursDuration { get; }

        int AppHourlyCollectValue { get; }

        int AppHourlyCollectRiseValue { get; }

        int FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER { get; }

        bool HAS_LOBBY { get; }

        bool HAS_FEATURED_MACHINE_FROM_SERVER { get; }

        bool HAS_MACHINE_FIRST_TIME_EXPERIENCE { get; }

        /// <summary>
        /// FIRST_STAGE is a stage name string, the same kind of key that getStageConfiguration and
        /// getStageRequirements take.
        /// </summary>
        string FIRST_STAGE { get; }

        bool IS_PORTRAIT { get; }

        List<AssetBundleConfiguration> ASSET_BUNDLE_CONFIGURATIONS { get; }

        List<StageRequirements> STAGES_REQUIREMENTS { get; }

        float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING { get; }

        bool HAS_STAGE_LOADER { get; }

        bool DISABLE_ADS_TO_NEW_PLAYER { get; }

        int STARTING_BALANCE { get; }

        int STARTING_PREMIUM_BALANCE { get; }

        bool HAS_COLLECT_COMPONENT { get; }

        bool HAS_COIN_STORE_COLLECT_COMPONENT { get; }

        bool HAS_COLLECT_COMPONENT_BONUS { get; }

        int NUM_OF_COLLECT_REQUIRED_FOR_BONUS { get; }

        bool useVegasCasinoLevelCalculations { get; }

        bool HAS_INBOX_SERVICE { get; }

        bool HAS_FORGOT_TO_COLLECT_NOTIFICATION { get; }

        bool HAS_COIN_STORE_CONNECTING_SCREEN { get; }

        bool HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN { get; }

        int numberOfPacks { get; }

        AssetBundleConfiguration getStageConfiguration(string stageName);

        StageRequirements getStageRequirements(string stageName);

        string getAdMobAdUnitId(string placement);

        string getFBAudiencePlacementID(string placement);

        /// <summary>
        /// The reward depends on the Player passed in, not only on fixed settings.
        /// </summary>
        int getFBConnectRewardForPlayer(Player player);
    }
}
