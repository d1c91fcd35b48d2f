/*
 * Animates the fixed-length form of the item selection bonus, in which each result entry is a
 * score amount. init caches the score text and the AbstractBonus on the same object and resets the
 * display to zero. The start step only shows the instructions and signals at once. Each pressed
 * item flips to a sprite chosen from its amount. The running total then counts up while a floating
 * "+amount" label rises from the item. Game over moves and grows the parent of the score text,
 * then calls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia.Bonuses;

namespace MelriRia
{
  public class FixedLengthItemSelectionAnimator : MonoBehaviour, IItemSelectionAnimationComponent
  {
    public List<string> spriteNames;
    public GameObject instructions;

    public List<AudioClip> soundsPerItem;

    public GameObject scoreTextObject;
    public GameObject AddedScoreTextPrefab;

    private ITextComponent scoreText;

    private int n_displayedScore;
    public int displayedScoreProp
    {
      get { return n_displayedScore; }
      set { 
        n_displayedScore = value;
        scoreText.text = Tools.getNumericFormatString(value);
      }
    }

    private AbstractBonus bonus;
    private int currentScore;

    public float ITEM_SCALE_TWEEN_DURATION;
    public float MAX_SCALE_FOR_WIN_UI;
    public float SCORE_RAISING_DURATION;
    public float DELAY_BEFORE_WIN_ANIMATION;
    public float DELAY_AFTER_WIN_ANIMATION;

    public AudioClip itemClickSound;
    public AudioClip bonusEndSound;
    public void init()
    {
      scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
      bonus = (AbstractBonus)GetComponent(typeof(AbstractBonus));
      List<ItemSelectionBonusItem> bonusItems = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
      displayedScoreProp = 0;
      foreach (ItemSelectionBonusItem item in bonusItems)
      {
        item.gameObject.SetActive(true);
      }
    }

    public void PlayGameStartAnimation(Action onComplete)
    {
      instructions.SetActive(true);
        if (onComplete != null)
        {
          onComplete.Invoke();
        }
    }

    public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
    {
      SoundManager.sharedManager().playEffect(itemClickSound);
      item.button.enabled = false;
      int additionalScore = (int)result.EntryValue;
      // The sprite index is the base-2 log of the amount divided by LOWEST_BONUS_DENOMINATOR. For
      // example, 40 with a denominator of 10 gives 4, so index 2. The int cast truncates, so a
      // ratio of 3 (log about 1.58) gives index 1.
      int resultItemNumber = (int)Mathf.Log((float)(additionalScore / bonus.LOWEST_BONUS_DENOMINATOR), 2);
      // currentScore is a running total across presses, and each count-up targets the total after
      // this press.
      currentScore += additionalScore;

      GoTweenChain switchSpriteChain = new GoTweenChain();

      GoTween scaleDown = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0, 0, 1));
      scaleDown.setOnCompleteHandler(tween =>
                                     {
        // The sprite swap happens when the item has shrunk to zero, so the change is hidden.
        item.sprite.SetSprite(spriteNames[resultItemNumber]);
      });
      scaleDown.easeType = GoEaseType.BackIn;
      switchSpriteChain.append(scaleDown);
      GoTween raise = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1,1,1));
      raise.easeType = GoEaseType.BackOut;
      raise.setOnCompleteHandler(tween =>
      {
      });
      switchSpriteChain.append(raise);
      
      GoTweenFlow scoreCounterTween = new GoTweenFlow();

      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoInOut);
      config.addTweenProperty(new IntTweenProperty("displayedScoreProp", currentScore));
      GoTween tween = new GoTween(this, SCORE_RAISING_DURATION, config, (AbstractGoTween t) =>
                                                                        {
      });
      scoreCounterTween.insert(0, tween);

      // onComplete is called as the count-up begins, so the bonus can take the next press while
      // the score is still rising.
      scoreCounterTween.setOnBeginHandler(t =>
      {
        if (onComplete != null)
        {
          onComplete.Invoke();
        }
        SoundManager.sharedManager().playEffect(soundsPerItem[resultItemNumber]);
        // A new label is instantiated for each press and parented to the item. It rises 100 units
        // in local space over SCORE_RAISING_DURATION and is then deactivated.
        ITextComponent scoreForItem = (ITextComponent)Instantiate(AddedScoreTextPrefab).GetComponent(typeof(ITextComponent));
        scoreForItem.gameObject.transform.parent = item.gameObject.transform;
        scoreForItem.gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
        scoreForItem.text = string.Format("+{0}", additionalScore);
        GoTween scoreTween = scoreForItem.gameObject.transform.localPositionTo(SCORE_RAISING_DURATION, new Vector3(0f, 100f, -1f));
        scoreTween.setOnCompleteHandler(score_tween => 
                                        {
          scoreForItem.gameObject.SetActive(false);
        });
        Go.addTween(scoreTween);
      });

      switchSpriteChain.append(scoreCounterTween);
      switchSpriteChain.play();
    }

    public void playGameOverAnimation(Action onComplete)
    {
      GameObject maxWinSign = scoreTextObject.transform.parent.gameObject;
      GoTweenFlow scoreTween = new GoTweenFlow();
      // The sign starts growing at 1.05 s into the flow, just after the one-second move to local x
      // and y zero has ended.
      scoreTween.insert(1.05f, maxWinSign.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));
      // The target z is taken from the sign's world position but applied as a local position.
      GoTween moveTween = maxWinSign.transform.localPositionTo(1.0f, new Vector3(0f, 0f, maxWinSign.transform.position.z));
      scoreTween.insert(0, moveTween);
      scoreTween.setOnBeginHandler(t =>
                                   {
        // Fades the secondary background music before the end sound plays.
        SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
        SoundManager.sharedManager().playEffect(bonusEndSound);
      });
      GoTweenChain tweenChain = new GoTweenChain();
      tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
      tweenChain.append(scoreTween);
      tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
      tweenChain.setOnCompleteHandler(tween => 
                                      {
        // The chain is destroyed before the callback, which in ItemSelectionBonus closes the
        // screen.
        tweenChain.destroy();
        if (onComplete != null)
        {
          onComplete();
        }
      });
      tweenChain.play();
    }
  }
}
