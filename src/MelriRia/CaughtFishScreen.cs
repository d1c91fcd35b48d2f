/*
 * Shows the caught-fish win screen. Display activates it, picks the fish sprite and sound for the
 * result, and starts the DisplayWin animation, whose OnScaleSettle event counts the shown amount
 * up from zero. One second after the count ends, the screen hides, calls the callback given to
 * Display, and resets the amount and the fish and scales positions.
 */
using UnityEngine;
using System.Collections;
using MelriRia.Bonuses;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class CaughtFishScreen : MonoBehaviour
	{
		private Action onDisplayEnd;

		public GameObject scalesTextObject;
		private  ITextComponent scalesTextComponent;

		public Animator animator;

		public GameObject fishObject;
		public GameObject scalesObject;

		public List<Sprite> fishSprites;
		public List<AudioClip> fishAudioClips;

		private SpriteRenderer fishSpriteRenderer;

		private int scoreForDisplay;

		private Vector3 fishStartPosition = Vector3.zero;
		private Vector3 scalesStartPositon = Vector3.zero;

		private float displayedWinAmount;
		/// <summary>
		/// RunScoreUp tweens this property by name, so its string must match this property's name;
		/// each set rewrites the scales text.
		/// </summary>
		public float displayedWinProp
		{
			get { return displayedWinAmount; }
			set
			{
				displayedWinAmount = value;
				scalesTextComponent.text = Tools.getNumericFormatString(displayedWinAmount);
			}
		}

		public AudioClip numberUpClip;

		void Start()
		{
			// fishSpriteRenderer must already have been set by Display when this first runs.
			fishStartPosition = fishSpriteRenderer.gameObject.transform.position;
			scalesStartPositon = scalesObject.transform.position;
		}

		void RunScoreUp(float winAmount, Action onScoreUpFinish)
		{
			GoTweenConfig m_displayTweenConfig = new GoTweenConfig();
			m_displayTweenConfig.setEaseType(GoEaseType.Linear);

			FloatTweenProperty m_DisplayedWinProp = new FloatTweenProperty("displayedWinProp", winAmount);
			m_displayTweenConfig.addTweenProperty(m_DisplayedWinProp);
	
			// Counts linearly to winAmount over one second and plays numberUpClip on each tween
			// update.
			GoTween m_displayTween = new GoTween(this, 1f, m_displayTweenConfig, tween =>
				{
					onScoreUpFinish();
				});

			m_displayTween.setOnUpdateHandler(tween =>
				{
					SoundManager.sharedManager().playEffect(numberUpClip, null);
				});

			Go.addTween(m_displayTween);
		}

		public void Display ( int bonusResult, Action onDisplayEnd )
		{
			gameObject.SetActive(true);
			scalesTextComponent = (ITextComponent)scalesTextObject.GetComponent(typeof(ITextComponent));
			fishSpriteRenderer = fishObject.GetComponent<SpriteRenderer>(); 

			this.onDisplayEnd = onDisplayEnd;
			scoreForDisplay = bonusResult;

			animator.SetTrigger("DisplayWin");

			fishObject.SetActive(true);

			AudioClip fishClip = null;

			// Only results of 15, 30, 60, 120 and 240 choose a fish, using index 0 to 4. Any other
			// value keeps the previous sprite and leaves fishClip null.
			if (bonusResult == 15)
			{
				fishClip = fishAudioClips[0];
				fishSpriteRenderer.sprite = fishSprites[0];
			} else if (bonusResult == 30)
			{
				fishClip = fishAudioClips[1];
				fishSpriteRenderer.sprite = fishSprites[1];
			} else if (bonusResult == 60)
			{
				fishClip = fishAudioClips[2];
				fishSpriteRenderer.sprite = fishSprites[2];
			} else if (bonusResult == 120)
			{
				fishClip = fishAudioClips[3];
				fishSpriteRenderer.sprite = fishSprites[3];
			} else if (bonusResult == 240)
			{
				fishClip = fishAudioClips[4];
				fishSpriteRenderer.sprite = fishSprites[4];
			}

			// The fish sound plays 0.4 seconds after the animation trigger.
			StartCoroutine(waitRoutine(0.4f, () =>
				{
					SoundManager.sharedManager().playEffect(fishClip, null);
				}));
		}

		IEnumerator waitRoutine(float waitDuration, Action onWaitComplete)
		{
			yield return new WaitForSeconds(waitDuration);

			onWaitComplete();
		}

		//This animation event is called when the scale animation is complete
		public void OnScaleSettle()
		{
			RunScoreUp(scoreForDisplay, () =>
				{
					StartCoroutine(WaitBeforeRemoval());
				});
		}
			
		IEnumerator WaitBeforeRemoval()
		{
			yield return new WaitForSeconds(1f);

			// The callback runs before the reset lines below it.
			gameObject.SetActive(false);

			onDisplayEnd();

			displayedWinProp = 0;
			fishObject.SetActive(false);
			fishObject.gameObject.transform.position = fishStartPosition;
			scalesObject.gameObject.transform.position = scalesStartPositon;
		}
	}
}
