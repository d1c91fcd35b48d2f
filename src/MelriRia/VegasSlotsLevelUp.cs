/*
 * Shows the level-up reward. Construct fills the level and coin texts, wires the collect, close
 * and full-screen buttons to one handler, and shows the bet-unlock panel only when the new level
 * unlocks a bet. Any of those buttons, or the back button, closes the screen and then runs the
 * close callback.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class VegasSlotsLevelUp : AbstarctLevelUpScreen, IBackButtonListener
    {
        public tk2dUIItem m_collectButton;
        public tk2dUIItem m_CloseButton;
        public tk2dUIItem m_ScreenButton;

        public GameObject m_RewardsContainerGameObject;
        public GameObject m_BetUnlockGameObject;
        public GameObject m_NewLevelTextGameObject;
        public GameObject m_NewBetTextGameObject;
        public GameObject m_CoinsTextGameObject;

        public GameObject m_BonusIncreaseGameObject;
        public float X_REWARDS_OFFSET = 50f;


        private bool m_IsAnimationFinished;

        private Screen m_screen;
        int m_NewMaxBet;
        private Coroutine m_StarAnimationCoroutine;
        private ITextComponent m_NewLevelText;
        private ITextComponent m_CoinsText;


        public void onBackButtonPress()
        {
            onCollectPressed();
        }

        private void Awake()
        {
            m_screen = gameObject.GetComponent<Screen>();
            m_NewLevelText = (ITextComponent)m_NewLevelTextGameObject.GetComponent(typeof(ITextComponent));
            m_CoinsText = (ITextComponent)m_CoinsTextGameObject.GetComponent(typeof(ITextComponent));
        }

        /// <summary>
        /// Relies on Awake having cached the text components, so it must run after Awake.
        /// </summary>
        public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback)
        {
            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;
            m_CoinsText.text = Tools.getNumericFormatString(bonusAmount);
            m_NewLevelText.text = newLevel.ToString();

            m_collectButton.OnClick += onCollectPressed;
            m_CloseButton.OnClick += onCollectPressed;
            m_ScreenButton.OnClick += onCollectPressed;

            if (LevelComponent.hasBetUnlock(newLevel))
            {
                m_BetUnlockGameObject.SetActive(true);
                m_NewMaxBet = LevelComponent.getMaxBetForLevel(newLevel);
            }
            else
            {
                m_BetUnlockGameObject.SetActive(false);

                //Adjust position
                m_BonusIncreaseGameObject.transform.localPosition += new Vector3(X_REWARDS_OFFSET, 0, 0);
                // Without the bet panel, the bonus element moves right and the rewards container
                // left, each by X_REWARDS_OFFSET (50 by default).
                m_RewardsContainerGameObject.transform.localPosition -= new Vector3(X_REWARDS_OFFSET, 0, 0);
            }
        }

        private void onCollectPressed()
        {
            // All three buttons are disabled first so further clicks cannot close the screen or
            // run the callback twice.
            m_collectButton.enabled = false;
            m_CloseButton.enabled = false;
            m_ScreenButton.enabled = false;

            // The callback runs when Close invokes its completion action.
            m_screen.Close(() => { onCloseCallback(); });
        }
    }
}
