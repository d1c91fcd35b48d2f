/*
 * Drives one quick-hit jackpot display: the amount text, on/off artwork, sounds and a minimum-bet
 * tooltip. setStatusForJackpot compares the new status with currentIsActive and only swaps
 * sprites, the roof object and the text fade on a real transition. Sounds play only after the
 * first call has set wasInitialised. Turning off, or clicking infoButton, shows the tooltip at
 * full opacity and starts a coroutine that fades it out after 2.5 s. shouldEnableTooltips can
 * block the tooltip and hide it at once.
 */
using UnityEngine;
using System.Collections;
using TMPro;

namespace MelriRia
{
    public class QuickHitJackpotItem : MonoBehaviour
    {
        const string JACKPOT_SPRITE_NAME = "pagoda";
        const string OFF_SUFFIX = "_off";
        const string ON_SUFFIX = "_on";

        public TextMeshPro jackpotAmount;
        public tk2dSprite jackpotSprite;
        public GameObject roofObject;
        public tk2dSprite symbolNumberSprite;

        public string winAmountPrefix = string.Empty;
        public string symbolSpriteNamePrefix;
        bool currentIsActive;
        bool wasInitialised;

        /// <summary>
        /// Last value passed to setAmountForJackpot; QuickHitJackpotGUI.getJackpotItemCurrentValue
        /// reads it.
        /// </summary>
        public long currentJackpotAmount {
            get;
            private set;
        }

        public AudioClip activationSoundEffect;
        public AudioClip disableSoundEffect;

        public tk2dUIItem infoButton;

        Coroutine activeCoroutine;

        bool enableTooltips = true;

        public tk2dSprite tooltipSprite;
        public SpriteRenderer tooltipSpriteRenderer;
        public TextMeshPro tooltipText;

        /// <summary>
        /// Write-only: the value is not stored, only formatted into the tooltip text.
        /// </summary>
        public int minimumBetRequirement {
            set {
                tooltipText.text = "MIN BET: " + Tools.getNumericFormatString(value) + " TO QUALIFY";
            }
        }

        public bool shouldFadeText;
        /// <summary>
        /// Alpha the amount text fades to when the jackpot is off, used only when shouldFadeText is
        /// set.
        /// </summary>
        public float m_FadeAmount = 0.75f;

        void Awake ()
        {
            infoButton.OnClick += onInfoClick;
        }

        public void setAmountForJackpot(long amount)
        {
            currentJackpotAmount = amount;

            jackpotAmount.text = winAmountPrefix + Tools.getNumericFormatString(amount);
        }

        public void setStatusForJackpot(bool isActive)
        {
            // On-to-off transition. The first call never lands here, because currentIsActive
            // starts false.
            if (currentIsActive && !isActive) {
                if (disableSoundEffect != null && wasInitialised) {
                    SoundManager.sharedManager ().playEffect (disableSoundEffect);
                }

                if (jackpotSprite != null) {
                    // Sprite names are the base name plus a suffix, for example pagoda_off.
                    jackpotSprite.SetSprite (JACKPOT_SPRITE_NAME + OFF_SUFFIX);
                }
                roofObject.SetActive (false);

                if (shouldFadeText) {
                    Go.addTween (jackpotAmount.Fade (0.6f, m_FadeAmount));
                }

                if (symbolNumberSprite != null) {
                    symbolNumberSprite.SetSprite (symbolSpriteNamePrefix + OFF_SUFFIX);
                }

                // Losing qualification pops up the tooltip that shows the minimum bet requirement.
                onInfoClick ();
            }
            else if (!currentIsActive && isActive) {
                if (activationSoundEffect != null && wasInitialised) {
                    SoundManager.sharedManager ().playEffect (activationSoundEffect);
                }

                if (jackpotSprite != null) {
                    jackpotSprite.SetSprite (JACKPOT_SPRITE_NAME + ON_SUFFIX);
                }
                roofObject.SetActive (true);

                if (shouldFadeText) {
                    Go.addTween (jackpotAmount.Fade (0.6f, 1f));
                }

                if (symbolNumberSprite != null) {
                    symbolNumberSprite.SetSprite (symbolSpriteNamePrefix + ON_SUFFIX);
                }
            }

            // On the first call the fade is set from the status alone, because an initial off
            // status matches the starting currentIsActive and skips both branches.
            if (!wasInitialised && shouldFadeText) {
                if (isActive) {
                    Go.addTween (jackpotAmount.Fade (0.6f, 1f));
                }
                else {
                    Go.addTween (jackpotAmount.Fade (0.6f, m_FadeAmount));
                }
            }

            wasInitialised = true;
            currentIsActive = isActive;
        }

        private void onInfoClick() {
            if (enableTooltips) {
                // Re-showing the tooltip stops the pending fade coroutine and any running fades,
                // then resets alpha to 1, so the 2.5 s countdown starts over.
                if (activeCoroutine != null) {
                    StopCoroutine (activeCoroutine);    
                }
                Go.killAllTweensWithTarget (tooltipText);
                if (tooltipSprite != null) {
                    Go.killAllTweensWithTarget (tooltipSprite);
                    tooltipSprite.color = new Color (tooltipSprite.color.r, tooltipSprite.color.g, tooltipSprite.color.b, 1);
                }
                if (tooltipSpriteRenderer != null) {
                    Go.killAllTweensWithTarget (tooltipSpriteRenderer);
                    tooltipSpriteRenderer.color = new Color (tooltipSpriteRenderer.color.r, tooltipSpriteRenderer.color.g, tooltipSpriteRenderer.color.b, 1);
                }
                tooltipText.color = new Color (tooltipText.color.r, tooltipText.color.g, tooltipText.color.b, 1);
                activeCoroutine = StartCoroutine (tooltipFadeInAnimation ());
            }
        }

        /// <summary>
        /// Waits 2.5 s, then fades every tooltip part to alpha 0 over 1 s.
        /// </summary>
        IEnumerator tooltipFadeInAnimation () {
            yield return new WaitForSeconds (2.5f);

            if (tooltipSprite != null) {
                Go.addTween (tooltipSprite.Fade (1f, 0));
            }
            if (tooltipSpriteRenderer != null) {
                Go.addTween (tooltipSpriteRenderer.Fade (1f, 0));    
            }
            Go.addTween (tooltipText.Fade (1f, 0));
        }

        public void shouldEnableTooltips (bool shouldEnableTooltips)
        {
            if (shouldEnableTooltips) {
                enableTooltips = true;
            }
            else {
                // Disabling hides the tooltip at once by stopping the coroutine and fades and
                // setting alpha to 0. Later clicks do nothing until tooltips are re-enabled.
                enableTooltips = false;
                if (activeCoroutine != null) {
                    StopCoroutine (activeCoroutine);    
                }
                Go.killAllTweensWithTarget (tooltipText);
                if (tooltipSprite != null) {
                    Go.killAllTweensWithTarget (tooltipSprite);
                    tooltipSprite.color = new Color (tooltipSprite.color.r, tooltipSprite.color.g, tooltipSprite.color.b, 0);
                }
                if (tooltipSpriteRenderer != null) {
                    Go.killAllTweensWithTarget (tooltipSpriteRenderer);
                    tooltipSpriteRenderer.color = new Color (tooltipSpriteRenderer.color.r, tooltipSpriteRenderer.color.g, tooltipSpriteRenderer.color.b, 0);
                }
                tooltipText.color = new Color (tooltipText.color.r, tooltipText.color.g, tooltipText.color.b, 0);
            }
        }
    }

}
