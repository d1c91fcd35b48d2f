/*
 * Runs a level-up popup. Construct resolves the text components, stores the level, reward and
 * close callback, and fills the texts. It also either shows the newly unlocked max bet or hides
 * that group and moves the remaining groups into placeholder slots. Start wires the buttons.
 * Collect or close plays the closeFan animation and the fan sound, the fan's fanOpened event
 * enables the full-screen button, and tapping that button stops the twinkle effect and closes the
 * Screen, which then invokes the stored callback.
 */
using System;
using UnityEngine;


namespace MelriRia {

    [RequireComponent (typeof(Screen))]
    public class PandaLevelUpScreen : AbstarctLevelUpScreen
    {
        public tk2dUIItem collectButton;
        public tk2dUIItem closeButton;
        public tk2dUIItem screenButton;
        /// <summary>
        /// These components are resolved from the matching public GameObjects in
        /// initTextAndUIMembers. They are null until Construct runs.
        /// </summary>
        ITextComponent levelText;
        ITextComponent rewardText;
        ITextComponent betUnlockedText;
        ITextComponent collectBonusText;
        public GameObject levelTextObject;
        public GameObject rewardTextObject;
        public GameObject betUnlockedTextObject;
        public GameObject collectBonusTextObject;
        public GameObject newCollectPlaceHolder;
        public GameObject rewardPlaceHolder;
        GameObject newMexBetUI;
        GameObject newCollectBonusUI;
        GameObject rewardUI;
        public GameObject twinkleParticleEffect;
        public Animator fanAnimation;
        public AudioClip fanSound;
        public FanController fan;
        int displayedLevel;
        long displayedBonusAmount;

        /// <summary>
        /// The setter writes "LEVEL " plus the formatted number, so levelText must already be
        /// resolved.
        /// </summary>
        public int displayedLevelProp
        {
            get
            {
                return displayedLevel;
            }
            set
            {
                displayedLevel = value;
                levelText.text = "LEVEL " + Tools.getNumericFormatString(value);
            }
        }

        public long displayedBonusAmountProp
        {
            get
            {
                return displayedBonusAmount;
            }
            set
            {
                rewardText.text = Tools.getNumericFormatString(value);
                displayedBonusAmount = value;
            }
        }

        private void OnDestroy()
        {
            this.twinkleParticleEffect = null;
        }

        private void Start()
        {
            this.screen = GetComponent<Screen>();
            this.collectButton.OnClick += this.startLevelUpExperience;
            this.closeButton.OnClick += this.startLevelUpExperience;
            this.screenButton.OnClick += this.onClose;
            // screenButton, the only path to onClose, is activated from this event.
            this.fan.fanOpened += this.fanOpened;
        }

        void fanOpened()
        {
            this.screenButton.gameObject.SetActive(true);
        }

        void onClose()
        {
            // This guard skips the effect when it is unassigned. When present, it is stopped and
            // detached from this hierarchy before the close.
            if (this.twinkleParticleEffect != null)
            {
                this.twinkleParticleEffect.GetComponent<ParticleSystem>().Stop();
                this.twinkleParticleEffect.transform.parent = null;
            }
            this.screen.Close(() =>
            {
                this.onCloseCallback();
            });
        }

        /// <summary>
        /// initTextAndUIMembers must run first because the two property setters write to text
        /// components it resolves. The collect bonus text is always blanked.
        /// </summary>
        public override void Construct(int newLevel, long bonusAmount, AbstarctLevelUpScreen.OnClose onCloseCallback)
        {
            initTextAndUIMembers();
            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;
            this.displayedBonusAmountProp = bonusAmount;
            this.displayedLevelProp = newLevel;
            this.collectBonusText.text = String.Empty;
            if (!LevelComponent.hasBetUnlock(newLevel))
            {
                removeNewMaxBetUI();
            }
            else
            {
                this.betUnlockedText.text = Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel));
            }
        }
        /// <summary>
        /// Hides the max-bet group and moves the collect bonus and reward groups to the placeholder
        /// positions, so no gap is left where the hidden group was.
        /// </summary>
        void removeNewMaxBetUI()
        {
            this.newMexBetUI.SetActive(false);
            this.newCollectBonusUI.transform.position = this.newCollectPlaceHolder.transform.position;
            this.rewardUI.transform.position = this.rewardPlaceHolder.transform.position;
        }

        /// <summary>
        /// Removing both handlers means whichever button is tapped first triggers the fan only
        /// once.
        /// </summary>
        void startLevelUpExperience()
        {
            this.collectButton.OnClick -= this.startLevelUpExperience;
            this.closeButton.OnClick -= this.startLevelUpExperience;
            this.fanAnimation.Play("closeFan");
            SoundManager.sharedManager().playEffectFromClip(this.fanSound);
        }

        /// <summary>
        /// Each UI group is taken to be the parent of its text component's GameObject, so moving or
        /// hiding a group carries its text with it.
        /// </summary>
        void initTextAndUIMembers()
        {
            this.betUnlockedText = (ITextComponent)this.betUnlockedTextObject.GetComponent(typeof(ITextComponent));
            this.levelText = (ITextComponent)this.levelTextObject.GetComponent(typeof(ITextComponent));
            this.collectBonusText = (ITextComponent)this.collectBonusTextObject.GetComponent(typeof(ITextComponent));
            this.rewardText = (ITextComponent)this.rewardTextObject.GetComponent(typeof(ITextComponent));
            this.newMexBetUI = this.betUnlockedText.gameObject.transform.parent.gameObject;
            this.newCollectBonusUI = this.collectBonusText.gameObject.transform.parent.gameObject;
            this.rewardUI = this.rewardText.gameObject.transform.parent.gameObject;
        }

    }
}
