/*
 * Animates a tile's download overlay. StartDownloadSequence resets the progress sprite to full
 * opacity and unit scale, fades the mask in from transparent, shows the group and sets progress to
 * zero. SetProgress then widens the clipped progress sprite. FinishDownloadSequence fades both
 * sprites out while doubling the progress sprite's scale, then hides the group.
 */
using UnityEngine;

namespace MelriRia {
public class SlotMachineCasinoLobbyStageDownload : MonoBehaviour
{
	public GameObject _stageDownloadGroup;
	private float startAndEndTweenDuration = 0.3f;
	public tk2dClippedSprite _downloadProgressSprite;
	public tk2dSprite _downloadMask;


	/// <summary>
	/// Both fade tweens share one config targeting transparent white. They run at time 0 together
	/// with the scale tween inside one flow, and the group is hidden only when the whole flow ends.
	/// </summary>
	private void runExitAnimation()
	{
		Color targetColor = new Color(1, 1, 1, 0);
		GoTweenFlow flow = new GoTweenFlow();

		GoTweenConfig config = new GoTweenConfig();
		ColorTweenProperty colorProperty = new ColorTweenProperty("color", targetColor, false);
		config.addTweenProperty(colorProperty);
		config.setEaseType(GoEaseType.ExpoOut);

		GoTween progressSpriteTween =  new GoTween(_downloadProgressSprite, startAndEndTweenDuration, config, (t) =>
		{
		});

		GoTween maskTween =  new GoTween(_downloadMask, startAndEndTweenDuration, config, (t) =>
		{
		});

		flow.insert(0f, Go.to(_downloadProgressSprite.gameObject.transform, startAndEndTweenDuration, new GoTweenConfig().scale(2)));
		flow.insert(0f, progressSpriteTween);
		flow.insert(0f, maskTween);

		flow.setOnCompleteHandler((tween) => {
			SetVisibility(false);
		});

		flow.play();
	}

	private void SetVisibility(bool show)
	{
		if(_stageDownloadGroup != null)
		{
			_stageDownloadGroup.SetActive(show);
		}
	}

	public void StartDownloadSequence()
	{
		Color targetColor = new Color(1f, 1f, 1f, 1f);
		_downloadMask.color = new Color(1f, 1f, 1f, 0f);
		_downloadProgressSprite.color = new Color(1f, 1f, 1, 1);
		_downloadProgressSprite.gameObject.transform.localScale = Vector3.one;

		GoTweenConfig config = new GoTweenConfig();
		ColorTweenProperty colorProperty = new ColorTweenProperty("color", targetColor, false);
		config.addTweenProperty(colorProperty);
		config.setEaseType(GoEaseType.ExpoOut);

		// The mask fades from alpha 0, set above, to 1 over startAndEndTweenDuration with an
		// ExpoOut ease.
		GoTween tween =  new GoTween(_downloadMask, startAndEndTweenDuration, config, (t) =>
		{
		});

		Go.addTween(tween);

		SetVisibility(true);
		SetProgress(0.0f);
	}

	public void FinishDownloadSequence()
	{
		runExitAnimation();
	}



	/// <summary>
	/// Progress is clamped to 0..1 and used as the clip width, so 0.25 shows a quarter of the
	/// sprite's width. Height is forced to the full 1.
	/// </summary>
	public void SetProgress(float progress)
	{
		float clampedProgress = Mathf.Clamp(progress, 0.0f, 1.0f);
		Rect rect = _downloadProgressSprite.ClipRect;
		rect.width = clampedProgress;
		rect.height = 1;
		_downloadProgressSprite.ClipRect = rect;
	}
}

}
