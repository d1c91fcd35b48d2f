/*
 * Shows a jackpot win. On Start it plays the jackpot sound, counts the displayed amount up to the
 * win over 3 s with a looping coin sound, and enables the collect button when the count ends.
 * Collect, the back button and an optional auto-spin timer all lead to onCollect. That method
 * either skips the intro animation or, once skipping is allowed, reports or performs the share,
 * stops the coin sound and closes the screen.
 */
using UnityEngine;

namespace MelriRia
{
    public class VegasSlotsJackpotWinScreen : AbstractJackpotWinScreen, IBackButtonListener
    {
        [SerializeField] private TMPro.TextMeshPro amountTextMeshPro;
        [SerializeField] private tk2dUIItem collectButton;
                
        private GoTween m_winAmountTween;
        private Screen m_Screen;
        private float m_DisplayedWinAmount;
        private float m_WinAmount;
        [SerializeField] private Animator animator;
        [SerializeField] private tk2dUIToggleButton shareToggleButton;
        [SerializeField] private AudioClip m_CoinsStackSoundEffect;

        private AudioSource m_CoinsSoundEffect;
        [SerializeField] private float m_AutoSpinCloseDelay = 6f;

        private float minSkipTime = 1.5f;
        private bool skippable = false;
        private Coroutine skipRoutine;

        public bool m_ShouldCloseOnAutoSpin;

        public void onBackButtonPress()
        {
            onCollect();
        }

        private void Awake()
        {
            // Enabled by the count-up's completion handler, though the back button and auto-close
            // can reach onCollect earlier.
            collectButton.enabled = false;
            collectButton.OnClick += onCollect;
            m_Screen = GetComponent<Screen>();
            // The spin sound stopped in Start is resumed whenever this screen closes.
            m_Screen.onClose += (screen) => SoundManager.sharedManager().playSpinSound();

            if (!FacebookManager.instance.isLoggedIn())
            {
                if(shareToggleButton != null)
                {
                    shareToggleButton.gameObject.SetActive(false);
                }
            }
            else
            {
                var parameters = new System.Collections.Generic.Dictionary<string, string> { { "placement", "jackpot_win" } };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_PROPOSED", parameters);
            }
        }

        private void Start()
        {
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));
            onShowWinAmount();
            skipRoutine = StartCoroutine(SkipWaitRoutine());
            if (m_ShouldCloseOnAutoSpin && m_IsAutoSpin)
            {
                // Auto-spin closes the screen after m_AutoSpinCloseDelay (6 s by default), turning
                // the share toggle off first so no share is posted.
                StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, ()=>
                {
                    if (shareToggleButton != null && shareToggleButton.isActiveAndEnabled && shareToggleButton.IsOn)
                    {
                        shareToggleButton.IsOn = false;
                    }
                    onCollect();
                }));
            }
        }

        /// <summary>
        /// Skipping becomes allowed after minSkipTime (1.5 s) unless an early press already allowed
        /// it.
        /// </summary>
        private System.Collections.IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(minSkipTime);
            skippable = true;
        }

        public float displayedWinProp
        {
            get { return m_DisplayedWinAmount; }
            // Each tween step goes through this setter, so the text follows the counted value.
            set { m_DisplayedWinAmount = value; amountTextMeshPro.text = Tools.getNumericFormatString(m_DisplayedWinAmount); }
        }

        public void onShowWinAmount()
        {
            m_CoinsSoundEffect = SoundManager.sharedManager().PlayEffectLooped(m_CoinsStackSoundEffect);
            float startValue = m_WinAmount;
            
            GoTweenConfig fractionTweenConfig = new GoTweenConfig();
            fractionTweenConfig.setEaseType(GoEaseType.Linear);
            // The tween addresses the property by the name "displayedWinProp", so renaming the
            // property breaks the count-up.
            FloatTweenProperty fractionTweenProperty = new FloatTweenProperty("displayedWinProp", winAmount);
            fractionTweenConfig.addTweenProperty(fractionTweenProperty);

            m_winAmountTween = new GoTween(this, 3, fractionTweenConfig, tween => { });
            m_winAmountTween.setOnCompleteHandler(
                tween2 =>
                {
                    SoundManager.sharedManager().StopEffectLooped(m_CoinsSoundEffect);
                    collectButton.enabled = true;
                });

            Go.addTween(m_winAmountTween);
        }

        private void onCollect()
        {
            // Closing is allowed once the animator has reached "jackpotLoop" or skipping is
            // allowed. For example, a press at 1 s, before either, only triggers "EndAnimation",
            // and a second press closes.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("jackpotLoop")
                || skippable)
            { 
                if (shareToggleButton != null && shareToggleButton.isActiveAndEnabled)
                {
                    if (shareToggleButton.IsOn)
                    {
                        FacebookManager.instance.AutoShare("jackpot_win");
                        FacebookManager.instance.reportShareInteraction("jackpot_win", true);
                    }
                    else
                    {
                        FacebookManager.instance.reportShareInteraction("jackpot_win", false);
                    }
                }
                // The looped sound may still be playing if the screen closes before the count-up
                // finishes.
                if (m_CoinsSoundEffect != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_CoinsSoundEffect);
                }
                m_Screen.Close(() => { OnScreenClose(); });
            }
            else
            {
                animator.SetTrigger("EndAnimation");
                skippable = true;
                // The early press already made the screen skippable, so the pending timer is
                // cancelled.
                StopCoroutine(skipRoutine);
            }
        }
    }
}
