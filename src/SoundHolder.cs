using UnityEngine;

/// <summary>
/// Carries the sound of an animation prefab: the clip, whether it plays on every win rather than
/// once per win, and how long the same sound is blocked after it plays.
/// </summary>
public class SoundHolder : MonoBehaviour
{
	public AudioClip sound;
	public bool forcePlayOnWin;
	public float blockInterval;
}
