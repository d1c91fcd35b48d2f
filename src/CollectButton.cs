using System;
using UnityEngine;

/// <summary>
/// The plain hourly collect button of the lobby and machine menus: it shows the collect sprite
/// while the bonus can be taken and the time left otherwise, and raises OnCollectPress on click.
/// </summary>
public class CollectButton : MonoBehaviour
{
	public tk2dUIItem button;
	public tk2dTextMesh timeText;
	public GameObject collectSprite;
	public Action OnCollectPress;

	void Awake()
	{
		button.OnClick += onClick;
	}

	void onClick()
	{
		if (OnCollectPress != null)
			OnCollectPress();
	}

	public void Display(bool canCollect, string newTimeString)
	{
		collectSprite.SetActive(canCollect);
		timeText.text = canCollect ? string.Empty : newTimeString;
	}

	public void setEnabled(bool isEnabled)
	{
		button.enabled = isEnabled;
	}
}
