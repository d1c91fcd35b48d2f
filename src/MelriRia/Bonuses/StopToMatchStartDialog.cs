/*
 * A start dialog whose Go button shrinks the popup and fades the background, then hides the dialog
 * and raises OnClose; StopToMatchBonus uses OnClose to begin the first round.
 */
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class StopToMatchStartDialog : MonoBehaviour
  {
    public tk2dUIItem _goButtonItem;
    public SpriteRenderer _backgroundSprite;
    public GameObject _popup;
    public Action OnClose;

    private void Start()
    {
      this._goButtonItem.OnClick += new Action (this.HandleGoButtonPress);
    }

    private void Update()
    {
    }

    private void HandleGoButtonPress()
    {
      ((Behaviour) this._goButtonItem).enabled = false;
      this.AddDialogScaleDownTween(0.3f);
      this.AddBackgroundFadeOutTween(0.3f, () =>
      {
        // The dialog is hidden before OnClose runs, and only once the background has faded out.
        this.gameObject.SetActive(false);
        if (this.OnClose == null)
          return;
        this.OnClose();
      });
    }

    private void AddBackgroundFadeOutTween(float duration, Action onComplete)
    {
      ColorTweenProperty tweenProperty = new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0.0f), false);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty((AbstractTweenProperty) tweenProperty);
      GoTween tween = new GoTween(this._backgroundSprite, duration, goTweenConfig, t =>
      {
        if (onComplete == null)
          return;
        onComplete();
      });
      Go.addTween(tween);
    }

    private void AddDialogScaleDownTween(float duration)
    {
      GoTweenFlow goTweenFlow = new GoTweenFlow();
      // The flow places tweens by start time. The popup grows to 1.05 from 0 to 0.1 s, then
      // shrinks to zero from 0.1 to 0.2 s, all within the 0.3 s background fade that decides when
      // the dialog closes.
      goTweenFlow.insert(0.0f, GoKitTweenExtensions.scaleTo(this._popup.transform, 0.1f, new Vector3(1.05f, 1.05f, 1f), false));
      goTweenFlow.insert(0.1f, GoKitTweenExtensions.scaleTo(this._popup.transform, 0.1f, new Vector3(0.0f, 0.0f, 0.0f), false));
      ((AbstractGoTweenCollection) goTweenFlow).play();
    }
  }
}
