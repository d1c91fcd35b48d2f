/*
 * Makes a button sprite blink forever. Start builds a looping tween chain that fades the sprite's
 * alpha to zero and back, and OnDestroy destroys that chain.
 */
using UnityEngine;

namespace MelriRia {
  public class PandaUsaLobbyMoreGamesAnimation : MonoBehaviour {
    public tk2dSprite _buttonSprite;

    private GoTweenChain _blinkTweenChain;

    // Use this for initialization
    void Start () {
      Color startColor = _buttonSprite.color;
			// setIterations(-1) repeats the chain without end; one cycle takes 2 s, 1 s fading out
			// and 1 s returning to the starting colour.
			_blinkTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
      _blinkTweenChain.append(GetButtonFadeTween(new Color(startColor.r, startColor.g, startColor.b, 0), 1f));
      _blinkTweenChain.append(GetButtonFadeTween(startColor, 1f));
      _blinkTweenChain.play();
    }
		
    private GoTween GetButtonFadeTween(Color toColor, float fadeTime) {
      ColorTweenProperty colorProperty = new ColorTweenProperty("color", toColor, false);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty(colorProperty);
      GoTween tween = new GoTween(_buttonSprite, fadeTime, goTweenConfig, t => {});
      return tween;
    }

    // Update is called once per frame
    void Update () {
			
    }
		
    void OnDestroy() {
			if (_blinkTweenChain != null) {
				_blinkTweenChain.destroy();
      }
    }
  }
}
