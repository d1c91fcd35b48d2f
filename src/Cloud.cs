/*
 * A tappable cloud that, once pressed, switches to a "_selected" sprite variant and reports itself
 * through onCloudPress. It can also pop up a "+amount" label that drifts up and hides. The
 * wasCloudDisplayed flag is the one gate for clicks: Disable and Display set it so presses are
 * ignored, and Enable clears it. Start must run before ShowSelected, because it records the base
 * sprite name that the selected name is built from.
 */
using UnityEngine;
using System;

public class Cloud : MonoBehaviour
{
	public tk2dUIItem cloudItem;
	public tk2dSprite cloudSprite;
	public tk2dTextMesh scoreText;
	/// <summary>
	/// Called with this cloud on every accepted press, so a subscriber has to be attached before
	/// the first click.
	/// </summary>
	public Action<Cloud> onCloudPress;
	bool wasCloudDisplayed;
	string spriteStartingName;

	void Start ()
	{
		scoreText.gameObject.SetActive(false);
		cloudItem.OnClick += HandleOnClick;
		spriteStartingName = cloudSprite.CurrentSprite.name;
	}

	public void Disable()
	{
		wasCloudDisplayed = true;
	}

	public void Enable()
	{
		wasCloudDisplayed = false;
	}

	public void Display (int winAmount)
	{
		wasCloudDisplayed = true;
		ShowWin(winAmount);
	}

	public void ShowSelected(bool isSelected)
	{
		tk2dSprite spriteGameObject = cloudSprite.gameObject.GetComponent<tk2dSprite>();
		if(isSelected)
		{
			// The selected name is the base name plus a suffix, e.g. base "cloud" becomes
			// "cloud_selected"; passing false restores the recorded base name.
			spriteGameObject.SetSprite(spriteStartingName + "_selected");
		}
		else
		{
			spriteGameObject.SetSprite(spriteStartingName);
		}
	}
	
	void ShowWin(int amount)
	{
		scoreText.gameObject.SetActive(true);
		scoreText.text = "+" + amount;
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		// The move is relative and local (+100 on y) and lasts two seconds; the completion
		// callback hides the label again.
		PositionTweenProperty moveToLocationTween = new PositionTweenProperty(new Vector3(0, 100f, 0), true, true);
		tweenConfig.addTweenProperty(moveToLocationTween);
		tweenConfig.setEaseType(GoEaseType.Linear);
		GoTween moveUpAndFadeOutTween = new GoTween(scoreText.transform, 2, tweenConfig, tween =>
		{
			scoreText.gameObject.SetActive(false);
		});
		
		Go.addTween(moveUpAndFadeOutTween);
	}

	void HandleOnClick ()
	{
		if (!wasCloudDisplayed) {
			ShowSelected (true);
			onCloudPress (this);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
