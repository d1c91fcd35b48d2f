/*
 * Level-up popup that counts a bonus amount up from 0 to its final value over 3 seconds with a
 * GoKit tween. The tween drives displayedBonusAmountProp by name, and its setter writes the
 * formatted number into bonusText on each update. Construct must run before either button can
 * close the screen. The first click while counting jumps to the final amount, and a later click
 * closes the screen and runs the callback.
 */
using MelriRia;
using UnityEngine;

namespace MelriRia
{
[RequireComponent(typeof (Screen))]
public class LevelUpScreen : AbstarctLevelUpScreen
{
    #region Serialized Fields

    public tk2dUIItem screenButton;
    public tk2dUIItem closeButton;
	public tk2dTextMesh levelText;
	public tk2dTextMesh bonusText;
	public tk2dTextMesh betUnlockedText;

	public GameObject star;
	public GameObject particleEffect;

	private GoTween bonusAmountTween;
	#endregion

	#region Private Properties

	private int displayedLevel;
	private long displayedBonusAmount;
	private bool animationCompleted;
    
	#endregion

	#region Public Properties

	public int displayedLevelProp
	{
		get { return displayedLevel; }
		set 
		{ 
			displayedLevel = value;
		}
	}

	public long displayedBonusAmountProp
	{
		get { return displayedBonusAmount; }
		set 
		{ 
			// Called by the tween on each update, so the text follows the animated value.
			bonusText.text = Tools.getNumericFormatString(value); 
			displayedBonusAmount = value;
		}
	}

	#endregion

	#region MonoBehaviour

	// Use this for initialization
	private void Start()
	{
		screen = GetComponent<Screen>();
		screenButton.OnClick += onClose;
		closeButton.OnClick += onClose;
	}

	#endregion

	#region Implementation

	private void onClose()
	{
		if(!animationCompleted)
		{
			// Completing the tween sets the final amount and runs its callback, which marks the
			// animation done, so the next click closes the screen.
			bonusAmountTween.complete();
		}
		else
		{
			if (particleEffect != null)
			{
				particleEffect.GetComponent<ParticleSystem>().Stop();
				// Moves the stopped effect outside this screen's transform hierarchy.
				particleEffect.transform.parent = null;
				
			}
			
			screen.Close(() => onCloseCallback());
		}
	}



	public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback)
	{
		this.newLevel = newLevel;
		this.bonusAmount = bonusAmount;
		
		this.onCloseCallback = onCloseCallback;
		
		displayedBonusAmount = 0;
		// One below the new level, while levelText already shows the new level.
		displayedLevel = newLevel - 1;
		levelText.text = newLevel.ToString();
		DisplayWinAnimation();

		//unlocked bet stuff
		if(LevelComponent.hasBetUnlock(newLevel))
		{
			betUnlockedText.gameObject.GetComponent<Renderer>().enabled = true;
			// The line break inside the format string splits the message over two lines.
			betUnlockedText.text = string.Format("NEW MAX BET \n{0} PER LINE",Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel)));
		}
		else
		{
			betUnlockedText.gameObject.GetComponent<Renderer>().enabled = false;
		}
	}



	private void DisplayWinAnimation()
	{
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		
		// Starts from 0, because Construct resets displayedBonusAmount just before this call.
		tweenConfig.addTweenProperty(new LongTweenProperty("displayedBonusAmountProp", bonusAmount));
		
		bonusAmountTween = new GoTween(this
		                               , 3f,
		                               tweenConfig,
		                               delegate (AbstractGoTween tween)
		                               {
			animationCompleted = true;

		});
		Go.addTween(bonusAmountTween);
	}

	#endregion
}
}
