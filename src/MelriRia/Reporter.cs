/*
 * Builds the common fields that go with analytics reports and server requests, and holds the
 * string tags that name events. makeStandardReport collects player balances, level and ids, the
 * platform, app id and version, Unity SystemInfo device data, an optional stage name and the
 * advertising and vendor ids into a new string dictionary. makeSpinReport and
 * makeStandardReportWithParameters start from that dictionary and add more keys.
 * getStandardServerRequest fills a ServerRequest with an overlapping but differently keyed set of
 * fields, and its WithParameters variant adds caller fields after them. Every member is static and
 * nothing is cached, so each call reads the player and device values fresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
	public class Reporter {

		/// <summary>
		/// Keys for the report dictionaries; PLATFORM, LEVEL, BALANCE, PREMIUM_BALANCE, FB_ID and
		/// STAGE_NAME are also reused as field names in the server requests below.
		/// </summary>
		private const string BALANCE_PARAMETER = "balance";
		private const string PREMIUM_BALANCE_PARAMETER = "premium_balance";
		private const string DEVICE_ID_PARAMETER = "device_id";
		private const string PLATFORM_PARAMETER = "platform";
		private const string LEVEL_PARAMETER = "level";
		private const string APP_ID_PARAMETER = "app_id";
		private const string APP_VERSION_PARAMETER = "app_version";
		private const string WIN_AMOUNT_PARAMETER = "win_amount";
		private const string TOTAL_BET_PARAMETER = "total_bet";
		private const string ORIGINAL_BET_PARAMETER = "original_total_bet";
		private const string LINES_PARAMETER = "lines";

		/// <summary>
		/// Keys used only by makeStandardReport and makeSpinReport, except FB_ID and STAGE_NAME,
		/// which the server request also sends.
		/// </summary>
		private const string ODDS_ID_PARAMETER = "odds_id";
		private const string OS_VERSION = "os_version";
		private const string DEVICE_MODEL = "device_model";
		private const string DEVICE_UNIQUE_ID = "device_unique_id";
		private const string STAGE_NAME = "stage_name";
		private const string ADVERTISING_ID = "advertising_id";
		private const string VENDOR_ID = "vendor_id";
		private const string FB_ID = "fbid";
		private const string SPIN_TAG = "spin_tag";

		/// <summary>
		/// Unlike the const tags below, these are static readonly fields, so other assemblies read
		/// the value at run time instead of copying it in when they compile.
		/// </summary>
		public static readonly string MACHINE_PROMO_ACTION_SHOWN = "MACHINE_PROMO_ACTION_SHOWN";
		public static readonly string MACHINE_PROMO_ACTION_CLICKED = "MACHINE_PROMO_ACTION_CLICKED";
		public static readonly string MACHINE_PROMO_ACTION_OPEN_STAGE = "MACHINE_PROMO_ACTION_OPEN_STAGE";
		public static readonly string VIDEO_PROMO_ACTION_SHOWN = "VIDEO_PROMO_ACTION_SHOWN";
		public static readonly string VIDEO_PROMO_ACTION_CLICKED = "VIDEO_PROMO_ACTION_CLICKED";
		public static readonly string REPORT_FREE_COINS_VIDEO_PRESSED = "FREE_COINS_VIDEO_PRESSED";
		public static readonly string REPORT_FREE_COINS_VIDEO_SEEN = "FREE_COINS_VIDEO_SEEN";
		public static readonly string REPORT_FREE_COINS_VIDEO_FAILED = "FREE_COINS_VIDEO_FAILED";
		public static readonly string REPORT_FACEBOOK_CONNECT_REWARD_PRESSED = "FACEBOOK_CONNECT_REWARD_PRESSED";
		public static readonly string REPORT_FACEBOOK_CONNECT_REWARD_SUCCESS = "FACEBOOK_CONNECT_REWARD_SUCCESS";
		public static readonly string REPORT_FACEBOOK_CONNECT_REWARD_FAILED = "FACEBOOK_CONNECT_REWARD_FAILED";



		/* event names */
		public const string TAG_SPIN = "spin";
		public const string TAG_GAMBLE = "gamble";
		public const string TAG_RACE = "race";
		public const string TAG_TRAIL_CHEST = "trail_chest";
		public const string TAG_TRAIL_CHALLENGE_COMPLETE = "challenge_complete";

		public const string SPIN_EVENT_TAG = "SPIN";
		public const string NO_MORE_COINS_EVENT_TAG = "NO_MORE_COINS";
		public const string BONUS_EVENT_TAG = "BONUS";
		
		public const string SCATTER_EVENT_TAG = "SCATTER";
		
		public const string CHOSEN_SCATTER_EVENT_TAG = "CHOSEN_SCATTER";

		public const string BIG_WIN_EVENT_TAG = "BIG_WIN"; //the player got a big win.

		public const string JACKPOT_EVENT_TAG = "JACKPOT";

		public const string LEVEL_UP_EVENT_TAG= "LEVEL_UP";

		public const string MYSTERY_BOX_EVENT_TAG = "MYSTERY_BOX";

		public const string FLYING_SACK_EVENT_TAG = "FLYING_SACK";

		public const string MORE_GAMES_OPENED_EVENT_TAG = "MORE_GAMES_OPENED";

		public const string MORE_GAMES_EVENT_TAG = "MORE_GAMES";
		
		public const string SESSION_START_EVENT_TAG = "SESSION_START";

		public const string PURCHASE_EVENT = "PURCHASE";
		
		public const string MANUAL_STOP_SPIN_EVENT_TAG = "MANUAL_STOP_SPIN";

		public const string SPIN_SPEED_CHANGED_EVENT_TAG = "SPIN_SPEED_CHANGED";

		public const string MAX_BET_PRESSED_EVENT_TAG = "MAX_BET_PRESSED";

		public const string AUTO_SPIN_EVENT_TAG = "AUTO_SPIN";
		
		public const string DOUBLE_UP_EVENT_TAG = "DOUBLE_UP";

		public const string HOURLY_COLLECT = "HOURLY_COLLECT";
		public const string HOURLY_COIN_STORE_COLLECT = "HOURLY_COIN_STORE_COLLECT";

		public const string GAMBLE_PRESSED = "GAMBLE_PRESSED";

		public const string STAGE_ENTER_FROM_LOBBY_EVENT_TAG = "STAGE_ENTER_FROM_LOBBY";

		public const string POPULAR_TAB_LOADED_EVENT_TAG = "POPULAR_TAB_LOADED";

		public const string NS_LOADED = "NS_LOADED";

		public const string ADMIN_GIFT = "ADMIN_GIFT";

		//Slots specific events.
		public const string WILD_DRAGON_EVENT_TAG = "WILD_DRAGON";
		public const string PUZZLE_EVENT_TAG = "PUZZLE";
		public const string COIN_RAIN_EVENT_TAG = "COIN_RAIN";
		public const string GENIE_EVENT_TAG = "GENIE_EVENT";
		public const string BAR_COMPLETED_EVENT_TAG = "BAR_COMPLETED";
		public const string SCATTER_PICKING_BONUS_EVENT_TAG = "SCATTER_PICKING_BONUS";
		public const string DOWNLOAD_FAILED = "DOWNLOAD_FAILED";
		public const string STORE_RELATED_ERROR = "STORE_RELATED_ERROR";

		public const string INTERSTITIAL_CALLED_EVENT_TAG = "INTERSTITIAL_CALLED";
		public const string INTERSTITIAL_SHOWN_EVENT_TAG = "INTERSTITIAL_SHOWN";
		public const string INTERSTITIAL_CLICKED_EVENT_TAG = "INTERSTITIAL_CLICKED";

		public const string SLIDING_OFFER_SHOWN_EVENT_TAG = "SLIDING_OFFER_SHOWN";
		public const string SLIDING_OFFER_CALLED_EVENT_TAG = "SLIDING_OFFER_CALLED";
		public const string SLIDING_OFFER_CLICKED_EVENT_TAG = "SLIDING_OFFER_CLICKED";

		public const string FACEBOOK_LOGIN_EVENT_TAG = "FACEBOOK_LOGIN";
		public const string FACEBOOK_LOGOUT_EVENT_TAG = "FACEBOOK_LOGOUT";
		public const string FACEBOOK_INVITE_EVENT_TAG = "FACEBOOK_INVITE";
		/// <summary>
		/// Holds the same string as REPORT_FACEBOOK_CONNECT_REWARD_SUCCESS, so an event sent under
		/// either name has the same value.
		/// </summary>
		public const string FACEBOOK_CONNECT_REWARD_SUCCESS_TAG = "FACEBOOK_CONNECT_REWARD_SUCCESS";

		public const string FACEBOOK_SHARE_PROPOSED = "FACEBOOK_SHARE_PROPOSED";
		public const string FACEBOOK_SHARE_INTERACTION = "FACEBOOK_SHARE_INTERACTION";

		public const string RACE_DISPLAY_INTERACTION = "RACE_DISPLAY_INTERACTION";
		public const string TRAIL_DISPLAY_INTERACTION = "TRAIL_DISPLAY_INTERACTION";
		public const string TRAIL_CHAPTER_COMPLETE_EVENT_TAG = "TRAIL_CHAPTER_COMPLETE";
		public const string TRAIL_CHALLENGE_COMPLETE_EVENT_TAG = "TRAIL_CHALLENGE_COMPLETE";

		public const string SYNC_FROM_SERVER_EVENT_TAG = "SYNC_FROM_SERVER";

		public const string SINGLEPACK_SLIDER_OPENED_EVENT_TAG = "SINGLEPACK_SLIDER_OPENED";
		public const string SINGLEPACK_SLIDER_CLICKED_EVENT_TAG = "SINGLEPACK_SLIDER_CLICKED";
		public const string SINGLEPACK_PROMOTION_SHOWN_EVENT_TAG = "SINGLEPACK_PROMOTION_SHOWN";
		public const string SINGLEPACK_PROMOTION_CLICKED_EVENT_TAG = "SINGLEPACK_PROMOTION_CLICKED";

		/// <summary>
		/// The value keeps the full constant name, suffix included, unlike most tags here, which
		/// drop the _EVENT_TAG part.
		/// </summary>
		public const string URL_PROMOTION_OPENED_EVENT_TAG = "URL_PROMOTION_OPENED_EVENT_TAG";
		public const string URL_PROMOTION_OPENED_EVENT_CLICKED = "URL_PROMOTION_OPENED_EVENT_CLICKED";

		public const string INFORMATION_PROMOTION_OPENED_EVENT_TAG = "INFORMATION_PROMOTION_OPENED_EVENT_TAG";
		public const string INFORMATION_PROMOTION_OPENED_EVENT_CLICKED = "INFORMATION_PROMOTION_OPENED_EVENT_CLICKED";
		
		public const string COIN_STORE_OPEN_EVENT_TAG = "COIN_STORE_OPEN";
		public const string COIN_STORE_BUY_PRESS_EVENT_TAG = "COIN_STORE_BUY_PRESS";

		public const string DEVICE_LANGUAGE = "device_language";

		public const string COIN_STORE_PLACEMENT = "COIN_STORE";
		
		public const string SOLITAIRE_NEW_GAME_EVENT_TAG = "SOLITAIRE_NEW_GAME";
		
		public const string POKER_RESULT_EVENT_TAG = "POKER_RESULT";

		public const string UPDATE_CHALLENGE_PROGRESSION = "UPDATE_CHALLENGE_PROGRESSION";
		public const string GET_CHALLENGE_LEADERBOARD = "GET_CHALLENGE_LEADERBOARD";
		public const string GET_FRIENDS_FOR_TRAIL = "GET_FRIENDS_FOR_TRAIL";
		
		public const string DAILY_BONUS_FB_CONNECT_TAG = "DAILY_BONUS_FB_CONNECT";
		public const string DAILY_BONUS_WIN_TAG = "DAILY_BONUS_WIN";
		
		public const string INBOX_OPENED = "INBOX_OPENED";
		
		public const string INBOX_GIFT = "INBOX_GIFT";
		public const string INBOX_DISCOUNT = "INBOX_DISCOUNT";

		public const string SETTINGS_OPENED = "SETTINGS_OPENED";

		public const string RATE_US_INTERACTION = "RATE_US_INTERACTION";

		public const string GIFT_SENT_EVENT_TAG = "GIFT_SENT";
		public const string GIFT_CLAIM_EVENT_TAG = "GIFT_CALIM";

		/// <summary>
		/// Adds six spin keys to the standard report; none of them is among the standard keys, so
		/// Add does not throw for a duplicate. Numbers are turned into strings with ToString, and
		/// odds_id or spin_tag go in as given, null included, since dictionary values may be null.
		/// </summary>
		public static Dictionary<string,string> makeSpinReport(IPlayer player, long winAmount, int lines, long total_bet, string odds_id, string spin_tag, long original_bet) {
			Dictionary<string, string> ret = makeStandardReport(player);
			ret.Add(WIN_AMOUNT_PARAMETER, winAmount.ToString());
			ret.Add(TOTAL_BET_PARAMETER, total_bet.ToString());
			ret.Add(LINES_PARAMETER, lines.ToString());
			ret.Add(ODDS_ID_PARAMETER, odds_id);
			ret.Add(SPIN_TAG, spin_tag);
			ret.Add(ORIGINAL_BET_PARAMETER, original_bet.ToString());
			return ret;
		}

		/// <summary>
		/// Returns a new dictionary on every call, so callers may change it freely. Keys are added
		/// with Add, which throws on a repeated key, so any new key must differ from all those
		/// already here.
		/// </summary>
		public static Dictionary<string,string> makeStandardReport(IPlayer player) {
			Dictionary<string, string> ret = new Dictionary<string, string>();
			ret.Add(BALANCE_PARAMETER, player.getBalance().ToString());
			ret.Add(PREMIUM_BALANCE_PARAMETER, player.getPremiumBalance().ToString());
			ret.Add(DEVICE_ID_PARAMETER, player.getDeviceId());
			// Stored under PLATFORM_PARAMETER; getStandardServerRequest sends the same platform
			// name under the same key.
			string platformName = Tools.getPlatformName();
			ret.Add(PLATFORM_PARAMETER, platformName);

			ret.Add(LEVEL_PARAMETER, player.getLevel().ToString());
			ret.Add(APP_ID_PARAMETER, GameConfig.data.APP_ID);
			ret.Add(APP_VERSION_PARAMETER, GameConfig.data.APP_VERSION);
			ret.Add(FB_ID, player.getFacebookID());
			// Read from Unity's SystemInfo on each call; the server request sends only the device
			// model and unique identifier, not the OS version.
			ret.Add(OS_VERSION, SystemInfo.operatingSystem);
			ret.Add(DEVICE_MODEL, SystemInfo.deviceModel);
			ret.Add(DEVICE_UNIQUE_ID, SystemInfo.deviceUniqueIdentifier);

			// The instance is used as a condition, so STAGE_NAME is added only when that test
			// passes; otherwise the key is missing from the dictionary, not present with an empty
			// value.
			if (AppEnvironment.instance) {
				ret.Add(STAGE_NAME, AppEnvironment.instance.getStageName()); 
			}
			ret.Add(ADVERTISING_ID, GameConfig.getAdvertisingIdentifier());
			ret.Add(VENDOR_ID, GameConfig.getVendorIdentifier());

			return ret;
		}

		/// <summary>
		/// Merges caller parameters into the standard report without letting them replace standard
		/// keys: a clashing key is skipped, not overwritten. Example: parameters
		/// {"level":"99","x":"1"} give the player's real level plus "x"="1". A null parameters
		/// dictionary throws when its Keys are read.
		/// </summary>
		public static Dictionary<string, string> makeStandardReportWithParameters(IPlayer player, Dictionary<string, string> parameters) {
			Dictionary<string, string> ret = makeStandardReport(player);

			// The ContainsKey check is what keeps Add from throwing on a key that
			// makeStandardReport already set.
			foreach (string key in parameters.Keys)  {
				if (!ret.ContainsKey(key)) {
					ret.Add(key, parameters[key]); 
				}
			}

			return ret;
		}

		/// <summary>
		/// Sends much the same data as makeStandardReport, but several names differ ("deviceId",
		/// "model", "appid", "uniquedeviceid", "appversion" instead of the report keys), and it
		/// leaves out the OS version, advertising id and vendor id. Code that reads the server
		/// fields must use these names.
		/// </summary>
		public static ServerRequest getStandardServerRequest(IPlayer player) {
			ServerRequest ret = ServerRequest.createRequest();
			ret.addField("deviceId", player.getDeviceId());
			ret.addField(PLATFORM_PARAMETER, Tools.getPlatformName());
			ret.addField("model", SystemInfo.deviceModel);
			ret.addField("appid", GameConfig.data.APP_ID);
			ret.addField("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
			ret.addField(FB_ID, player.getFacebookID());
			ret.addField("appversion", GameConfig.data.APP_VERSION);
			// The level is passed as getLevel returns it, while the balances below are turned into
			// strings first.
			ret.addField(LEVEL_PARAMETER, player.getLevel());
			ret.addField(BALANCE_PARAMETER, player.getBalance().ToString());
			ret.addField(PREMIUM_BALANCE_PARAMETER, player.getPremiumBalance().ToString());

			// Same conditional stage name as in makeStandardReport, so STAGE_NAME may be missing
			// from the request.
			if (AppEnvironment.instance) {
				ret.addField(STAGE_NAME, AppEnvironment.instance.getStageName()); 
			}
			return ret;
		}

		/// <summary>
		/// Adds caller fields after the standard ones with addFields; unlike
		/// makeStandardReportWithParameters, nothing here checks for keys already present, so how a
		/// repeated key is handled is up to ServerRequest.
		/// </summary>
		public static ServerRequest getStandardServerRequestWithParameters(IPlayer player, Dictionary<string, string> parameters) {
			ServerRequest ret = getStandardServerRequest(player);
			ret.addFields(parameters);
			return ret;
		}
	}
}
