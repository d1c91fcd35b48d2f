/*
 * Shows a loading overlay while the current stage is replaced. LoadStage fades in a dark layer and
 * slides a bottom bar up. When that finishes, it asks AppEnvironment to swap in the named stage
 * and calls EndLoading. EndLoading waits two frame ends, plays the reverse animation and then
 * destroys this GameObject. The isAnimating flag is shared across these steps, so EndLoading does
 * nothing while the in-animation is still running. Awake must resolve the dark layer before
 * LoadStage runs, because AnimateIn uses it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class SlotBonanzaStageLoader : MonoBehaviour, IStageLoader
	{
		/// <summary>
		/// Start picks one line uniformly; the int overload of Random.Range excludes its upper
		/// bound, so indices 0 to 6 are all reachable.
		/// </summary>
		private static readonly string[] FLAVOR_TEXT_ARRAY = new string[7]
		{
			"STRETCHING UP...",
			"WARMING UP...",
			"ADDING STARDUST...",
			"ROLLING CARPETS...",
			"SHINING COINS...",
			"ALIGNING REELS...",
			"PREPARE FOR GREATNESS!"
		};

		public Action onLoadingAnimationComplete { get; set; }

		private bool isAnimating;

		public GameObject m_FlavorTextObject;
		public GameObject m_BottomBarObject;
		public GameObject m_DarkLayerObject;

		private SpriteRenderer m_DarkLayer;
		private ITextComponent m_FlavorText;

		public void LoadStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			isAnimating = true;
			AnimateIn(delegate
			{
				// This is cleared before EndLoading so that the guard there lets the out-sequence
				// start.
				isAnimating = false;
				AppEnvironment.instance.ReplaceStage(stageName, openTriggerType);
				EndLoading();
			});
		}

		public void EndLoading()
		{
			if (!isAnimating)
			{
				isAnimating = true;
				StartCoroutine(EndLoadingRoutine());
			}
		}

		private IEnumerator EndLoadingRoutine()
		{
			// Lets two frames finish after the stage swap before the overlay starts moving away.
			int framesToWait = 2;
			for (int i = 0; i < framesToWait; i++)
			{
				yield return new WaitForEndOfFrame();
			}
			AnimateOut(delegate
			{
				isAnimating = false;
				// Destroying the GameObject ends this loader, so it cannot be used for a second
				// load.
				UnityEngine.Object.Destroy(base.gameObject);
			});
		}

		private void AnimateIn(Action onCloseAnimationComplete)
		{
			GoTweenFlow goTweenFlow = new GoTweenFlow();
			// Both tweens are inserted at time 0, so they run side by side. Fade is called with
			// 0.5 here and with 0 in AnimateOut.
			GoTween goTween = m_DarkLayer.Fade(0.7f, 0.5f);
			goTween.easeType = GoEaseType.BackOut;
			goTweenFlow.insert(0f, goTween);
			// The bar goes to y -318 here and back to -445 in AnimateOut, so the two methods
			// mirror each other.
			GoTween goTween2 = m_BottomBarObject.transform.localPositionTo(0.5f, new Vector3(0f, -318f, -1f));
			goTween2.easeType = GoEaseType.BackOut;
			goTweenFlow.insert(0f, goTween2);
			goTweenFlow.setOnCompleteHandler(delegate
			{
				onCloseAnimationComplete();
			});
			goTweenFlow.play();
			goTweenFlow.autoRemoveOnComplete = true;
		}

		private void AnimateOut(Action onCloseAnimationComplete)
		{
			GoTweenFlow goTweenFlow = new GoTweenFlow();
			GoTween goTween = m_DarkLayer.Fade(0.7f, 0f);
			goTween.easeType = GoEaseType.BackIn;
			goTweenFlow.insert(0f, goTween);
			GoTween goTween2 = m_BottomBarObject.transform.localPositionTo(0.5f, new Vector3(0f, -445f, -1f));
			goTween2.easeType = GoEaseType.BackIn;
			goTweenFlow.insert(0f, goTween2);
			goTweenFlow.setOnCompleteHandler(delegate
			{
				onCloseAnimationComplete();
			});
			goTweenFlow.play();
			goTweenFlow.autoRemoveOnComplete = true;
		}

		private void Awake()
		{
			m_FlavorText = m_FlavorTextObject.GetComponent<ITextComponent>();
			m_DarkLayer = m_DarkLayerObject.GetComponent<SpriteRenderer>();
		}

		private void Start()
		{
			m_FlavorText.text = FLAVOR_TEXT_ARRAY[UnityEngine.Random.Range(0, FLAVOR_TEXT_ARRAY.Length)];
		}
	}
}
