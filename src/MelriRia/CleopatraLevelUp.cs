/*
 * Fills a level-up popup with the new level, the coin bonus and, when the level unlocks a bet, the
 * new maximum bet, then closes it when any of three buttons is pressed. Awake caches the Screen
 * and the three text components, so it has to run before Construct, which writes the texts, stores
 * the level, bonus and close callback in base-class fields and hooks the buttons. A press disables
 * all three buttons and asks the Screen to close, and the stored callback runs once closing
 * completes.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class CleopatraLevelUp : AbstarctLevelUpScreen
    {
        public tk2dUIItem m_collectButton = null;
        public tk2dUIItem m_CloseButton = null;
        public tk2dUIItem m_ScreenButton = null;

        public GameObject m_RewardsContainerGameObject = null;
        public GameObject m_BetUnlockGameObject = null;
        public GameObject m_NewLevelTextGameObject = null;
        public GameObject m_NewBetTextGameObject = null;
        public GameObject m_CoinsTextGameObject = null;
        
        private bool m_IsAnimationFinished = false;
        private Screen m_screen = null;
        private int m_NewMaxBet = 0;
        
        public float Y_REWARDS_OFFSET = 50f;
        private Coroutine m_StarAnimationCoroutine = null;

        private ITextComponent m_NewLevelText = null;
        private ITextComponent m_NewBetText = null;
        private ITextComponent m_CoinsText = null;

        private void Awake()
        {
            m_screen = gameObject.GetComponent<Screen>();

            m_NewLevelText = m_NewLevelTextGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            m_NewBetText = m_NewBetTextGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            m_CoinsText = m_CoinsTextGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
        }
        
        /// <summary>
        /// Handlers are only added here and never removed, so each call to Construct attaches
        /// onCollectPressed to every button once more.
        /// </summary>
        public override void Construct(int newLevel, long bonusAmount, AbstarctLevelUpScreen.OnClose onCloseCallback)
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

            if (LevelComponent.hasBetUnlock(newLevel))
            {
                m_BetUnlockGameObject.SetActive(true);

                m_NewMaxBet = LevelComponent.getMaxBetForLevel(newLevel);
                m_NewBetText.text = Tools.getNumericFormatString(m_NewMaxBet);
            }
            else
            {
                m_BetUnlockGameObject.SetActive(false);
                m_RewardsContainerGameObject.transform.position = m_RewardsContainerGameObject.transform.position - new Vector3(0, Y_REWARDS_OFFSET, 0);
            }
        }

        private void onCollectPressed()
        {
            // All three buttons are disabled together because each one routes to this method and
            // would otherwise start another Close.
            m_collectButton.enabled = false;
            m_CloseButton.enabled = false;
            m_ScreenButton.enabled = false;

            // The caller's callback runs only after the Screen reports that closing has finished,
            // not at the moment of the press.
            m_screen.Close(() =>
            {
                onCloseCallback.Invoke();
            });            
        }
    }
}
