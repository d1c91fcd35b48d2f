// Stand-in of the After Effects importer's AfterEffectAnimation: steps its frames over simulated time, tells the
// AEAnimationEventNotifier on its GameObject each frame it enters and calls OnAnimationComplete at the end; draws nothing.
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour
{
    // Imported composition data (set on the prefab).
    public int totalFrames = 60;
    public float frameRate = 30f;
    public bool playOnStart = true;

    public float opacity = 1f;
    public bool PlayBackwards;
    /// <summary>Called each time playback reaches the end (the first frame when playing backwards).</summary>
    public AnimationComplete OnAnimationComplete;

    public int currentFrame { get; private set; }
    public int lastFrame { get { return totalFrames - 1; } }

    bool playing, commanded;
    int startFrame, playVersion;
    float elapsed;
    bool fading;
    float fadeFrom, fadeTo, fadeDuration, fadeElapsed;

    void Start()
    {
        if (playOnStart && !commanded)
            GoToAndPlay(PlayBackwards ? lastFrame : 0);
    }

    public void GoToAndPlay(int frame)
    {
        commanded = true;
        playing = true;
        startFrame = frame;
        elapsed = 0f;
        playVersion++;
        EnterFrame(frame);
    }

    public void GoToAndStop(int frame)
    {
        commanded = true;
        playing = false;
        playVersion++;
        currentFrame = frame;
    }

    /// <summary>Fades opacity from one value to another over the given seconds.</summary>
    public void AnimateOpacity(float from, float to, float duration)
    {
        opacity = from;
        fadeFrom = from;
        fadeTo = to;
        fadeDuration = duration;
        fadeElapsed = 0f;
        fading = true;
    }

    void Update()
    {
        if (fading)
        {
            fadeElapsed += Time.deltaTime;
            float t = fadeDuration <= 0f ? 1f : Mathf.Clamp01(fadeElapsed / fadeDuration);
            opacity = Mathf.Lerp(fadeFrom, fadeTo, t);
            if (t >= 1f) fading = false;
        }

        if (!playing) return;
        elapsed += Time.deltaTime;
        int dir = PlayBackwards ? -1 : 1;
        int target = startFrame + dir * (int)(elapsed * frameRate);
        int version = playVersion;
        while (playing && version == playVersion && currentFrame != target)
        {
            int next = currentFrame + dir;
            if (next < 0 || next > lastFrame)
            {
                playing = false;
                if (OnAnimationComplete != null) OnAnimationComplete();
                break;
            }
            EnterFrame(next);
        }
    }

    void EnterFrame(int frame)
    {
        currentFrame = frame;
        AEAnimationEventNotifier notifier = GetComponent<AEAnimationEventNotifier>();
        if (notifier != null) notifier.FrameEntered(frame);
    }
}
