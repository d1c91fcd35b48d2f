/*
 * Shows download progress for a lobby stage and reveals a play button on success.
 * StartDownloadSequence shows the download group, zeroes the clipped progress bar and starts a
 * pulse on the downloading text. The pulse alternates between grey and white, with each tween
 * scheduling the opposite one when it completes. SetProgress updates the bar.
 * FinishDownloadSequence hides the group and kills the pulse tweens. On success it also activates
 * the play button, scales it up and plays a sound.
 */
using System;
using UnityEngine;

public class SlotBonanzaLobbyStageDownloadProgress : MonoBehaviour
{
	public GameObject _stageDownloadGroup;
	public tk2dSprite _downloadingTextSprite;
	public tk2dClippedSprite _downloadProgressSprite;
	public GameObject _stageButton;
	public GameObject endOfDownloadPlayButton;
	public AudioSource endOfDownloadSoundEffect;

	public bool showPlayButtonOnFinishDownload;

	private enum FadeDirection
	{
		FadeIn,
		FadeOut
	}

	private enum ScaleDirection
	{
		ScaleUp,
		ScaleDown
	}

	private void Awake()
	{
		// The group stays hidden until StartDownloadSequence.
		SetVisibility(false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void RunTextFadeAnimation(FadeDirection direction)
	{
		// FadeOut targets mid-grey and FadeIn targets white. Each takes 1 s, so a full pulse takes
		// 2 s.
		Color color = ((direction != FadeDirection.FadeIn) ? new Color(0.5f, 0.5f, 0.5f, 1f) : new Color(1f, 1f, 1f, 1f));
		GoTweenConfig goTweenConfig = new GoTweenConfig();
		ColorTweenProperty tweenProperty = new ColorTweenProperty("color", color);
		goTweenConfig.addTweenProperty(tweenProperty);
		goTweenConfig.setEaseType(GoEaseType.Linear);
		GoTween t = new GoTween(_downloadingTextSprite, 1f, goTweenConfig, delegate
		{
			FadeDirection direction2 = ((direction != FadeDirection.FadeIn) ? FadeDirection.FadeIn : FadeDirection.FadeOut);
			RunTextFadeAnimation(direction2);
		});
		Go.addTween(t);
	}

	private void RunButtonScaleAnimation(ScaleDirection direction)
	{
		// ScaleUp targets full size and ScaleDown targets 0.75. The tween is only added when
		// showPlayButtonOnFinishDownload is set.
		Vector3 scaleTo = ((direction != ScaleDirection.ScaleDown) ? new Vector3(1f, 1f, 1f) : new Vector3(0.75f, 0.75f, 1f));
		GoTweenConfig goTweenConfig = new GoTweenConfig();
		ScaleTweenProperty tweenProperty = new ScaleTweenProperty(scaleTo);
		goTweenConfig.addTweenProperty(tweenProperty);
		goTweenConfig.setEaseType(GoEaseType.Linear);
		if (showPlayButtonOnFinishDownload)
		{
			GoTween t = new GoTween(endOfDownloadPlayButton.transform, 0.5f, goTweenConfig, delegate
			{
			});
			Go.addTween(t);
		}
	}

	private void SetVisibility(bool show)
	{
		_stageDownloadGroup.SetActive(show);
	}

	public void StartDownloadSequence()
	{
		showPlayButtonOnFinishDownload = true;
		endOfDownloadPlayButton.SetActive(false);
		// From the default scale (1,1,1), subtracting 1 from x and y gives (0,0,1), the start size
		// that the scale-up grows from.
		if (!endOfDownloadPlayButton.transform.localScale.Equals(new Vector3(0f, 0f, 1f)))
		{
			endOfDownloadPlayButton.transform.localScale -= new Vector3(1f, 1f, 0f);
		}
		SetVisibility(true);
		SetProgress(0f);
		RunTextFadeAnimation(FadeDirection.FadeOut);
	}

	public void FinishDownloadSequence(bool downloadSucceded)
	{
		SetVisibility(false);
		if (downloadSucceded && showPlayButtonOnFinishDownload)
		{
			if (showPlayButtonOnFinishDownload)
			{
				endOfDownloadPlayButton.SetActive(true);
			}
			RunButtonScaleAnimation(ScaleDirection.ScaleUp);
			endOfDownloadSoundEffect.Play();
		}
		// Removing the tweens on the text sprite breaks the self-rescheduling pulse loop.
		Go.killAllTweensWithTarget(_downloadingTextSprite);
	}

	public void SetProgress(float progress)
	{
		// The clip width is the shown fraction of the bar; for example, 1.3 becomes 1 and -0.2
		// becomes 0.
		float w = Mathf.Clamp(progress, 0f, 1f);
		Rect clipRect = _downloadProgressSprite.ClipRect;
		clipRect.width = w;
		_downloadProgressSprite.ClipRect = clipRect;
	}
}
