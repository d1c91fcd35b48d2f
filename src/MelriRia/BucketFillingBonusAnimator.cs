/*
 * Animates the bucket-filling form of the item selection bonus. init reactivates the items but
 * leaves them disabled until the player dismisses the instructions panel; that enables them and
 * signals the start. For each result, the entry value selects a bucket index. The item shrinks,
 * swaps to that bucket's sprite, grows back, then flies into the bucket, which pulses. onComplete
 * fires as the flight begins, so the bonus can accept the next press meanwhile. Game over reads
 * the winning bucket and the score from the ItemSelectionBonus on the same object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia.Bonuses;

namespace MelriRia
{
  public class BucketFillingBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent
  {
    /// <summary>
    /// buckets, spriteNames and soundsPerItem are all indexed by the same bucket number from the
    /// result entry. They need matching order and an entry for every value the generator can
    /// produce.
    /// </summary>
    public List<ItemSelectionBucket> buckets;
    public List<string> spriteNames;
    public GameObject instructions;

    public List<AudioClip> soundsPerItem = new List<AudioClip>();

    public GameObject scoreTextObject;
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

    public float INSTRUCTIONS_SCALE_DURATION;
    public float ITEM_SCALE_TWEEN_DURATION;
    public float ITEM_SHOOTING_DURATION;
    public float MAX_SCALE_FOR_WIN_UI;
    public float SCORE_RAISING_DURATION;
    public float DELAY_BEFORE_WIN_ANIMATION;
    public float DELAY_AFTER_WIN_ANIMATION;

    public AudioClip shootingSound;
    public AudioClip itemClickSound;
    public AudioClip bonusEndSound;
    public void init()
    {
      scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));

      List<ItemSelectionBonusItem> bonusItems = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
      foreach (ItemSelectionBonusItem item in bonusItems)
      {
        item.gameObject.SetActive(true);
        item.enabled = false;
      }
    }

    public void PlayGameStartAnimation(Action onComplete)
    {
      instructions.SetActive(true);
      // The first tk2dUIItem under the instructions object acts as the dismiss button. Each call
      // adds another click handler.
      tk2dUIItem button = instructions.GetComponentsInChildren<tk2dUIItem>()[0];
      button.OnClick += () =>
      {
        // Shrinks the panel to zero on x and y before hiding it.
        GoTween hideInstructions = instructions.transform.scaleTo(INSTRUCTIONS_SCALE_DURATION, new Vector3(0,0,1f));
           
        hideInstructions.setOnCompleteHandler(tween =>
                                              {
          instructions.SetActive(false);
          List<ItemSelectionBonusItem> bonusItems = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
          foreach (ItemSelectionBonusItem item in bonusItems)
          {
            // Items stay disabled until this point, so nothing can be picked while the
            // instructions are showing.
            item.enabled = true;
          }
          if (onComplete != null)
          {
            onComplete.Invoke();
          }
        });
        Go.addTween(hideInstructions);
      };
    }

    public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
    {
      // Disabling the button keeps an item from being picked a second time while it animates.
      item.button.enabled = false;
      int bucketNumber = (int)result.EntryValue;

      SoundManager.sharedManager().playEffect(itemClickSound);

      GoTweenChain scaleDownRaise = new GoTweenChain();

      GoTween scaleDown = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0, 0, 1));
      scaleDown.setOnCompleteHandler(tween => 
                                     {
        // The sprite swap happens when the item has shrunk to nothing, so the change is hidden.
        item.sprite.SetSprite(spriteNames[bucketNumber]);
      });
      scaleDown.easeType = GoEaseType.BackIn;
      scaleDownRaise.append(scaleDown);
      GoTween raise = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1,1,1));
      raise.easeType = GoEaseType.BackOut;
      scaleDownRaise.append(raise);
      
      GoTweenFlow shootInFlow = new GoTweenFlow();
      // onComplete runs when the flight begins, not when the whole chain ends. In
      // ItemSelectionBonus this clears the busy flag or triggers endGame while the item is still
      // in the air.
      shootInFlow.setOnBeginHandler(tween =>
      {
        SoundManager.sharedManager().playEffect(shootingSound);
        if (onComplete != null)
        {
          onComplete.Invoke();
        }
      });
      GoTween move = item.gameObject.transform.positionTo(ITEM_SHOOTING_DURATION, buckets[bucketNumber].gameObject.transform.position + new Vector3(0f, 0f, -0.5f));
      move.easeType = GoEaseType.BackIn;
      // The move and the shrink to 0.5 are both inserted at time 0, so they run side by side over
      // ITEM_SHOOTING_DURATION.
      shootInFlow.insert(0f, move);
      GoTween shrink = item.gameObject.transform.scaleTo(ITEM_SHOOTING_DURATION, 0.5f);
      shrink.easeType = GoEaseType.BackIn;
      shootInFlow.insert(0f, shrink);
      shootInFlow.setOnCompleteHandler(tween =>
                                                      {
        item.gameObject.SetActive(false);
        // Only after landing is the item hidden and counted into its bucket, with that bucket's
        // own sound.
        buckets[bucketNumber].addItemToBucket();
        SoundManager.sharedManager().playEffect(soundsPerItem[bucketNumber]);
      });
     

      // The bucket squeezes to 0.4 and springs back to 1. These tweens are appended after the
      // flight, so the pulse follows the landing.
      GoTween scaleInBucket = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f);
      scaleInBucket.easeType = GoEaseType.BackIn;
      
      GoTween scaleoutBucket = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 1f);
      scaleoutBucket.easeType = GoEaseType.BackOut;
      

      scaleDownRaise.append(shootInFlow);
      scaleDownRaise.setOnCompleteHandler(tween =>
                                          {
      });
      scaleDownRaise.append(scaleInBucket);
      scaleDownRaise.append(scaleoutBucket);

      scaleDownRaise.play();
    }
    
    public void playGameOverAnimation(Action onComplete)
    {
      // The win sign is the parent of the score text. It starts at zero scale and grows during the
      // final flow.
      GameObject maxWinSign = scoreTextObject.transform.parent.gameObject;
      maxWinSign.transform.localScale = new Vector3(0f, 0f, 1f);
      maxWinSign.SetActive(true);
      ItemSelectionBonus itemSelection = GetComponent<ItemSelectionBonus>();
      // The last result entry decides which bucket is highlighted.
      int winningBucket = (int)itemSelection.resultsAsList[itemSelection.resultsAsList.Count - 1].EntryValue;
      
      // setIterations(-1) makes this chain repeat indefinitely. The completion handler below
      // destroys it for that reason.
      GoTweenChain scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

      int scoreCaptured = GetComponent<ItemSelectionBonus>().resultScore;
      GoTweenFlow scoreTween = new GoTweenFlow();
      // The pulse tweens are appended and started only once scoreTween begins, which is after
      // DELAY_BEFORE_WIN_ANIMATION.
      scoreTween.setOnBeginHandler(tween => 
                                   {
        SoundManager.sharedManager().playEffect(bonusEndSound);
        scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.25f));
        scaleForever.append(buckets[winningBucket].transform.scaleTo(0.8f, 0.75f));
        scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1f));
        scaleForever.play();
      });
      scoreTween.insert(0, maxWinSign.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));
				
      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoOut);
      // Counts the display up to resultScore, which StartBonus set to the amount it received.
      config.addTweenProperty(new IntTweenProperty("displayedScoreProp", scoreCaptured));
      GoTween tweenScoreUI = new GoTween(this, SCORE_RAISING_DURATION, config, (AbstractGoTween t) =>
                                                                              {
      });		
      // The sign's growth and the score count both start at time 0 of the flow, so they play
      // together.
      scoreTween.insert(0, tweenScoreUI);

      GoTweenChain tweenChain = new GoTweenChain();
      tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
      tweenChain.append(scoreTween);
      tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
      tweenChain.setOnCompleteHandler(tween => 
                                      {
        tweenChain.destroy();
        // Destroying the looping pulse here stops it before control returns to the bonus.
        scaleForever.destroy();
        if (onComplete != null)
        {
          onComplete();
        }
      });
      tweenChain.play();
    }
  }
}
