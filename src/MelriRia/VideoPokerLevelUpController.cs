/*
 * Runs a level-up popup. Construct fills the level and reward texts, hides the bet-unlock label
 * when the new level brings no bet unlock, and starts a chained animation. The animation waits,
 * raises the displayed level by one while a star shrinks and regrows, then pulses the bet-unlock
 * and reward labels. Either button closes the popup: the bonus callback is called with a 1.5 s
 * delay, and when that delay ends the animation is finished, the particle effect is stopped and
 * detached, and the Screen closes and then runs the close callback. registerGiveBonus must be
 * called before any close, because onClose calls m_giveBonus without a null check.
 */
using UnityEngine;
using System;
using TMPro;

namespace MelriRia
{
    /// <summary>
    /// Awake reads Screen with GetComponent, and RequireComponent keeps that component present.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class VideoPokerLevelUpController : AbstarctLevelUpScreen
    {
        public tk2dUIItem screenButton;
        public tk2dUIItem closeButton;
        ITextComponent levelText;
        ITextComponent rewardText;
        TextMeshPro betUnlockedText;
        public GameObject levelTextObject;
        public GameObject rewardTextObject;
        public GameObject betUnlockedTextObject;
        public GameObject star;
        public GameObject rewardUI;
        public GameObject atmosphereParticleEffect;
        public AudioClip m_levelUpSound;
        Action<float> m_giveBonus;

        private int displayedLevel;
        private long displayedBonusAmount;

        /// <summary>
        /// Set when the level-up chain completes on its own or is forced to complete on close, so
        /// it is never completed twice.
        /// </summary>
        private bool levelAnimationCompleted;
        private bool isClosing;
        /// <summary>
        /// The timing unit: a 0.75 s opening delay, a 0.75 s star shrink and a 0.75 s regrow, and
        /// 0.25 s for each label scale step.
        /// </summary>
        private float baseTweenDuration = 0.75f;
        private GoTweenChain levelUpTween;

        /// <summary>
        /// The setters write formatted text, so initTextAndUIMembers must run before either
        /// property is assigned.
        /// </summary>
        public int displayedLevelProp
        {
            get
            {
                return this.displayedLevel;
            }
            set
            {
                displayedLevel = value;
                levelText.text = Tools.getNumericFormatString(value);
            }
        }

        public long displayedBonusAmountProp
        {
            get
            {
                return this.displayedBonusAmount;
            }
            set
            {
                rewardText.text = Tools.getNumericFormatString(value);
                displayedBonusAmount = value;
            }
        }

        void OnDestroy()
        {
            atmosphereParticleEffect = null;
            screenButton.OnClick -= onClose;
            closeButton.OnClick -= onClose;
        }

        void Awake()
        {
            screen = GetComponent<Screen>();
            screenButton.OnClick += onClose;
            closeButton.OnClick += onClose;
        }

        void onClose()
        {
            // Stops a second close while the delay runs, from either button.
            if (isClosing)
            {
                return;
            }
            isClosing = true;
            // Only closeButton is disabled here, so a repeat tap on screenButton is stopped by
            // isClosing alone.
            closeButton.enabled = false;

            // Added a delay to close, as it was cutting off the last coin trails particle
            float delay = 1.5f;

            // The bonus callback gets the same delay that the close waits for.
            m_giveBonus(delay);

            GoTweenChain closeDelayTween = new GoTweenChain();
            closeDelayTween.appendDelay(delay);
            closeDelayTween.setOnCompleteHandler((AbstractGoTween tween) =>
            {
                if (!levelAnimationCompleted)
                {
                    // A close that arrives mid-animation jumps the chain to its end, so the final
                    // level and label state show before the screen closes.
                    levelUpTween.complete();
                    levelUpTween.destroy();
                    levelAnimationCompleted = true;
                }

                if (atmosphereParticleEffect != null)
                {
                    atmosphereParticleEffect.GetComponent<ParticleSystem>().Stop();
                    // Unparented, so the stopped effect no longer follows this screen's transform.
                    atmosphereParticleEffect.transform.parent = null;
                }
                screen.Close(delegate
                {
                    onCloseCallback();
                });
            });
            closeDelayTween.play();
        }

        public override void Construct(int newLevel, long bonusAmount, AbstarctLevelUpScreen.OnClose onCloseCallback)
        {
            initTextAndUIMembers();

            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;

            displayedBonusAmountProp = bonusAmount;
            // Starts one below newLevel so that the animation's single increment lands on it. For
            // example, newLevel 12 shows 11 first, then 12.
            displayedLevelProp = newLevel - 1;

            if (!LevelComponent.hasBetUnlock(newLevel))
            {
                removeNewMaxBetUI();
            }

            startLevelUpExperience();
        }

        private void removeNewMaxBetUI()
        {
            betUnlockedTextObject.SetActive(false);
            // Recentres the reward block horizontally on this object and keeps its y and z,
            // filling the space left by the hidden label.
            rewardUI.transform.position = new Vector3(gameObject.transform.position.x, rewardUI.transform.position.y, rewardUI.transform.position.z);
        }

        private void startLevelUpExperience()
        {
            levelUpTween = new GoTweenChain();
            levelUpTween.appendDelay(baseTweenDuration);
            levelUpTween.append(GetLevelAnimationTween());
            levelUpTween.append(GetRewardsAnimationTween());
            levelUpTween.setOnCompleteHandler((AbstractGoTween tween) =>
            {
                levelAnimationCompleted = true;
            });
            levelUpTween.play();
        }

        private AbstractGoTween GetRewardsAnimationTween()
        {
            GoTweenChain rewardLabelTween = new GoTweenChain();

            // Reads activeSelf, so removeNewMaxBetUI must run before this chain is built, as it
            // does in Construct.
            if (betUnlockedTextObject.activeSelf)
            {
                // Moves the label to z = -2 in 0.01 s, then scales it up to 1.4 and back over 0.25
                // s each, a 0.5 s pulse.
                rewardLabelTween.append(
                    betUnlockedTextObject.transform.localPositionTo(
                        0.01f,
                        new Vector3(betUnlockedTextObject.transform.localPosition.x, betUnlockedTextObject.transform.localPosition.y, -2f)
                    )
                );
                
                rewardLabelTween.append(betUnlockedTextObject.transform.scaleTo(
                    baseTweenDuration / 3f,
                    new Vector3(1.4f, 1.4f, 1f)
                ));
                
                rewardLabelTween.append(betUnlockedTextObject.transform.scaleTo(
                    baseTweenDuration / 3f,
                    new Vector3(1f, 1f, 1f)
                ));
            }

            // Same pulse for the reward label, at z = -3.
            rewardLabelTween.append(
                rewardTextObject.transform.localPositionTo(
                    0.01f,
                    new Vector3(rewardTextObject.transform.localPosition.x, rewardTextObject.transform.localPosition.y, -3f)
                )
            );

            rewardLabelTween.append(rewardTextObject.transform.scaleTo(
                baseTweenDuration / 3f,
                new Vector3(1.4f, 1.4f, 1f)
            ));
            
            rewardLabelTween.append(rewardTextObject.transform.scaleTo(
                baseTweenDuration / 3f,
                new Vector3(1f, 1f, 1f)
            ));

            return rewardLabelTween;
        }

        private AbstractGoTween GetLevelAnimationTween()
        {
            GoTweenConfig scaleConfig = new GoTweenConfig();
            ScaleTweenProperty shrinkScaleProperty = new ScaleTweenProperty(new Vector3(0.1f, 0.1f, 1f));
            scaleConfig.addTweenProperty(shrinkScaleProperty);
            
            // The callback of the star-shrink tween raises the displayed level by one.
            GoTween starAdvanceLevelAnimation = new GoTween(
                star.transform,
                baseTweenDuration,
                scaleConfig,
                (tween) => { displayedLevelProp = displayedLevelProp + 1; }
            );
            
            GoTweenChain numberAndStarAnimationChain = new GoTweenChain();
            numberAndStarAnimationChain.append(starAdvanceLevelAnimation);
            numberAndStarAnimationChain.append(star.transform.scaleTo(baseTweenDuration, new Vector3(1f, 1f, 1f)));

            GoTweenFlow levelUpAnimationFlow = new GoTweenFlow();
            levelUpAnimationFlow.insert(0f, numberAndStarAnimationChain);

            // The sound plays when the chain is built in startLevelUpExperience, not when the star
            // animation starts after the opening delay.
            if (m_levelUpSound != null)
            {
                SoundManager.sharedManager().playEffectAndDestroy(m_levelUpSound);
            }

            return levelUpAnimationFlow;
        }

        private void initTextAndUIMembers()
        {
            betUnlockedText = betUnlockedTextObject.GetComponent<TextMeshPro>();

            levelText = (ITextComponent)levelTextObject.GetComponent(typeof(ITextComponent));
            rewardText = (ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent));
        }

        public void registerGiveBonus(Action<float> giveBonus)
        {
            this.m_giveBonus = giveBonus;
        }
    }
}
