/*
 * Shows an ultra win: the amount counts up with a looping coin sound, and the player collects it
 * to close the screen. Construct must come before Start, which loads the sound with the stored tag
 * and reads the autospin flag. Show must come before any collect press, because onCollect uses its
 * tween. A press before the skip delay or the loop state only ends the intro animation. Once the
 * count is done, a press reports the share choice and closes the screen. During autospin a delayed
 * routine collects automatically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;

namespace MelriRia
{
    public class VegasSlotsUltraWinScreen : MonoBehaviour, IBackButtonListener, IBigWinScreen
    {
        [SerializeField]
        private TextMeshPro amountTextMeshPro;

        [SerializeField]
        private tk2dUIItem collectButton;

        GoTween m_winAmountTween;
        string m_ResourceRequestTag;

        Action m_OnClose;
        Screen m_Screen;

        float m_DisplayedWinAmount;
        float m_WinAmount;

        [SerializeField]
        private tk2dUIToggleButton shareToggleButton;

        [SerializeField]
        private AudioClip m_CoinsStackSoundEffect;

        [SerializeField]
        private Animator animator;

        AudioSource m_CoinsSoundEffect;

        /// <summary>
        /// Set after minSkipTime seconds or when a press ends the intro. Until then collect presses
        /// only trigger the end animation, unless the animator is in the loop state.
        /// </summary>
        bool skippable;
        Coroutine skipRoutine;
        
        float minSkipTime = 1f;

        [SerializeField]
        private float m_AutoSpinCloseDelay = 6f;
        public bool m_ShouldCloseOnAutoSpin;
        bool m_IsAutoSpin;
        long m_TotalBet;
        
        public void onBackButtonPress()
        {
            onCollect();
        }

        private void Awake()
        {
            // Enabled only by the tween's completion handler. The back button can still call
            // onCollect earlier.
            collectButton.enabled = false;
            collectButton.OnClick += onCollect;
            m_Screen = GetComponent<Screen>();
            // Restarts the spin sound that Start stopped.
            m_Screen.onClose += (screen) =>
            {
                SoundManager.sharedManager().playSpinSound();
            };

            shareToggleButton.IsOn = AppSettingsManager.Instance.shareCheckboxDefaultState;

            bool isLoggedIn = FacebookManager.instance.isLoggedIn();
            // When logged out, the toggle is hidden, so onCollect reports nothing and no
            // share-proposed event is sent.
            if (!isLoggedIn)
            {
                shareToggleButton.gameObject.SetActive(false);
                return;
            }

            var analyticsParameters = new Dictionary<string, string>() { { "placement", "ultra_win" } };
            
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_PROPOSED", analyticsParameters);
        }

        private void Start()
        {

            SoundManager.sharedManager().stopSpinSound();
            AudioClip t2aReelsStopSound = ResourceManager.sharedManager.LoadSound("ultrawin_sound", m_ResourceRequestTag);
            SoundManager.sharedManager().playEffect(t2aReelsStopSound);

            skipRoutine = StartCoroutine(SkipWaitRoutine());
        

            // After the delay the share toggle is cleared so autospin never shares. If counting is
            // unfinished, one onCollect completes it. CloseWhenCountedRoutine then waits for
            // completion and collects again, which closes the screen. That routine starts in both
            // cases.
            if (m_ShouldCloseOnAutoSpin && m_IsAutoSpin)
            {
                StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, () => 
                    {
                        if (shareToggleButton.isActiveAndEnabled && shareToggleButton.IsOn)
                        {
                            shareToggleButton.IsOn = false;
                        }
                        if (!isTweenCompleted)
                        {
                            onCollect();
                        }
                        StartCoroutine(CloseWhenCountedRoutine());
                    }));
            }
        }
        
        IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(minSkipTime);

            skippable = true;

            yield break;
        }

        private IEnumerator CloseWhenCountedRoutine()
        {
            yield return new WaitUntil(() => isTweenCompleted);
            onCollect();
        }

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            m_TotalBet = totalBet;
            m_IsAutoSpin = isAutoSpin;

            m_ResourceRequestTag = resourceRequestTag;
            m_WinAmount = winAmount;
        }

        public void Show(Action onClose)
        {
            onShowWinAmount();
            m_OnClose = onClose;
        }

        /// <summary>
        /// The tween sets this property by name, and each step rewrites the text.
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
            // Count duration in seconds is the win divided by twice the bet, clamped to 0..20. For
            // example, 12000 on a bet of 1000 gives 6 s, and 50000 on the same bet gives 25,
            // clamped to 20.
            float numCoins = m_WinAmount / (m_TotalBet * 2);
            m_CoinsSoundEffect = SoundManager.sharedManager().PlayEffectLooped(m_CoinsStackSoundEffect);
            numCoins = Mathf.Clamp(numCoins, 0, 20);
            float currWinAmount = m_WinAmount;
            m_winAmountTween = new GoTween(this, numCoins, new GoTweenConfig().setEaseType(GoEaseType.Linear).addTweenProperty(
                 new FloatTweenProperty("displayedWinProp", currWinAmount)), (tween) =>
                 {
                 });

            m_winAmountTween.setOnCompleteHandler(tween2 =>
                 {
                     // Ending the loop lets the coin sound finish naturally. The completed flag
                     // then lets the next collect press close the screen.
                     m_CoinsSoundEffect.loop = false;
                     collectButton.enabled = true;
                     isTweenCompleted = true;
                 });

            Go.addTween(m_winAmountTween);
        }

        bool isTweenCompleted = false;

        private void onCollect()
        {
            // Collect proceeds if the animator is in "UltraWin Loop" or skippable is set.
            // Otherwise the press only skips the intro.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("UltraWin Loop") || skippable)
            {
                if (!isTweenCompleted)
                {
                    m_winAmountTween.complete();
                }
                else
                {
                    if (shareToggleButton.isActiveAndEnabled)
                    {
                        if (shareToggleButton.IsOn)
                        {
                            FacebookManager.instance.AutoShare("ultra_win");
                            FacebookManager.instance.reportShareInteraction("ultra_win", true);
                        }
                        else
                        {
                            FacebookManager.instance.reportShareInteraction("ultra_win", false);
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
                // Marking skippable and stopping the timer lets the next press complete the count
                // or close.
                animator.SetTrigger("EndAnimation");
                skippable = true;
                StopCoroutine(skipRoutine);
            }
        }
    }
}
