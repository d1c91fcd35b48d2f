/*
 * Base component for popup screens. On Start it fades in an optional dimming layer and optionally
 * slides or scales the content in. It then registers with ScreenManager, which sets its depth and
 * subscribes to onClose. Close picks one exit path (slide out, fade out, or immediate). Each path
 * runs the caller's callback, then notifies close listeners, then destroys the object. CallOnClose
 * is latched, so listeners hear about a close once even though OnDestroy calls it again.
 */
using System;
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	[RequireComponent(typeof(BoxCollider))]
	public class Screen : MonoBehaviour
	{

		public delegate void CloseDelegate(Screen screen);

		public delegate void FinishSlideIn();
		public delegate void FinishSlideOut();

		[SerializeField]
		private AudioClip onCloseSound;

		public bool slidesIn = false;
		/// <summary>
		/// The distance the content travels when entering. Start first shifts the content back by
		/// this amount, so it ends where it was placed.
		/// </summary>
		public Vector3 slideInMovement;

		public bool slidesOut = false; 
		public Vector3 slideOutMovement;
		public GoEaseType slideOutEase;

		public bool scalesIn = false;

		public bool fadesOut= false;
		public float timeToFade = 1.0f;
		/// <summary>
		/// Its alpha goes from 0 to fadeAmount on Start and back to 0 on a slide-out close.
		/// </summary>
		public SpriteRenderer fadeLayer = null;
		public float fadeAmount = 0.5f;
		public float fadeDuration = 0.5f;

		public GameObject objectToAnimate;

		/// <summary>
		/// Top screens go to MAX_Z_ORDER and are ignored when ScreenManager stacks other screens.
		/// </summary>
		public bool isTopScreen = false;

		public bool isClosing
		{
			get; private set;
		}

		public event CloseDelegate onClose;
		public event FinishSlideIn onFinishSlideIn;
		public event FinishSlideOut onFinishSlideOut;

		private bool onCloseWasCalled = false;

		void OnDestroy()
		{
			// Covers screens destroyed without Close, so the manager still removes them from its
			// list.
			CallOnClose();
			onClose = null;
			onFinishSlideIn = null;
			onFinishSlideOut = null;
			fadeLayer = null;

			objectToAnimate = null;
		}

		public void Start()
		{
			isClosing = false;

			if (objectToAnimate == null)	{
				objectToAnimate = this.gameObject;
			}

			if (fadeLayer != null) {
				fadeLayer.color = new Color (fadeLayer.color.r, fadeLayer.color.g, fadeLayer.color.b, 0); 
				Fade (fadeLayer, fadeDuration, fadeAmount, () => {});
			}

			if(slidesIn)
			{
				// For example, a slideInMovement of (0, 10, 0) starts the content 10 units lower
				// and tweens it up by 10 over half a second.
				objectToAnimate.transform.position += -slideInMovement;
				GoTweenConfig tweenConfig = new GoTweenConfig ();
				PositionTweenProperty prop = new PositionTweenProperty (slideInMovement, true, true);
				tweenConfig.addTweenProperty (prop);
				tweenConfig.setEaseType (GoEaseType.ExpoOut);
				GoTween tween = new GoTween (objectToAnimate.transform, 0.5f, tweenConfig, tween2 =>
					{
						if (onFinishSlideIn != null)
						{
							onFinishSlideIn();
						}
					});

				Go.addTween (tween);
			}

			if (scalesIn) {
				GoTweenConfig tweenConfig = new GoTweenConfig ();
				// The target is this object's scale, read before the content is shrunk to 0.2
				// below, so the content grows back from small.
				ScaleTweenProperty prop = new ScaleTweenProperty (this.transform.localScale);
				tweenConfig.addTweenProperty (prop);
				tweenConfig.setEaseType (GoEaseType.ExpoIn);
				GoTween tween = new GoTween (objectToAnimate.transform, 0.5f, tweenConfig, tween2 => {});
				Go.addTween (tween);

				objectToAnimate.transform.localScale = new Vector3 (0.2f, 0.2f, 0f);
			}

			ScreenManager.sharedManager ().pushScreen (this);
		}

		public void Close(Action onAnimationComplete)
		{
			if(isClosing) {
				return;
			}

			if (onCloseSound != null) {
				SoundManager.sharedManager().playEffect(onCloseSound);
			}

			// Set before any tween starts, so presses during the exit animation are ignored by the
			// check above.
			isClosing = true;

			if (slidesOut) {
				if (fadeLayer != null) {
					Fade (fadeLayer, fadeDuration, 0, () => {});
				}

				GoTweenConfig tweenConfig = new GoTweenConfig ();
				PositionTweenProperty prop = new PositionTweenProperty (slideOutMovement, true, true);
				tweenConfig.addTweenProperty (prop);
				tweenConfig.setEaseType (slideOutEase);
				GoTween tween = new GoTween (objectToAnimate.transform, 0.5f, tweenConfig, tween2 =>
					{
						// The order is: caller callback, then close listeners, then destruction,
						// then the slide-out event.
						onAnimationComplete();
						CallOnClose();
						Destroy(this.gameObject);
						if (onFinishSlideOut != null)
						{
							onFinishSlideOut();
						}
					});

				Go.addTween (tween);
			}
			else if (fadesOut)
			{
				Tools.fadeOutRecursively(transform, timeToFade, 0);
				StartCoroutine(delayRoutine(timeToFade, () =>	{
					onAnimationComplete();
					CallOnClose();
					Destroy(this.gameObject);
				}));
			}
			else
			{
				onAnimationComplete();
				CallOnClose();
				Destroy(this.gameObject);
			}
		}
		
		private IEnumerator delayRoutine(float delay, Action onComplete)
		{
			// Waits half a second longer than the fade itself before finishing.
			yield return new WaitForSeconds(delay + 0.5f);
			
			onComplete();
		}

		private void Fade (SpriteRenderer target, float duration, float newAlpha, Action onCompletion)
		{
			GoTweenConfig tweenConfig = new GoTweenConfig ();
			tweenConfig.setEaseType (GoEaseType.SineIn);
			ColorTweenProperty prop = new ColorTweenProperty ("color", new Color (target.color.r, target.color.g, target.color.b, newAlpha));
			tweenConfig.addTweenProperty (prop);
			GoTween tween = new GoTween (target, duration, tweenConfig, tween2 =>
				{
					onCompletion();
				});
			
			Go.addTween (tween);
		}
		
		private void CallOnClose() {
			// The latch is set only when a listener exists. With no listener, only a warning is
			// logged and a later call tries again.
			if(!onCloseWasCalled) {
				if(onClose != null) {
					onCloseWasCalled = true;
					onClose(this);
				} else {
					LogManager.sharedManager.LogWarnning(this.name + ": Screen appears to be unregistered with screen manager when closing");
				}
			}
		}

		public void Close()
		{
			Close(() => {});
		}
	}
}
