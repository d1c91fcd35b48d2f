/*
 * Vertical machine GUI that adds an auto-spin toggle button to the base spin handling. A press on
 * AutoSpinBtn flips f_isAutoSpinInProgress through showAutoSpin or disableAutoSpin, then calls
 * onAutoSpin or onAutoSpinStopped. While the flag is set, ordinary spin presses are dropped. The
 * in-spin button updates also leave the auto-spin button alone, so it stays usable for turning
 * auto spin off.
 */
using MelriRia;
using UnityEngine;

public class MachineGUIVertical : MachineGUI
{
    public AutoSpinButton AutoSpinBtn;
	public GameObject payTableForGroundGO;

    protected bool f_isAutoSpinInProgress = false;

    protected override void Start() {
        base.Start();

        // Subscribed after base.Start, so every press on the auto-spin button goes through the
        // toggle below for this GUI's lifetime.
        AutoSpinBtn.onPress += this.onAutoSpinPressed;
    }
		
	/// <summary>
	/// Only wires onSpin to SpinPressed; the initial speed argument is not used here.
	/// </summary>
	protected override void initSpinButton (SPIN_SPEED_SETTINGS initial_speen_speed)
	{
		spinButton.onSpin += this.SpinPressed;
	}
	
    public override void SpinPressed(SPIN_SPEED_SETTINGS speed)
    {
        // Manual spins are ignored while auto spin runs.
        if (!f_isAutoSpinInProgress) {
            base.SpinPressed(speed);
        }
    }
	
    public override void setButtonsToInSpinState(bool isInSpin, MelriRia.MachineType machineType, bool enableStopSpin)
    {
        base.setButtonsToInSpinState(isInSpin, machineType, enableStopSpin);

        if (isInSpin) {
            // The auto-spin button is only greyed or restored when auto spin is off, so during
            // auto spin it stays clickable to stop it.
            if (!f_isAutoSpinInProgress) {
                Tools.disableButton(AutoSpinBtn.UIButton, "Bt_Auto_Spin_00");
            }
        }
        else {
            if (!f_isAutoSpinInProgress) {
                Tools.enableButton(AutoSpinBtn.UIButton, "Bt_Auto_Spin_01");
            }
        }
    }

    void onAutoSpinPressed() {
        // The current flag decides whether this press starts or stops auto spin.
        if (!f_isAutoSpinInProgress) {
            // turn on
            AutoSpinBtn.setButtonPressedState(true);
            showAutoSpin();

            this.onAutoSpin();
        }
        else {
            // turn off
            AutoSpinBtn.setButtonPressedState(false);
            disableAutoSpin();

            this.onAutoSpinStopped();
        }
    }

    public override void showAutoSpin() {
        f_isAutoSpinInProgress = true;
        AutoSpinBtn.SetParticleState(true);
    }

    public override void disableAutoSpin() {
        f_isAutoSpinInProgress = false;
        AutoSpinBtn.SetParticleState(false);
    }
}
