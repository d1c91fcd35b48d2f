using UnityEngine;


namespace MelriRia
{
    /// <summary>
    /// The screen shown to the user after they have won the high voltage bonus
    /// Displays the total amount they won and prompts them to collect
    /// Upon clicking collect, closes the screen so that the game can resume as normal
    /// </summary>
    public class HighVoltageEndScreen : MonoBehaviour
    {
        /// <summary>
        /// The screen object that this is a component of
        /// </summary>
        private Screen screen;

        private int scoreValue;
        private ITextComponent score;
        [SerializeField]
        private tk2dUIItem collectButton;
        private GoTween tween;
        private bool isAnimating;

        public AudioClip winScreenSound;

        public int scoreProp
        {
            get
            {
                return scoreValue;
            }
            set
            {
                scoreValue = value;
                score.text = scoreValue.ToString();
            }

        }

        void Awake ()
        {
            collectButton.OnClick += onCollect;
            // Uses the first ITextComponent found on this object or its children.
            score = (ITextComponent)GetComponentInChildren(typeof(ITextComponent));
        }

        void Start()
        {
            screen = GetComponent<Screen>();
        }

        /// <summary>
        /// Counts scoreProp up by winAmount over 2 s, starting from its current value (0 on a new
        /// instance).
        /// </summary>
        public void startWinRoutine(int winAmount)
        {
            SoundManager.sharedManager().playEffect(winScreenSound);
            isAnimating = true;
            var tweenConfig = new GoTweenConfig();
            var tweenProperty = new IntTweenProperty("scoreProp", winAmount, true);
            tweenConfig.addTweenProperty(tweenProperty);
            tween = new GoTween(this, 2f, tweenConfig,
                tweenRef => {
                    isAnimating = false;
                }
            );
            Go.addTween(tween);
        }

        private void onCollect()
        {
            // A press during the count-up jumps straight to the final value. A press after the
            // count-up has finished closes the screen.
            if (isAnimating)
            {
                tween.complete();
            }
            else
            {
                screen.Close();
            }
        }
    }
}
