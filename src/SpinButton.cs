/*
 * Spin button that fires onSpin on a click and onAutoSpin when held for
 * HoldDownDurationForAutoSpin seconds, plus a quick-speed toggle that reports through
 * spinSpeedChanged. Pressing down starts AutoSpinCoroutine unless auto spin is already shown, and
 * releasing stops it, so only a hold that outlasts the delay reaches onAutoSpin. ShowAutoSpin,
 * StopAutoSpin and SetButtonText switch the head label between SPIN and STOP. They also move it
 * between two positions that setDefaultTextPositions records. Each label can be a LocalisedText or
 * a LocalisedITextComponent, chosen in Awake.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MelriRia;

public class SpinButton : MonoBehaviour
{
	public LocalisedText headText;
	public LocalisedText autoSpinText;
	
	public LocalisedITextComponent headITextComponent;
	public LocalisedITextComponent autoSpinITextComponent;
	
    public tk2dUIItem UIButton;
    public ParticleSystem AutoSpinParticles;
    /// <summary>
    /// Seconds the button must stay down before a hold counts as an auto-spin request.
    /// </summary>
    protected float HoldDownDurationForAutoSpin = 1f;

    public Action onAutoSpin;
    public Action stopAutoSpin;
    public Action<SPIN_SPEED_SETTINGS> onSpin;
    public Action<SPIN_SPEED_SETTINGS> spinSpeedChanged;

    public Action onShowAutoSpin;
    public Action onStopAutoSpin;

    protected IEnumerator autoSpinCoroutine;
    protected bool isAutoSpinShown;

    Vector3 SpinTextPosition;
    Vector3 StopTextPosition;

    bool isTextPositionsUpdated;


    public SPIN_SPEED_SETTINGS e_spinSpeed;
    public tk2dUIToggleButton btn_quick;
	/// <summary>
	/// Added to the button's world y to place the STOP label; x and z come from the SPIN position.
	/// </summary>
	public float stopTextYOffset;
	
	//-------------------------------------------------------------------------
	protected ILocalisedText headTextComponent;
	private ILocalisedText autoSpinTextComponent;
	
	//-------------------------------------------------------------------------
	protected virtual void Awake()
	{
		// The LocalisedText field wins when assigned; otherwise the ITextComponent variant is
		// used.
		headTextComponent = (headText == null) ? headITextComponent : (ILocalisedText)headText;
		autoSpinTextComponent = (autoSpinText == null) ? autoSpinITextComponent : (ILocalisedText)autoSpinText;
		
		RegisterButtonEvents();
	}
    public virtual void onSpinPressedOutsideThisButton() {
        
    }
    public void Init(SPIN_SPEED_SETTINGS spin_speed) {
        e_spinSpeed = spin_speed;
        if (btn_quick != null)
		{
			// Syncs the toggle's visual state to the stored speed.
			btn_quick.IsOn = e_spinSpeed == SPIN_SPEED_SETTINGS.QUICK;
		}
    }
    protected virtual void RegisterButtonEvents()  {
        UIButton.OnDown += onSpinDown;
        UIButton.OnClick += spinPressed;
        UIButton.OnUp += onSpinUp;

        if (btn_quick != null)
        {
            btn_quick.OnToggle += onQuickToggle;
        }
    }

    void Start() {
        setDefaultTextPositions();
    }

    int updateCount = 0;

    void Update() {
        if (updateCount < 5) {
            updateCount++;
        }
    }

    protected virtual void spinPressed() {
        if (!isTextPositionsUpdated) {
            updateTextualPositions ();
        }

        // onSpin is invoked without a null check, so a listener must be attached before the first
        // click.
        onSpin(e_spinSpeed);
    }

    public virtual void ShowAutoSpin()  {
        if (onShowAutoSpin != null) {
            onShowAutoSpin();
        }

        if (!isTextPositionsUpdated) {
            updateTextualPositions ();
        }

        isAutoSpinShown = true;
        headTextComponent.gameObject.transform.position = SpinTextPosition;
        autoSpinTextComponent.SetText(string.Empty);
        headTextComponent.transform.position = StopTextPosition;
        headTextComponent.SetText("STOP");
        AutoSpinParticles.Play();

    }

    public virtual void StopAutoSpin()  {
        if (onStopAutoSpin != null) {
            onStopAutoSpin ();
        }
        
        isAutoSpinShown = false;
        AutoSpinParticles.Stop();
        headTextComponent.gameObject.transform.position = SpinTextPosition;
        autoSpinTextComponent.SetText("Hold For Auto");
        headTextComponent.SetText("SPIN");



    }

    protected virtual IEnumerator AutoSpinCoroutine() {
        yield return new WaitForSeconds(HoldDownDurationForAutoSpin);

        // Reached only if onSpinUp has not stopped the coroutine first.
        UIButton.Exit();


        onAutoSpin();

    }

    protected virtual void onSpinUp() {
        StopCoroutine(autoSpinCoroutine);
    }

    void onSpinDown() {
        if (!isAutoSpinShown) {
            autoSpinCoroutine = AutoSpinCoroutine();
            StartCoroutine(autoSpinCoroutine);
        }
    }

    public virtual void updateTextualPositions() {
        if (!isTextPositionsUpdated)
        {
            setDefaultTextPositions();
            isTextPositionsUpdated = true;
        }
    }
    public virtual void SetButtonText(string text) {
        headTextComponent.SetText(text);
        // Only the exact strings STOP and SPIN move the label; any other text just replaces the
        // head label.
        switch (text) {
        case "STOP":
			if(!isAutoSpinShown)
			{
				autoSpinTextComponent.SetText(string.Empty);
			}
			else
			{
				autoSpinTextComponent.SetText(string.Empty);
			}
			
			headTextComponent.transform.position = StopTextPosition;
			break;
            
        case "SPIN":
			autoSpinTextComponent.SetText("Hold For Auto");
			headTextComponent.gameObject.transform.position = SpinTextPosition;
			break;
		default:
			break;
        }
    }

    void setDefaultTextPositions() {
		
		// Resolves the head label again when Awake has not set it, as in a subclass whose Awake
		// skips the base.
		if (headTextComponent == null)
		{
			headTextComponent = (headText == null) ? headITextComponent : (ILocalisedText)headText;
		}
		
		SpinTextPosition = headTextComponent.gameObject.transform.position;
		
		// For example, SpinTextPosition (1, 2, 0), button y 2.5 and stopTextYOffset -0.3 give
		// StopTextPosition (1, 2.2, 0).
		StopTextPosition = new Vector3(SpinTextPosition.x, UIButton.gameObject.transform.position.y + stopTextYOffset, SpinTextPosition.z);
		isTextPositionsUpdated = true;
		
    }

    public virtual SPIN_SPEED_SETTINGS getChosenSpinSpeed() {
        return e_spinSpeed;
    }

    protected void onQuickToggle(tk2dUIToggleButton btn) {
        // The toggle's IsOn picks QUICK or DEFAULT; listeners are told only when spinSpeedChanged
        // is set.
        if (btn_quick.IsOn)
        {
            e_spinSpeed = SPIN_SPEED_SETTINGS.QUICK;
        }
        else {
            e_spinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
        }

        if (spinSpeedChanged != null) {
            spinSpeedChanged(e_spinSpeed);
        }
    }

	public virtual void disableButton()	{
		Tools.disableButton(UIButton, "Bt_spin00");
	}

	public virtual void enableButton() {
		Tools.enableButton(UIButton, "Bt_spin01");
    }
}
