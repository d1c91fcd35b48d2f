/*
 * A SpinButton that spins at the chosen speed when its UIButton is released and writes its label
 * to headTextComponent; its auto-spin overrides are empty.
 */
using UnityEngine;

public class SpinButtonVertical : SpinButton
{
	protected override void Awake ()
	{
		base.Awake ();		
	}
	
	protected override void RegisterButtonEvents ()
	{
		UIButton.OnUp += spinPressed;
	}
	
	protected override void spinPressed()
	{		
		onSpin (getChosenSpinSpeed ());		
	}
	public override void SetButtonText (string text)	
	{
		headTextComponent.SetText (text);	
	}
	public override void ShowAutoSpin()
	{}
	
	public override void StopAutoSpin ()
	{}
}
