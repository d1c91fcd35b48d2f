/*
 * Runs a bonus round in which the player keeps picking items until an end item comes up.
 * StartBonus gets an unlimited-length generator from the factory and converts its entries into
 * ItemData: numbers become score items, AGAIN becomes shuffle and X2 becomes x2. It then appends
 * an end entry, so the queue always finishes with ITEM_END. Each press takes the next entry and
 * starts a coroutine for its type. f_isProcessingItemPressed blocks further presses until that
 * coroutine clears it. The end coroutine never clears the flag and closes the screen instead. The
 * running score is tweened into a text display, but the callback receives the amount passed to
 * StartBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;

namespace MelriRia.Bonuses
{
  [RequireComponent(typeof(Screen))]
  public class MultiSelectionItemBonus : AbstractBonus
  {
    /// <summary>
    /// Time between the start of an item's shuffle animation and the moment that item is
    /// re-enabled.
    /// </summary>
    public const float k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE = 0.5f;
    public const float k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED = 0.2f;		
    
    public int minScoreValue = 25;

    public AudioClip a_background;
    public AudioClip a_item_pressed_1;
    public AudioClip a_item_pressed_2;
    public AudioClip a_item_pressed_3;
    public AudioClip a_item_score_received;
    public AudioClip a_item_shuffle_received;
    public AudioClip a_item_x2_received;
    public AudioClip a_item_end_received;
    public AudioClip a_shuffle_duration;
		
    private int finalWinAmount;
    private List<CommonMultiSelectionBonusItem> o_bonusItems;

    /// <summary>
    /// Passed to the generator together with the item count to build the result list.
    /// </summary>
    public List<int> o_possibleWinAmounts;
    private class ItemData
    {
      public CommonMultiSelectionBonusItem.e_CommonBonusItemType itemType;
      public int itemValue;
			
      public ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType type, int value)
      {
        this.itemType = type;
        this.itemValue = value;
      }
    }
		
    private Queue<ItemData> o_gameResult;
    /// <summary>
    /// Set when an x2 item is revealed and never cleared in this class. From then on, score reveals
    /// get true in ShowWin and reshuffled items show their gold sprite.
    /// </summary>
    private bool f_isX2WasDrawn = false;
    private bool f_isProcessingItemPressed = false;
		
    private Screen screen;
    public GameObject scoreTextObject;
    private ITextComponent scoreText;
    private Action<int> OnBonusEnd;
		
    private int n_score = 0;
		
    private int n_displayedScore;
    /// <summary>
    /// addToScore tweens this property by its name string through IntTweenProperty, so renaming it
    /// breaks the count-up. Each tween step runs the setter, which rewrites the text.
    /// </summary>
    public int displayedScoreProp
    {
      get { return n_displayedScore; }
      set { 
        n_displayedScore = value;
        scoreText.text = Tools.getNumericFormatString(value);
      }
    }
		
    void Start()
    {
      // The displayedScoreProp setter depends on scoreText, so no score may be tweened before
      // Start has run.
      scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));

      screen = GetComponent<Screen>();
    }

    void initGame()
    {
      o_bonusItems = GetComponentsInChildren<CommonMultiSelectionBonusItem>().ToList();
			
      foreach (CommonMultiSelectionBonusItem item in o_bonusItems)
      {
        item.gameObject.SetActive(false);
        item.onItemPressed += OnItemPressed;
      }

      SoundManager.sharedManager().crossInBackgroundMusic(a_background);
    }


    public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
    {
      finalWinAmount = scoreAmount;
			
      initGame();

      this.OnBonusEnd = onBonusEnd;
			
      // The cast to the concrete generator type is needed to reach GenerateBonusResultWithX2Item.
      UnlimitedLengthWithInventoryBonusResultsGenerator resultsGeneretor = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
      List<BonusResultEntry> results = resultsGeneretor.GenerateBonusResultWithX2Item(scoreAmount, o_possibleWinAmounts, o_bonusItems.Count);
      Queue<ItemData> resultsItemData = new Queue<ItemData>();
			
      for (int i = 0; i < results.Count; i++)
      {
        BonusResultEntry result = results[i];
        if (result.EntryType == BonusEntryType.Number)
        {
          resultsItemData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SCORE, (int)result.EntryValue));
          continue;
        }

        // Entries that are neither Number nor EnumValue are dropped, and enum values other than
        // AGAIN and X2 also enqueue nothing.
        if (result.EntryType != BonusEntryType.EnumValue)
        {
          continue;
        }
				
        if ((int)result.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
        {
          resultsItemData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SHUFFLE, 0));
        }
        else if ((int)result.EntryValue == (int)UnlimitedLengthEnum.X2)
        {
          resultsItemData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_X2, 0));
        }
      }

      // For example, results [Number 50, AGAIN, Number 100] give the queue SCORE 50, SHUFFLE,
      // SCORE 100, END.
      resultsItemData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_END, 0));
      startGameWithResult(resultsItemData);
    }
		
    private void OnItemPressed(CommonMultiSelectionBonusItem item)
    {
      if (f_isProcessingItemPressed)
      {
        return;
      }
			
      playItemPressedEffect();
			
      f_isProcessingItemPressed = true;
      // No empty-queue check is needed: END is always last and its handler never clears the busy
      // flag, so no later press reaches this Dequeue.
      ItemData itemData = o_gameResult.Dequeue();
			
      switch (itemData.itemType)
      {
      case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_END:
        StartCoroutine(processItemEndPressed(item));
        break;
      case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SCORE:
        item.SetItemValue(itemData.itemValue);
        StartCoroutine(processItemScorePressed(item));
        break;
      case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SHUFFLE:
        StartCoroutine(processItemShufflePressed(item));
        break;
      case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_X2:
        StartCoroutine(processItemX2Pressed(item));
        break;  
      }
    }

    private void playItemPressedEffect()
    {
      // A new Random is built on every press. Next(0, 3) returns 0, 1 or 2, so the default branch
      // is never taken.
      System.Random rnd = new System.Random();
      int soundIndex = rnd.Next(0, 3);
      switch (soundIndex)
      {
      case 0:
        SoundManager.sharedManager().playEffect(a_item_pressed_1);
        break;
      case 1:
        SoundManager.sharedManager().playEffect(a_item_pressed_2);
        break;
      case 2:
        SoundManager.sharedManager().playEffect(a_item_pressed_3);
        break;
      default:
        break;			
      }
    }

    private IEnumerator processItemScorePressed(CommonMultiSelectionBonusItem item)
    {
      item.ShowNormalSelected();
      item.Disable();
      // The busy flag is cleared right after the item is disabled, before the delays. The next
      // pick can therefore start while this reveal and its score tween are still running.
      onItemFinishProcessing();
      yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);

      SoundManager.sharedManager().playEffect(a_item_score_received);
      item.ShowWin(f_isX2WasDrawn);
      addToScore(item.GetScore());
      yield return new WaitForSeconds(1.0f);
    }
		
    private IEnumerator processItemEndPressed(CommonMultiSelectionBonusItem item)
    {
      item.ShowEndSelected();
      item.Disable();
      yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);

      SoundManager.sharedManager().playEffect(a_item_end_received);
      yield return new WaitForSeconds(2.0f);
      endGame();
    }
		
    private IEnumerator processItemX2Pressed(CommonMultiSelectionBonusItem item)
    {
      f_isX2WasDrawn = true;		
      item.ShowX2Selected();
      item.Disable();

      SoundManager.sharedManager().playEffect(a_item_x2_received);

      // Waiting on the nested coroutine keeps presses blocked until every unselected item has
      // turned gold and the one-second pause has passed.
      yield return StartCoroutine(changeAllItemsToX2Items());
      onItemFinishProcessing();
    }

    private IEnumerator changeAllItemsToX2Items()
    {
      yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
      foreach (CommonMultiSelectionBonusItem item in o_bonusItems)
      {
        // Items that were already picked keep their revealed look.
        if (!item.isSelected())
        {
          item.AnimateChangeToGold(null);
        }
      }
      yield return new WaitForSeconds(1.0f);
    }

    private IEnumerator processItemShufflePressed(CommonMultiSelectionBonusItem item)
    {
      item.ShowShuffleSelected();
      item.Disable();
      yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);

      SoundManager.sharedManager().playEffect(a_item_shuffle_received);
      yield return new WaitForSeconds(1.0f);

      // The shuffle is started without being awaited; shuffle itself clears the busy flag when it
      // ends.
      StartCoroutine(shuffle());
    }

    private void startGameWithResult(Queue<ItemData> bonusGameResult)
    {
      o_gameResult = bonusGameResult;
      startGame();
    }

    private void onItemFinishProcessing()
    {
      f_isProcessingItemPressed = false;
    }
    private void addToScore(int score)
    {
      // n_score holds the true total, while n_displayedScore trails it during the tween.
      n_score += score;

      // Stops any count-up still running, so two tweens never drive displayedScoreProp at once.
      // The new tween starts from the value currently shown and runs for one second.
      Go.killAllTweensWithTarget(this);
      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoInOut);
      config.addTweenProperty(new IntTweenProperty("displayedScoreProp", n_score));
      GoTween tween = new GoTween(this, 1f, config, (AbstractGoTween t) =>
      {
        // Writes the field directly rather than the property, so the final snap does not set the
        // text again.
        n_displayedScore = n_score;
      });

      Go.addTween(tween);
    }

    /// <summary>
    /// Undoes the deactivation done in initGame, so every item becomes visible and clickable
    /// together.
    /// </summary>
    private void startGame()
    {
      foreach (CommonMultiSelectionBonusItem item in o_bonusItems)
      {
        item.gameObject.SetActive(true);
        item.Enable();
      }
    }
    private void endGame()
    {
      SoundManager.sharedManager().crossInSpinSound();

      screen.Close(() =>
      {
        // finalWinAmount comes from StartBonus; the score built up from picks only affects the
        // display.
        OnBonusEnd(finalWinAmount);
      });
    }

    private IEnumerator shuffle()
    {
      SoundManager.sharedManager().playEffect(a_shuffle_duration);

      // Items start their shuffle animations 0.1 s apart. Each runs in its own coroutine, so the
      // busy flag is cleared once the last one has started, before it finishes.
      foreach (CommonMultiSelectionBonusItem item in o_bonusItems)
      {
        animateItemShuffle(item);
        yield return new WaitForSeconds(0.1f);
      }

      onItemFinishProcessing();
    }

    private void animateItemShuffle(CommonMultiSelectionBonusItem item)
    {
      StartCoroutine(animateItemShuffleRoutine(item));
    }
    IEnumerator animateItemShuffleRoutine(CommonMultiSelectionBonusItem item)
    {
      item.PlayAnimation();
      yield return new WaitForSeconds(k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE);
      item.Enable();
      // After an x2 has been drawn, reshuffled items stay gold instead of reverting.
      if (f_isX2WasDrawn)
      {
        item.ShowGoldStatic();
      }
    }
  }
}
