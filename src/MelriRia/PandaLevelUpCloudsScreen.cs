/*
 * Level-up popup. Awake freezes the clouds animator, subscribes to the helper's end event and
 * fetches the text components. Start unfreezes the animator after 0.4 s. Construct, which needs
 * Awake's text components, fills level, bonus and any bet unlock, and routes three buttons to one
 * handler. The first press speeds up a running animation. A press after that disables the buttons
 * and closes the Screen, then calls onCloseCallback.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    /// <summary>
    /// Ensures the Screen that Awake fetches and onCollectPressed closes is present.
    /// </summary>
    [RequireComponent(typeof(Screen))]
	public class PandaLevelUpCloudsScreen : AbstarctLevelUpScreen 
    {
		public tk2dUIItem m_collectButton;
		public tk2dUIItem m_CloseButton;
		public tk2dUIItem m_ScreenButton;
        public PandaLevelUpCloudsAnimatorFunctions PandaLevelUpCloudsAnimatorFunctions;

        public Animator m_CloudsAnimator;
		public GameObject m_RewardsContainerGameObject;
        public GameObject m_BetUnlockGameObject;
        public GameObject m_NewLevelTextGameObject;
        public GameObject m_NewBetTextGameObject;
        public GameObject m_CoinsTextGameObject;
        /// <summary>
        /// Distance the rewards move down when there is no bet unlock row.
        /// </summary>
        public float Y_REWARDS_OFFSET = 50;

        public GameObject m_StarGameObject;

		private bool m_IsAnimationFinished;

		private Screen m_screen;
		private int m_NewMaxBet;
		private Coroutine m_StarAnimationCoroutine;
		private ITextComponent m_NewLevelText;
		private ITextComponent m_NewBetText;
		private ITextComponent m_CoinsText;

		void Awake()
		{
			m_screen = gameObject.GetComponent<Screen>();
			PandaLevelUpCloudsAnimatorFunctions.OnAnimationEndAction += onAnimationEnded;
			m_NewLevelText = (ITextComponent) m_NewLevelTextGameObject.GetComponent(typeof(ITextComponent));
			m_NewBetText = (ITextComponent) m_NewBetTextGameObject.GetComponent(typeof(ITextComponent));
			m_CoinsText = (ITextComponent) m_CoinsTextGameObject.GetComponent(typeof(ITextComponent));
            // Speed 0 holds the clouds animation on its first frame until Start releases it.
            m_CloudsAnimator.speed = 0;
		}

		IEnumerator Start()
		{
			yield return new WaitForSeconds(0.4f);
            m_CloudsAnimator.speed = 1;

        }

		public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback)
		{
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			this.onCloseCallback = onCloseCallback;

			m_CoinsText.text = Tools.getNumericFormatString(bonusAmount);
			m_NewLevelText.text = newLevel.ToString();
			m_NewBetText.text = string.Empty;

			m_collectButton.OnClick += onCollectPressed;
			m_CloseButton.OnClick += onCollectPressed;
			m_ScreenButton.OnClick += onCollectPressed;

			// Only levels with a bet unlock show and fill the bet row; others hide it and close
			// the gap.
			if(LevelComponent.hasBetUnlock(newLevel))
			{
				m_BetUnlockGameObject.SetActive(true);
				m_NewMaxBet = LevelComponent.getMaxBetForLevel(newLevel);
				m_NewBetText.text = Tools.getNumericFormatString(m_NewMaxBet);
			}
			else
			{
				m_BetUnlockGameObject.SetActive(false);
                // Subtracting moves the container down by Y_REWARDS_OFFSET world units.
                m_RewardsContainerGameObject.transform.position -= new Vector3(0,Y_REWARDS_OFFSET,0);
			}


		}

		private void onCollectPressed()
		{
			if(!m_IsAnimationFinished)
			{
				// The first press only speeds the clouds to 3.5x. It marks the animation finished
				// at once, so the next press closes even if the clouds are still moving.
				m_CloudsAnimator.speed = 3.5f;
				m_IsAnimationFinished = true;
			}
			else
			{
				// Buttons are disabled before closing so further taps cannot start a second close.
				m_collectButton.enabled = false;
				m_CloseButton.enabled = false;
				m_ScreenButton.enabled = false;
				m_screen.Close(()=>{onCloseCallback();});
			}
        }



		/// <summary>
		/// Reaching the end by itself also lets the first press close the screen.
		/// </summary>
		void onAnimationEnded()
		{
			m_IsAnimationFinished = true;
		}
		
	}
}
