// Stand-in of 2D Toolkit's sprite animation: the animator plays named clips over simulated time and reports when a clip that plays once ends.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public WrapMode wrapMode = WrapMode.Once;
	/// <summary>No art ships with the project: every clip lasts one second.</summary>
	internal float duration = 1f;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public bool playAutomatically;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	// Clips are learnt by name as they are asked for (the first one is the default clip).
	[SerializeField] List<tk2dSpriteAnimationClip> _clips = new List<tk2dSpriteAnimationClip>();
	[NonSerialized] tk2dSpriteAnimationClip _current;
	[NonSerialized] float _time;
	[NonSerialized] bool _playing;

	public bool Playing { get { return _playing; } }
	public float ClipTimeSeconds { get { return _time; } }
	public tk2dSpriteAnimationClip CurrentClip { get { return _current; } }
	public tk2dSpriteAnimationClip DefaultClip { get { return _clips.Count > 0 ? _clips[0] : GetClipByName("default"); } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		var clip = _clips.Find(c => c.name == name);
		if (clip == null) _clips.Add(clip = new tk2dSpriteAnimationClip { name = name });
		return clip;
	}

	public void Play() { Play(_current ?? DefaultClip); }
	public void Play(string name) { Play(GetClipByName(name)); }
	public void Play(tk2dSpriteAnimationClip clip) { PlayFrom(clip, 0f); }
	public void PlayFrom(float clipStartTime) { PlayFrom(_current ?? DefaultClip, clipStartTime); }

	void PlayFrom(tk2dSpriteAnimationClip clip, float clipStartTime)
	{
		_current = clip ?? DefaultClip;
		_time = clipStartTime;
		_playing = true;
	}

	public void Stop() { _playing = false; }

	public void StopAndResetFrame()
	{
		_playing = false;
		_time = 0f;
	}

	public bool IsPlaying(string name) { return Playing && _current != null && _current.name == name; }
	public bool IsPlaying(tk2dSpriteAnimationClip clip) { return Playing && _current == clip; }

	void Start()
	{
		if (playAutomatically && !Playing) Play(DefaultClip);
	}

	void Update()
	{
		if (!Playing) return;
		_time += Time.deltaTime;
		if (_time < _current.duration) return;
		if (_current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			_time = _current.duration > 0f ? _time % _current.duration : 0f;
			return;
		}
		_time = _current.duration;
		_playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, _current);
	}
}
