/*
 * Wraps an AudioSource so its volume can be read and set through one property.
 */
using UnityEngine;

public class AudioSourceTweenHelper {
	public AudioSource _audioSource;
	
	public AudioSourceTweenHelper (AudioSource audioSource) {
		this._audioSource = audioSource;
	}
	
	public float volumeProp {
		get { return this._audioSource.volume; }
		set { this._audioSource.volume = value; }
	}
}
