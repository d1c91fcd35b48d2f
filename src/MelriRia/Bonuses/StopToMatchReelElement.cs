/*
 * Animates one horizontal reel as a strip of sprite instances under _scrollableAreaContent.
 * StartScrolling begins a chain of tweens. Each step adds a random sprite one width past the last
 * one, slides the content back by one width, destroys the oldest sprite, and repeats while
 * _runScrollLoop is set. Stop or StopWithDelay clears that flag, and the step in progress still
 * finishes. OnScrollLoopCompletion then adds the result sprite set by SetResultSpriteIndex, eases
 * it into view and calls the stored callback with this reel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class StopToMatchReelElement : MonoBehaviour
  {
    private List<tk2dSprite> _addedSprites = new List<tk2dSprite>();
    public GameObject _scrollableAreaContent;
    public GameObject _imagePartPrefab;
    public StopToMatchReelElement.ScrollDirection _scrollDirection = StopToMatchReelElement.ScrollDirection.Right;
    public float _itemScrollTime = 0.3f;
    public List<string> _spriteNames;
    private string _lastRandomizedSpriteName = string.Empty;
    private bool _runScrollLoop = true;
    /// <summary>
    /// This is +1 for Right and -1 for Left. New sprites are placed along this sign, and the
    /// content slides against it.
    /// </summary>
    private float _directionFactor;
    private string _resultSpriteName;
    private Action<StopToMatchReelElement> _onScrollCompletion;

    public int Index { get; set; }

    private void Start()
    {
      this._directionFactor = this._scrollDirection == StopToMatchReelElement.ScrollDirection.Right ? 1f : -1f;
      this.AddSpriteToScrollArea(this.GetRandomSpriteName());
      // Until SetResultSpriteIndex is called, a stop lands on the first sprite name.
      this._resultSpriteName = this._spriteNames[0];
    }

    public void SetResultSpriteIndex(int spriteIndex)
    {
      this._resultSpriteName = this._spriteNames[spriteIndex];
    }

    private tk2dSprite GetLastAddedSprite()
    {
      return this._addedSprites[this._addedSprites.Count - 1];
    }

    private tk2dSprite AddSpriteToScrollArea(string spriteName)
    {
      GameObject gameObject = Instantiate<GameObject>(this._imagePartPrefab);
      tk2dSprite component1 = gameObject.GetComponent<tk2dSprite>();
      component1.SetSprite(spriteName);
      gameObject.transform.parent = this._scrollableAreaContent.transform;
      float num = 0.0f;
      if (this._addedSprites.Count > 0)
      {
        tk2dSprite lastAddedSprite = this.GetLastAddedSprite();
        // The next x is the last sprite's x plus its width times the direction. For Right with
        // 100-wide sprites, a sprite at x 0 puts the new one at 100.
        num = lastAddedSprite.transform.localPosition.x + lastAddedSprite.GetBounds().size.x * this._directionFactor;
      }
      gameObject.transform.localPosition = new Vector3(num, 0.0f, -0.1f);
      this._addedSprites.Add(component1);
      return component1;
    }

    private string GetRandomSpriteName()
    {
      string str;
      // Rerolls until the name differs from the previous pick, so neighbouring sprites never
      // repeat; it needs at least two names to finish.
      do
      {
        str = this._spriteNames[UnityEngine.Random.Range(0, this._spriteNames.Count)];
      }
      while (str == this._lastRandomizedSpriteName);
      this._lastRandomizedSpriteName = str;
      return str;
    }

    private void ScrollItemTween()
    {
      tk2dSprite component = this.AddSpriteToScrollArea(this.GetRandomSpriteName());
      // A relative move of one sprite width against the direction, for example -100 on x for
      // Right, brings the new sprite into the spot the previous one held.
      PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(-this._directionFactor * component.GetBounds().size.x, 0.0f, 0.0f), true, true);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty((AbstractTweenProperty) tweenProperty);
      GoTween tween = new GoTween(this._scrollableAreaContent.transform, this._itemScrollTime, goTweenConfig, t =>
      {
        // Removing the oldest sprite after each step keeps the strip from growing while the loop
        // runs.
        UnityEngine.Object.Destroy(this._addedSprites[0].gameObject);
        this._addedSprites.RemoveAt(0);
        if (this._runScrollLoop)
          this.ScrollItemTween();
        else
          this.OnScrollLoopCompletion();
      });
      Go.addTween(tween);
    }

    private void Update()
    {
    }

    public void Stop(Action<StopToMatchReelElement> OnScrollCompletion)
    {
      // Stopping is not immediate, because the flag is only read when the current step's tween
      // completes.
      this._runScrollLoop = false;
      this._onScrollCompletion = OnScrollCompletion;
    }

    public void StopWithDelay(float delay, Action<StopToMatchReelElement> OnScrollCompletion)
    {
      this._onScrollCompletion = OnScrollCompletion;
      this.StartCoroutine(this.StopWithDelayCoroutine(delay));
    }

    private IEnumerator StopWithDelayCoroutine(float delay)
    {
      yield return new WaitForSeconds(delay);
      this._runScrollLoop = false;
    }

    private void OnScrollLoopCompletion()
    {
      // The same one-width move as a scroll step, but it uses the result sprite and an ExpoOut
      // ease, so the reel slows down onto it.
      tk2dSprite component = this.AddSpriteToScrollArea(this._resultSpriteName);
      PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(-this._directionFactor * component.GetBounds().size.x, 0.0f, 0.0f), true, true);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.easeType = GoEaseType.ExpoOut;
      goTweenConfig.addTweenProperty((AbstractTweenProperty) tweenProperty);
      GoTween tween = new GoTween(this._scrollableAreaContent.transform, this._itemScrollTime, goTweenConfig, t =>
      {
        if (this._onScrollCompletion == null)
          return;
        this._onScrollCompletion(this);
      });
      Go.addTween(tween);
    }

    public void StartScrolling()
    {
      this._runScrollLoop = true;
      this.ScrollItemTween();
    }

    public enum ScrollDirection
    {
      Left,
      Right,
    }
  }
}
