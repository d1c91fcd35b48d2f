/*
 * Shows the target picture for each round as an ImagePanel made of a frame sprite and an image
 * sprite. SetPanelSprite looks the picture up by index in _spriteNames, so that list must follow
 * the same picture order as the reels' lists. EnablePanel and DisablePanel fade both sprites
 * between full and 20% opacity over 0.5 s, and scale the image to 1.2 or back to 1.
 * DisableAllPanels sets the dim color at once, with no tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class StopToMatchCurrentImagePanel : MonoBehaviour
  {
    public List<StopToMatchCurrentImagePanel.ImagePanel> _imagePanels;
    public List<string> _spriteNames;
    private Color _disabledColor = new Color(1f, 1f, 1f, 0.2f);
    private Color _enabledColor = new Color(1f, 1f, 1f, 1f);

    private void Start()
    {
      // Starts dimmed, so no round looks active until EnablePanel runs.
      this.DisableAllPanels();
    }

    private void Update()
    {
    }

    private void AddFadeToColorTween(tk2dSprite sprite, Color color, float duration)
    {
      ColorTweenProperty tweenProperty = new ColorTweenProperty("color", color, false);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty((AbstractTweenProperty) tweenProperty);
      // Each call starts its own tween on the given sprite, and nothing runs when it completes.
      GoTween tween = new GoTween(sprite, duration, goTweenConfig, t => {});
      Go.addTween(tween);
    }

    public void EnablePanel(int panelIndex)
    {
      StopToMatchCurrentImagePanel.ImagePanel imagePanel = this._imagePanels[panelIndex];
      float duration = 0.5f;
      this.AddFadeToColorTween(imagePanel.ImageSprite, this._enabledColor, duration);
      this.AddFadeToColorTween(imagePanel.FrameSprite, this._enabledColor, duration);
      GoTweenChain goTweenChain = new GoTweenChain();
      goTweenChain.append(GoKitTweenExtensions.scaleTo(imagePanel.ImageSprite.gameObject.transform, duration, new Vector3(1.2f, 1.2f, 1f), false));
      ((AbstractGoTweenCollection) goTweenChain).play();
    }

    public void DisablePanel(int panelIndex)
    {
      StopToMatchCurrentImagePanel.ImagePanel imagePanel = this._imagePanels[panelIndex];
      float duration = 0.5f;
      this.AddFadeToColorTween(imagePanel.ImageSprite, this._disabledColor, duration);
      this.AddFadeToColorTween(imagePanel.FrameSprite, this._disabledColor, duration);
      GoTweenChain goTweenChain = new GoTweenChain();
      // Scaling back to 1 undoes the 1.2 enlargement made by EnablePanel.
      goTweenChain.append(GoKitTweenExtensions.scaleTo(imagePanel.ImageSprite.gameObject.transform, duration, new Vector3(1f, 1f, 1f), false));
      ((AbstractGoTweenCollection) goTweenChain).play();
    }

    public void DisableAllPanels()
    {
      foreach (StopToMatchCurrentImagePanel.ImagePanel current in this._imagePanels)
      {
        current.ImageSprite.color = this._disabledColor;
        current.FrameSprite.color = this._disabledColor;
      }
    }

    public void SetPanelSprite(int panelIndex, int spriteIndex)
    {
      this._imagePanels[panelIndex].ImageSprite.SetSprite(this._spriteNames[spriteIndex]);
    }

    [Serializable]
    public struct ImagePanel
    {
      public tk2dSprite FrameSprite;
      public tk2dSprite ImageSprite;
    }
  }
}
