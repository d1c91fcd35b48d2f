/*
 * Shows the win pop-up: Create loads and instantiates the prefab, then Construct counts the
 * displayed score up from 0 to the final value over 2 s with an ExpoOut ease. When the count ends,
 * applause loops and both fireworks play. The new-game button closes the window, destroying the
 * count tween and stopping the applause if they exist, closing the screen and then calling the
 * callback given to Create.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class SolitaireWinPopUp : MonoBehaviour
    {

        public GameObject m_ScoreGameObject;
        public tk2dUIItem m_NewGameButton;
        public ParticleSystem m_fireworkLeft;
        public ParticleSystem m_fireworkRight;

        public AudioClip applause;

        private ITextComponent m_ScoreText;
        private int m_Score;
        private Action onButtonPressed;

        private Screen screen;
        private AudioSource m_loopedEffect;
        private GoTween m_Tween;

        /// <summary>
        /// Each tween step writes the value to the score text. Construct's tween finds this
        /// property by its name string, so renaming it breaks the count.
        /// </summary>
        public int displayedScoreProp
        {
            get
            {
                return m_Score;
            }
            set
            {
                m_Score = value;
                m_ScoreText.text = value.ToString();
            }
        }
        void Awake()
        {
            m_ScoreText = (ITextComponent)m_ScoreGameObject.GetComponent(typeof(ITextComponent));
            m_NewGameButton.OnClick += closeWindow;
            screen = GetComponent<Screen>() as Screen;
        }

        public static void Create(int score, Action onButtonPressed)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("SolitaireWinPopup", "solitaire");

            GameObject instance = Instantiate(prefab);

            SolitaireWinPopUp   window = instance.GetComponent<SolitaireWinPopUp>();
            window.Construct(score, onButtonPressed);
        }

        public void Construct(int score, Action onButtonPressed)
        {
            m_ScoreText.text = "0";
            this.onButtonPressed = onButtonPressed;

            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(GoEaseType.ExpoOut);
            IntTweenProperty prop = new IntTweenProperty("displayedScoreProp", score);
            config.addTweenProperty(prop);
            GoTween tween = new GoTween(this, 2f, config, t =>
            {
                m_loopedEffect = SoundManager.sharedManager().PlayEffectLooped(applause);
                m_fireworkLeft.Play();
                m_fireworkRight.Play();
            });
            Go.addTween(tween);
            m_Tween = tween;
        }

        private void closeWindow()
        {
            if (m_Tween != null)
            {
                m_Tween.destroy();
                m_Tween = null;
            }
            if (m_loopedEffect != null)
            {
                SoundManager.sharedManager().StopEffect(m_loopedEffect);
            }

            screen.Close();
            // The callback runs after screen.Close, so the next game starts once the window has
            // been told to close.
            onButtonPressed();
        }

        void OnDestroy()
        {
            m_NewGameButton.OnClick -= closeWindow;
        }
    }
}
