/*
 * Keeps one lazily created shared instance that loads the saved mute flag, applies it as the
 * global audio volume, and saves each toggle.
 */
using UnityEngine;

public class GameSettingsManager {
	SettingsData settingsData;
	public static GameSettingsManager instance=null;

	public GameSettingsManager () {
		settingsData = new SettingsData();
		settingsData.load();

		if(settingsData.mute)
			AudioListener.volume = 0.0f;
		else
			AudioListener.volume = 1.0f;
	}

	public static GameSettingsManager sharedManager() {
		if(instance==null) {
			instance = new GameSettingsManager();
		}
		
		return instance;
	}

	public void toggleMute() {
		settingsData.mute = !settingsData.mute;

		// Unmuting always restores full volume 1.0, not any earlier listener level.
		if(settingsData.mute)
			AudioListener.volume = 0.0f;
		else
			AudioListener.volume = 1.0f;
		
		settingsData.save();
	}

	public bool getMuteSetting() {
		return settingsData.mute;
	}

	void Update () {
	}
}
