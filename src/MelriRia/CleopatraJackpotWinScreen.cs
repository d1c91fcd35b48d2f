/*
 * Shows the jackpot win in three steps. The animator is held still until the jackpot sound has
 * played for 0.2 seconds. An animation event then starts a one-second linear count of the
 * displayed amount up to winAmount. Only when that count ends is the collect button enabled, and
 * tapping it closes the screen through OnScreenClose.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class CleopatraJackpotWinScreen : AbstractJackpotWinScreen
	{
		[SerializeField] 
		private TMPro.TextMeshPro amountTextMeshPro;
		[SerializeField] 
		private tk2dUIItem collectButton;
		[SerializeField]
		private CleopatraWinsAnimatorFunctions animatorFunctions;

		[SerializeField]
		private Animator m_Animator;

		private Screen m_Screen;
		private float m_DisplayedWinAmount;
		private GoTween m_winAmountTween;
		private bool isAnimationComplete;

		void Awake()
		{
			// Speed zero freezes the animator on its first frame; Start releases it once the sound
			// delay has passed.
			m_Animator.speed = 0.0f;
			collectButton.enabled = false;
			animatorFunctions.onShowWinAmount += onShowWinAmount;
			collectButton.OnClick += onCollect;
			m_Screen = GetComponent<Screen>();
		}

		IEnumerator Start()
		{
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag), null);
			
			yield return new WaitForSeconds(0.2f);
			m_Animator.speed = 1.0f;
		}

		/// <summary>
		/// This is the tween target of onShowWinAmount: each set rewrites the text, so the tween
		/// redraws the number on every frame.
		/// </summary>
		public float displayedWinProp
		{
			get
			{
				return m_DisplayedWinAmount;
			}
			set
			{
				m_DisplayedWinAmount = value;
				amountTextMeshPro.text = Tools.getNumericFormatString(m_DisplayedWinAmount);
			}
		}

		public void onShowWinAmount()
		{
			// winAmount is the tween's end value; the count starts from whatever displayedWinProp
			// already holds, which is zero unless it was set earlier.
			float fromAmount = winAmount;
			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.Linear); 

			FloatTweenProperty numberCountTweenProperty = new FloatTweenProperty("displayedWinProp", fromAmount, false);
			config.addTweenProperty(numberCountTweenProperty);
			m_winAmountTween = new GoTween(this, 1f, config, (AbstractGoTween tween) => { });
			m_winAmountTween.setOnCompleteHandler((AbstractGoTween tween2) =>
			    {
				    isAnimationComplete = true;
				    collectButton.enabled = true;
			    });
			Go.addTween(m_winAmountTween);
		}

		private void onCollect()
		{
			m_Screen.Close(OnScreenClose);
		}

	}
}
