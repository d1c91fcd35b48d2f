using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
/**
 * SoundManager is a singleton class that is attached to the intermediary gameObject and acts as the manager for sounds effects, background music
 * and current audio settings. 
 */
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    //Background music and sound effect values
    private float musicCoefficient = 0.5f;
    private float effectsCoefficient = 0.25f;
    //Audio sources for playing clips
    public AudioSource secondarySource;
    private AudioSource backgroundSource;

    //Singleton structures
    private static SoundManager instance;

    /// <summary>
    /// Effect tags that are blocked from replaying. Update removes entries once their interval has
    /// passed.
    /// </summary>
    private Dictionary<String, BlockingSoundForIntervalEntry> blockedSoundsForIntervals = new Dictionary<String, BlockingSoundForIntervalEntry>();
    
    //Store original volume values
    
    private float backgroundVolume;
    private float secondaryVolume;
    private float audioListenerVolume;
	private bool isPaused;
    /// <summary>
    /// There is one tween helper per AudioSource, so a new fade on a source reuses and replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<AudioSource,AudioSourceTweenHelper> _audioSourceHelpersDictionary = new Dictionary<AudioSource, AudioSourceTweenHelper>();
    
    //public properties:

    public float musicValueCoefficient
    {
        get
        {
            return musicCoefficient;
        }
        // The mixer parameter "Volume" is in decibels. 1 gives 0 dB, 0.5 gives -20 dB, and exactly
        // 0 gives -80 dB.
        set
        {
            musicCoefficient = value;

            //set the volume parameter for the mixer
            if(backgroundSource.outputAudioMixerGroup != null 
                && backgroundSource.outputAudioMixerGroup.audioMixer != null )
            {
                if(musicCoefficient == 0)            
                    backgroundSource.outputAudioMixerGroup.audioMixer.SetFloat("Volume", -80f);                
                else
                    backgroundSource.outputAudioMixerGroup.audioMixer.SetFloat("Volume", 40.0f * musicCoefficient - 40.0f);
            }
            
            
        }
    }

    public float effectsValueCoefficient
    {
        get
        {
            return effectsCoefficient;
        }
        set
        {
            effectsCoefficient = value;
        }
    }
    

    //Awake - called upon instantiation

    void Awake()
    {
		// The most recently awoken instance becomes the shared one that sharedManager returns.
		instance = this;
		// This is read again at the end of Awake, so both reads see the same value.
		audioListenerVolume = AudioListener.volume;

		// cache game objects:
		backgroundSource = GetComponent<AudioSource> ();

		// resgister on pause and on unpause:
		PauseManager.sharedManager().OnPause += OnPause;
		// The handler is named OnUnPase, and unpausing clears the global AudioListener pause.
		PauseManager.sharedManager().OnUnPause += OnUnPase;

		audioListenerVolume = AudioListener.volume;
    }

    //Start - called upon first frame of game execution
    void Start()
    {
    }

    //================

    //singleton methods

    
    public void LoadSpinSound(string resourceTag, string spinSound = "spin_sound")
    {
		// The spin sound uses backgroundSource, so loading it replaces whatever clip that source
		// had.
		backgroundSource.clip = ResourceManager.sharedManager.LoadSound(spinSound, resourceTag);
    }

    public static SoundManager sharedManager()
    {
        return instance;
    }

    private void OnPause()
    {
		isPaused = true;
		AudioListener.pause = true;
	}

	private void OnUnPase()
    {
        isPaused = false;
        AudioListener.pause = false;
    }


    /**
     * PlaySpinSound starts the spin sound playback and resets the volume to the spin sound volume.
     */
    public void crossInSpinSound()
    {
        playSpinSound(1f);
        fadeOutSecondryBackgroundMusic();
    }

    /**
     * crossInBackgroundMusic plays the background music from the beginning and crossfades from the spin sound or previous background music
     */    
    public void crossInBackgroundMusic(AudioClip backgroundMusic)
    {
        crossInBackgroundMusic(backgroundMusic, 0.05f);
    }

    /**
     * crossInBackgroundMusic plays the background music from the beginning and crossfades from the spin sound or previous background music
     */
    public void crossInBackgroundMusic(AudioClip backgroundMusic, float time)
    {
        // Spin and music use separate sources, so fading the spin out while the music fades in
        // from 0 makes a crossfade.
        stopSpinSound(time);

        secondarySource.volume = 0f;
        secondarySource.loop = true;
        secondarySource.clip = backgroundMusic;
        secondarySource.Play();
        
        // A newVolume of 1 is full volume, not the music coefficient.
        fadeSource(secondarySource, time, 1);        
    }

    public void fadeOutSecondryBackgroundMusic()
    {
        fadeSource(secondarySource, 1f, 0);
    }

    public void StopSecondryBackgroundMusic()
    {
        fadeSource(secondarySource, 0.05f, 0);
    }

    /**
    * playLevelUpSound plays the level up sound effect by activating the LevelUpSource's playback.  The source is set to not loop
    */
    public void playLevelUpSound(string resourceRequestTag)
    {
        stopSpinSound(0.1f);
        
        secondarySource.loop = false;
        secondarySource.volume = 0f;
		secondarySource.clip = ResourceManager.sharedManager.LoadSound ("levelup_sound", resourceRequestTag);
        secondarySource.Play();
        fadeSource(secondarySource, 0.1f, 1);
    }

    /**
     * fadeSource begins tweening of the given audio source
     * @param : source -> the source to fade in or out
     * @param : duration -> the amount of time in seconds for the fade out or in
     * @param : newVolume -> the target volume for the source 
     */
    private void fadeSource(AudioSource source, float duration, int newVolume)
    {
        fadeSource(source, duration, newVolume, null);
    }

    public void FadeSource(AudioSource source, float duration, int newVolume)
    {
        fadeSource(source, duration, newVolume);
    }

    private void fadeSource(AudioSource source, float duration, int newVolume, Action<AbstractGoTween> onComplete)
    {
		AudioSourceTweenHelper helper = null;

        if (_audioSourceHelpersDictionary.ContainsKey(source))
            helper = _audioSourceHelpersDictionary[source]; // use existing helper
        else
        {
            helper = new AudioSourceTweenHelper(source); // create a new helper
            _audioSourceHelpersDictionary.Add(source, helper);
        }

        fadeSourceHelper(helper, duration, newVolume, onComplete);
    }

    private void fadeSourceHelper(AudioSourceTweenHelper source, float duration, int newVolume, Action<AbstractGoTween> onComplete)
    {
        // Killing earlier tweens stops fades that run in opposite directions from fighting over
        // the same volume.
        Go.killAllTweensWithTarget(source);
        GoTweenConfig config = new GoTweenConfig();
        FloatTweenProperty property = new FloatTweenProperty("volumeProp", newVolume, false);
        config.addTweenProperty(property);
        GoTween tween = new GoTween(source, duration, config, t => 
        {
            // When the tween ends, its helper is removed so the next fade creates a new one.
            _audioSourceHelpersDictionary.Remove(source._audioSource);

            if (onComplete != null)
                onComplete(t);
        });
        
        Go.addTween(tween);
    }

    public void playSpinSound()
    {
        playSpinSound(1f);
    }

	public void playSpinSound(string resourceTag, List<string> randomSpinSounds = null)
	{
		if (randomSpinSounds != null && randomSpinSounds.Count > 0)
		{
			// Random.Range with int arguments excludes the upper bound, so every index 0..Count-1
			// can be picked.
			var spinSound = randomSpinSounds[UnityEngine.Random.Range(0, randomSpinSounds.Count)];
			LoadSpinSound (resourceTag, spinSound);
		}

		playSpinSound (1f);
	}

    /**
     * playSpinSound starts playback of the spin sound and reset the volume to the spin sound volume.
     * the function additionally takes a float fadeDuration to determine the fade in duration between the previous background music and spin noise
     * @param : fadeDuration -> The duration of the fade in seconds
     */

    public void playSpinSound(float fadeDuration)
    {
        if (backgroundSource != null)
        {
			backgroundSource.loop = true;
			// Pause followed by Play restarts the clip from the beginning.
			backgroundSource.Pause ();
            backgroundSource.Play();
            fadeSource(backgroundSource, fadeDuration, 1);
        }
    }
    /// <summary>
    /// StopSpinSound causes the spin sound to cease and the previous background music to begin playing again
    /// <summary>
    public void stopSpinSound()
    {
        stopSpinSound(2f);
    }

    public void stopSpinSound(float fadeDuration)
    {
        // The source is paused only after the fade reaches 0, which keeps the cut silent.
        fadeSource(backgroundSource, fadeDuration, 0, t =>
		    {
				backgroundSource.Pause();
		    });
    }

    /// <summary>
    /// playEffect loads the clip at the given path and plays it once
    /// <param name="soundPath">The slash separated full path and filename to play (e.g. folder_1/folder_2/filename)</param>
    /// <summary>
    public void playEffect(string soundPath)
    {
        AudioClip soundEffect = (AudioClip)Resources.Load(soundPath);
        playEffectAndDestroy(soundEffect);
    }

    /// <summary>
    /// resourceRequestTag is not used, and the clip loads through Resources.Load.
    /// </summary>
    public void playEffect(string soundPath, string resourceRequestTag)
    {
        AudioClip soundEffect = (AudioClip)Resources.Load(soundPath);
        playEffectAndDestroy(soundEffect);
    }

	public void PlayEffect(AudioClip soundEffect, float pitch)
	{
		playEffectAndDestroy (soundEffect, pitch);
	}

    /// <summary>
    /// onClipEnd is never invoked.
    /// </summary>
    public void playEffect(AudioClip soundEffect, Action onClipEnd = null)
    {
        playEffectAndDestroy(soundEffect);
    }

    /// <summary>
    /// "Sets the AudioClip and plays the audio file immediately (fires and forgets)
    /// <param name="soundEffect">The AudioClip to set play at destination</param>
    /// <summary>
    public void playEffectAndDestroy(AudioClip soundEffect)
    {
        if (soundEffect != null)
        {
            // Unity creates a temporary object for this clip and disposes of it, with the effect
            // coefficient as its volume.
            AudioSource.PlayClipAtPoint(soundEffect, Vector3.zero, effectsValueCoefficient);
        }
        else
        {
            LogManager.sharedManager.LogWarnning("Tried to play null sound effect");
        }
    }

	public void playEffectAndDestroy(AudioClip soundEffect, float pitch)
	{
		if (soundEffect != null)
		{
			AudioSource source = playEffectFromClip (soundEffect, pitch);
			// The added source is destroyed after 1 second, so a longer clip, or one slowed by a
			// low pitch, is cut short.
			Destroy (source, 1.0f);
		}
		else
		{
			LogManager.sharedManager.LogWarnning("Tried to play null sound effect");
		}
	}

    public AudioSource playEffectFromClip(AudioClip soundEffect)
    {
        return playEffectFromClip(soundEffect, 1f);
    }
	public AudioSource playEffectFromClip(AudioClip soundEffect, float pitch)
    {
        // Every call adds another AudioSource to this object. The caller must remove it, for
        // example with StopEffect.
        AudioSource soundObject = this.gameObject.AddComponent<AudioSource>();

        soundObject.clip = soundEffect;
        soundObject.pitch = pitch;
        soundObject.volume = effectsValueCoefficient;
        soundObject.Play();

        return soundObject;
    }

    public void StopEffect(AudioSource audioSource)
    {
        audioSource.Stop();
        DestroyImmediate(audioSource);
    }
    
    public AudioSource PlayEffectLooped(AudioClip soundEffect)
    {
        AudioSource soundObject = this.gameObject.AddComponent<AudioSource>();

        soundObject.clip = soundEffect;
        soundObject.loop = true;
        soundObject.volume = effectsValueCoefficient;

        soundObject.Play();

        // The looped effect shares the background mixer group, so the "Volume" parameter affects
        // it too.
        soundObject.outputAudioMixerGroup = backgroundSource.outputAudioMixerGroup;
        
        return soundObject;
    }

    /// <summary>
    /// This stops the loop but leaves the component attached.
    /// </summary>
    public void StopEffectLooped(AudioSource audioSource)
    {
        audioSource.Stop();
        audioSource.loop = false;
    }
    
    public void changeBackgroundMusic(AudioClip newClip)
    {
        backgroundSource.clip = newClip;
    }

    /// <summary>
    /// It returns false without playing while the tag is still blocked. Blocking starts when the
    /// entry is created.
    /// </summary>
    public bool playEffectAndBlockForInterval(AudioClip sound, string effectTag, float interval)
    {
        if(blockedSoundsForIntervals.ContainsKey(effectTag))
        {
            return false;
        }

        BlockingSoundForIntervalEntry entry = new BlockingSoundForIntervalEntry(effectTag, interval);

        blockedSoundsForIntervals.Add(effectTag, entry);

        playEffectAndDestroy(sound);

        return true;
    }

    public void playEffectAndBlockForInterval(string soundPath, string effectTag, float interval)
    {
        AudioClip soundEffect = (AudioClip)Resources.Load(soundPath);
        playEffectAndBlockForInterval(soundEffect, effectTag, interval); 
    }

    void Update()
    {
       DateTime currentTime = DateTime.Now;
       // Keys are collected first because a Dictionary cannot be changed while it is being
       // enumerated.
       List<String> keysToRemove = new List<String>();

       foreach (KeyValuePair<string, BlockingSoundForIntervalEntry> entry in blockedSoundsForIntervals)
       {
           if (currentTime.Subtract(entry.Value.lastPlayed).TotalSeconds > entry.Value.secondsInterval)
           {
                keysToRemove.Add(entry.Key);
           }
       }

       foreach(string key in keysToRemove)
       {
           blockedSoundsForIntervals.Remove(key);
       }	
    }

    /// <summary>
    /// Focus loss saves the listener volume and mutes it, and regaining focus restores the saved
    /// value.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            AudioListener.volume = audioListenerVolume;
        }
        else
        {
            audioListenerVolume = AudioListener.volume;
            AudioListener.volume = 0;
        }
    }
}
}
