/*
 * Shows a mega win: the win amount counts up on screen while a looping coin sound plays, and the
 * player collects it to close the screen. Construct must run before Start, because Start loads the
 * win sound with the stored resource tag and reads the autospin flag. Show must run before any
 * collect press, because onCollect uses the tween that Show creates. onCollect works in stages: a
 * press during the intro only ends the animation, the next press finishes the count, and a press
 * after the count reports the share choice and closes the screen. During autospin a timed routine
 * presses collect on the player's behalf.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
    public class VegasSlotsMegaWinScreen : MonoBehaviour, IBackButtonListener, IBigWinScreen
    {
        [SerializeField]
        private TMPro.TextMeshPro amountTextMeshPro;

        [SerializeField]
        private tk2dUIItem collectButton;

        GoTween m_winAmountTween;
        string m_ResourceRequestTag;

        Action m_OnClose;
        Screen m_Screen;

        float m_DisplayedWinAmount;
        float m_WinAmount;

        [SerializeField]
        tk2dUIToggleButton shareCheckbox;

        [SerializeField]
        private AudioClip m_CoinsStackSoundEffect;

        [SerializeField]
        private Animator animator;

        AudioSource m_CoinsSoundEffect;

        /// <summary>
        /// Becomes true minSkipTime seconds after Start, or at once when a press ends the intro.
        /// Until then a press only triggers the end animation, unless the animator is already in
        /// the loop state.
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
            // Stays disabled until the count-up tween completes. The back button still reaches
            // onCollect at any time.
            collectButton.enabled = false;
            collectButton.OnClick += onCollect;
            m_Screen = GetComponent<Screen>();
            // Restarts the spin sound on close, pairing with stopSpinSound in Start.
            m_Screen.onClose += (screen) =>
            {
                SoundManager.sharedManager().playSpinSound();
            };

            shareCheckbox.IsOn = AppSettingsManager.Instance.shareCheckboxDefaultState;
            // A hidden checkbox is not isActiveAndEnabled, so onCollect then reports no share
            // interaction. The early return also skips the FACEBOOK_SHARE_PROPOSED event.
            if(!(FacebookManager.instance.isLoggedIn()))
            {
                shareCheckbox.gameObject.SetActive(false);
                return;
            }
            var Parameters = new Dictionary<string, string>();
            Parameters["placement"] = "mega_win";
            
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_PROPOSED", Parameters);
        }

        private void Start()
        {
            SoundManager.sharedManager().stopSpinSound();
            AudioClip megaWinSound = ResourceManager.sharedManager.LoadSound("megawin_sound", m_ResourceRequestTag);
            SoundManager.sharedManager().playEffect(megaWinSound);

            skipRoutine = StartCoroutine(SkipWaitRoutine());


            // When the delay ends, the share box is unticked so an automatic close never
            // auto-shares. wasCounted is read before onCollect because that call can finish the
            // tween. If the count was still running, the first call only completes it, and the
            // routine waits for completion and calls onCollect again to close the screen.
            if (m_ShouldCloseOnAutoSpin && m_IsAutoSpin)
            {
                StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, () => 
                    {
                        if (shareCheckbox.isActiveAndEnabled && shareCheckbox.IsOn)
                        {
                            shareCheckbox.IsOn = false;
                        }
                        bool wasCounted = completedTween;
                        onCollect(); 
                        if (!wasCounted)
                        {
                            StartCoroutine(CollectWhenCountedRoutine());
                        }
                    }));
            }
        }

        private IEnumerator CollectWhenCountedRoutine()
        {
            // WaitUntil checks the flag once per frame.
            yield return new WaitUntil(() => completedTween);
            onCollect();
        }

        IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(minSkipTime);

            skippable = true;

            yield break;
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

        /// <summary>
        /// FloatTweenProperty finds this property by name, so renaming it breaks the tween. Each
        /// tween step goes through the setter, which reformats the text.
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
            // Count duration in seconds is the win divided by twice the total bet, clamped to
            // 0..20. For example, a win of 4000 on a bet of 500 gives 4 s, and a win of 30000 on
            // the same bet gives 30, clamped to 20. A zero bet with a positive win gives infinity,
            // which also clamps to 20.
            float numCoins = m_WinAmount / (m_TotalBet * 2);
            numCoins = Mathf.Clamp(numCoins, 0, 20);

            m_CoinsSoundEffect = SoundManager.sharedManager().PlayEffectLooped(m_CoinsStackSoundEffect);

            float currWinAmount = m_WinAmount;
            m_winAmountTween = new GoTween(this, numCoins, new GoTweenConfig().setEaseType(GoEaseType.Linear).addTweenProperty(
                 new FloatTweenProperty("displayedWinProp", currWinAmount)), (tween) =>
                 {
                 });

            m_winAmountTween.setOnCompleteHandler(tween2 =>
                 {
                     // Turning off loop lets the coin sound finish its current pass instead of
                     // cutting off mid-sound.
                     m_CoinsSoundEffect.loop = false;
                     collectButton.enabled = true;

                     completedTween = true;
                 });

            Go.addTween(m_winAmountTween);
        }

        bool completedTween = false;

        private void onCollect()
        {
            // Collect proceeds if the animator is in the loop state or the skip delay has passed.
            // Otherwise the press only skips the intro animation.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("MegaWin Loop") || skippable)
            {
                if (!completedTween)
                {
                    m_winAmountTween.complete();
                }
                else
                {
                    if (shareCheckbox.isActiveAndEnabled)
                    {
                        if (shareCheckbox.IsOn)
                        {
                            FacebookManager.instance.AutoShare("mega_win");
                            FacebookManager.instance.reportShareInteraction("mega_win", true);
                        }
                        else
                        {
                            FacebookManager.instance.reportShareInteraction("mega_win", false);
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
                // Setting skippable here and stopping the timer makes the very next press act on
                // the count or the close.
                animator.SetTrigger("EndAnimation");
                skippable = true;
                StopCoroutine(skipRoutine);
            }
        }

        private void onDestroy()
        {

        }
    }
}
