/*
 * Runs the fortune cookie bonus round. StartBonus turns generator output into a queue of cookie
 * results that ends with an END entry. Each touch dequeues the next result, picks a ribbon, cracks
 * the cookie and adds its amount to a score that counts up on screen. A VIP result resets the
 * other cookies, fades the background and turns every cookie into a VIP cookie. An END result
 * locks all cookies, plays the cash-out sound, closes the screen and reports the amount given to
 * StartBonus. StartBonus must run before the first touch, because getNextResult reads the queue it
 * stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using MelriRia.Bonuses;

namespace MelriRia.Bonuses
{
    [RequireComponent(typeof(Screen))]
    public class FortuneCookies : AbstractBonus
    {
        public Action<int> onBonusEnd;

        public AudioClip backgroundMusic;
        public AudioClip cashOut;
        public AudioClip vipUpgrade;
        public AudioClip[] cookieCrunchSound;

        public tk2dTextMesh scoreText;

        /// <summary>
        /// Ribbon tiers: 150 or more gets the top message, 75 to 149 the middle one, and anything
        /// lower the default.
        /// </summary>
        const int LOW_SCORE = 75;
        const int HIGH_SCORE = 150;

        /// <summary>
        /// The true running total; displayedScore trails it while the count-up tween runs.
        /// </summary>
        private int score = 0;

        private int displayedScore = 0;
        /// <summary>
        /// Tweened by name from addToScore; each set rewrites scoreText, so the label follows every
        /// interpolated value.
        /// </summary>
        public int displayedScoreProp
        {
            get
            {
                return displayedScore;
            }
            set
            {
                displayedScore = value;
                scoreText.text = Tools.getNumericFormatString(value);
            }
        }

        public GameObject background;
        public GameObject vipBackground;

        Screen screen;

        Queue<CookieData> bonusGameResult;

        List<Cookie> cookiesList;

        int finalWinAmount;

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<Screen>();
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

            cookiesList = new List<Cookie>();
            Cookie[] cookies = gameObject.GetComponentsInChildren<Cookie>();
            cookiesList.AddRange(cookies);
            foreach (Cookie cookie in cookies)
            {
                cookie.onCookieTouch += onCookieTouch;
            }
        }

        /// <summary>
        /// VIP and END are checked before the thresholds, so their zero amounts never pick a tier.
        /// A SCORE of 120 on a right cookie fails the 150 test, passes the 75 test, and gets that
        /// ribbon name with "-1" appended.
        /// </summary>
        private string getSpriteForResult(CookieData cookieData, bool isLeft)
        {
            string spriteName = string.Empty;
            if (cookieData.type == CookieType.VIP)
            {
                spriteName = "ribbon-the-best-is-yet-to-come";
            }
            else if (cookieData.type == CookieType.END)
            {
                spriteName = "ribbon-better-luck-next-time";
            }
            else if (cookieData.winAmount >= HIGH_SCORE)
            {
                spriteName = "ribbon-youre-about-to-get-rich";
            }
            else if (cookieData.winAmount >= LOW_SCORE)
            {
                spriteName = "ribbon-this-is-your-lucky-day";
            }
            else
            {
                spriteName = "ribbon-how-fortunate";
            }

            if (!isLeft)
            {
                spriteName = spriteName + "-1";
            }

            return spriteName;
        }

        private void addToScore(int score)
        {
            this.score += score;

            // Stops any running count-up so the new tween starts from the current displayed value.
            Go.killAllTweensWithTarget(this);

            GoTweenConfig scoreTweenConf = new GoTweenConfig();
            scoreTweenConf.setEaseType(GoEaseType.QuadOut);

            IntTweenProperty scoreTp = new IntTweenProperty("displayedScoreProp", this.score);

            scoreTweenConf.addTweenProperty(scoreTp);

            // The completion handler assigns the backing field, not the property, so scoreText is
            // not rewritten here.
            GoTween scoreTween = new GoTween(this, 1, scoreTweenConf, (tween) =>
            {
                displayedScore = this.score;
            });

            Go.addTween(scoreTween);
        }

        private void fadeBackgroundToVip(Action onCompletion)
        {
            SpriteRenderer backgroundRenderer = background.GetComponent<SpriteRenderer>();
            GoTweenConfig fadeConfig = new GoTweenConfig();
            fadeConfig.setEaseType(GoEaseType.QuadOut);

            ColorTweenProperty fadeTp = new ColorTweenProperty("color", new Color(1, 1, 1, 0));

            fadeConfig.addTweenProperty(fadeTp);

            GoTween fadeTween = new GoTween(backgroundRenderer, 2, fadeConfig, (tween) =>
                {
                    onCompletion();
                });
            Go.addTween(fadeTween);
        }

        private void onCookieTouch(object sender, System.EventArgs args)
        {
            Cookie cookie = (Cookie)sender;

            // Each touch takes the next queued result, whichever cookie was touched; isLeft only
            // changes the ribbon variant.
            CookieData cookieData = getNextResult();

            string ribbonSpriteString = getSpriteForResult(cookieData, cookie.isLeft);
            tk2dSprite ribbonSprite = cookie.ribbonSprite.GetComponent<tk2dSprite>();
            ribbonSprite.SetSprite(ribbonSpriteString);

            cookie.cookieButton.enabled = false;

            // The integer upper bound is excluded, so every index from 0 to Length - 1 can come
            // up; the array must not be empty.
            AudioClip crunchSound = cookieCrunchSound[UnityEngine.Random.Range(0, cookieCrunchSound.Length)];
            SoundManager.sharedManager().playEffect(crunchSound);

            // SCORE results only add points and leave the other cookies clickable; VIP and END
            // trigger their routines from inside this callback.
            cookie.CrackOpen(cookieData, () =>
                {
                    int scoreToAdd = cookieData.winAmount;
                    addToScore(scoreToAdd);

                    if (cookieData.type == CookieType.VIP)
                    {
                        ResetToVip(cookie);
                    }
                    else if (cookieData.type == CookieType.END)
                    {
                        End();
                    }
                });
        }

        /// <summary>
        /// Cookie.Reset re-enables buttons, so Disable runs after the loop to keep all cookies, the
        /// VIP one included, locked until each finishes its VIP swap.
        /// </summary>
        private void ResetToVip(Cookie vipCookie)
        {
            foreach (Cookie cookie in cookiesList)
            {
                if (cookie != vipCookie)
                {
                    cookie.Reset();
                }
            }

            Disable();

            StartCoroutine(VipRoutine());
        }

        IEnumerator VipRoutine()
        {
            // The VIP ribbon stays on screen for two seconds before the upgrade sound and the
            // 2-second background fade.
            yield return new WaitForSeconds(2f);
            SoundManager.sharedManager().playEffect(vipUpgrade);
            fadeBackgroundToVip(() =>
            {
                background.SetActive(false);
                foreach (Cookie cookie in cookiesList)
                {
                    // Every cookie, including the one that revealed VIP, has its text and ribbon
                    // hidden, its image swapped, and its button re-enabled when its own animation
                    // ends.
                    cookie.ResetToVIP();
                }
            });
        }

        private void End()
        {
            Disable();
            StartCoroutine(EndRoutine());
        }

        /// <summary>
        /// After the cash-out sound and a 4-second wait, onBonusEnd runs only once the screen has
        /// finished closing.
        /// </summary>
        IEnumerator EndRoutine()
        {
            SoundManager.sharedManager().playEffect(cashOut);
            yield return new WaitForSeconds(4f);
            SoundManager.sharedManager().crossInSpinSound();
            screen.Close(() =>
                {
                    onBonusEnd(finalWinAmount);
                });
        }

        private void Destroy()
        {
            foreach (Cookie cookie in cookiesList)
            {
                cookie.onCookieTouch -= onCookieTouch;
            }
        }

        private void Enable()
        {
            foreach (Cookie cookie in cookiesList)
            {
                cookie.Enable();
            }
        }

        private void Disable()
        {
            foreach (Cookie cookie in cookiesList)
            {
                cookie.Disable();
            }
        }

        /// <summary>
        /// When the queue runs out, each further touch gets a SCORE result of 100.
        /// </summary>
        private CookieData getNextResult()
        {
            CookieData cookieData;
            if (0 < bonusGameResult.Count)
            {
                cookieData = bonusGameResult.Dequeue();
            }
            else
            {
                cookieData = new CookieData(100, CookieType.SCORE);
            }
            return cookieData;
        }

        public void StartGameWithResult(Queue<CookieData> bonusGameResult)
        {
            this.bonusGameResult = bonusGameResult;
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            this.finalWinAmount = scoreAmount;
            LimitedLengthWithLevelsBonusResultsGenerator generator = (LimitedLengthWithLevelsBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels);
            generator.m_MaxLevels = 1;
            generator.m_LevelItemsAmount = 6;
            List<BonusResultEntry> bonusResults = generator.GenerateBonusResults(scoreAmount, 11, 25);

            Queue<CookieData> cookieResults = new Queue<CookieData>();

            for (int i = 0; i < bonusResults.Count; ++i)
            {
                // DecimalValue entries become SCORE cookies with their value truncated to int; any
                // other entry type becomes a VIP cookie with no amount, in generator order.
                if (BonusEntryType.DecimalValue == bonusResults[i].EntryType)
                {
                    CookieData cookieData = new CookieData((int)bonusResults[i].EntryValue, CookieType.SCORE);
                    cookieResults.Enqueue(cookieData);
                }
                else
                {
                    CookieData cookieData = new CookieData(0, CookieType.VIP);
                    cookieResults.Enqueue(cookieData);
                }
            }

            // END always comes last, so the round ends on the touch after every generated result
            // has been used.
            CookieData end = new CookieData(0, CookieType.END);
            cookieResults.Enqueue(end);

            // Add the callback
            this.onBonusEnd += onBonusEnd;

            StartGameWithResult(cookieResults);
        }
    }
}
