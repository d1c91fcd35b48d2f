/*
 * SpinButton variant that keeps the hold-to-auto-spin timing but drops all label and particle
 * handling. Awake only registers button events and sets DEFAULT speed. ShowAutoSpin and
 * StopAutoSpin just flip isAutoSpinShown, with no callbacks, particles or text changes.
 */
using UnityEngine;
using System.Collections;
using MelriRia;

public class SpinButtonBonanza : SpinButton
{
	protected override void Awake() {
        RegisterButtonEvents();
        e_spinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
    }

    /// <summary>
    /// btn_quick must be assigned here, since it is used without a null check.
    /// </summary>
    protected override void RegisterButtonEvents() {
        base.RegisterButtonEvents();
        btn_quick.OnToggle += onQuickToggle;
    }

    protected override IEnumerator AutoSpinCoroutine() {
        yield return new WaitForSeconds(HoldDownDurationForAutoSpin);

        UIButton.Exit();

        onAutoSpin();
    }

    protected override void spinPressed() {
        base.spinPressed();
    }

    public override void ShowAutoSpin() {
        isAutoSpinShown = true;
    }

    public override void StopAutoSpin() {
        isAutoSpinShown = false;
    }

    public override SPIN_SPEED_SETTINGS getChosenSpinSpeed() {
        return e_spinSpeed;
    }

    public override void updateTextualPositions() {
    }

    public override void SetButtonText(string text) {
    }
}
