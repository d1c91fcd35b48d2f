/*
 * Runs a money-counter bonus. Pressing Go hides the instructions and, after START_BONUS_DELAY,
 * starts the first try. Each try draws a random amount, counts the display up from zero while the
 * machine animation loops and the bill pile grows, then writes the amount onto the next board
 * item. The player may take the win or try again until every board item is used, and then the last
 * amount is taken automatically. Taking plays a zoom on the machine, closes the screen and passes
 * the latest amount to the callback given to StartBonus, so StartBonus must run before any take
 * completes.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses
{
   public class MoneyCountBonusController : AbstractBonus {

	   public tk2dUIItem m_TakeWinButton;
	   public tk2dUIItem m_TryAgainButton;
	   public tk2dUIItem m_GoButton;
	   public GameObject m_TakeWinDisableState;
	   public GameObject m_TryAgainDisableState;
	   public GameObject m_Instructions;
	   public GameObject m_ScoreAmountTextObject;
	   public GameObject m_DarkenPanel;
	   public GameObject m_Machine;
	   /// <summary>
	   /// Counts finished tries and indexes m_moneyCountBoardCountItems, so it runs from zero up to
	   /// numOfTries.
	   /// </summary>
	   private int m_currentTry;


	   public int MIN_WIN_AMOUNT = 250;
	   public int MAX_WIN_AMOUNT = 600;
	   public float END_BONUS_DELAY = 3.0f;
	   public float START_BONUS_DELAY = 1.0f;


	   public AudioClip m_BackgroundSound;
	   public AudioClip m_CounterdSound;
	   public AudioClip m_CountEndSound;

	   public tk2dSpriteAnimator m_countAnimation;
	   public tk2dSprite m_moneyPileSprite;

	   public MoneyCountBoardCountItem[] m_moneyCountBoardCountItems;

	   public string[] BILLS_PILE_SPRITE_NAMES;

	   private int m_scoreAmount, numOfTries; 
	   /// <summary>
	   /// The count-up tween finds this property by the string "winAmount", so renaming it breaks
	   /// the counter; each tween step also refreshes the on-screen text.
	   /// </summary>
	   public int winAmount
		{
			get { return m_currentScoreAmount; }
			set 
			{ 
				m_currentScoreAmount = value;
				m_ScoreAmountText.text = value.ToString();
			}
		}
	   private int m_currentScoreAmount;
	   private ITextComponent m_ScoreAmountText;
	   private System.Action<int> m_onBonusEnd;
       private Screen m_screen;

	   void Awake()
	   {
			m_DarkenPanel.SetActive(false);
		   m_ScoreAmountText = (ITextComponent)m_ScoreAmountTextObject.GetComponent(typeof(ITextComponent));
		   // Both buttons stay disabled until the first count finishes and
		   // PlayAmountScaleAnimation enables them.
		   setUIEnableStatus(false);
		   m_Instructions.SetActive(true);
		   m_TakeWinButton.OnClick += onTakeMoney;
		   m_TryAgainButton.OnClick += onTryAgain;
		   m_GoButton.OnClick += closeInstructions;
        m_screen = GetComponent<Screen>();
		   // One try is allowed per board item.
		   numOfTries = m_moneyCountBoardCountItems.Length;
	   }

	   public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
	   {
		m_scoreAmount = scoreAmount;
		m_onBonusEnd = onBonusEnd;
	   }

	   private void onTakeMoney()
	   {
		   setUIEnableStatus(false);
		   playTakeMoneyAnimation(); 
	   }


	   private void onTryAgain()
	   {
		   setUIEnableStatus(false);
		// Once every board item holds an amount, this does nothing and leaves both buttons
		// disabled.
		if (m_currentTry < numOfTries)
		{
			m_ScoreAmountText.text = "000";
			m_moneyPileSprite.SetSprite(BILLS_PILE_SPRITE_NAMES[0]);
			// The integer overload excludes the maximum, so with the defaults the amount is 250 to
			// 599.
			m_scoreAmount = Random.Range(MIN_WIN_AMOUNT, MAX_WIN_AMOUNT);
			playMachineAnimation(m_scoreAmount);
			if (m_currentTry > 0)
			{
				// From the second try on, the amount on the previous board item is discarded, so
				// it is struck through.
				m_moneyCountBoardCountItems[m_currentTry - 1].DrawRedLine();  
			} 
		}
	   }

       private void playTakeMoneyAnimation()
       {
        // Runs only after the zoom and the final delay. It reports m_scoreAmount, which is the
        // amount of the latest try.
        StartCoroutine(TakeMoneyCoroutine(() =>
        {
               SoundManager.sharedManager().crossInSpinSound();
            m_screen.Close();
            m_onBonusEnd(m_scoreAmount);
        }));
       }

	   /// <summary>
	   /// Larger amounts get more machine loops. For example, 320 falls below 350 and gets 2 loops,
	   /// giving a 1.4 s count-up and 1.2 s of waiting. Five loops read BILLS_PILE_SPRITE_NAMES[5],
	   /// so that array needs at least six names.
	   /// </summary>
	   private void playMachineAnimation(int amount)
	   {
		   if (amount < 300)
		   {
			   StartCoroutine(playMachineAnimationWithPile(1, PlayAmountScaleAnimation));     

		   }
		   else if (amount < 350)
		   {
			   StartCoroutine(playMachineAnimationWithPile(2, PlayAmountScaleAnimation));     
		   }
		   else if (amount < 400)
		   {
			   StartCoroutine(playMachineAnimationWithPile(3, PlayAmountScaleAnimation));     
		   }
		   else if (amount < 500)
		   {
			   StartCoroutine(playMachineAnimationWithPile(4, PlayAmountScaleAnimation));     
		   }
		   else
		   {
			   StartCoroutine(playMachineAnimationWithPile(5, PlayAmountScaleAnimation));  
		   }

	   }

	   private IEnumerator playMachineAnimationWithPile(int numOfLoops, System.Action onComplete)
	   {
		   GoTweenConfig winAmountTweenConfig = new GoTweenConfig ();
		   // The field is reset without the setter so the tween starts from zero; the text already
		   // shows "000".
		   m_currentScoreAmount = 0;
		   // Passing false makes the target absolute, so the tween ends at m_scoreAmount rather
		   // than adding it.
		   IntTweenProperty winAmount = new IntTweenProperty("winAmount", m_scoreAmount, false);
		   winAmountTweenConfig.addTweenProperty(winAmount);
		   winAmountTweenConfig.setEaseType(GoEaseType.QuadOut);
		   GoTween winAmountTween = new GoTween(this, numOfLoops * 0.7f, winAmountTweenConfig, (AbstractGoTween tween) =>
		   {
			   m_scoreAmount = m_scoreAmount;});
		   AudioSource counterSound = SoundManager.sharedManager().PlayEffectLooped(m_CounterdSound);
		   Go.addTween(winAmountTween);
		   for (int i = 0; i < numOfLoops; i++)
		   {
			   m_countAnimation.PlayFrom(0);
			   // Each loop waits 0.6 s, then swaps in the next larger pile sprite.
			   yield return new WaitForSeconds(0.6f);
			   m_moneyPileSprite.SetSprite(BILLS_PILE_SPRITE_NAMES[i + 1]);

		   }
		   SoundManager.sharedManager().StopEffectLooped(counterSound);
		   // Sets the final amount at once. The tween lasts 0.7 s per loop, so it keeps writing
		   // until it reaches the same value.
		   m_ScoreAmountText.text = m_scoreAmount.ToString();
		   onComplete();

	   }


	   private IEnumerator TakeMoneyCoroutine(System.Action onComplete)
	   {
         yield return new WaitForSeconds (0.5f);
		m_DarkenPanel.SetActive(true);
		GoTweenFlow tweenFlow = new GoTweenFlow();
		// Both tweens are inserted at time 0, so the machine scales up and moves to the local
		// origin together over one second.
		tweenFlow.insert(0, m_Machine.transform.scaleTo(1, new Vector3(1.5f, 1.5f, 1)));
		tweenFlow.insert (0, m_Machine.transform.localPositionTo (1, new Vector3 (0, 0, m_Machine.transform.position.z)));
		tweenFlow.play();
        // Three end sounds 0.25 s apart, then END_BONUS_DELAY before the callback.
        SoundManager.sharedManager().playEffect(m_CountEndSound);
        yield return new WaitForSeconds(0.25f);
        SoundManager.sharedManager().playEffect(m_CountEndSound);
        yield return new WaitForSeconds(0.25f);
        SoundManager.sharedManager().playEffect(m_CountEndSound);
        yield return new WaitForSeconds(END_BONUS_DELAY);
        onComplete();
	   }

	   private void PlayAmountScaleAnimation()
	   {
		   SoundManager.sharedManager().playEffect(m_CountEndSound);
		   // Records the amount on the current slot before advancing. With three board items, the
		   // third call makes m_currentTry 3, equal to numOfTries, which triggers the automatic
		   // take.
		   m_moneyCountBoardCountItems[m_currentTry].SetAmountText(m_scoreAmount);
		   m_currentTry++;
		   if (numOfTries != m_currentTry)
		   {
			   setUIEnableStatus(true);
			   // Pulses the slot that the next try will fill.
			   m_moneyCountBoardCountItems[m_currentTry].PlayScaleAnimation();  
		   }
		   else
		   {
               playTakeMoneyAnimation();
		   }
	   }

	   private void closeInstructions()
	   {
		m_Instructions.SetActive(false);
		// This is the only path to the first try.
		StartCoroutine(tryTakeMoney()); 
	   }

	   private IEnumerator tryTakeMoney()
	   {
		   SoundManager.sharedManager().crossInBackgroundMusic(m_BackgroundSound);
            yield return new WaitForSeconds(START_BONUS_DELAY);
		   onTryAgain();
	   }





	   private void setTakeMoneyButtonState(bool status)
	   {
		   m_TakeWinButton.enabled = status;
		   // The disabled overlay is shown whenever the button is off.
		   m_TakeWinDisableState.SetActive(!status);

	   }

	   private void setTryAgainButtonState(bool status)
	   {
		   m_TryAgainButton.enabled = status;
		   m_TryAgainDisableState.SetActive(!status);
	   }

	   private void setUIEnableStatus(bool status)
	   {
		   setTakeMoneyButtonState(status);
		   setTryAgainButtonState(status);
	   }
   }

}
