/*
 * Shows the new level and bonus reward and closes through either of two buttons. Construct caches
 * the text components and UI groups and fills in the values. When the level unlocks no new max
 * bet, it hides that group and moves the reward into its place. Start wires both buttons to close
 * the screen and then run the stored callback.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class RhinoLevelUpScreen : AbstarctLevelUpScreen
    {

        public tk2dUIItem screenButton;
        public tk2dUIItem closeButton;
        private ITextComponent levelText;
        private ITextComponent rewardText;
        public GameObject levelTextObject;
        public GameObject rewardTextObject;
        public GameObject maxBetObject;
        public GameObject rewardPlaceHolder;
        private GameObject newMexBetUI;
        private GameObject rewardUI;
        public GameObject atmosphereParticleEffect;
        private float baseTweenDuration = 0.75f;

        private int displayedLevel;
        private long displayedBonusAmount;

        private bool levelAnimationCompleted = false;
        private GoTweenChain levelUpTween;

        public int displayedLevelProp
        {
            get
            {
                return displayedLevel;
            }
            set
            {
                displayedLevel = value;
                // The stored value is one below the shown number: Construct passes newLevel - 1,
                // so newLevel 12 stores 11 and displays 12.
                levelText.text = Tools.getNumericFormatString(value + 1);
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

        void OnDestroy()
        {
            atmosphereParticleEffect = null;
        }

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<Screen>();
            screenButton.OnClick += onClose;
            closeButton.OnClick += onClose;
        }

        void onClose()
        {
            // The inherited callback runs only after the screen's close completes.
            screen.Close(delegate ()
            {
                onCloseCallback();
            });
        }

        public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback)
        {
            // Must run first, since the property setters below write to the cached text
            // components.
            initTextAndUIMembers();

            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;

            displayedBonusAmountProp = bonusAmount;
            displayedLevelProp = newLevel - 1;

            bool isNewLevelHasNewMaxBet = LevelComponent.hasBetUnlock(newLevel);
            if (!isNewLevelHasNewMaxBet)
            {
                removeNewMaxBetUI();
            }
        }

        private void removeNewMaxBetUI()
        {
            newMexBetUI.SetActive(false);
            // The reward group takes the slot freed by the hidden max-bet group.
            rewardUI.transform.position = rewardPlaceHolder.transform.position;
        }

        private void initTextAndUIMembers()
        {
            levelText = (ITextComponent)levelTextObject.GetComponent(typeof(ITextComponent));
            rewardText = (ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent));
            // The parents of the max-bet object and of the reward text are the groups that
            // removeNewMaxBetUI hides and moves.
            newMexBetUI = maxBetObject.gameObject.transform.parent.gameObject;
            rewardUI = rewardText.gameObject.transform.parent.gameObject;
        }
    }
}
