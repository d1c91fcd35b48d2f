/*
 * Persists a single mute flag, storing it as 1 or 0 under one key.
 */
using UnityEngine;

public class SettingsData {
	public bool mute;

	public static readonly string MUTE_SETTING_TAG = "mute";

	public SettingsData () {
	}

	void Start () {
	}

	public void save () {
		PlayerPreferencesWriter.SetInt(MUTE_SETTING_TAG, mute ? 1 : 0);

		PlayerPreferencesWriter.Save();
	}

	public void load () {
		// With no saved key, mute keeps its current value; any stored value other than 1 reads as
		// unmuted.
		if(PlayerPreferencesWriter.HasKey(MUTE_SETTING_TAG))
			mute = PlayerPreferencesWriter.GetInt(MUTE_SETTING_TAG) == 1 ? true : false;
	}

	void Update () {
	}
}
