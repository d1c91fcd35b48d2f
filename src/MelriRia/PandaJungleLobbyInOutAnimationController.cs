/*
 * Runs the lobby's enter and exit sequences by hiding or showing the background, the machine
 * buttons, the vines, the chapter signs, the creatures and the fortune cookie, and by fading them
 * with timed coroutines. Init must supply the button list before either sequence runs. Enter first
 * hides everything, then fades in the background over one second, pops the buttons out, and fades
 * the rest in together for half a second before the callback. Exit fades the same objects out from
 * their current colours, then deactivates the menu and calls back. Fade-in targets come from a
 * per-object colour cache, so a faded-out object returns to its authored colour.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TMPro;


namespace MelriRia
{
	public class PandaJungleLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController
	{
		public GameObject 	_backgroundObj;
		public SpriteRenderer 	_backgroundTopImageObj;
		public SpriteRenderer 	_backgroundBottomImageObj;

		public AfterEffectAnimation		_moreGamesObj;
		public AfterEffectAnimation		_pandaObj;

		public SpriteRenderer			_leftVinesObj;
		public SpriteRenderer			_rightVinesObj;

		public AfterEffectAnimation 	_parrot1Obj;
		public AfterEffectAnimation 	_parrot2Obj;

		public AfterEffectAnimation 	_crocodileObj;
		public AfterEffectAnimation 	_butterflyObj;
		public tk2dSprite				_frogObj;

		public tk2dSprite				_comingSoonSign;
		public TextMeshPro				_comingSoonSignText;

		public tk2dSprite				_prevChapterSign;
		public TextMeshPro				_prevChapterSignText;

		public tk2dSprite				_nextChapterSign;
		public TextMeshPro				_nextChapterSignText;

		public GameObject				_menu;
		public SpriteRenderer			_fortuneCookieObj;
		public ParticleSystem			_fortuneCookieParticles;

		private List<PandaSlotsLobbyMachineButton> _machineButtons;

		/// <summary>
		/// Keyed by each sprite, text object or material, so one object's colour is stored once and
		/// survives any number of enter and exit runs.
		/// </summary>
		private Dictionary<UnityEngine.Object, Color> _authoredColors = new Dictionary<UnityEngine.Object, Color>();

		/// <summary>
		/// Only the first call for an object records `current`; every later call ignores `current`
		/// and returns the stored colour. If an object reads clear on its first call, clear becomes
		/// its permanent fade-in target.
		/// </summary>
		private Color AuthoredColor(UnityEngine.Object obj, Color current)
		{
			Color color;
			if (!_authoredColors.TryGetValue(obj, out color))
			{
				color = current;
				_authoredColors[obj] = color;
			}
			return color;
		}

		/// <summary>
		/// Must be called before either sequence runs; both sequences and SetInitialSceneState
		/// iterate this list.
		/// </summary>
		public void Init(List<PandaSlotsLobbyMachineButton> machineButtons)
		{
			_machineButtons = machineButtons;	
		}

		// Use this for initialization
		void Start () 
		{
		
		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}

		/// <summary>
		/// Hides everything synchronously before the coroutine starts, so nothing shows at its old
		/// state during the first one-second background fade.
		/// </summary>
		public void RunStageEnterAnimationSequence(Action onCompletion)
		{
			SetInitialSceneState();

			StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));
		}

		/// <summary>
		/// Does not reset anything first: each fade-out starts from whatever colour or opacity the
		/// object has at the moment of the call.
		/// </summary>
		public void RunStageExitAnimationSequence(Action onCompletion)
		{
			StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));
		}

		/// <summary>
		/// The coming-soon sign is optional. Its text object is touched only when the sign exists,
		/// and the other signs and objects are required.
		/// </summary>
		private void SetInitialSceneState()
		{
			foreach(PandaSlotsLobbyMachineButton btn in _machineButtons)
			{
				btn.gameObject.SetActive(false);
			}

			_moreGamesObj.gameObject.SetActive(false);
			_pandaObj.gameObject.SetActive(false);
			_parrot1Obj.gameObject.SetActive(false);
			_parrot2Obj.gameObject.SetActive(false);
			_leftVinesObj.gameObject.SetActive(false);
			_rightVinesObj.gameObject.SetActive(false);
			_crocodileObj.gameObject.SetActive(false);
			_butterflyObj.gameObject.SetActive(false);
			_frogObj.gameObject.SetActive(false);

			if (_comingSoonSign != null)
			{
				_comingSoonSign.gameObject.SetActive(false);
				_comingSoonSignText.gameObject.SetActive(false);
			}

			_prevChapterSign.gameObject.SetActive(false);
			_prevChapterSignText.gameObject.SetActive(false);
			_nextChapterSign.gameObject.SetActive(false);
			_nextChapterSignText.gameObject.SetActive(false);

			_fortuneCookieObj.gameObject.SetActive(false);
			_fortuneCookieParticles.Stop();
		}

		/// <summary>
		/// The background shrinks from 1.2 to normal scale while its top and bottom images fade in
		/// from clear to their present colours over the same duration.
		/// </summary>
		private void FadeInBackground(float duration)
		{
			_backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);

			GoTweenChain backgroundTweenChain = new GoTweenChain ();
			backgroundTweenChain.append (_backgroundObj.transform.scaleTo (duration, Vector3.one));
			backgroundTweenChain.play ();

			GoTweenChain backgroundTopTweenChain = new GoTweenChain ();
			backgroundTopTweenChain.append (_backgroundTopImageObj.material.colorFrom (duration, Color.clear, "_Color"));
			backgroundTopTweenChain.play ();

			GoTweenChain backgroundBottomTweenChain = new GoTweenChain ();
			backgroundBottomTweenChain.append (_backgroundBottomImageObj.material.colorFrom (duration, Color.clear, "_Color"));
			backgroundBottomTweenChain.play ();
		}

		/// <summary>
		/// Timeline with the waits below: background 0 to 1 s, button pop-outs at 1 s, everything
		/// else fading from 1.2 s, and the callback at about 1.7 s.
		/// </summary>
		private IEnumerator StageEnterAnimationSequenceCoroutine(Action onCompletion)
		{
			FadeInBackground(1.0f);
			yield return new WaitForSeconds(1.0f);

			foreach(PandaSlotsLobbyMachineButton btn in _machineButtons)
			{
				btn.gameObject.SetActive(true);
				btn.RunPopOutAnimation();
			}
				
			// Lets the buttons start popping before the scenery begins to fade in.
			yield return new WaitForSeconds(0.2f);

			_leftVinesObj.gameObject.SetActive(true);
			_rightVinesObj.gameObject.SetActive(true);
			FadeInVines(0.5f);

			if (_comingSoonSign != null)
			{
				_comingSoonSign.gameObject.SetActive(true);
				_comingSoonSignText.gameObject.SetActive(true);
				// The colour is cached on first read, before it is set to clear, so the authored
				// colour stays the tween target on later runs. A first read while a fade is still
				// running would capture a partial colour.
				TweenSpriteColor(_comingSoonSign, Color.clear, AuthoredColor(_comingSoonSign, _comingSoonSign.color), 0.5f);
				TweenTMProObjectColor(_comingSoonSignText, Color.clear, AuthoredColor(_comingSoonSignText, _comingSoonSignText.color), 0.5f);
			}

			_prevChapterSign.gameObject.SetActive(true);
			_prevChapterSignText.gameObject.SetActive(true);
			TweenSpriteColor(_prevChapterSign, Color.clear, AuthoredColor(_prevChapterSign, _prevChapterSign.color), 0.5f);
			TweenTMProObjectColor(_prevChapterSignText, Color.clear, AuthoredColor(_prevChapterSignText, _prevChapterSignText.color), 0.5f);

			_nextChapterSign.gameObject.SetActive(true);
			_nextChapterSignText.gameObject.SetActive(true);
			TweenSpriteColor(_nextChapterSign, Color.clear, AuthoredColor(_nextChapterSign, _nextChapterSign.color), 0.5f);
			TweenTMProObjectColor(_nextChapterSignText, Color.clear, AuthoredColor(_nextChapterSignText, _nextChapterSignText.color), 0.5f);

			_moreGamesObj.gameObject.SetActive(true);
			_moreGamesObj.opacity = 0.0f;
			_moreGamesObj.AnimateOpacity(0.0f, 1.0f, 0.5f);

			_pandaObj.gameObject.SetActive(true);
			_pandaObj.opacity = 0.0f;
			_pandaObj.AnimateOpacity(0.0f, 1.0f, 0.5f);

			_parrot1Obj.gameObject.SetActive(true);
			_parrot1Obj.opacity = 0.0f;
			_parrot1Obj.AnimateOpacity(0.0f, 1.0f, 0.5f);

			_parrot2Obj.gameObject.SetActive(true);
			_parrot2Obj.opacity = 0.0f;
			_parrot2Obj.AnimateOpacity(0.0f, 1.0f, 0.5f);

			_frogObj.gameObject.SetActive(true);
			TweenSpriteColor(_frogObj, Color.clear, AuthoredColor(_frogObj, _frogObj.color), 0.5f);

			_crocodileObj.gameObject.SetActive(true);
			_crocodileObj.opacity = 0.0f;
			_crocodileObj.AnimateOpacity(0.0f, 1.0f, 0.5f);

			_butterflyObj.gameObject.SetActive(true);
			_butterflyObj.opacity = 0.0f;
			_butterflyObj.AnimateOpacity(0.0f, 1.0f, 0.5f);


			_fortuneCookieObj.gameObject.SetActive(true);
			// Restores the authored material colour first, because colorFrom tweens from clear to
			// the material's current colour; after an exit that colour is clear, and the cookie
			// would stay invisible.
			_fortuneCookieObj.material.color = AuthoredColor(_fortuneCookieObj.material, _fortuneCookieObj.material.color);
			GoTweenChain fortuneCookieTweenChain = new GoTweenChain ();
			fortuneCookieTweenChain.append (_fortuneCookieObj.material.colorFrom (0.5f, Color.clear, "_Color"));
			fortuneCookieTweenChain.play ();
			_fortuneCookieParticles.Play();

			// Matches the 0.5-second fades started above, so the callback fires when they finish.
			yield return new WaitForSeconds(0.5f);

			if (onCompletion != null)
			{
				onCompletion();
			}
		}

		/// <summary>
		/// The start colour is applied immediately, and the tween then drives the "color" property
		/// to `to` as an absolute end value.
		/// </summary>
		void TweenTMProObjectColor(TextMeshPro textObj, Color from, Color to, float duration)
		{

			textObj.color = from;
			ColorTweenProperty prop = new ColorTweenProperty("color", to, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);
			GoTween tween = new GoTween(textObj, duration, config, (t) =>
				{

				});
			Go.addTween(tween);
		}

		void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
		{

			sprite.color = from;
			ColorTweenProperty prop = new ColorTweenProperty("color", to, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);
			GoTween tween = new GoTween(sprite, duration, config, (t) =>
				{

				});
			Go.addTween(tween);
		}



		/// <summary>
		/// Everything fades together for 0.5 s; starting colours are read live so an exit during an
		/// unfinished enter fade continues from the partial colour.
		/// </summary>
		private IEnumerator StageExitAnimationSequenceCoroutine(Action onCompletion)
		{
			if (_comingSoonSign != null)
			{
				TweenSpriteColor(_comingSoonSign, _comingSoonSign.color, Color.clear, 0.5f);
				TweenTMProObjectColor(_comingSoonSignText, _comingSoonSignText.color, Color.clear, 0.5f);
			}

			TweenSpriteColor(_prevChapterSign, _prevChapterSign.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_prevChapterSignText, _prevChapterSignText.color, Color.clear, 0.5f);
			TweenSpriteColor(_nextChapterSign, _nextChapterSign.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_nextChapterSignText, _nextChapterSignText.color, Color.clear, 0.5f);

			// Buttons are reactivated so their pop-in animation can play even if they were hidden.
			foreach(PandaSlotsLobbyMachineButton btn in _machineButtons)
			{
				btn.gameObject.SetActive(true);
				btn.RunPopInAnimation();
			}

			_moreGamesObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			_pandaObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			_parrot1Obj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			_parrot2Obj.AnimateOpacity(1.0f, 0.0f, 0.5f);

			TweenSpriteColor(_frogObj, _frogObj.color, Color.clear, 0.5f);

			_crocodileObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			_butterflyObj.AnimateOpacity(1.0f, 0.0f, 0.5f);

			GoTweenChain fortuneCookieTweenChain = new GoTweenChain ();
			fortuneCookieTweenChain.append (_fortuneCookieObj.material.colorTo (0.5f, Color.clear, "_Color"));
			fortuneCookieTweenChain.play ();
			_fortuneCookieParticles.Stop();

			FadeOutVines(0.5f);

			// Waits for the half-second fades before hiding the menu, so the fade-outs stay
			// visible to the end.
			yield return new WaitForSeconds(0.5f);

			_menu.SetActive(false);

			if (onCompletion != null)
			{
				onCompletion();
			}
		}

		/// <summary>
		/// Same as the sprite and text helpers but for SpriteRenderer: sets `from` at once, then
		/// tweens "color" to `to`.
		/// </summary>
		void TweenSpriteRendererColor(SpriteRenderer obj, Color from, Color to, float duration)
		{
			
			obj.color = from;
			ColorTweenProperty prop = new ColorTweenProperty("color", to, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);
			GoTween tween = new GoTween(obj, duration, config, (t) =>
				{
					
				});
			Go.addTween(tween);
		}

		/// <summary>
		/// Both vines fade in from clear to their cached authored colours; exit leaves them clear,
		/// and the cache keeps the target from being clear.
		/// </summary>
		private void FadeInVines(float duration)
		{
			TweenSpriteRendererColor(_leftVinesObj, Color.clear, AuthoredColor(_leftVinesObj, _leftVinesObj.color), duration);
			TweenSpriteRendererColor(_rightVinesObj, Color.clear, AuthoredColor(_rightVinesObj, _rightVinesObj.color), duration);
		}

		private void FadeOutVines(float duration)
		{
			TweenSpriteRendererColor(_leftVinesObj, _leftVinesObj.color, Color.clear, duration);
			TweenSpriteRendererColor(_rightVinesObj, _rightVinesObj.color, Color.clear, duration);
		}
	}
}
