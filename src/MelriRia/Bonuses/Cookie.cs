/*
 * Drives one fortune cookie button. A click is forwarded through onCookieTouch to its subscriber,
 * which later calls CrackOpen to show the ribbon and win text and lock the button. Reset hides
 * them again, and ResetToVIP also swaps the cookie image through a shrink-and-grow animation.
 * CookieData pairs a result type with a win amount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia.Bonuses
{
    public class Cookie : MonoBehaviour
    {

        /// <summary>
        /// Raised by OnCookieClick with this cookie as sender and null args; it is invoked without
        /// a null check, so a subscriber must be attached before the first click.
        /// </summary>
        public EventHandler onCookieTouch { get; set; }
        public EventHandler onCookieAnimationEnd { get; set; }

        public Action onAnimationEnd;

        public tk2dUIItem cookieButton;
        public tk2dTextMesh cookieText;
        public GameObject ribbonSprite;
        public GameObject cookieButtonImage;
        public SpriteRenderer spriteRenderer;

        public CookieData cookieData;
        public List<Sprite> sprites { get; set; }

        /// <summary>
        /// Picks between the left and right sprite variants, both here and in the ribbon names the
        /// caller chooses.
        /// </summary>
        public bool isLeft;

        /// <summary>
        /// Set by CrackOpen; neither Reset nor ResetToVIP clears it.
        /// </summary>
        public bool wasRevealed { get; protected set; }
        private enum WinSound
        {
            NONE,
            SPARK,
            WIN
        }

        void Start()
        {
            // Text and ribbon start hidden so an unopened cookie shows only its image.
            cookieText.gameObject.SetActive(false);

            cookieButton.OnClick += OnCookieClick;

            tk2dSprite ribbonSpriteComponent = ribbonSprite.GetComponent<tk2dSprite>();
            ribbonSpriteComponent.GetComponent<Renderer>().enabled = false;
        }

        public void OnCookieClick()
        {
            onCookieTouch(this, null);
        }

        public void Disable()
        {
            this.cookieButton.enabled = false;
        }

        public void Enable()
        {
            this.cookieButton.enabled = true;
        }

        /// <summary>
        /// Reset re-enables the button, so Disable must come after it; clicks stay off for the
        /// whole 1.5-second swap and are turned back on by the completion callback.
        /// </summary>
        public void ResetToVIP()
        {
            Reset();
            Disable();
            switchToVipCookie(() =>
            {
                Enable();
            });
        }

        public void Reset()
        {
            cookieButton.enabled = true;
            cookieText.gameObject.SetActive(false);

            tk2dSprite ribbonSpriteComponent = ribbonSprite.GetComponent<tk2dSprite>();
            ribbonSpriteComponent.GetComponent<Renderer>().enabled = false;
        }

        private void switchToVipCookie(Action onCompletion)
        {
            // Captured before tweening so the grow tween can return to the original size after the
            // shrink reaches zero.
            Vector3 startScale = cookieButtonImage.transform.localScale;

            GoTweenConfig vipTweenDown = new GoTweenConfig();
            vipTweenDown.setEaseType(GoEaseType.BackIn);

            ScaleTweenProperty toVipDownTp = new ScaleTweenProperty(new Vector3(0, 0, 0));

            vipTweenDown.addTweenProperty(toVipDownTp);

            // The sprite is swapped when the shrink ends at zero scale, so the change is never
            // seen at full size.
            GoTween vipDownTween = new GoTween(cookieButtonImage.transform, 1f, vipTweenDown, (tween) =>
                {
                    tk2dSprite buttonImageSprite = cookieButtonImage.GetComponent<tk2dSprite>();
                    if (isLeft)
                        buttonImageSprite.SetSprite("cookie");
                    else
                        buttonImageSprite.SetSprite("cookie-2");
                });

            GoTweenConfig vipTweenUp = new GoTweenConfig();
            vipTweenUp.setEaseType(GoEaseType.BackOut);

            ScaleTweenProperty toVipUpTp = new ScaleTweenProperty(startScale);

            vipTweenUp.addTweenProperty(toVipUpTp);

            GoTween vipUpTween = new GoTween(cookieButtonImage.transform, 0.5f, vipTweenUp, (tween) =>
                {
                    if (onCompletion != null)
                        onCompletion();
                });

            // Plays the 1-second BackIn shrink and then the 0.5-second BackOut grow, in that
            // order.
            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.append(vipDownTween);
            tweenChain.append(vipUpTween);
            tweenChain.play();
        }

        public void CrackOpen(CookieData cookieData, Action onAnimationEnd)
        {
            // The field keeps the most recent caller's callback, which is also invoked at the end
            // of this method.
            this.onAnimationEnd = onAnimationEnd;
            wasRevealed = true;
            cookieText.gameObject.SetActive(true);

            cookieButton.enabled = false;

            // A zero amount leaves the text empty, so the VIP and END results, built with 0, show
            // no number; 120 would show as "120".
            string winTextString = "";
            if (0 < cookieData.winAmount)
            {
                winTextString = cookieData.winAmount.ToString();
            }

            WinSound winSound = WinSound.NONE;
            if (cookieData.type == CookieType.VIP)
            {
                winSound = WinSound.SPARK;
            }
            else if (cookieData.type != CookieType.END)
            {
                winSound = WinSound.WIN;
            }

            tk2dSprite ribbonSpriteComponent = ribbonSprite.GetComponent<tk2dSprite>();
            ribbonSpriteComponent.GetComponent<Renderer>().enabled = true;

            cookieText.text = winTextString;

            // Runs right after the reveal, so the caller's follow-up happens synchronously inside
            // CrackOpen.
            onAnimationEnd();
        }

        void Update()
        {
        }
    }

    public class CookieData
    {
        public CookieType type { get; private set; }
        public int winAmount { get; private set; }

        public CookieData(int winAmount, CookieType type)
        {
            this.type = type;
            this.winAmount = winAmount;
        }
    }
}
