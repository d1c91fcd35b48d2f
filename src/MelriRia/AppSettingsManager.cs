/*
 * Holds the game's tunable economy settings in one shared instance: hourly and coin-store bonus
 * amounts and intervals, level-up scoring and reward factors, bet unlock tables and premium bet
 * amounts. Init must run first, once GameConfig.data is available, because the constructor fills
 * every value from hard-coded defaults adjusted by that config; until then Instance throws.
 * getModifiersFromServer later calls getAppSettings.php and overwrites whichever fields the
 * response carries, also passing preview and daily bonus data to the given player. A transport
 * error, a response without a true success flag, or any exception while parsing puts the defaults
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//Makes it possible to modify
//different features of the game
//via the web server.
namespace MelriRia
{
	public class AppSettingsManager
	{
		/// <summary>
		/// This key and the following ones through SHARE_CHECKBOX_DEFUALT_STATE are field names
		/// inside the appModifiersInfo object of the server response; the loop in
		/// getModifiersFromServer compares each incoming key against all of them and sets the
		/// matching property.
		/// </summary>
		public const string HOURLY_BONUS_BASE_AMOUNT_VALUE = "hourly_bonus_base_amount_value";
		public const string HOURLY_BONUS_LEVEL_RISE = "hourly_bonus_level_rise";
		public const string HOURLY_BONUS_COLLECT_INTERVAL = "hourly_bonus_collect_interval";
		public const string HOURLY_COIN_STORE_BONUS_BASE_AMOUNT_VALUE = "hourly_coin_store_bonus_base_amount_value";
		public const string HOURLY_COIN_STORE_BONUS_LEVEL_RISE = "hourly_coin_store_bonus_level_rise";
		public const string HOURLY_COIN_STORE_BONUS_COLLECT_INTERVAL = "hourly_coin_store_bonus_collect_interval";
		
		public const string LEVEL_UP_BASE_NEEDED_SCORE_FACTOR = "level_up_base_needed_score_factor";
		public const string LEVEL_UP_NEEDED_SCORE_POW = "level_up_needed_score_pow";
		public const string LEVEL_UP_BASE_REWARD = "level_up_base_reward";
		public const string LEVEL_UP_REWARD_RISE = "level_up_reward_rise";
		public const string LEVEL_UP_REWARD_DIVIDER = "level_up_reward_divider";
		public const string MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING = "multiplier_of_base_score_factor_for_leveling";
		public const string LEVEL_UP_PREMIUM_COIN_FACTOR = "level_up_premium_coin_factor";
		
		public const string SHARE_CHECKBOX_DEFUALT_STATE = "share_checkbox_default_state";
		
		/// <summary>
		/// This constant and the ones down to DAILY_BONUS_SETTINGS are top-level field names of the
		/// getAppSettings.php response.
		/// </summary>
		public const string COMPLETE_BET_UNLOCK_SORTED_DICTIONARY = "completeBetUnlockDictionary";
		public const string COMPLETE_PREMIUM_BET_LIST = "completePremiumBetList";
		
		public const string APP_MODIFIERS_INFO = "appModifiersInfo";
		public const string SHOW_MACHIME_PREVIEW_SCREEN = "showPreviewScreen";

		public const string DAILY_BONUS_SETTINGS = "dailyBonusSettings";

		private int _hourlyBonusBaseAmountValue;
		private int _hourlyCoinStoreBonusAmountValue;
		private int _hourlyBonusLevelRise;
		private int _hourlyCoinStoreBonusLevelRise;
		private float _hourlyBonusCollectInterval;
		private float _hourlyCoinStoreBonusCollectInterval;
		
		//Level Up App Modifiers
		private int _levelUpBaseNeededScoreFactor;
		private int _levelUpNeededScorePow;
		private int _levelUpBaseReward;
		private int _levelUpRewardRise;
		private int _levelUpRewardDivider;
		private float _levelUpPremiumCoinFactor;
		private int _multiplierOfBaseScoreFactorForLeveling;
		
		private List<int> _completePremiumBetList;
		/// <summary>
		/// Kept as a list of pairs because the default table repeats the first component 1 four
		/// times, which a Dictionary keyed on it would reject.
		/// </summary>
		private List<KeyValuePair<int, int>> _completeBetUnlockSortedDictionary;
		private List<int> progressiveCollectBonusRewardsValues;
		private bool _shareCheckboxDefaultState;
		private bool _useVegasCasinoCalculations;
		private JSONObject _dailyBonusData;

		/// <summary>
		/// Single shared instance, created only by Init.
		/// </summary>
		private static AppSettingsManager instance;
		private IPlayer player;

		/// <summary>
		/// When false, getModifiersFromServer returns before sending anything, so every current
		/// value stays as it is.
		/// </summary>
		public bool ShouldUpdate = true;

		private AppSettingsManager ()
		{
			setDefaultAppModifierValues ();
		}
	
		//Hourly Bonus modifiers
		public int HourlyBonusBaseAmountValue {
			get {
				return _hourlyBonusBaseAmountValue;
			}
			
			private set {
				_hourlyBonusBaseAmountValue = value;
			}
		}
		
		public int HourlyCoinStoreBaseAmountValue {
			get {
				return _hourlyCoinStoreBonusAmountValue;
			}
			
			private set {
				_hourlyCoinStoreBonusAmountValue = value;
			}
		}
		
		public int HourlyBonusLevelRise {
			get {
				return _hourlyBonusLevelRise;
			}
			
			private set {
				_hourlyBonusLevelRise = value;
			}
		}
		
		public int HourlyCoinStoreLevelRise {
			get {
				return _hourlyCoinStoreBonusLevelRise;
			}
			
			private set {
				_hourlyCoinStoreBonusLevelRise = value;
			}
		}		
		
		/// <summary>
		/// Hours between collections, taken from config or 3 when config gives none; a server value
		/// replaces it without any range check.
		/// </summary>
		public float HourlyBonusCollectInterval {
			get {
				return _hourlyBonusCollectInterval;
			}
			
			private set {
				_hourlyBonusCollectInterval = value;
			}
		}
		
		public float HourlyCoinStoreBonusCollectInterval {
			get {
				return _hourlyCoinStoreBonusCollectInterval;
			}
			
			private set {
				_hourlyCoinStoreBonusCollectInterval = value;
			}
		}		
		
		//Level Up Modifiers
		public int LevelUpBaseNeededScoreFactor {
			get {
				return _levelUpBaseNeededScoreFactor;
			}
			
			private set {
				_levelUpBaseNeededScoreFactor = value;
			}
		}
		
		public int LevelUpNeededScorePow {
			get {
				return _levelUpNeededScorePow;
			}
			
			private set {
				_levelUpNeededScorePow = value;
			}
		}
		
		public int LevelUpBaseReward {
			get {
				return _levelUpBaseReward;
			}
			
			private set {
				_levelUpBaseReward = value;
			}
		}
		
		public int LevelUpRewardRise {
			get {
				return _levelUpRewardRise;
			}
			
			private set {
				_levelUpRewardRise = value;
			}
		}
		
		public int LevelUpRewardDivider {
			get {
				return _levelUpRewardDivider;
			}
			
			private set {
				_levelUpRewardDivider = value;
			}
		}
		
		public float LevelUpPremiumCoinFactor {
			get {
				return _levelUpPremiumCoinFactor;
			}
			
			private set {
				_levelUpPremiumCoinFactor = value;
			}
		}

		public int MultiplierOfBaseScoreFactorForLeveling {
			get {
				return _multiplierOfBaseScoreFactorForLeveling;
			}
			
			private set {
				_multiplierOfBaseScoreFactorForLeveling = value;
			}
		}
		
		public List<int> CompletePremiumBetList {
			get {
				return _completePremiumBetList;
			}
			
			private set {
				_completePremiumBetList = value;
			}
		}
		
		public List<KeyValuePair<int, int>> CompleteBetUnlockSortedDictionary {
			get {
				return _completeBetUnlockSortedDictionary;
			}
			
			private set {
				_completeBetUnlockSortedDictionary = value;
			}
		}

		/// <summary>
		/// Filled only when GameConfig.data.useVegasCasinoLevelCalculations is on; otherwise it is
		/// null on a fresh instance, and no server field updates it.
		/// </summary>
		public List<KeyValuePair<int, int>> MinimalBetPerLevelDictionary{ get ; private set; }

		/// <summary>
		/// Defaults to the fixed list from getValuesForProgressiveCollectBonus, which every default
		/// reset replaces with a new list; it also has a public setter.
		/// </summary>
		public List<int> ProgressiveCollectBonusRewardsValues {
			get {
				return progressiveCollectBonusRewardsValues;
			}
			set {
				progressiveCollectBonusRewardsValues = value;
			}
		}

		/// <summary>
		/// False until a server response supplies share_checkbox_default_state; default resets do
		/// not assign it, so a value received earlier survives them.
		/// </summary>
		public bool shareCheckboxDefaultState {
			get {
				return _shareCheckboxDefaultState;
			}
		}
		

		/// <summary>
		/// Returns addition plus multipiler times the floor of level divided by divideBy, with the
		/// three values chosen by level band; divideBy is a float, so the division keeps its
		/// fraction until Floor. Examples: level 50 gives 1 + 0.5 × 5 = 3.5, level 220 gives 10 +
		/// 22 = 32, level 300 gives 15 + floor(75) = 90, level 500 gives floor(142.86) = 142. The
		/// value jumps at band edges: level 239 gives 33 while level 240 gives 48.
		/// </summary>
		public float getProgressiveCollectMultiplier (int level)
		{
			float addition = 0;
			float multipiler = 0;
			float divideBy = 10;

			if (level < 90) {
				addition = 1;
				multipiler = 0.5f;
			} else if (level < 210) {
				addition = 0;
				multipiler = 1;
			} else if (level < 240) {
				addition = 10;
				multipiler = 1;
			} else if (level < 300) {
				addition = 0;
				multipiler = 1;
				divideBy = 5;
			} else if (level < 450) {
				addition = 15;
				multipiler = 1;
				divideBy = 4;
			} else {
				addition = 0;
				multipiler = 1;
				divideBy = 3.5f;
			}

			float multiplier = addition + (multipiler * Mathf.Floor (level / divideBy));
			return multiplier;
		}

		public JSONObject DailyBonusData {
			get {
				return _dailyBonusData;
			}
			set {
				_dailyBonusData = value;
			}
		}

		public bool useVegasCasinoCalculation {
			get {
				return _useVegasCasinoCalculations;
			}
			set {
				_useVegasCasinoCalculations = value;
			}
		}

		private void addMaxBetToUnlockedBetList()
		{
		}

		private void addPremiumMaxBetList ()
		{
		}

		/// <summary>
		/// Throws a plain Exception rather than returning null when Init has not run, so a missing
		/// Init shows up at the first access.
		/// </summary>
		public static AppSettingsManager Instance {
			get {
				if (instance == null) {
                    throw new Exception("AppSettingsManager: Init was not called!");
				}
				
				return instance;
			}
		}

		/// <summary>
		/// Repeated calls keep the first instance. Call it only after GameConfig.data is set, since
		/// the constructor reads it through setDefaultAppModifierValues.
		/// </summary>
		public static void Init()
		{
			if (instance == null) {
				instance = new AppSettingsManager ();
			}
		}

		/// <summary>
		/// Restores the built-in values; run by the constructor and by every failure path of
		/// getModifiersFromServer. Fields it does not assign, such as the share checkbox state,
		/// daily bonus data, the Vegas calculation flag and, outside Vegas mode,
		/// MinimalBetPerLevelDictionary, keep their current values.
		/// </summary>
		private void setDefaultAppModifierValues()
		{
			HourlyBonusBaseAmountValue = 500;
			HourlyCoinStoreBaseAmountValue = 500;
			HourlyBonusLevelRise = 20;
			HourlyCoinStoreLevelRise = 20;

			// Config values replace the built-in 500 and 20 only when positive; zero or negative
			// config values leave them.
			if (GameConfig.data.AppHourlyCollectValue > 0) {
					HourlyBonusBaseAmountValue = GameConfig.data.AppHourlyCollectValue;
			}

			if (GameConfig.data.AppHourlyCollectRiseValue > 0) {
				HourlyBonusLevelRise = GameConfig.data.AppHourlyCollectRiseValue;
			}

			// Non-positive durations fall back to 3 hours here and 6 hours for the coin store
			// below.
			float hours = GameConfig.data.collectHoursDuration;
			if (hours <= 0) {
				hours = 3f;
			}
			
			HourlyBonusCollectInterval = hours;

			float coinStoreHours = GameConfig.data.collectCoinStoreHoursDuration;
			if (coinStoreHours <= 0) {
				coinStoreHours = 6f;
			}

			HourlyCoinStoreBonusCollectInterval = coinStoreHours;

			LevelUpBaseNeededScoreFactor = 200;
			LevelUpNeededScorePow = 3;
			LevelUpBaseReward = 300;
			LevelUpRewardRise = 50;
			LevelUpRewardDivider = 100;
			LevelUpPremiumCoinFactor = 0.001f;

			// The config multiplier is a float: non-positive values become 1 and the int cast
			// truncates, so 2.9 becomes 2.
			float multiplier = GameConfig.data.MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING;
			if (multiplier <= 0f) {
				multiplier = 1f;
			}

			MultiplierOfBaseScoreFactorForLeveling = (int)multiplier;

			// Chooses the longer Vegas unlock table, and only this branch fills
			// MinimalBetPerLevelDictionary.
			if (GameConfig.data.useVegasCasinoLevelCalculations) {
				CompleteBetUnlockSortedDictionary = getVegasDefaultCompleteBetUnlockDictionary ();
				MinimalBetPerLevelDictionary = getMinimalBetPerLevelDictionary ();
			} else {
				CompleteBetUnlockSortedDictionary = getDefaultCompleteBetUnlockDictionary ();
			}

			CompletePremiumBetList = getDefaultCompletePremiumBetList();
			progressiveCollectBonusRewardsValues = getValuesForProgressiveCollectBonus ();
		}
		
		/// <summary>
		/// First components never decrease (1 repeats four times) and second components rise from 1
		/// to 50,000,000, which still fits in an int.
		/// </summary>
		private List<KeyValuePair<int, int>> getDefaultCompleteBetUnlockDictionary()
		{
			List<KeyValuePair<int, int>> defaultDictionary = new List<KeyValuePair<int, int>>
			{	
				new KeyValuePair<int, int>(1, 1),
				new KeyValuePair<int, int>(1, 5),
				new KeyValuePair<int, int>(1, 10),
				new KeyValuePair<int, int>(1, 20),
				new KeyValuePair<int, int>(2, 50),
				new KeyValuePair<int, int>(3, 100),
				new KeyValuePair<int, int>(4, 200),
				new KeyValuePair<int, int>(5, 500),
				new KeyValuePair<int, int>(10,1000),
				new KeyValuePair<int, int>(15,2000),
				new KeyValuePair<int, int>(20,5000),
				new KeyValuePair<int, int>(25,10000),
				new KeyValuePair<int, int>(30,25000),
				new KeyValuePair<int, int>(35,50000),
				new KeyValuePair<int, int>(40,100000),
				new KeyValuePair<int, int>(45,500000),
				new KeyValuePair<int, int>(50,1000000),
				new KeyValuePair<int, int>(60,5000000),
				new KeyValuePair<int, int>(70,50000000)
			};
			
			return defaultDictionary;
		}

		/// <summary>
		/// 35 pairs; the first component goes from 1 to 230 and the second from 1 to 200,000,
		/// neither ever decreasing.
		/// </summary>
		private List<KeyValuePair<int, int>> getVegasDefaultCompleteBetUnlockDictionary()
		{
			List<KeyValuePair<int, int>> defaultDictionary = new List<KeyValuePair<int, int>>
			{	
				new KeyValuePair<int, int>(1, 1),
				new KeyValuePair<int, int>(1, 2),
				new KeyValuePair<int, int>(4, 5),
				new KeyValuePair<int, int>(5, 10),
				new KeyValuePair<int, int>(5, 25),
				new KeyValuePair<int, int>(8, 50),
				new KeyValuePair<int, int>(10, 75),
				new KeyValuePair<int, int>(11, 100),
				new KeyValuePair<int, int>(12,150),
				new KeyValuePair<int, int>(14,250),
				new KeyValuePair<int, int>(16,500),
				new KeyValuePair<int, int>(18,750),
				new KeyValuePair<int, int>(20,1000),
				new KeyValuePair<int, int>(25,1500),
				new KeyValuePair<int, int>(35,2000),
				new KeyValuePair<int, int>(40,2500),
				new KeyValuePair<int, int>(50,3000),
				new KeyValuePair<int, int>(60,4000),
				new KeyValuePair<int, int>(70,5000),
				new KeyValuePair<int, int>(80,6000),
				new KeyValuePair<int, int>(90,7000),
				new KeyValuePair<int, int>(100,8000),
				new KeyValuePair<int, int>(110,9000),
				new KeyValuePair<int, int>(120,10000),
				new KeyValuePair<int, int>(130,15000),
				new KeyValuePair<int, int>(140,20000),
				new KeyValuePair<int, int>(150,25000),
				new KeyValuePair<int, int>(160,30000),
				new KeyValuePair<int, int>(170,35000),
				new KeyValuePair<int, int>(180,45000),
				new KeyValuePair<int, int>(190,50000),
				new KeyValuePair<int, int>(200,60000),
				new KeyValuePair<int, int>(210,70000),
				new KeyValuePair<int, int>(220,110000),
				new KeyValuePair<int, int>(230,200000)
			};

			return defaultDictionary;
		}

		/// <summary>
		/// Twelve ascending pairs; the keys 89, 209, 239, 299 and 449 sit one below the band limits
		/// used in getProgressiveCollectMultiplier.
		/// </summary>
		private List<KeyValuePair<int, int>> getMinimalBetPerLevelDictionary()
		{
			List<KeyValuePair<int, int>> defaultDictionary = new List<KeyValuePair<int, int>>
			{	
				new KeyValuePair<int, int>(4, 1),
				new KeyValuePair<int, int>(29, 2),
				new KeyValuePair<int, int>(59, 5),
				new KeyValuePair<int, int>(89, 10),
				new KeyValuePair<int, int>(119, 25),
				new KeyValuePair<int, int>(149, 50),
				new KeyValuePair<int, int>(179, 75),
				new KeyValuePair<int, int>(209, 100),
				new KeyValuePair<int, int>(239,150),
				new KeyValuePair<int, int>(299,250),
				new KeyValuePair<int, int>(449,500),
				new KeyValuePair<int, int>(450,750)
			};
			
			return defaultDictionary;
		}
		
		/// <summary>
		/// Twelve ascending amounts, used until the server sends a non-empty premium list.
		/// </summary>
		private List<int> getDefaultCompletePremiumBetList()
		{
			List<int> defaultList = new List<int>
			{
				1, 3, 5, 10, 15, 20, 30, 40, 50, 75, 100, 1000
			};
			
			return defaultList;
		}

		/// <summary>
		/// Fifteen amounts in fixed, unsorted order; a new list is built on each call, so a reset
		/// never hands back a list an earlier caller already holds.
		/// </summary>
		private List<int> getValuesForProgressiveCollectBonus()
		{
			List<int> ProgressiveCollectBonusRewardsValues =
				new List<int>{30000, 7000, 10000, 120000, 17000, 7000, 13000, 8000, 22000, 9000, 7000, 9000, 12000, 15000,8000};
			
			return ProgressiveCollectBonusRewardsValues;
		}

		/// <summary>
		/// The player parameter hides the field of the same name, so the callbacks use the argument
		/// passed here for the preview flag and daily bonus data.
		/// </summary>
		public void getModifiersFromServer(IPlayer player)
		{

			if(!ShouldUpdate){
				return;
			}

			ServerRequest request = Reporter.getStandardServerRequest (player);

			request.sendRequest("getAppSettings.php",
			    delegate(ServerResponse www) {
					//Success
					try
					{
						// From here on, any exception lands in the catch below, which restores
						// defaults.
						JSONObject data = new JSONObject(www.text, false);
						LogManager.sharedManager.Log("getAppSettings response: " + www.text);
						
						JSONObject success = data.GetField("success");
						JSONObject appModifiersInfo = data.GetField(APP_MODIFIERS_INFO);
						JSONObject completeBetUnlockDictionary = data.GetField(COMPLETE_BET_UNLOCK_SORTED_DICTIONARY);
						JSONObject completePremiumBetList = data.GetField(COMPLETE_PREMIUM_BET_LIST);
						JSONObject showMachinePreview = data.GetField(SHOW_MACHIME_PREVIEW_SCREEN);
						// Only the daily bonus field is checked with HasField; the other fields
						// are tested for null further down before use.
						JSONObject dailyBonusSettings = null;
						if(data.HasField(AppSettingsManager.DAILY_BONUS_SETTINGS)){
							dailyBonusSettings = data.GetField(AppSettingsManager.DAILY_BONUS_SETTINGS);
						}


						// Nothing from the response is applied unless success is present and its
						// boolean is true; otherwise all defaults are restored.
						if (success != null 
						    && success.b)
						{
							if (appModifiersInfo != null){
								// Each key is compared with every known name, so unknown keys are
								// skipped and a repeated key leaves its last value. Integer
								// settings truncate the JSON number, e.g. 2.9 becomes 2, and
								// unlike the config defaults no positive check is made, so 0 or
								// negatives are taken as sent.
								for (int i = 0; i < appModifiersInfo.keys.Count; i++)
								{
									if (appModifiersInfo.keys[i] == HOURLY_BONUS_BASE_AMOUNT_VALUE) {
										HourlyBonusBaseAmountValue = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == HOURLY_BONUS_LEVEL_RISE) {
										HourlyBonusLevelRise = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == HOURLY_BONUS_COLLECT_INTERVAL) {
										HourlyBonusCollectInterval = (float)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == HOURLY_COIN_STORE_BONUS_BASE_AMOUNT_VALUE) {
										HourlyCoinStoreBaseAmountValue = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == HOURLY_COIN_STORE_BONUS_LEVEL_RISE) {
										HourlyCoinStoreLevelRise = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == HOURLY_COIN_STORE_BONUS_COLLECT_INTERVAL) {
										HourlyCoinStoreBonusCollectInterval = (float)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == LEVEL_UP_BASE_NEEDED_SCORE_FACTOR) {
										LevelUpBaseNeededScoreFactor = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == LEVEL_UP_NEEDED_SCORE_POW) {
										LevelUpNeededScorePow = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == LEVEL_UP_BASE_REWARD) {
										LevelUpBaseReward = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == LEVEL_UP_REWARD_RISE) {
										LevelUpRewardRise = (int)appModifiersInfo[i].n;
									}
									
									if (appModifiersInfo.keys[i] == LEVEL_UP_REWARD_DIVIDER) {
										LevelUpRewardDivider = (int)appModifiersInfo[i].n;
									}

									if (appModifiersInfo.keys[i] == MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING) {
										MultiplierOfBaseScoreFactorForLeveling = (int)appModifiersInfo[i].n;
									}

									if(appModifiersInfo.keys[i] == LEVEL_UP_PREMIUM_COIN_FACTOR) {
										LevelUpPremiumCoinFactor = appModifiersInfo[i].f;
									}

									if(appModifiersInfo.keys[i] == SHARE_CHECKBOX_DEFUALT_STATE) {
										_shareCheckboxDefaultState = appModifiersInfo[i].b;
									}
								}
							}

							if (completeBetUnlockDictionary != null){
								List<KeyValuePair<int, int>> completeBetDictionary = new List<KeyValuePair<int, int>>();
								// Each element is read as an object whose first key is an integer
								// written as text and whose first value is the paired number, e.g.
								// {"10": 1000} becomes (10, 1000). Elements whose key is not an
								// integer are dropped, the list keeps server order, and an element
								// with no keys throws, which resets everything to defaults.
								for(int i = 0; i < completeBetUnlockDictionary.Count; i++) 
								{
									string staticKeyString = completeBetUnlockDictionary[i].keys[0];
									int dynamicValue = (int)completeBetUnlockDictionary[i][0].n;
									int staticKeyInt = 0;
									if(int.TryParse(staticKeyString, out staticKeyInt))
									{
										completeBetDictionary.Add(new KeyValuePair<int, int>
										(staticKeyInt, dynamicValue));
									}
								}	
								
								// An empty result keeps the current table instead of replacing it
								// with nothing; the premium list below follows the same rule.
								if(completeBetDictionary.Count > 0)
								{
									//Set the Unlock Amounts
									CompleteBetUnlockSortedDictionary = completeBetDictionary;
								}
							}

							if (completePremiumBetList != null){
								List<int> premiumBetList = new List<int>();
								for(int i = 0; i < completePremiumBetList.Count; i++) 
								{
									premiumBetList.Add((int)completePremiumBetList[i].n);
								}
								
								if(premiumBetList.Count > 0)
								{
									//Set the Unlock Amounts
									CompletePremiumBetList = premiumBetList;
								}
							}

							// Applied only when the field is a JSON boolean; any other type leaves
							// the player's current setting.
							if(showMachinePreview != null && showMachinePreview.IsBool){
								 player.showMachinePreviewScreen = showMachinePreview.b;
							}

							// Stored here and also handed to the player as serialized JSON text.
							if(dailyBonusSettings != null){
								DailyBonusData = dailyBonusSettings;
								player.setDailyBonusData(DailyBonusData.ToString());
							}

						}else{
							LogManager.sharedManager.LogWarnning ("No App Settings Sent, Loading Default");
							setDefaultAppModifierValues();
						}
					}
					catch(Exception e)
					{
						// Values already taken from this response before the exception are
						// overwritten by defaults, except the fields the reset does not assign.
						LogManager.sharedManager.LogError ("exception while trying to poll app modifiers: " + e.ToString ());
						setDefaultAppModifierValues();
					}
						
			  	},
			    delegate(ServerResponse www) {
					// Transport failure: defaults are restored before the error is logged.
					setDefaultAppModifierValues();
					//Error
					LogManager.sharedManager.LogError ("Failed to app modifiers: " + www.error);

				}				
			);
		}
	}
}
