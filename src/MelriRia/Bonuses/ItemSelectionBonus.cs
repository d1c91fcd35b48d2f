/*
 * Runs a pick-an-item bonus round. StartBonus finds a result generator and an animation component
 * on the same object, gets the whole result list at once and queues it. Each item press takes the
 * next result off the queue and hands it, with the pressed item, to the animator. A press is
 * ignored while one is still being animated or once the queue is empty. After the last result
 * finishes animating, the game-over animation plays, the screen closes, and the callback receives
 * the amount passed to StartBonus.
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
  public class ItemSelectionBonus : AbstractBonus
  {
    public AudioClip a_background;
    public IResultGeneretorComponent resultGenrator;
    /// <summary>
    /// BucketFillingBonusAnimator reads the last entry of this list to pick its winning bucket, so
    /// it must stay set after the queue is drained.
    /// </summary>
    public List<BonusResultEntry> resultsAsList {get; private set;}
    private Queue<BonusResultEntry> o_gameResult;
    private IItemSelectionAnimationComponent animator;
    private List<ItemSelectionBonusItem> bonusItems;
    private bool f_isProcessingItemPressed = false;

    private Screen screen;

    private Action<int> OnBonusEnd;

    private int n_score = 0;

    public int resultScore
    {
      get { return n_score; }
      private set { n_score = value;}
    }
    int finalWinAmount;
    void Start()
    {
      screen = GetComponent<Screen>();
    }

    void initGame()
    {
      bonusItems = GetComponentsInChildren<ItemSelectionBonusItem>().ToList();

      foreach (ItemSelectionBonusItem item in bonusItems)
      {
        item.gameObject.SetActive(false);
        item.onItemPressed += OnItemPressed;
      }

      SoundManager.sharedManager().crossInBackgroundMusic(a_background);
    }

    public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
    {
      finalWinAmount = scoreAmount;
      resultScore = scoreAmount;
      resultGenrator = (IResultGeneretorComponent)GetComponent(typeof(IResultGeneretorComponent));
      animator = (IItemSelectionAnimationComponent)GetComponent(typeof(IItemSelectionAnimationComponent));
      // initGame deactivates every child item, so animator.init must run after it; the animators
      // shown here reactivate the items in init.
      initGame();
      animator.init();
      OnBonusEnd = onBonusEnd;
      resultsAsList = resultGenrator.generate(scoreAmount);
      o_gameResult = new Queue<BonusResultEntry>(resultsAsList);

      startGame();
    }

    private void OnItemPressed(ItemSelectionBonusItem item)
    {
      if (f_isProcessingItemPressed || o_gameResult.Count == 0)
      {
        return;
      }

      f_isProcessingItemPressed = true;
      animator.animateAction(o_gameResult.Dequeue(), item, () => 
      {
        if (o_gameResult.Count == 0)
        {
          endGame();
        }
        // The flag is cleared only after endGame has been called, and the queue is already empty
        // by then, so presses during the game-over animation are still ignored.
        f_isProcessingItemPressed = false;
      });
    }

    private void startGame()
    {
      animator.PlayGameStartAnimation(() => 
      {
      });
    }
    private void endGame()
    {
      animator.playGameOverAnimation(() =>
      {
        SoundManager.sharedManager().crossInSpinSound();
        screen.Close(() =>
        {
          OnBonusEnd(finalWinAmount);
        });
      });
    }
  }
}
