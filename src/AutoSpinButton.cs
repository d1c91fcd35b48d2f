using System;
using UnityEngine;
using MelriRia;

/// <summary>
/// Toggle button for auto-spin: each click raises onPress; the owner sets its pressed look and
/// its particles.
/// </summary>
public class AutoSpinButton : MonoBehaviour
{
	public tk2dUIItem UIButton;
	public ParticleSystem AutoSpinParticles;
	public string pressedSpriteName = "Bt_Auto_Spin_02";
	public string releasedSpriteName = "Bt_Auto_Spin_01";

	public Action onPress;

	void Awake()
	{
		UIButton.OnClick += onClick;
	}

	void onClick()
	{
		if (onPress != null)
			onPress();
	}

	public void setButtonPressedState(bool isPressed)
	{
		Tools.replaceSprite(UIButton, isPressed ? pressedSpriteName : releasedSpriteName);
	}

	public void SetParticleState(bool isOn)
	{
		if (isOn)
			AutoSpinParticles.Play();
		else
			AutoSpinParticles.Stop();
	}
}
