/*
 * Wraps Unity PlayerPrefs so every stored key gets a per-user suffix built from the app ID and
 * fbid, with an optional requestTag prefix. Getters migrate older unsuffixed values: when only the
 * bare key exists, they read it, rewrite it under the suffixed key and delete the bare one. Longs
 * are stored as decimal strings and bools as 1 or 0 ints, so each key must be read with the getter
 * that matches how it was written.
 */
using UnityEngine;

public class PlayerPreferencesWriter
{
    public static readonly string DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY = "DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY";

    public static readonly string FBID_FROM_LOGIN_STRING = "fbid_from_login";

    public static readonly string DID_SEE_FIRST_TIME_EXPERIENCE_KEY = "DID_SEE_FIRST_TIME_EXPERIENCE_KEY";

    /// <summary>
    /// Caches the suffix; it is built on first use and then reused.
    /// </summary>
    private static string _userIdentifier = string.Empty;

    private static string _fbid = string.Empty;

    /// <summary>
    /// Computed once from APP_ID and fbid. After that the cached value is returned, even if fbid
    /// changes.
    /// </summary>
    private static string userIdentifier
    {
        get
        {
            if (_userIdentifier.Equals(string.Empty))
            {
                _userIdentifier = MelriRia.GameConfig.data.APP_ID + fbid;
            }
            return _userIdentifier;
        }
    }

    public static string fbid
    {
        get
        {
            return _fbid;
        }
    }

	/// <summary>
	/// The final key is requestTag + key + userIdentifier; for example "t_" and "level" become
	/// "t_level" followed by the suffix.
	/// </summary>
	public static void SetString(string key, string val, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}
		key = key + userIdentifier;
		PlayerPrefs.SetString(key, val);
	}

	public static string GetString(string key, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		// Migration case: there is no suffixed copy, but a bare key exists under the tagged name.
		if (!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key))
		{
			string returnValue = PlayerPrefs.GetString(key);
			// key already carries the tag and not the suffix, so calling without a tag stores it
			// under the suffixed name without doubling the prefix.
			SetString(key, returnValue);
			deleteKeyWithoutUserIdentifier(key);
			return returnValue;
		}
		key = key + userIdentifier;
		return PlayerPrefs.GetString(key);
	}

	public static void SetInt(string key, int val, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		key = key + userIdentifier;
		PlayerPrefs.SetInt(key, val);
	}

	public static int GetInt(string key, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		// A key missing in both forms falls through and reads as PlayerPrefs' default of 0.
		if (!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key))
		{
			int returnValue = PlayerPrefs.GetInt(key);
			SetInt(key, returnValue);
			deleteKeyWithoutUserIdentifier(key);
			return returnValue;
		}
		key = key + userIdentifier;

		return PlayerPrefs.GetInt(key);
	}

	public static void SetBool(string key, bool booleanValue, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		key = key + userIdentifier;
		// GetBool treats only 1 as true, so a key written as any other int reads back as false.
		PlayerPrefs.SetInt(key, booleanValue ? 1 : 0);
	}

	public static bool GetBool(string key, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		if (!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key))
		{
			bool returnValue = PlayerPrefs.GetInt(key) == 1 ? true : false;
			SetBool(key, returnValue);
			deleteKeyWithoutUserIdentifier(key);
			return returnValue;
		}
		key = key + userIdentifier;
		return PlayerPrefs.GetInt(key) == 1 ? true : false;
	}

	public static void SetLong(string key, long val, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		key = key + userIdentifier;
		// Stored as a decimal string because PlayerPrefs has no long type.
		PlayerPrefs.SetString(key, val.ToString());
	}

	public static long GetLong(string key, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		if (!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key))
		{
			// When migrating, a bare value that isn't a valid long is replaced: "abc" is saved as
			// "0" and the bare key is deleted.
			long returnValue = 0L;
			string stringToCheckIfLong = PlayerPrefs.GetString(key);
			long l;
			bool isLong = long.TryParse(stringToCheckIfLong, out l);
			if (isLong == true)
			{
				returnValue = System.Convert.ToInt64(PlayerPrefs.GetString(key));
			}
			SetLong(key, returnValue);
			deleteKeyWithoutUserIdentifier(key);
			return returnValue;
		}

		key = key + userIdentifier;

		// A missing key or text that does not parse as a long returns 0.
		string stringToCheckIfLong2 = PlayerPrefs.GetString(key);
		long l2;
		bool isLong2 = long.TryParse(stringToCheckIfLong2, out l2);
		if (isLong2 == true)
		{
			return System.Convert.ToInt64(PlayerPrefs.GetString(key));
		}
		return 0L;
	}

	public static void SetFloat(string key, float val, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		key = key + userIdentifier;
		PlayerPrefs.SetFloat(key, val);
	}

	public static float GetFloat(string key, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		if (!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key))
		{
			float returnValue = 0;
			// Read as a float from the bare key, rewritten under the suffixed name, then the bare
			// key is deleted.
			returnValue = PlayerPrefs.GetFloat(key);
			SetFloat(key, returnValue);
			deleteKeyWithoutUserIdentifier(key);
			return returnValue;
		}
		key = key + userIdentifier;

		return PlayerPrefs.GetFloat(key);
	}

	/// <summary>
	/// True if either form exists, matching what the getters can read or migrate.
	/// </summary>
	public static bool HasKey(string key, string requestTag = null)
	{
		if (!System.String.IsNullOrEmpty(requestTag))
		{
			key = requestTag + key;
		}

		string keyWithTag = key + userIdentifier;
		return PlayerPrefs.HasKey(keyWithTag) || (HasKeyWithoutUserIdentifier(key));
	}

    private static bool HasKeyWithoutUserIdentifier(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    private static bool HasKeyWithUserIdentifier(string key)
    {
        key = key + userIdentifier;
        return PlayerPrefs.HasKey(key);
    }

    private static void deleteKeyWithoutUserIdentifier(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

	public static void Save()
	{
		// Writes pending PlayerPrefs changes to disk; the setters above do not call this
		// themselves.
		PlayerPrefs.Save();
	}
}
