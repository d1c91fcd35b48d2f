/*
 * Plays the lobby's enter and exit transitions by driving tweens, opacity animations and particle
 * systems on objects assigned in the inspector. Init must supply the machine buttons before either
 * sequence runs, because both sequences and the initial hiding step loop over that list. Entering
 * first hides everything synchronously. A coroutine then fades and scales in the background and
 * slides in the bamboos, waits one second, pops the buttons out, waits 0.2 seconds and fades in
 * the remaining decorations toward the colours kept at Awake. Exiting fades objects toward clear,
 * pops the buttons in, waits 0.2 seconds, fades the butterflies and hides the menu. Both sequences
 * call onCompletion as soon as their last tweens have been started, not when those tweens finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;

namespace MelriRia
{		
	public class PandaSlotsLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController
	{
		public GameObject _backgroundObj;
		public SpriteRenderer _backgroundTopImageObj;
		public SpriteRenderer _backgroundBottomImageObj;

		public AfterEffectAnimation _moreGamesLanternObj;
		public ParticleSystem _lanternSmoke;
		public TextMeshPro _moreGamesText;
		public TextMeshPro _moreGamesMirroredText;
		
		public AfterEffectAnimation _pandaObj;
		public GameObject _leftBambooObj;
		public GameObject _rightBambooObj;
		public tk2dSprite _butterfly1Obj;
		public tk2dSprite _butterfly2Obj;
		public AfterEffectAnimation _medal1Obj;
		public AfterEffectAnimation _medal2Obj;

		public tk2dSprite _nextChapterSignSprite;
		public TextMeshPro _nextChapterSignText;

		public GameObject _menu;
		
		public SpriteRenderer _fortuneCookieObj;
		public ParticleSystem _fortuneCookieParticles;
		
		/// <summary>
		/// Set only by Init and null until then; SetInitialSceneState and both sequence coroutines
		/// loop over it.
		/// </summary>
		private List<PandaSlotsLobbyMachineButton> _machineButtons;

		private Color _butterfly1Color;
		private Color _butterfly2Color;
		private Color _nextChapterSignColor;
		private Color _nextChapterSignTextColor;
		private Color _fortuneCookieColor;
		private Color _moreGamesTextColor;
		private Color _moreGamesMirroredTextColor;

		// Keeps the authored colours so every enter sequence fades back to them.
		void Awake()
		{
			_butterfly1Color = _butterfly1Obj.color;
			_butterfly2Color = _butterfly2Obj.color;
			_nextChapterSignColor = _nextChapterSignSprite.color;
			_nextChapterSignTextColor = _nextChapterSignText.color;
			_fortuneCookieColor = _fortuneCookieObj.material.GetColor("_Color");
			_moreGamesTextColor = _moreGamesText.color;
			_moreGamesMirroredTextColor = _moreGamesMirroredText.color;
		}
		
		public void Init(List<PandaSlotsLobbyMachineButton> machineButtons)
		{
			_machineButtons = machineButtons;
		}
		
		// Use this for initialization
		void Start()
		{
			
		}
		
		// Update is called once per frame
		void Update()
		{
		
		}
		
		/// <summary>
		/// The order matters: StartCoroutine runs the coroutine body at once up to its first yield,
		/// so SlideInBamboos reactivates the bamboos during this call. Hiding after starting the
		/// coroutine would leave the bamboos deactivated.
		/// </summary>
		public void RunStageEnterAnimationSequence(Action onCompletion)
		{
			SetInitialSceneState();
			StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));
		}
		
		/// <summary>
		/// Nothing is reset first; every fade-out starts from whatever state the enter sequence
		/// left.
		/// </summary>
		public void RunStageExitAnimationSequence(Action onCompletion)
		{
			StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));
		}
	
		/// <summary>
		/// The background, _menu, the more-games texts and the lantern smoke are not touched here.
		/// FadeInBackground resets the background instead.
		/// </summary>
		private void SetInitialSceneState()
		{
			foreach(PandaSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				machineButton.gameObject.SetActive(false);
			}

			_moreGamesLanternObj.gameObject.SetActive(false);
			_pandaObj.gameObject.SetActive(false);

			_leftBambooObj.SetActive(false);
			_rightBambooObj.SetActive(false);
			
			_butterfly1Obj.gameObject.SetActive(false);
			_butterfly2Obj.gameObject.SetActive(false);
			
			_medal1Obj.gameObject.SetActive(false);
			_medal2Obj.gameObject.SetActive(false);
			
			_nextChapterSignSprite.gameObject.SetActive(false);
			
			_fortuneCookieObj.gameObject.SetActive(false);
			_fortuneCookieParticles.Stop();		
		}
		
		/// <summary>
		/// Three independent tween chains run in parallel. The scale is forced to 1.2 and shrinks
		/// to 1 over duration, while each image's material "_Color" animates from clear to its
		/// current value. Renderer.material gives each renderer its own material instance, so these
		/// colour changes affect only these two renderers.
		/// </summary>
		private void FadeInBackground(float duration)
		{
			_backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
			GoTweenChain backgroundScaleTweenChain = new GoTweenChain();
			backgroundScaleTweenChain.append(_backgroundObj.transform.scaleTo(duration, Vector3.one));
			backgroundScaleTweenChain.play();
			
			GoTweenChain backgroundTopImageTweenChain = new GoTweenChain();
			backgroundTopImageTweenChain.append(_backgroundTopImageObj.material.colorFrom(duration, Color.clear, "_Color"));
			backgroundTopImageTweenChain.play();
			
			GoTweenChain backgroundBottomImageTweenChain = new GoTweenChain();
			backgroundBottomImageTweenChain.append(_backgroundBottomImageObj.material.colorFrom(duration, Color.clear, "_Color"));
			backgroundBottomImageTweenChain.play();
		}
		
		private IEnumerator StageEnterAnimationSequenceCoroutine(Action onCompletion)
		{
			// Both calls last 1.0 second, and the wait below matches, so the buttons pop only
			// after the background and bamboos have settled.
			FadeInBackground(1.0f);
			SlideInBamboos(1.0f);

			yield return new WaitForSeconds(1.0f);

			// RunPopOutAnimation zeroes each button's scale before bouncing it to full size, so
			// activating the buttons here does not show them at full size first.
			foreach(PandaSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				machineButton.gameObject.SetActive(true);
				machineButton.RunPopOutAnimation();
			}

			yield return new WaitForSeconds(0.2f);

			FadeInMoreGamesObject(0.5f);
			
			_pandaObj.gameObject.SetActive(true);
			_pandaObj.opacity = 0;
			_pandaObj.AnimateOpacity(0, 1, 0.5f);
			
			_butterfly1Obj.gameObject.SetActive(true);
			_butterfly2Obj.gameObject.SetActive(true);
			// The butterflies get their colours back instantly, with no fade, which undoes the
			// fade to clear done by FadeOutButterflies during exit.
			_butterfly1Obj.color = _butterfly1Color;
			_butterfly2Obj.color = _butterfly2Color;
			
			_medal1Obj.gameObject.SetActive(true);
			_medal1Obj.opacity = 0;
			_medal1Obj.AnimateOpacity(0, 1, 0.5f);
			
			_medal2Obj.gameObject.SetActive(true);
			_medal2Obj.opacity = 0;
			_medal2Obj.AnimateOpacity(0, 1, 0.5f);
			
			_nextChapterSignSprite.gameObject.SetActive(true);
			// The authored colour kept at Awake is the target, so the sign ends at its authored colour.
			TweenSpriteColor(_nextChapterSignSprite, Color.clear, _nextChapterSignColor, 0.5f);
			TweenTMProObjectColor(_nextChapterSignText, Color.clear, _nextChapterSignTextColor, 0.5f);
			
			_fortuneCookieObj.gameObject.SetActive(true);
			// The authored colour must be restored before colorFrom. After an exit sequence the
			// current colour is clear, and colorFrom animates from clear to the current colour, so
			// without this reset it would animate from clear to clear.
			_fortuneCookieObj.material.SetColor("_Color", _fortuneCookieColor);
			GoTweenChain fortuneCookieTweenChain = new GoTweenChain();
			fortuneCookieTweenChain.append(_fortuneCookieObj.material.colorFrom(0.5f, UnityEngine.Color.clear, "_Color"));
			fortuneCookieTweenChain.play();
			// The particles were stopped in SetInitialSceneState and by the exit sequence, so they
			// restart here.
			_fortuneCookieParticles.Play();
			
			// This runs right after the 0.5-second fades start, so callers get control while those
			// fades are still running.
			if(onCompletion != null)
				onCompletion();
		}
		
		/// <summary>
		/// Applies the start colour immediately, then queues a one-off tween of the "color"
		/// property to the absolute colour `to`, because the property is not relative. The
		/// completion delegate does nothing.
		/// </summary>
		private void TweenTMProObjectColor(TextMeshPro textObj, Color from, Color to, float duration)
		{
			textObj.color = from;
			ColorTweenProperty tweenProperty = new ColorTweenProperty("color", to, false);
			GoTweenConfig textTweenConfig = new GoTweenConfig();
			textTweenConfig.addTweenProperty(tweenProperty);
			GoTween tween = new GoTween(textObj, duration, textTweenConfig, delegate(AbstractGoTween obj) { return; });
			Go.addTween(tween);
		}

		/// <summary>
		/// Same pattern as TweenTMProObjectColor, applied to a tk2dSprite's colour.
		/// </summary>
		private void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
		{
			sprite.color = from;
			ColorTweenProperty tweenProperty = new ColorTweenProperty("color", to, false);
			GoTweenConfig spriteTweenConfig = new GoTweenConfig();
			spriteTweenConfig.addTweenProperty(tweenProperty);
			GoTween tween = new GoTween(sprite, duration, spriteTweenConfig, delegate(AbstractGoTween obj) { return; });
			Go.addTween(tween);
		}
		
		/// <summary>
		/// Moves an object by animating its camera anchor's pixel offset rather than its transform
		/// position.
		/// </summary>
		private void TweenCameraAnchorOffset(tk2dCameraAnchor cameraAnchor, Vector2 from, Vector2 to, float duration)
		{
			cameraAnchor.AnchorOffsetPixels = from;
			Vector2TweenProperty tweenProperty = new Vector2TweenProperty("AnchorOffsetPixels", to, false);
			GoTweenConfig spriteTweenConfig = new GoTweenConfig();
			spriteTweenConfig.addTweenProperty(tweenProperty);
			GoTween tween = new GoTween(cameraAnchor, duration, spriteTweenConfig, delegate(AbstractGoTween obj) { return; });
			Go.addTween(tween);
		}
	
		/// <summary>
		/// The sign, text and butterfly fades start from their current colours, so an exit begun
		/// mid-enter fades from wherever those colours are. The panda and medals always animate
		/// from opacity 1.
		/// </summary>
		private IEnumerator StageExitAnimationSequenceCoroutine(Action onCompletion)
		{
			TweenSpriteColor(_nextChapterSignSprite, _nextChapterSignSprite.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_nextChapterSignText, _nextChapterSignText.color, Color.clear, 0.5f);

			SlideOutBamboos(1.0f);
			FadeOutMoreGamesObject(0.5f);
			_pandaObj.AnimateOpacity(1, 0, 0.5f);
			_medal1Obj.AnimateOpacity(1, 0, 0.5f);
			_medal2Obj.AnimateOpacity(1, 0, 0.5f);

			GoTweenChain fortuneCookieTweenChain = new GoTweenChain();
			fortuneCookieTweenChain.append(_fortuneCookieObj.material.colorTo(0.5f, UnityEngine.Color.clear, "_Color"));
			fortuneCookieTweenChain.play();
			// The particles stop at once while the cookie fades out over 0.5 seconds.
			_fortuneCookieParticles.Stop();

			// The buttons are left active. RunPopInAnimation only shrinks them, to 1.05 and then
			// to zero over 0.3 seconds.
			foreach(PandaSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				machineButton.gameObject.SetActive(true);
				machineButton.RunPopInAnimation();
			}

			// The butterfly fade starts 0.2 seconds later and lasts 1 second, so it is still
			// running when _menu is hidden and onCompletion fires.
			yield return new WaitForSeconds(0.2f);

			FadeOutButterflies(1f);

			_menu.SetActive(false);
			
			if(onCompletion != null)
				onCompletion();
		}
		
		/// <summary>
		/// Each bamboo starts one renderer bounds width outside its current anchor offset and
		/// tweens back to it. For example, with an offset of (40, 0) and a bounds width of 12, the
		/// left bamboo starts at (28, 0) and the right one at (52, 0).
		/// </summary>
		private void SlideInBamboos(float duration)
		{
			_leftBambooObj.SetActive(true);
			tk2dCameraAnchor anchor = _leftBambooObj.GetComponent<tk2dCameraAnchor>();
			Vector2 startPosition = anchor.AnchorOffsetPixels - new Vector2(_leftBambooObj.GetComponent<Renderer>().bounds.size.x, 0);
			Vector2 endPosition = anchor.AnchorOffsetPixels;
			TweenCameraAnchorOffset(anchor, startPosition, endPosition, duration);
			
			_rightBambooObj.SetActive(true);
			anchor = _rightBambooObj.GetComponent<tk2dCameraAnchor>();
			startPosition = anchor.AnchorOffsetPixels + new Vector2(_rightBambooObj.GetComponent<Renderer>().bounds.size.x, 0);
			endPosition = anchor.AnchorOffsetPixels;
			TweenCameraAnchorOffset(anchor, startPosition, endPosition, duration);
		}
		
		/// <summary>
		/// This mirrors SlideInBamboos: each bamboo moves from its current offset outward by one
		/// bounds width, left to the negative side and right to the positive side.
		/// </summary>
		private void SlideOutBamboos(float duration)
		{
			tk2dCameraAnchor anchor = _leftBambooObj.GetComponent<tk2dCameraAnchor>();
			Vector2 startPosition = anchor.AnchorOffsetPixels;
			Vector2 endPosition = anchor.AnchorOffsetPixels - new Vector2(_leftBambooObj.GetComponent<Renderer>().bounds.size.x, 0);
			TweenCameraAnchorOffset(anchor, startPosition, endPosition, duration);
			
			anchor = _rightBambooObj.GetComponent<tk2dCameraAnchor>();
			startPosition = anchor.AnchorOffsetPixels;
			endPosition = anchor.AnchorOffsetPixels + new Vector2(_rightBambooObj.GetComponent<Renderer>().bounds.size.x, 0);
			TweenCameraAnchorOffset(anchor, startPosition, endPosition, duration);
		}

		/// <summary>
		/// The lantern is zeroed before the 0→1 animation, and both texts fade from clear to the
		/// colours kept in Awake.
		/// </summary>
		private void FadeInMoreGamesObject(float duration)
		{
			_moreGamesLanternObj.gameObject.SetActive(true);
			_moreGamesLanternObj.opacity = 0;
			_moreGamesLanternObj.AnimateOpacity(0, 1, duration);
			TweenTMProObjectColor(_moreGamesText, Color.clear, _moreGamesTextColor, duration);
			TweenTMProObjectColor(_moreGamesMirroredText, Color.clear, _moreGamesMirroredTextColor, duration);
		}
		
		/// <summary>
		/// The texts fade from their current colours. The lantern smoke stops immediately rather
		/// than when the fade ends.
		/// </summary>
		private void FadeOutMoreGamesObject(float duration)
		{
			_moreGamesLanternObj.AnimateOpacity(1, 0, duration);
			TweenTMProObjectColor(_moreGamesText, _moreGamesText.color, Color.clear, duration);
			TweenTMProObjectColor(_moreGamesMirroredText, _moreGamesMirroredText.color, Color.clear, duration);
			_lanternSmoke.Stop();
		}

		/// <summary>
		/// The fade starts from the current colours. RunStageEnterAnimationSequence later restores
		/// the stored colours instantly.
		/// </summary>
		private void FadeOutButterflies(float duration)
		{
			TweenSpriteColor(_butterfly1Obj, _butterfly1Obj.color, Color.clear, duration);
			TweenSpriteColor(_butterfly2Obj, _butterfly2Obj.color, Color.clear, duration);
		}
	}
}
