using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace MelriRia
{
    /// <summary>
    /// Shows a big-win amount counting up with a looping coin sound, then closes the screen on
    /// collect. Construct stores the win, bet, resource tag and auto-spin flag read by Start and
    /// onShowWinAmount; Show starts the count and keeps the close callback. Collect and back
    /// presses go through onCollect in three phases: end the intro animation, finish the count
    /// early, then report the share choice and close. On auto-spin with m_ShouldCloseOnAutoSpin
    /// set, Start collects by itself after m_AutoSpinCloseDelay seconds.
    /// </summary>
    public class VegasSlotsBigWinScreen : MonoBehaviour, IBackButtonListener, IBigWinScreen
    {
        [SerializeField]
        private TextMeshPro amountTextMeshPro;

        [SerializeField]
        private tk2dUIItem collectButton;

        private GoTween m_winAmountTween;

        private string m_ResourceRequestTag;
        private Action m_OnClose;
        private Screen m_Screen;

        private float m_DisplayedWinAmount;
        private float m_WinAmount;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        tk2dUIToggleButton shareToggleButton;

        [SerializeField]
        private AudioClip m_CoinsStackSoundEffect;

        public bool m_ShouldCloseOnAutoSpin;
        bool m_IsAutoSpin;

		[SerializeField]
		float m_AutoSpinCloseDelay = 6f;

        long m_TotalBet;

        AudioSource m_CoinsSoundEffect;

        /// <summary>
        /// Becomes true minSkipTime (1 s) after Start, or at once on an early press that ends the
        /// intro animation.
        /// </summary>
        bool skippable;
        float minSkipTime = 1f;

        public void onBackButtonPress()
        {
            onCollect();
        }

        void Awake()
        {
            collectButton.enabled = false;
            collectButton.OnClick += onCollect;
            m_Screen = GetComponent<Screen>();
            // Start stops the spin sound, and closing the screen starts it again.
            m_Screen.onClose += (Screen screen) => { SoundManager.sharedManager().playSpinSound(); };

            shareToggleButton.IsOn = AppSettingsManager.Instance.shareCheckboxDefaultState;
            bool loggedIn = FacebookManager.instance.isLoggedIn();
            // The share toggle is hidden when not logged in; otherwise showing it is reported as a
            // proposed share.
            if (!loggedIn)
            {
                shareToggleButton.gameObject.SetActive(false);
            }
            else
            {
                Dictionary<string, string> eventParams = new Dictionary<string, string>() { { "placement", "big_win" } };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_PROPOSED", eventParams);
            }
        }

        void Start()
        {
            SoundManager.sharedManager().stopSpinSound();
            AudioClip clip = ResourceManager.sharedManager.LoadSound("bigwin_sound", m_ResourceRequestTag);
            SoundManager.sharedManager().playEffect(clip, null);
            skipRoutine = StartCoroutine(SkipWaitRoutine());

			if (m_ShouldCloseOnAutoSpin && m_IsAutoSpin)
			{
				StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, () =>
				{

					// Auto-collect turns sharing off so no share is posted without a tap.
					if (shareToggleButton.isActiveAndEnabled && shareToggleButton.IsOn)
					{
						shareToggleButton.IsOn = false;
					}

	                StartCoroutine(AutoCollectRoutine());
	            }));
			}


        }

        Coroutine skipRoutine;

        IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(minSkipTime);
            skippable = true;
        }

        /// <summary>
        /// By the default 6 s delay skippable is already true, so the first onCollect completes the
        /// count early; the routine then waits for the completion handler before the final
        /// onCollect closes the screen.
        /// </summary>
        private IEnumerator AutoCollectRoutine()
        {
            if (!isTweenCompleted)
            {
                onCollect();
                yield return new WaitUntil(() => isTweenCompleted);
            }
            onCollect();
        }

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            m_IsAutoSpin = isAutoSpin;
            m_ResourceRequestTag = resourceRequestTag;
            m_WinAmount = winAmount;
            m_TotalBet = totalBet;
        }

        public void Show(Action onClose)
        {
            onShowWinAmount();

            m_OnClose = onClose;
        }

        bool isTweenCompleted;

        /// <summary>
        /// Tween target named "displayedWinProp"; each step writes the formatted value to the text.
        /// </summary>
        public float displayedWinProp
        {
            get { return m_DisplayedWinAmount; }
            set
            {
                m_DisplayedWinAmount = value;
                amountTextMeshPro.text = Tools.getNumericFormatString(m_DisplayedWinAmount);
            }
        }

        public void onShowWinAmount()
        {
			// Count duration in seconds is the win divided by twice the total bet, clamped to
			// 0–20: a win of 1000 on a bet of 100 gives 5 s, and 10000 on 100 gives 50, clamped to
			// 20. A zero bet with a positive win divides by float zero, giving infinity, which
			// clamps to 20.
			float count = (float)m_WinAmount/(float)(m_TotalBet*2);

			count = Mathf.Clamp(count, 0, 20);

            m_CoinsSoundEffect = SoundManager.sharedManager().PlayEffectLooped(m_CoinsStackSoundEffect);

            float winAmount = m_WinAmount;

            var config = new GoTweenConfig();
            config.setEaseType(GoEaseType.Linear);
            // Tweens displayedWinProp from its current value (0 on first show) to the full win.
            var tweenProperty = new FloatTweenProperty("displayedWinProp", winAmount);
            config.addTweenProperty(tweenProperty);

            m_winAmountTween = new GoTween(this, count, config, tween =>
            {
            });

            m_winAmountTween.setOnCompleteHandler(tween2 =>
            {
                // Turning looping off lets the current pass of the coin sound finish instead of
                // cutting it short.
                m_CoinsSoundEffect.loop = false;
                collectButton.enabled = true;
                isTweenCompleted = true;
            });

            Go.addTween(m_winAmountTween);
        }

        void onCollect()
        {
            // In the loop state or once skippable, a press first completes the count, and a later
            // press closes the screen; an earlier press only triggers EndAnimation.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Big Win Loop") || skippable)
            {
                if (!isTweenCompleted)
                {
                    m_winAmountTween.complete();
                }
                else
                {
                    // The share choice is reported only when the toggle is visible, and an
                    // auto-share is posted only when it is on.
                    if (shareToggleButton.isActiveAndEnabled)
                    {
                        if (shareToggleButton.IsOn)
                        {
                            FacebookManager.instance.AutoShare("big_win");
                            FacebookManager.instance.reportShareInteraction("big_win", true);
                        }
                        else
                        {
                            FacebookManager.instance.reportShareInteraction("big_win", false);
                        }
                    }

                    if (m_CoinsSoundEffect != null)
                    {
                        SoundManager.sharedManager().StopEffectLooped(m_CoinsSoundEffect);
                    }
                    m_Screen.Close(m_OnClose);
                }
            }
            else
            {
                animator.SetTrigger("EndAnimation");
                skippable = true;
                // The timer is stopped because skippable is already set.
                StopCoroutine(skipRoutine);
            }
        }
    }
}
