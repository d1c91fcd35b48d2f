/*
 * Runs a lightning wheel bonus. After the go button is pressed, a lit indicator circles the slices
 * until the player presses stop. Landing on a still-active slice is a win: it adds that level's
 * score and the slice is later hidden. Any other stop costs one of four lives. runGameLoop
 * alternates setBoardForCurrentWinLevel and startTurn until four wins or zero lives clear
 * isGameRunning. The end sequence then hands the score to a separately instantiated end screen,
 * and the callback stored by StartBonus receives that score when the end screen closes.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class HighVoltageBonus : AbstractBonus
    {

        public Action<int> onBonusEndAction;

        public GameObject instructionScreen;

        public GameObject endScreen;

        private Screen screen;
        private static readonly string EMPTY_LIFE_SPRITE_NAME = "high-voltage_battery-empty";

        private static readonly string STOP_BUTTON_ON_SPRITE = "bt_stop_static";
        private static readonly string STOP_BUTTON_OFF_SPRITE = "bt_stop_pressed";

        public tk2dUIItem goButton;
        public tk2dUIItem stopButton;
        private ITextComponent score;
        /// <summary>
        /// Four lives match the four battery icons, which runLoseSequence indexes as 3 -
        /// livesRemaining.
        /// </summary>
        private int livesRemaining = 4;
        private int currentWinLevel;
        private bool spinStopped;
        private bool stoppedOnWin;
        private int scoreValue;
        private bool isGameRunning = true;
        private GameObject stoppedOnSlice;

        public AudioClip backgroundMusic;
        public AudioClip stopClick;
        public AudioClip lightningSliceSound;
        public AudioClip stoppedOnWinSound;
        public AudioClip stoppedOnLoseSound;
        public AudioClip levelUpSound;
        public AudioClip scoreSound;

        [SerializeField]
        private GameObject scoreTextObject;

        [SerializeField]
        private GameObject[] livesObjects;

        [SerializeField]
        private GameObject[] sliceIndicators;

        [SerializeField]
        private GameObject[] slices;

        [SerializeField]
        private GameObject[] levelScoresIndicators;

        [SerializeField]
        private GameObject[] levelScoresTextGameObjects;

        [SerializeField]
        private int[] levelScores;

        [SerializeField]
        private GameObject scoreUI;

        [SerializeField]
        ParticleSystem scoreSystemOne;

        [SerializeField]
        ParticleSystem scoreSystemTwo;

        /// <summary>
        /// runEndGameSequence pays this only when the score is still zero at the end.
        /// </summary>
        [SerializeField]
        private int onLoseWinAmount = 250;

        private ITextComponent[] levelScoresTextArray;

        /// <summary>
        /// Every write refreshes the score text, including each step of addScore's tween. The
        /// tweens find this property by the string "scoreProp", so the name and that string must
        /// match.
        /// </summary>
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

        private void Awake()
        {   
            score = (ITextComponent) scoreTextObject.GetComponent(typeof(ITextComponent));
            goButton.OnClick += startGame;
            stopButton.OnClick += onStopClick;
            // The stop button stays disabled until startTurn enables it for a spin.
            stopButton.enabled = false;
            stopButton.GetComponent<tk2dSprite>().SetSprite(STOP_BUTTON_OFF_SPRITE);

            // Each level label shows a running total rather than the level's own amount. For
            // example, levelScores {100, 200, 300} are labelled 100, 300 and 600.
            levelScoresTextArray = new ITextComponent[levelScores.Length];
            var previousScore = 0;

            for (int i = 0; i < levelScores.Length; i++)
            {
                previousScore += levelScores[i];
                levelScoresTextArray[i] = (ITextComponent) levelScoresTextGameObjects[i].GetComponent(typeof(ITextComponent));
                levelScoresTextArray[i].text = previousScore.ToString();
            }
        }

        public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
            onBonusEndAction = onBonusEnd;
        }

        void Start()
        {
            screen = GetComponent<Screen>();
        }

        public void startGame()
        {
            instructionScreen.SetActive(false);
            // Slices are switched on from the current level up to index 3. At the first start
            // currentWinLevel is 0, so slices 0 to 3 are shown.
            for (int i = currentWinLevel; i < 4; i++)
            {
                slices[i].SetActive(true);
            }
            StartCoroutine(runGameLoop());
        }

        IEnumerator runGameLoop()
        {
            while(isGameRunning)
            {
                setBoardForCurrentWinLevel();
                yield return StartCoroutine(startTurn());
            }
            StartCoroutine(runEndGameSequence());
        }


        IEnumerator runEndGameSequence()
        {
            // If the score is still zero, as after four losses with no win, this pays
            // onLoseWinAmount with particles. It then waits two seconds, longer than addScore's
            // one-second tween, before the end screen reads the score.
            if (scoreProp == 0)
            {
                scoreSystemOne.Play();
                scoreSystemTwo.Play();
                addScore(onLoseWinAmount);
                yield return new WaitForSeconds(1f);
                scoreSystemOne.Stop();
                scoreSystemTwo.Stop();
                yield return new WaitForSeconds(1f);
            }

            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();

            var endScreenInstance = Instantiate(endScreen);
            HighVoltageEndScreen endScreenScript = endScreenInstance.GetComponent<HighVoltageEndScreen>();
            endScreenScript.startWinRoutine(scoreProp);
            var endScreenObject = endScreenInstance.GetComponent<Screen>();
            // The bonus closes and reports its score only when the end screen itself closes, which
            // happens after the player presses collect there.
            endScreenObject.onClose += (Screen returnScreen) =>
            {
                screen.Close();
                if (onBonusEndAction != null)
                {
                    onBonusEndAction(scoreProp);
                }
            };
            yield break;
        }

        private void onStopClick ()
        {
            SoundManager.sharedManager().playEffect(stopClick);
            spinStopped = true;
            stopButton.enabled = false;
            stopButton.GetComponent<tk2dSprite>().SetSprite(STOP_BUTTON_OFF_SPRITE);
        }

        private void setBoardForCurrentWinLevel()
        {
            // stoppedOnSlice still holds the previous turn's winning slice here, because it is
            // only reset inside the next spin. Hiding it leaves fewer winning slices for later
            // spins.
            if (stoppedOnSlice != null)
            {
                stoppedOnSlice.SetActive(false);
                SoundManager.sharedManager().playEffect(levelUpSound);
            }
            levelScoresIndicators[currentWinLevel].SetActive(true);
            for (int i = 0; i < sliceIndicators.Length; i++)
            {
                // All indicators are cleared to transparent so the spin can light them one at a
                // time.
                sliceIndicators[i].GetComponentInChildren<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
        }

        private IEnumerator startTurn()
        {
            stopButton.enabled = true;
            stopButton.GetComponent<tk2dSprite>().SetSprite(STOP_BUTTON_ON_SPRITE);
            yield return StartCoroutine(startLightningSpin());
            if (stoppedOnWin)
            {
                SoundManager.sharedManager().playEffect(stoppedOnWinSound);
                yield return StartCoroutine(runWinSequence());
                // The current level's indicator is switched off before the level rises, so the
                // next board setup lights the following one.
                levelScoresIndicators[currentWinLevel].SetActive(false);
                currentWinLevel++;
            }
            else
            {
                SoundManager.sharedManager().playEffect(stoppedOnLoseSound);
                yield return StartCoroutine(runLoseSequence());
            }
        }

        IEnumerator startLightningSpin()
        {
            stoppedOnWin = false;
            spinStopped = false;
            stoppedOnSlice = null;

            // The spin starts from indicator 3. Each step fades the current indicator out and the
            // next one in, wrapping after the last. Step lengths shrink from 0.5 to 0.04 seconds
            // and then stay at 0.04, so the first seven steps take 1.615 seconds in all.
            int indicatorIndex = 3;
            var slowSpinIterator = 0;
            float[] fadeDurations = new float[] { 0.5f, 0.4f, 0.3f, 0.2f, 0.1f, 0.075f, 0.04f };
            var currentSliceIndicator = sliceIndicators[indicatorIndex];
            // spinStopped is checked only after each wait, so the result is the indicator lit at
            // the end of the step in which stop was pressed.
            while (!spinStopped)
            {
                Go.addTween(currentSliceIndicator.GetComponent<tk2dSprite>().Fade(fadeDurations[slowSpinIterator], 0f));
                if (indicatorIndex == sliceIndicators.Length - 1)
                {
                    indicatorIndex = 0;
                }
                else
                {
                    indicatorIndex++;
                }
                currentSliceIndicator = sliceIndicators[indicatorIndex];
                Go.addTween(currentSliceIndicator.GetComponent<tk2dSprite>().Fade(fadeDurations[slowSpinIterator], 1f));

                SoundManager.sharedManager().playEffectAndBlockForInterval(lightningSliceSound, "lightningspin", 0.175f);

                yield return new WaitForSeconds(fadeDurations[slowSpinIterator]);
                if (slowSpinIterator < fadeDurations.Length - 1)
                {
                    slowSpinIterator++;
                }
            }
            // Indicators past the end of slices never win. A lower index wins only if that slice
            // is still active.
            if (indicatorIndex < slices.Length)
            {
                if (slices[indicatorIndex].activeSelf)
                {
                    stoppedOnWin = true;
                    stoppedOnSlice = slices[indicatorIndex];
                }
            }
        }

        private IEnumerator runWinSequence()
        {
            addScore(levelScores[currentWinLevel]);

            yield return new WaitForSeconds(1f);

            // currentWinLevel is still the level just won, so the win at level 3, the fourth win,
            // ends the game.
            if (currentWinLevel == 3)
            {
                isGameRunning = false;
            }
        }

        private IEnumerator runLoseSequence ()
        {
            livesRemaining--;
            // After the decrement, going from 4 lives to 3 empties icon 0, and losing the last
            // life empties icon 3.
            livesObjects[3 - livesRemaining].GetComponentInChildren<tk2dSprite>().SetSprite(EMPTY_LIFE_SPRITE_NAME);
            if (livesRemaining == 0)
            {
                isGameRunning = false;
            }
            yield return new WaitForSeconds(1f);
        }

        private void addScore(int scoreToAdd)
        {
            var tweenConfig = new GoTweenConfig();
            // This relative tween adds scoreToAdd to the current score over one second, and the
            // looped score sound stops when the tween completes.
            var tweenProperty = new IntTweenProperty("scoreProp", scoreToAdd, true);
            tweenConfig.addTweenProperty(tweenProperty);
            var scoreSource = SoundManager.sharedManager().PlayEffectLooped(scoreSound);
            var tween = new GoTween(this, 1f, tweenConfig,
                tweenRef => {
                    scoreSource.Stop();
                }
            );
            Go.addTween(tween);
        }
    }
}
