/*
 * Shows a download indicator made of a text sprite and a clipped progress sprite.
 * StartDownloadSequence makes both visible, zeroes the progress and starts a looping pulse on the
 * text. SetProgress then updates the fill, and FinishDownloadSequence hides both and kills the
 * pulse tweens.
 */
using UnityEngine;

public class LegendSlotsLobbyStageDownloadProgress : MonoBehaviour
{
    public tk2dSprite _downloadingTextSprite;
    public tk2dClippedSprite _downloadProgressSprite;

    private enum ScaleDirection
    {
        ScaleUp,
        ScaleDown
    };

    void Start()
    {
        SetVisibility(false);
    }

    void Update()
    {

    }

    private void RunTextScaleAnimation(ScaleDirection direction)
    {
        // Each tween runs for one second toward a scale of either 1.05 or 1, and its completion
        // callback starts the opposite direction, so the text pulses until its tweens are killed.
        float scale = (direction == ScaleDirection.ScaleUp ? 1.05f : 1f);

        GoTweenConfig tweenConfig = new GoTweenConfig();
        ScaleTweenProperty tweenProperty = new ScaleTweenProperty(new Vector3(scale, scale, 1.0f), false);
        tweenConfig.addTweenProperty(tweenProperty);
        tweenConfig.setEaseType(GoEaseType.SineInOut);

        GoTween swipeTween = new GoTween(_downloadingTextSprite.transform, 1.0f, tweenConfig, (AbstractGoTween t) => {

            ScaleDirection nextDirection = direction == ScaleDirection.ScaleDown ? ScaleDirection.ScaleUp : ScaleDirection.ScaleDown;
            RunTextScaleAnimation(nextDirection);
        });

        Go.addTween(swipeTween);
    }

    private void SetVisibility(bool show)
    {
        _downloadingTextSprite.gameObject.SetActive(show);
        _downloadProgressSprite.gameObject.SetActive(show);
    }

    public void StartDownloadSequence()
    {
        SetVisibility(true);

        SetProgress(0f);

        RunTextScaleAnimation(ScaleDirection.ScaleUp);
    }

    public void FinishDownloadSequence()
    {
        SetVisibility(false);

        Go.killAllTweensWithTarget(_downloadingTextSprite.transform);
    }

    public void SetProgress(float progress)
    {
        // Progress is clamped to 0..1 and written as the clip rect height, e.g. 0.4 gives a height
        // of 0.4 and 1.7 gives 1.
        float newProgress = Mathf.Clamp(progress, 0.0f, 1.0f);
        Rect clipRect = _downloadProgressSprite.ClipRect;
        clipRect.height = newProgress;
        _downloadProgressSprite.ClipRect = clipRect;
    }
}
