/*
 * Stages the lobby's enter and exit animations. Init must supply the machine buttons before
 * RunStageEnterAnimationSequence runs. That method first hides every element, then a coroutine
 * fades the background in, pops the buttons out, fades in the signs, lights, characters and
 * fortune cookie, and calls onCompletion. RunStageExitAnimationSequence fades the same elements
 * out, pops the buttons in, then deactivates _menu and calls onCompletion. The colour helpers
 * capture each element's current colour as its fade-in target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia {
  public class PandaUsaLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController {	
    public GameObject _backgroundObj;
    public AfterEffectAnimation _pandaObj;
    public AfterEffectAnimation _chopperObj;
    public AfterEffectAnimation _fireFlyObj;
    public SpriteRenderer _leftStreetLightObj;
    public SpriteRenderer _rightStreetLightObj;
    public tk2dSprite _moreGamesObj;
    public tk2dSprite _moreGamesGlowObj;
    public TMPro.TextMeshPro _moreGamesText;
    public tk2dSprite _comingSoonSign;
    public TMPro.TextMeshPro _comingSoonSignText;
    public tk2dSprite _prevChapterSign;
    public TMPro.TextMeshPro _prevChapterSignText;
    public tk2dSprite _nextChapterSign;
    public TMPro.TextMeshPro _nextChapterSignText;
    public GameObject _menu;
    public SpriteRenderer _fortuneCookieObj;
    public ParticleSystem _fortuneCookieParticles;
    public ParticleSystem _torchParticles;
    /// <summary>
    /// Set only by Init; both sequences iterate it, so it must be assigned before either runs.
    /// </summary>
    private List<PandaSlotsLobbyMachineButton> _machineButtons;


    /// <summary>
    /// Stores the list reference as given, so later changes to that list are seen by the sequences.
    /// </summary>
    public void Init(List<PandaSlotsLobbyMachineButton> machineButtons) {
      _machineButtons = machineButtons;
    }
		
    void Start () {
    }
		
    // Update is called once per frame
    void Update () {
			
    }
		
    #region "Public methods"
    public void RunStageEnterAnimationSequence(System.Action onCompletion) {
      // Hides everything synchronously before the coroutine starts, so nothing shows at full
      // colour before its fade begins.
      SetInitialSceneState();
      StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));
    }
		
    public void RunStageExitAnimationSequence(System.Action onCompletion) {
      // No state reset happens first; the fade-out starts from whatever colours the elements have
      // at that moment.
      StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));
    }
    #endregion
		
    #region "Private methods"
    private void SetInitialSceneState() {
      // A NullReferenceException is thrown here if Init has not supplied the button list.
      foreach (PandaSlotsLobbyMachineButton machineButton in _machineButtons) {
        machineButton.gameObject.SetActive(false);
      }
      _moreGamesObj.gameObject.SetActive(false);
      _moreGamesGlowObj.gameObject.SetActive(false);
      _moreGamesText.gameObject.SetActive(false);
      _pandaObj.gameObject.SetActive(false);
      _leftStreetLightObj.gameObject.SetActive(false);
      _rightStreetLightObj.gameObject.SetActive(false);
      _fireFlyObj.gameObject.SetActive(false);
      _chopperObj.gameObject.SetActive(false);
      // Only the sign is null-checked; its text object is expected to be present whenever the sign
      // is.
      if (_comingSoonSign != null) {
        _comingSoonSign.gameObject.SetActive(false);
        _comingSoonSignText.gameObject.SetActive(false);
      }
      _prevChapterSign.gameObject.SetActive(false);
      _prevChapterSignText.gameObject.SetActive(false);
      if (_nextChapterSign != null) {
        _nextChapterSign.gameObject.SetActive(false);
        _nextChapterSignText.gameObject.SetActive(false);
      }
      _fortuneCookieObj.gameObject.SetActive(false);
      // The particles are stopped here and restarted in the enter sequence once the cookie is
      // shown.
      _fortuneCookieParticles.Stop();
    }

    private void FadeInBackground(float duration)
    {
       // Starts at 120% scale and shrinks to normal size over the same duration as the colour
       // fade.
       _backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
       var scaleTween = new GoTweenChain();
       scaleTween.append(_backgroundObj.transform.scaleTo(duration, Vector3.one, false));
       scaleTween.play();

      SpriteRenderer backgroundSpriteRenderer = _backgroundObj.GetComponent<SpriteRenderer>();
      GoTweenChain backgroundTweenChain = new GoTweenChain();
      // colorFrom animates from clear back to the material's current _Color, so the existing tint
      // is the end value.
      backgroundTweenChain.append(backgroundSpriteRenderer.material.colorFrom(duration, Color.clear, "_Color"));
      backgroundTweenChain.play();
    }
		
    private IEnumerator StageEnterAnimationSequenceCoroutine(System.Action onCompletion) {
      // Fade in background
      FadeInBackground(1f);
      // Waits for the full 1 s background fade before the buttons appear.
      yield return new WaitForSeconds(1f);

      // Show indifidual machine buttons (use the pop out animation)
      foreach (PandaSlotsLobbyMachineButton machineButton in _machineButtons) {
        machineButton.gameObject.SetActive(true);
        machineButton.RunPopOutAnimation();
      }
      // The remaining fades start only 0.2 s later, so they overlap the button pop-outs;
      // everything below begins on the same frame.
      yield return new WaitForSeconds(0.2f);

      // Show street lights (fade in)
      _leftStreetLightObj.gameObject.SetActive(true);
      _rightStreetLightObj.gameObject.SetActive(true);
      FadeInStreetLights(0.5f);

      // Show the coming soon sign (fade in)
      if (_comingSoonSign != null) {
        _comingSoonSign.gameObject.SetActive(true);
        _comingSoonSignText.gameObject.SetActive(true);
      // Arguments are evaluated before TweenSpriteColor sets the colour to clear, so the sign's
      // current colour becomes the fade target.
      TweenSpriteColor(_comingSoonSign, Color.clear, _comingSoonSign.color, 0.5f);
      TweenTMProObjectColor(_comingSoonSignText, Color.clear, _comingSoonSignText.color, 0.5f);
      }
			
      // fade the chapters sign in 
      _prevChapterSign.gameObject.SetActive(true);
      _prevChapterSignText.gameObject.SetActive(true);
      // The previous-chapter sign is always expected, unlike the optional coming-soon and
      // next-chapter signs.
      TweenSpriteColor(_prevChapterSign, Color.clear, _prevChapterSign.color, 0.5f);
      TweenTMProObjectColor(_prevChapterSignText, Color.clear, _prevChapterSignText.color, 0.5f);

      if (_nextChapterSign != null) {
        _nextChapterSign.gameObject.SetActive(true);
        _nextChapterSignText.gameObject.SetActive(true);
        TweenSpriteColor(_nextChapterSign, Color.clear, _nextChapterSign.color, 0.5f);
        TweenTMProObjectColor(_nextChapterSignText, Color.clear, _nextChapterSignText.color, 0.5f);
      }

			
      // Show more games signs (in glowing mode for now)
      _moreGamesObj.gameObject.SetActive(true);
      TweenSpriteColor(_moreGamesObj, Color.clear, _moreGamesObj.color, 0.5f);
      _moreGamesGlowObj.gameObject.SetActive(true);
      TweenSpriteColor(_moreGamesGlowObj, Color.clear, _moreGamesGlowObj.color, 0.5f);
      _moreGamesText.gameObject.SetActive(true);
      TweenTMProObjectColor(_moreGamesText, Color.clear, _moreGamesText.color, 0.5f);

      _pandaObj.gameObject.SetActive(true);
      // Opacity is zeroed right after activation, so the object starts at the animation's start
      // value of 0.
      _pandaObj.opacity = 0f;
      _pandaObj.AnimateOpacity(0f, 1f, 0.5f);
			
      _fireFlyObj.gameObject.SetActive(true);
      _fireFlyObj.opacity = 0f;
      _fireFlyObj.AnimateOpacity(0f, 1f, 0.5f);
      _chopperObj.gameObject.SetActive(true);
      _chopperObj.opacity = 0f;
      _chopperObj.AnimateOpacity(0f, 1f, 0.5f);

      // Show fortune cookie (fade in + start particles)
      _fortuneCookieObj.gameObject.SetActive(true);
      GoTweenChain fortuneCookieTweenChain = new GoTweenChain();
      fortuneCookieTweenChain.append(_fortuneCookieObj.material.colorFrom(0.5f, Color.clear, "_Color"));
      fortuneCookieTweenChain.play();
      _fortuneCookieParticles.Play();
      
      // All fades above last 0.5 s, so the 1 s wait leaves a margin before onCompletion; the whole
      // enter sequence takes about 2.2 s (1 + 0.2 + 1).
      yield return new WaitForSeconds(1f);

      if (onCompletion != null) {
        onCompletion();
      }
    }

    private void TweenTMProObjectColor(TMPro.TextMeshPro textObj, Color from, Color to, float duration) {
      // The from colour is applied at once, then a non-relative GoTween animates the text's color
      // property to the absolute target.
      textObj.color = from;
      ColorTweenProperty colorProperty = new ColorTweenProperty("color", to, false);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty(colorProperty);
      GoTween tween = new GoTween(textObj, duration, goTweenConfig, t => {});
      Go.addTween(tween);
    }

    private void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration) {
      // Same pattern as the TextMeshPro helper, applied to a tk2dSprite's color.
      sprite.color = from;
      ColorTweenProperty colorProperty = new ColorTweenProperty("color", to, false);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty(colorProperty);
      GoTween tween = new GoTween(sprite, duration, goTweenConfig, t => {});
      Go.addTween(tween);
    }

    private IEnumerator StageExitAnimationSequenceCoroutine(System.Action onCompletion) {
      // Hide the coming soon sign (fade out)
      if (_comingSoonSign != null) {
        TweenSpriteColor(_comingSoonSign, _comingSoonSign.color, Color.clear, 0.5f);
        TweenTMProObjectColor(_comingSoonSignText, _comingSoonSignText.color, Color.clear, 0.5f);
      }

      // fade the chapters sign out 
      TweenSpriteColor(_prevChapterSign, _prevChapterSign.color, Color.clear, 0.5f);
      TweenTMProObjectColor(_prevChapterSignText, _prevChapterSignText.color, Color.clear, 0.5f);

      if (_nextChapterSign != null) {
        TweenSpriteColor(_nextChapterSign, _nextChapterSign.color, Color.clear, 0.5f);
        TweenTMProObjectColor(_nextChapterSignText, _nextChapterSignText.color, Color.clear, 0.5f);
      }
			
      // Pop out individual machine buttons	
      foreach (PandaSlotsLobbyMachineButton machineButton in _machineButtons) {
        // Buttons are made active so that their pop-in animation can run.
        machineButton.gameObject.SetActive(true);
        machineButton.RunPopInAnimation();
      }
			
      // Hide more games signs
      TweenSpriteColor(_moreGamesObj, _moreGamesObj.color, Color.clear, 0.5f);
      TweenSpriteColor(_moreGamesGlowObj, _moreGamesGlowObj.color, Color.clear, 0.5f);
      TweenTMProObjectColor(_moreGamesText, _moreGamesText.color, Color.clear, 0.5f);
			
      // Hide panda and critters (opacity fading)
      _pandaObj.AnimateOpacity(1f, 0f, 0.5f);
      _chopperObj.AnimateOpacity(1f, 0f, 0.5f);
      _fireFlyObj.AnimateOpacity(1f, 0f, 0.5f);
			
      // Hide fortune cookie (fade out + stop particles)
      GoTweenChain fortuneCookieTweenChain = new GoTweenChain();
      fortuneCookieTweenChain.append(_fortuneCookieObj.material.colorTo(0.5f, Color.clear, "_Color"));
      fortuneCookieTweenChain.play();
      // Both particle systems stop at once while the cookie's 0.5 s colour fade is still running.
      _fortuneCookieParticles.Stop();
      _torchParticles.Stop();
			
      // Hide street lights
      FadeOutStreetLights(0.5f);
      // The 1 s wait is twice the 0.5 s fades, so _menu is deactivated only after those fades have
      // completed.
      yield return new WaitForSeconds(1f);

      // _menu is the only object this sequence deactivates; the other elements stay active and are
      // only faded.
      _menu.SetActive(false);
			
      if (onCompletion != null) {
        onCompletion();
      }
    }

    private void TweenSpriteRendererColor(SpriteRenderer obj, Color from, Color to, float duration) {
      // Used only for the street lights, which are SpriteRenderers rather than tk2dSprites.
      obj.color = from;
      ColorTweenProperty colorProperty = new ColorTweenProperty("color", to, false);
      GoTweenConfig goTweenConfig = new GoTweenConfig();
      goTweenConfig.addTweenProperty(colorProperty);
      GoTween tween = new GoTween(obj, duration, goTweenConfig, t => {});
      Go.addTween(tween);
    }

    private void FadeInStreetLights(float duration) {
      // The lights' current colours become the targets; in the enter sequence they are activated
      // just before this call.
      TweenSpriteRendererColor(_leftStreetLightObj, Color.clear, _leftStreetLightObj.color, duration);
      TweenSpriteRendererColor(_rightStreetLightObj, Color.clear, _rightStreetLightObj.color, duration);
    }

    private void FadeOutStreetLights(float duration) {
      // Fades from the current colour to clear, and the lights stay active afterwards.
      TweenSpriteRendererColor(_leftStreetLightObj, _leftStreetLightObj.color, Color.clear, duration);
      TweenSpriteRendererColor(_rightStreetLightObj, _rightStreetLightObj.color, Color.clear, duration);
    }
    #endregion
  }
}
