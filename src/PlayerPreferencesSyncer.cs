/*
 * Syncs a fixed set of player preference keys with the playerprefssync.php endpoint, in both
 * directions. Saving serialises each synced key that exists locally into JSON entries of key,
 * value and type, and posts them with the player's event counter. Loading requests the stored
 * entries and caches any extra data packs by EXTRA_DATA_TYPE for one-time retrieval. It then
 * writes each entry through PlayerPreferencesWriter; balances, score, level and the event counter
 * are only ever raised, never lowered. The type codes sent and parsed are the integer values of
 * PlayerPreferenceType.
 */
using System;
using System.Collections.Generic;
using MelriRia;

public class PlayerPreferencesSyncer
{
	/// <summary>
	/// Names are matched with Enum.Parse against the server's "dataType" text, so they must be
	/// spelled exactly as the server sends them.
	/// </summary>
	public enum EXTRA_DATA_TYPE
	{
		TRAIL_DATA = 0
	}

	/// <summary>
	/// These numeric values are the wire type codes: serialiseKeys writes the literals 0 to 4 and
	/// parseFieldsFromEnrtry casts the parsed integer back to this enum.
	/// </summary>
	private enum PlayerPreferenceType
	{
		STRING = 0,
		INT = 1,
		LONG = 2,
		FLOAT = 3,
		BOOL = 4
	}

	private static readonly string GET_DATA_STRING;

	private static readonly string SEND_DATA_STRING;

	private static readonly string SEND_EXTRA_DATA_STRING;

	/// <summary>
	/// Base key-to-type map; getKeysAndTypesToSync copies it and adds per-machine keys, leaving
	/// this map unchanged.
	/// </summary>
	private static Dictionary<string, PlayerPreferenceType> keysAndTypesToSync;

	private static PlayerPreferencesSyncer m_instance;

	/// <summary>
	/// Static and shared, but every constructor call replaces it, so building a new instance
	/// discards packs that have not been read yet.
	/// </summary>
	private static Dictionary<EXTRA_DATA_TYPE, JSONObject> extraDataDict;

	/// <summary>
	/// The tags added here must all be distinct strings, because Dictionary.Add throws
	/// ArgumentException on a duplicate key and would fail the static constructor.
	/// </summary>
	static PlayerPreferencesSyncer()
	{
		GET_DATA_STRING = "getPlayerPrefs";
		SEND_DATA_STRING = "sendPlayerPrefs";
		SEND_EXTRA_DATA_STRING = "sendPlayerExtraPrefs";
		Dictionary<string, PlayerPreferenceType> dictionary = new Dictionary<string, PlayerPreferenceType>();
		dictionary.Add(GameData.BALANCE_ENTRY_TAG, PlayerPreferenceType.LONG);
		dictionary.Add(GameData.PREMIUM_BALANCE_ENTRY_TAG, PlayerPreferenceType.LONG);
		dictionary.Add(GameData.SCORE_ENTRY_TAG, PlayerPreferenceType.LONG);
		dictionary.Add(GameData.LEVEL_ENTRY_TAG, PlayerPreferenceType.INT);
		dictionary.Add(GameData.NEXT_COLLECT_ENTRY_TAG, PlayerPreferenceType.STRING);
		dictionary.Add(GameData.SEEN_BONUS_ENTRY_TAG, PlayerPreferenceType.INT);
		dictionary.Add(GameData.LAST_BET_ENTRY_TAG, PlayerPreferenceType.INT);
		dictionary.Add(GameData.EVENT_COUNTER_ENTRY_TAG, PlayerPreferenceType.LONG);
		dictionary.Add(FacebookData.FACEBOOK_DATA_PREFIX + "_fbid", PlayerPreferenceType.STRING);
		dictionary.Add(FacebookData.FACEBOOK_DATA_PREFIX + "_did_connect", PlayerPreferenceType.INT);
		dictionary.Add("seen flying sack instructions", PlayerPreferenceType.STRING);
		dictionary.Add(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, PlayerPreferenceType.BOOL);
		dictionary.Add(SettingsData.MUTE_SETTING_TAG, PlayerPreferenceType.INT);
		dictionary.Add(SymbolSideBarSideExperienceDisplayer.DID_SEE_SIDE_BAR_INSTRUCTIONS, PlayerPreferenceType.STRING);
		keysAndTypesToSync = dictionary;
		m_instance = null;
	}

	public static PlayerPreferencesSyncer instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new PlayerPreferencesSyncer();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Public, and it also assigns m_instance, so the most recently constructed object becomes the
	/// one returned by instance.
	/// </summary>
	public PlayerPreferencesSyncer()
	{
		m_instance = this;
		extraDataDict = new Dictionary<EXTRA_DATA_TYPE, JSONObject>();
	}

	/// <summary>
	/// onSuccess runs only if every entry parses and stores; otherwise onFailiure runs. A failure
	/// part way through still leaves the earlier entries written locally.
	/// </summary>
	public void loadPlayerPrefsFromDB(IPlayer player, Action onSuccess, Action onFailiure)
	{
		ServerRequest standardServerRequest = Reporter.getStandardServerRequest(player);
		standardServerRequest.addField("action", GET_DATA_STRING);
		standardServerRequest.addField("eventCounter", player.getEventCounter().ToString());
		standardServerRequest.sendRequest("playerprefssync.php", delegate(ServerResponse response)
		{
			// Reads the static field directly rather than sharedManager, so the log manager must
			// already have been created.
			LogManager.instance.Log("Player Prefs Data is: " + response.text);
			bool parsedSuccessfully = false;
			JSONObject responseJson = new JSONObject(response.text, false);
			JSONObject dataJson = null;
			JSONObject extraDataJson = null;
			// The server may answer with an object holding a "data" array, or with the bare array
			// itself; in the second case the whole response is treated as the entry list.
			if (responseJson.hasFieldOfType("data", JSONObject.Type.ARRAY))
			{
				dataJson = responseJson.GetField("data");
			}
			else
			{
				dataJson = responseJson;
			}
			if (responseJson.hasFieldOfType("extraDataPacks", JSONObject.Type.ARRAY))
			{
				extraDataJson = responseJson.GetField("extraDataPacks");
			}
			// Extra packs are cached before the entries are parsed, so they stay available even if
			// the load then fails.
			if (extraDataJson != null)
			{
				addExtraDataToDictonary(extraDataJson);
			}
			if ((bool)dataJson && !dataJson.IsNull)
			{
				parsedSuccessfully = parseDataFromDB(dataJson);
			}
			if (parsedSuccessfully)
			{
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("SYNC_FROM_SERVER");
				if (onSuccess != null)
				{
					onSuccess();
				}
			}
			else if (onFailiure != null)
			{
				onFailiure();
			}
		}, delegate
		{
			if (onFailiure != null)
			{
				onFailiure();
			}
		});
	}

	private static bool parseDataFromDB(JSONObject data)
	{
		// Stops at the first entry that fails; the rest are not written.
		foreach (JSONObject element in data.list)
		{
			if (!parseFieldsFromEnrtry(element))
			{
				return false;
			}
		}
		return true;
	}

	private static bool parseFieldsFromEnrtry(JSONObject entry)
	{
		bool result = false;
		// All three fields must be JSON strings, the type included, for example
		// {"key":"...","value":"1200","type":"2"}. A missing field makes the whole load fail, and
		// int.Parse throws if the type text is not numeric.
		if (entry.hasFieldOfType("key", JSONObject.Type.STRING) && entry.hasFieldOfType("value", JSONObject.Type.STRING) && entry.hasFieldOfType("type", JSONObject.Type.STRING))
		{
			string key = entry.GetField("key").str;
			string val = entry.GetField("value").str;
			PlayerPreferenceType type = (PlayerPreferenceType)int.Parse(entry.GetField("type").str);
			// These counters use keep-the-higher-value, so a server copy can never lower a local
			// balance, score, level or event counter.
			if (key.Equals(GameData.BALANCE_ENTRY_TAG))
			{
				result = storeLongIfHigher(key, val, type);
			}
			else if (key.Equals(GameData.PREMIUM_BALANCE_ENTRY_TAG))
			{
				result = storeLongIfHigher(key, val, type);
			}
			else if (key.Equals(GameData.SCORE_ENTRY_TAG))
			{
				result = storeLongIfHigher(key, val, type);
			}
			else if (key.Equals(GameData.LEVEL_ENTRY_TAG))
			{
				result = storeIntIfHigher(key, val, type);
			}
			else if (key.Equals(GameData.EVENT_COUNTER_ENTRY_TAG))
			{
				result = storeLongIfHigher(key, val, type);
			}
			else
			{
				result = storeEntryOfType(key, val, type);
			}
		}
		return result;
	}

	/// <summary>
	/// A value is rejected only if the type code isn't LONG or the text does not parse. Local 500
	/// with server "300" returns true and writes nothing; server "800" stores 800. A missing local
	/// key reads as 0, so any positive server value is stored.
	/// </summary>
	private static bool storeLongIfHigher(string key, string val, PlayerPreferenceType type)
	{
		long parsedValue = 0L;
		bool stored = false;
		if (type == PlayerPreferenceType.LONG && long.TryParse(val, out parsedValue))
		{
			long storedValue = PlayerPreferencesWriter.GetLong(key);
			stored = true;
			if (storedValue < parsedValue)
			{
				stored = storeEntryOfType(key, val, type);
			}
		}
		return stored;
	}

	/// <summary>
	/// Same rule as storeLongIfHigher for INT-typed keys; a missing local key reads as 0.
	/// </summary>
	private static bool storeIntIfHigher(string key, string val, PlayerPreferenceType type)
	{
		int parsedValue = 0;
		bool stored = false;
		if (type == PlayerPreferenceType.INT && int.TryParse(val, out parsedValue))
		{
			int storedValue = PlayerPreferencesWriter.GetInt(key);
			stored = true;
			if (storedValue < parsedValue)
			{
				stored = storeEntryOfType(key, val, type);
			}
		}
		return stored;
	}

	/// <summary>
	/// Returns false only when the text does not parse for its type. A type code outside 0 to 4
	/// matches no case and returns true without storing anything.
	/// </summary>
	private static bool storeEntryOfType(string key, string value, PlayerPreferenceType type)
	{
		switch (type)
		{
		case PlayerPreferenceType.STRING:
			PlayerPreferencesWriter.SetString(key, value);
			break;
		case PlayerPreferenceType.INT:
		{
			int intValue = 0;
			if (int.TryParse(value, out intValue))
			{
				PlayerPreferencesWriter.SetInt(key, intValue);
				break;
			}
			return false;
		}
		case PlayerPreferenceType.LONG:
		{
			long longValue = 0L;
			if (long.TryParse(value, out longValue))
			{
				PlayerPreferencesWriter.SetLong(key, longValue);
				break;
			}
			return false;
		}
		case PlayerPreferenceType.FLOAT:
		{
			float floatValue = 0f;
			if (float.TryParse(value, out floatValue))
			{
				PlayerPreferencesWriter.SetFloat(key, floatValue);
				break;
			}
			return false;
		}
		case PlayerPreferenceType.BOOL:
		{
			bool boolValue = false;
			if (bool.TryParse(value, out boolValue))
			{
				PlayerPreferencesWriter.SetBool(key, boolValue);
				break;
			}
			return false;
		}
		}
		return true;
	}

	/// <summary>
	/// Fire-and-forget: no callback, so the caller can't tell whether the upload succeeded.
	/// </summary>
	public static void savePlayerPrefsToDB(IPlayer player)
	{
		string serialisedKeys = serialiseKeys();
		ServerRequest standardServerRequest = Reporter.getStandardServerRequest(player);
		standardServerRequest.addField("entrys", serialisedKeys);
		standardServerRequest.addField("action", SEND_DATA_STRING);
		standardServerRequest.addField("eventCounter", player.getEventCounter().ToString());
		standardServerRequest.sendRequest("playerprefssync.php");
	}

	private static string serialiseKeys()
	{
		JSONObject entries = new JSONObject();
		Dictionary<string, PlayerPreferenceType> keysAndTypes = getKeysAndTypesToSync();
		foreach (string key in keysAndTypes.Keys)
		{
			// Keys missing locally are left out of the upload.
			if (PlayerPreferencesWriter.HasKey(key))
			{
				switch (keysAndTypes[key])
				{
				case PlayerPreferenceType.STRING:
					entries.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetString(key), 0).toJSONObject());
					break;
				case PlayerPreferenceType.INT:
					entries.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetInt(key).ToString(), 1).toJSONObject());
					break;
				case PlayerPreferenceType.LONG:
					entries.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetLong(key).ToString(), 2).toJSONObject());
					break;
				case PlayerPreferenceType.FLOAT:
					entries.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetFloat(key).ToString(), 3).toJSONObject());
					break;
				case PlayerPreferenceType.BOOL:
					// bool.ToString gives "True" or "False", which bool.TryParse reads back when
					// loading.
					entries.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetBool(key).ToString(), 4).toJSONObject());
					break;
				}
			}
		}
		return entries.ToString();
	}

	/// <summary>
	/// The copy gains one STRING key per Machine-type asset bundle: a bundle named X adds
	/// STAGE_UNLOCKED_STRING + X. Two machine bundles with the same name would make Add throw.
	/// </summary>
	private static Dictionary<string, PlayerPreferenceType> getKeysAndTypesToSync()
	{
		Dictionary<string, PlayerPreferenceType> dictionary = new Dictionary<string, PlayerPreferenceType>(keysAndTypesToSync);
		List<AssetBundleConfiguration> configurations = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS;
		foreach (AssetBundleConfiguration assetBundleConfiguration in configurations)
		{
			if (assetBundleConfiguration.assetBundleType == AssetBundleType.Machine)
			{
				dictionary.Add(Lobby.STAGE_UNLOCKED_STRING + assetBundleConfiguration.name, PlayerPreferenceType.STRING);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Elements without a string "dataType" are skipped. A later pack of the same type replaces the
	/// earlier one, and Enum.Parse throws on a name not in EXTRA_DATA_TYPE. The method returns true
	/// whenever it does not throw.
	/// </summary>
	public bool addExtraDataToDictonary(JSONObject json)
	{
		foreach (JSONObject element in json.list)
		{
			if (element.hasFieldOfType("dataType", JSONObject.Type.STRING))
			{
				EXTRA_DATA_TYPE key = (EXTRA_DATA_TYPE)Enum.Parse(typeof(EXTRA_DATA_TYPE), element.GetField("dataType").str);
				if (!extraDataDict.ContainsKey(key))
				{
					extraDataDict.Add(key, element);
				}
				else
				{
					extraDataDict[key] = element;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// One-shot read: the pack is removed as it is returned, so a second call for the same type
	/// gets null until a new load caches it again.
	/// </summary>
	public JSONObject tryToGetExtraDataForType(EXTRA_DATA_TYPE type)
	{
		if (extraDataDict != null && extraDataDict.ContainsKey(type))
		{
			JSONObject result = extraDataDict[type];
			extraDataDict.Remove(type);
			return result;
		}
		return null;
	}

	public void saveExtraPlayerPrefsToDB(IPlayer player, Dictionary<string, string> entries)
	{
		ServerRequest standardServerRequest = Reporter.getStandardServerRequest(player);
		// The caller's entries are added first, followed by the action and event counter fields.
		standardServerRequest.addFields(entries);
		standardServerRequest.addField("action", SEND_EXTRA_DATA_STRING);
		standardServerRequest.addField("eventCounter", player.getEventCounter().ToString());
		standardServerRequest.sendRequest("playerprefssync.php");
	}
}
