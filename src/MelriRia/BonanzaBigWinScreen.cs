/*
 * Plays a big-win presentation: Start stops the spin sound and starts a looping win sound, and
 * Show launches a coroutine that slides the title and amount upward and counts the shown amount
 * from zero to the win amount. Construct must run before Start and Show, since Start loads the
 * sound with the stored resource tag and the coroutine reads the stored win amount. The close
 * button drives a two-step flow. While the counter is still unfinished, a press pushes each
 * running tween to its end. Once the counter's completion handler has set the animation flag, a
 * press closes the Screen, removes the coin effect and calls the callback given to Show.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class BonanzaBigWinScreen : MonoBehaviour, IBigWinScreen
    {
        public tk2dUIItem m_CloseButton;
        public GameObject m_Title;
        public GameObject m_Amount;
        public GameObject fallingCoinsEffect;
        /// <summary>
        /// Used as a duration in seconds, not a rate. Larger values slow the move, scale and
        /// breathing tweens, and the counter runs for twice this value.
        /// </summary>
        public float animationSpeed = 1f;

        private AudioSource audioSource;
        private Screen screen;
        /// <summary>
        /// Set only by the counter tween's completion handler. It decides whether a close press
        /// closes the screen or fast-forwards the animation.
        /// </summary>
        private bool isAnimationComplete = false;
        /// <summary>
        /// Latches after the first real close, so further presses never reach Screen.Close again.
        /// </summary>
        private bool isFinished = false;

        private float displayedWinAmount;

        private Action onScreenClose;

        private GoTween titleMovePathTween;
        private GoTween amountMovePathTween;

        private GoTween titleExpandPathTween;
        private GoTween amountExpandPathTween;
        private GoTween amountCounterTween;

        private GoTweenFlow titleBreathInFlow;
        private GoTweenFlow titleBreathOutFlow;
        private GoTweenChain titleBreathChain;

        private TMPro.TextMeshPro amountTextMeshPro;


        private string _resourceRequestTag;
        private BIG_WIN_TYPE _bigWinType;
        private float _winAmount;
        
        /// <summary>
        /// The counter tween finds this property by its name string, so renaming it breaks the
        /// counter. Each tween step also rewrites the amount text.
        /// </summary>
        public float displayedWinProp
        {
            get
            {
                return displayedWinAmount;
            }
            set
            {
                displayedWinAmount = value;
                amountTextMeshPro.text = Tools.getNumericFormatString(displayedWinAmount);
            }
        }

        /// <summary>
        /// Only stores the values that Start and the tween coroutine read later, so it must be
        /// called before either runs.
        /// </summary>
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            _resourceRequestTag = resourceRequestTag;
            _bigWinType = bigWinType;
            _winAmount = winAmount;
        }

        private void Start()
        {
            screen = GetComponent<Screen>();
            m_CloseButton.OnClick += onClose;


            amountTextMeshPro = m_Amount.GetComponent<TMPro.TextMeshPro>();
            // Starting at zero makes the counter appear to rise from nothing.
            amountTextMeshPro.text = "0";

            SoundManager.sharedManager().stopSpinSound();
            audioSource = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceRequestTag));
            // Looping keeps the sound going until a close press stops it.
            audioSource.loop = true;
        }

        private IEnumerator startTweeningRoutine()
        {
            yield return new WaitForSeconds(0.2f);
            // Moves the title 600 units up from where it stands. For example, from local y = -400
            // it ends at y = 200 after animationSpeed seconds.
            titleMovePathTween = m_Title.transform.localPositionTo(animationSpeed, new Vector3(m_Title.transform.localPosition.x, m_Title.transform.localPosition.y + 600, m_Title.transform.localPosition.z), false);

            GoTweenCollectionConfig config = new GoTweenCollectionConfig();
            config.loopType = GoLoopType.PingPong;
            // PingPong with negative iterations repeats the shrink-and-restore pair with no end.
            config.iterations = -1;
            titleBreathChain = new GoTweenChain(config);
            titleBreathChain.append(m_Title.transform.scaleTo(animationSpeed, 0.9f, false));
            titleBreathChain.append(m_Title.transform.scaleTo(animationSpeed, 1, false));

            // Breathing starts only after the title has arrived at its raised position.
            titleMovePathTween.setOnCompleteHandler((tween) =>{
                titleBreathChain.play();
            });

            amountMovePathTween = m_Amount.transform.localPositionTo(animationSpeed, new Vector3(m_Amount.transform.localPosition.x, m_Amount.transform.localPosition.y + 600, m_Amount.transform.localPosition.z), false);

            float winAmountForTween = _winAmount;
            GoTweenConfig bonusRiseConfig = new GoTweenConfig();
            bonusRiseConfig.setEaseType(GoEaseType.Linear);

            // Animates displayedWinProp linearly up to the win amount. With a win of 5000 and
            // animationSpeed 1, the text climbs from 0 to 5000 over 2 seconds.
            FloatTweenProperty floatTween = new FloatTweenProperty("displayedWinProp", winAmountForTween);
            bonusRiseConfig.addTweenProperty(floatTween);

            amountCounterTween = new GoTween(this, animationSpeed * 2f, bonusRiseConfig, tween =>
            {
            });
            // This flag is what lets the next close press actually close the screen.
            amountCounterTween.setOnCompleteHandler(tween2 =>
            {
                isAnimationComplete = true;
            });

            Go.addTween(titleMovePathTween);
            Go.addTween(amountMovePathTween);
            // These scale tweens are kept in fields so a close press can finish them early.
            titleExpandPathTween = m_Title.transform.scaleTo(animationSpeed, 1, false);
            amountExpandPathTween = m_Amount.transform.scaleTo(animationSpeed, 1, false);
            Go.addTween(amountCounterTween);

        }

        /// <summary>
        /// Stores the callback run after the screen has closed, then starts the animation
        /// coroutine.
        /// </summary>
        public void Show(System.Action onScreenClose)
        {
            this.onScreenClose = onScreenClose;

            float winAmount = _winAmount;

            StartCoroutine(startTweeningRoutine());
        }

        private void onClose()
        {
            // The win sound stops on any press, including one that only fast-forwards.
            if(audioSource != null)
            {
                audioSource.Stop();
            }

            if(!isFinished)
            {

                if (isAnimationComplete)
                {
                    isFinished = true;
                    SoundManager.sharedManager().playSpinSound();

                    // The coin effect is destroyed and the callback runs only when Screen reports
                    // its close animation done.
                    screen.Close(() =>
                    {
                        if (fallingCoinsEffect != null)
                        {
                            Destroy(fallingCoinsEffect);
                        }
                        onScreenClose();
                    });
                }
                else
                {
                    // Each check skips tweens not yet created or no longer running, so a press
                    // before the coroutine starts does nothing here.
                    if (titleMovePathTween != null && titleMovePathTween.state == GoTweenState.Running)
                    {
                        titleMovePathTween.complete();
                    }
                    if (amountMovePathTween != null && amountMovePathTween.state == GoTweenState.Running)
                    {
                        amountMovePathTween.complete();
                    }
                    if (titleExpandPathTween != null && titleExpandPathTween.state == GoTweenState.Running)
                    {
                        titleExpandPathTween.complete();
                    }
                    if (amountExpandPathTween != null && amountExpandPathTween.state == GoTweenState.Running)
                    {
                        amountExpandPathTween.complete();
                    }
                    if (amountCounterTween != null && amountCounterTween.state == GoTweenState.Running)
                    {
                        amountCounterTween.complete();
                    }
                }
            }
        }

        private void Update()
        {
        }
    }
}
