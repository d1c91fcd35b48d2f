/*
 * A selectable bonus item that swaps tk2d sprites between a static face and a pressed face, and
 * between normal and golden art. A click on btn_activate is passed to onItemPressed unless the
 * item is already pressed. Disable marks it pressed and shows the pressed sprite, and Enable
 * clears that and shows the static sprite again. The owner sets the item's type and value, picks
 * the pressed art with one of the Show...Selected methods, and calls ShowWin to float the score
 * text. Once ShowGoldStatic has run, every later sprite choice uses the golden names.
 */
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class CommonMultiSelectionBonusItem : MonoBehaviour
  {
    private const string COMMON_MULTISELECTION_BONUS_ITEM_SPRITE_NORMAL_STATIC = "normal_static";
    private const string COMMON_MULTISELECTION_BONUS_ITEM_SPRITE_NORMAL_SELECTED = "normal_selected";
    private const string COMMON_MULTISELECTION_BONUS_ITEM_SPRITE_X2_SELECTED = "x2_selected";
    private const string COMMON_MULTISELECTION_BONUS_ITEM_SPRITE_END_SELECTED = "end_selected";
    private const string COMMON_MULTISELECTION_BONUS_ITEM_SPRITE_SHUFFLE_SELECTED = "shuffle_selected";
    private const string COMMON_MULTISELECTION_BONUS_ITEM_SPRITE_X2_STATIC = "gold_static";
    private const string COMMON_MULTISELECTION_GOLDEN_PREFIX = "gold_";
    public tk2dSprite s_staticSprite;
    public tk2dSprite s_pressedSprite;
    public tk2dUIItem btn_activate;
    public GameObject scoreTextObject;
    private ITextComponent scoreText;
    public GameObject o_animatorGameObject;
    public Action<CommonMultiSelectionBonusItem> onItemPressed;
    private CommonMultiSelectionBonusItem.e_CommonBonusItemType e_type;
    /// <summary>
    /// True while the item is disabled. Disable sets it, Enable clears it, and handleClick drops
    /// clicks while it is set.
    /// </summary>
    private bool f_isObjectPressed;
    private int n_scoreAmout;
    /// <summary>
    /// Only ShowGoldStatic sets this, and nothing in this class clears it, so an item stays golden
    /// from then on.
    /// </summary>
    private bool isGolden;

    private void Awake()
    {
      // Resolved in Awake so the text is ready before Start hides it.
      this.scoreText = (ITextComponent) this.scoreTextObject.GetComponent(typeof (ITextComponent));
    }

    private void Start()
    {
      this.scoreText.gameObject.SetActive(false);
      this.o_animatorGameObject.gameObject.SetActive(false);
      // The handler is attached in Start, after Awake has resolved scoreText, so a click never
      // reaches an unset field.
      this.btn_activate.OnClick += new Action (this.handleClick);
    }

    public void SetItemType(CommonMultiSelectionBonusItem.e_CommonBonusItemType type)
    {
      this.e_type = type;
    }

    public CommonMultiSelectionBonusItem.e_CommonBonusItemType GetItemType()
    {
      return this.e_type;
    }

    public void SetItemValue(int value)
    {
      this.n_scoreAmout = value;
    }

    public int GetScore()
    {
      return this.n_scoreAmout;
    }

    private void handleClick()
    {
      if (this.f_isObjectPressed)
        return;
      if (this.onItemPressed != null)
        this.onItemPressed(this);
    }

    public void ShowX2Selected()
    {
      string sprite = "x2_selected";
      // Golden items use the same name with a "gold_" prefix, here "gold_x2_selected". The other
      // Show...Selected methods build their names the same way.
      if (this.isGolden)
        sprite = "gold_" + sprite;
      this.s_pressedSprite.SetSprite(sprite);
    }

    public void AnimateChangeToGold(Action onAnimationEnd)
    {
      GoTweenChain goTweenChain = new GoTweenChain();
      // Scales the item down to zero with a BackIn ease and swaps to the golden static sprite
      // while it is invisible. The second tween then scales it back to one with BackOut, so the
      // chain takes one second in all.
      GoTween tween1 = GoKitTweenExtensions.scaleTo(this.transform, 0.5f, 0.0f, false);
      tween1.setOnCompleteHandler(x => this.ShowGoldStatic());
      tween1.easeType = GoEaseType.BackIn;
      GoTween tween2 = GoKitTweenExtensions.scaleTo(this.transform, 0.5f, 1f, false);
      tween2.easeType = GoEaseType.BackOut;
      Go.addTween(tween2);
      goTweenChain.append(tween1);
      goTweenChain.append(tween2);
      ((AbstractGoTweenCollection) goTweenChain).play();
      // onAnimationEnd may be null. When it is set, it fires once the whole chain has finished.
      goTweenChain.setOnCompleteHandler(chain =>
      {
        if (onAnimationEnd == null)
          return;
        onAnimationEnd();
      });
    }

    public void ShowShuffleSelected()
    {
      string sprite = "shuffle_selected";
      if (this.isGolden)
        sprite = "gold_" + sprite;
      this.s_pressedSprite.SetSprite(sprite);
    }

    public void ShowEndSelected()
    {
      string sprite = "end_selected";
      if (this.isGolden)
        sprite = "gold_" + sprite;
      this.s_pressedSprite.SetSprite(sprite);
    }

    public void ShowNormalSelected()
    {
      string sprite = "normal_selected";
      if (this.isGolden)
        sprite = "gold_" + sprite;
      this.s_pressedSprite.SetSprite(sprite);
    }

    public void ShowStatic()
    {
      string sprite = "normal_static";
      // The static face has a single golden sprite, so no prefix is built here.
      if (this.isGolden)
        sprite = "gold_static";
      this.s_staticSprite.SetSprite(sprite);
    }

    public void ShowGoldStatic()
    {
      this.isGolden = true;
      this.s_staticSprite.SetSprite("gold_static");
    }

    public bool isSelected()
    {
      return this.f_isObjectPressed;
    }

    public void ShowWin(bool isX2)
    {
      this.scoreText.gameObject.SetActive(true);
      // For an x2 win the stored amount is treated as already doubled. A value of 200 shows "100
      // x2!", and the normal case shows "+200".
      this.scoreText.text = !isX2 ? "+" + this.n_scoreAmout : this.n_scoreAmout / 2 + " x2!";
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
      // The text moves 100 units up from where it is, relative, over two seconds, and is hidden
      // when the move ends. Enable later moves it back.
      PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(0.0f, 100f, 0.0f), true, true);
      goTweenConfig.addTweenProperty((AbstractTweenProperty) tweenProperty);
      goTweenConfig.setEaseType(GoEaseType.Linear);
      GoTween tween = new GoTween(this.scoreText.transform, 2f, goTweenConfig, tween2 => this.scoreText.gameObject.SetActive(false));
      Go.addTween(tween);
    }

    public void Disable()
    {
      this.f_isObjectPressed = true;
      this.s_pressedSprite.gameObject.SetActive(true);
      this.s_staticSprite.gameObject.SetActive(false);
    }

    public void Enable()
    {
      // Puts the score text back at the static sprite's x and y, keeping its own z, which undoes
      // the upward move left by ShowWin.
      this.scoreText.transform.position = new Vector3(this.s_staticSprite.transform.position.x, this.s_staticSprite.transform.position.y, this.scoreText.transform.position.z);
      this.f_isObjectPressed = false;
      this.s_pressedSprite.gameObject.SetActive(false);
      this.s_staticSprite.gameObject.SetActive(true);
    }

    public void PlayAnimation()
    {
      this.o_animatorGameObject.gameObject.SetActive(true);
      tk2dSpriteAnimator component = this.o_animatorGameObject.GetComponent<tk2dSpriteAnimator>();
      component.Play();
      // The handler is assigned rather than added, so it replaces any earlier one. The animator
      // object hides itself when the clip finishes.
      component.AnimationCompleted = new System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>((anim, clip) => this.StopAnimation());
    }

    public void StopAnimation()
    {
      this.o_animatorGameObject.gameObject.SetActive(false);
    }

    public enum e_CommonBonusItemType
    {
      ITEM_SCORE,
      ITEM_X2,
      ITEM_SHUFFLE,
      ITEM_END,
    }
  }
}
