/*
 * Download overlay for a stage button. StartDownloadSequence shows the group, resets progress,
 * shrinks the button and starts a looping text pulse. FinishDownloadSequence hides the group,
 * restores the scale and kills the pulse. SetProgress reveals the progress sprite through its clip
 * height.
 */
using UnityEngine;

public class TurboSlotsLobbyStageDownloadProgress : MonoBehaviour {
    private enum FadeDirection {
        FadeIn,
        FadeOut,
    }

    private enum ScaleDirection {
        ScaleUp,
        ScaleDown,
    }

    public GameObject _stageDownloadGroup;
    public tk2dSprite _downloadingTextSprite;
    public tk2dClippedSprite _downloadProgressSprite;
    public GameObject _stageButton;
	
	// Use this for initialization
	void Awake () {
        // Hidden until a download starts.
        SetVisibility(false);
	}

    void Start() {
        
    }
	
    // Update is called once per frame
    void Update () {
	
	}

    void RunTextFadeAnimation(FadeDirection direction) {
        Color targetColor;
        if (direction == FadeDirection.FadeIn) {
            targetColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        } else {
            targetColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        GoTweenConfig goConfig = new GoTweenConfig();
        
        ColorTweenProperty fadeProp = new ColorTweenProperty("color", targetColor);

        goConfig.addTweenProperty(fadeProp);
        goConfig.setEaseType(GoEaseType.SineInOut);

        var tween = new GoTween(_downloadingTextSprite, 1.0f, goConfig, t => {
            // Each completion starts the opposite fade, so the pulse between white and half grey
            // repeats every second until its tweens are killed.
            FadeDirection newDirection = direction == FadeDirection.FadeOut ? FadeDirection.FadeIn : FadeDirection.FadeOut ;
            RunTextFadeAnimation(newDirection);        
        });
        Go.addTween(tween);
    }

    void RunButtonScaleAnimation(ScaleDirection direction) {
        Vector3 targetScale;
        if (direction == ScaleDirection.ScaleDown) {
            targetScale = new Vector3(0.75f, 0.75f, 1.0f);
        } else {
            targetScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        GoTweenConfig goConfig = new GoTweenConfig();

        ScaleTweenProperty scale = new ScaleTweenProperty(targetScale);

        goConfig.addTweenProperty(scale);
        goConfig.setEaseType(GoEaseType.SineInOut);

        // One-shot tween with no completion work, unlike the looping text pulse.
        var tween = new GoTween(_stageButton.transform, 0.5f, goConfig, t => {
           
        });
        Go.addTween(tween);
    }

    void SetVisibility(bool show) {
        _stageDownloadGroup.SetActive(show);
    }

    public void StartDownloadSequence() {
        SetVisibility(true);
        SetProgress(0.0f);
        RunButtonScaleAnimation(ScaleDirection.ScaleDown);
        RunTextFadeAnimation(FadeDirection.FadeOut);
    }

    public void FinishDownloadSequence() {
        SetVisibility(false);
        RunButtonScaleAnimation(ScaleDirection.ScaleUp);
        // Kills only tweens that target the text sprite, which ends the endless fade loop.
        Go.killAllTweensWithTarget(_downloadingTextSprite);
    }

    public void SetProgress(float progress) {
        // Out-of-range values are clamped, so 1.3 shows the full sprite, -0.2 shows none of it,
        // and 0.3 sets the clip height to 0.3.
        float clampedProgress = Mathf.Clamp(progress, 0.0f, 1.0f);
        Rect clipProgress = _downloadProgressSprite.ClipRect;
        clipProgress.height = clampedProgress;
        _downloadProgressSprite.ClipRect = clipProgress;
    }
}
