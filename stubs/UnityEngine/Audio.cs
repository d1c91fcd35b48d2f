// Stand-in of Unity's audio types (AudioClip, AudioSource, AudioListener, AudioMixer): they hold the values set and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Plays nothing; Unity makes a temporary GameObject with an AudioSource that plays the
        /// clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always returns true; Unity returns false when the mixer has no exposed parameter of that
        /// name.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
