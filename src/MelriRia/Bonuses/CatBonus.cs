/*
 * Runs the cat bonus. StartBonus stores the win and the callback and splits the win into yarn
 * values. Each cat press draws one remaining value at random and adds it to an animated score. The
 * bonus ends when the values run out or every cat has been pressed. Start attaches onCatPress to
 * every child Cat, and at the end DisableAll locks all cats before the end routine plays the
 * cash-out sound, waits, closes the screen and passes the original win to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{

    [RequireComponent(typeof(Screen))]
    public class CatBonus : AbstractBonus 
    {
        private int minScoreValue = 25;
        /// <summary>
        /// Yarn values still to be drawn; each draw removes its entry, so no value is given twice.
        /// </summary>
        private List<int> Scores = new List<int>();
        private int score;
        private int displayedScore;
        private int displayedYarns;
        private int numberOfYarns;
        private int maxYarns;
        public AudioClip backgroundMusic;
        public AudioClip cashOut;
        public AudioClip collectBall;
        private int winAmount;
        private Cat[] cats;
        public tk2dTextMesh scoreText;

        private System.Action<int> onBonusEnd;
        private Screen screen;
        
        /// <summary>
        /// Tween target for addToScore; each write also refreshes the formatted score text.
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
                this.scoreText.text = Tools.getNumericFormatString(value);
            }
        }
        // Use this for initialization
        void Start ()
        {
            screen = GetComponent<Screen>();
            cats = GetComponentsInChildren<Cat>();
            maxYarns = cats.Length;

            foreach (Cat cat in cats)
            {
                cat.onCatPress += onCatPress;
            }
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
        }
    
        void onCatPress(Cat cat)
        {
            
            // A press beyond the number of values gets an empty cat and ends the bonus at once.
            // For example, with 3 values and 5 cats, presses 1–3 give yarn and press 4 ends it.
            if (displayedYarns < numberOfYarns)
            {
                int random = Random.Range(0, Scores.Count);
                int yarnScore = Scores[random];
                Scores.RemoveAt(random);
                addToScore(yarnScore);
                cat.Display(true, yarnScore);
                SoundManager.sharedManager().playEffect(collectBall);
            }
            else
            {
                cat.Display(false, 0);
                DisableAll();
                End();
                return;
            }
            
            displayedYarns++;
            // Reaching the cat count ends the bonus even if values remain, since no unpressed cat
            // is left.
            if (displayedYarns == maxYarns)
            {
                DisableAll();
                End();
            }
        }

        void DisableAll()
        {
            foreach (Cat cat in cats)
            {
                cat.Disable();
            }
        }
        void End()
        {
            
            StartCoroutine(EndRoutine());
        }

        IEnumerator EndRoutine()
        {
            
            SoundManager.sharedManager().playEffect(cashOut);
            yield return new WaitForSeconds(3.0f);
            SoundManager.sharedManager().crossInSpinSound();
            // The callback receives the winAmount stored by StartBonus, not the accumulated score.
            screen.Close(() => { onBonusEnd(winAmount); });
            
            
        }

        public void Display(int winAmount)
        {
            // Only multiples of minScoreValue pass: 100 does (100 % 25 == 0) and 110 does not. On
            // a rejected amount Scores stays empty, so the first press ends the bonus.
            if (winAmount%minScoreValue != 0)
            {
                Debug.Log("cant display bonus");
                return;
            }
            LimitedLengthBonusResultsGenerator catBonusResultsGenerator =
                BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType
                    .LimitedLength) as LimitedLengthBonusResultsGenerator;
            List<BonusResultEntry> results = catBonusResultsGenerator.GenerateBonusResults(winAmount,5,minScoreValue);
            foreach (BonusResultEntry catBonusResultsGeneratorResult in results)
            {
                Scores.Add((int)catBonusResultsGeneratorResult.EntryValue);
            }
            numberOfYarns = Scores.Count;
        }

        private void addToScore(int score)
        {
            this.score += score;
            // Stops any running count-up, so a quick second press starts a single tween toward the
            // new total.
            Go.killAllTweensWithTarget(this);
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
            IntTweenProperty intTweenProperty = new IntTweenProperty("displayedScoreProp",this.score);
            goTweenConfig.addTweenProperty(intTweenProperty);
            // The completion handler writes the backing field directly, so the text keeps the last
            // value the setter wrote.
            GoTween goTween = new GoTween(this, 1f, goTweenConfig, tween =>{displayedScore = this.score;});
            Go.addTween(goTween);
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            this.winAmount = scoreAmount;
            this.onBonusEnd = onBonusEnd;
            Display(scoreAmount);

        }
    }
}
