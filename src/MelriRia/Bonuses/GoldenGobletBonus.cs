using System;
using System.Collections.Generic;
using System.Collections;
using MelriRia;
using TMPro;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Goblet-picking bonus. Every turn is decided as a win or a loss before play starts. The
    /// player picks one goblet per turn, and at the end the amount passed into StartBonus is
    /// reported.
    /// </summary>
    public class GoldenGobletBonus : AbstractBonus
    {
        /// <summary>
        /// One entry per turn. A true entry pays the next unused entry of bonusResults.
        /// </summary>
        private bool[] winThisTurnArray;

        /// <summary>
        /// The value of the bonus.
        /// </summary>
        private int score;

        /// <summary>
        /// The total number of queens/vials.
        /// </summary>
        public int maxWinningChoices;

        /// <summary>
        /// The amount of skulls the player gets at the start.
        /// </summary>
        public int numberOfLives;

        /// <summary>
        /// The screen component.
        /// </summary>
        private Screen screen;

        /// <summary>
        /// The script that handles all animations.
        /// </summary>
        private GoldenGobletAnimationScript animationController;

        /// <summary>
        /// Flag to determine if the player is allowed to pick a goblet.
        /// </summary>
        private bool enableTouchReading;

        /// <summary>
        /// Go button to start the game.
        /// </summary>
        public tk2dUIItem goButton;

        /// <summary>
        /// Text object which represents the amount the player has won in this bonus.
        /// </summary>
        public TextMeshPro scoreTextObject;

        /// <summary>
        /// The goblet the player picked this turn.
        /// </summary>
        private GameObject pickedGoblet;

        /// <summary>
        /// The screen which informs the player of the rules and prompts to press play.
        /// </summary>
        public GameObject instructionScreen;

        /// <summary>
        /// Flag to set when the player has picked a goblet.
        /// </summary>
        private bool hasPlayerPickedGoblet;

        /// <summary>
        /// The action to execute when the bonus ends.
        /// </summary>
        public Action<int> onBonusEnd;

        /// <summary>
        /// The value of the bonus round.
        /// </summary>
        public int finalWinAmount;

        /// <summary>
        /// Flag to determine if the bonus should end.
        /// </summary>
        public bool shouldEndBonus;

        /// <summary>
        /// The results generated for this bonus round.
        /// </summary>
        private List<BonusResultEntry> bonusResults;

        /// <summary>
        /// The background audio for this bonus
        /// </summary>
        public AudioClip backgroundMusic;

        /// <summary>
        /// The sound played when the player picks a goblet.
        /// </summary>
        public AudioClip cupClick;
        /// <summary>
        /// Lives plus winning results. For example, 3 lives and 4 results give 7 turns.
        /// </summary>
        private int numberOfTurnsToPlay;

        /// <summary>
        /// Setup the initial state of the bonus.
        /// </summary>
        private void Awake()
        {
            shouldEndBonus = false;
            enableTouchReading = false;
            animationController = GetComponent<GoldenGobletAnimationScript>();
            goButton.OnClick += startGame;
        }

        /// <summary>
        /// Get the screen component.
        /// </summary>
        private void Start()
        {
            screen = GetComponent<Screen>();
        }

        /// <summary>
        /// Setup the round and pull generate results.
        /// </summary>
        /// <param name="scoreAmount"> The value of the bonus.</param>
        /// <param name="onBonusEnd">The action to execute when the bonus has finished playing.</param>
        public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
            finalWinAmount = scoreAmount;
            Debug.Log("bonus final win amount: " + finalWinAmount);
            this.onBonusEnd = onBonusEnd;
            // The cast relies on the factory returning a LimitedLengthBonusResultsGenerator for
            // this type; any other type throws InvalidCastException.
            LimitedLengthBonusResultsGenerator resultGenerator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
            resultGenerator.isMinLengthStripRequest = true;
            resultGenerator.MinimumLengthStrip = 1;
            bonusResults = resultGenerator.GenerateBonusResults(scoreAmount, maxWinningChoices, LOWEST_BONUS_DENOMINATOR);
            // Each result is one winning turn and each life is one losing turn, so the turn count
            // covers both.
            numberOfTurnsToPlay = numberOfLives + bonusResults.Count;

            // Hides the skull icons that lives don't fill. Index 0 always stays shown, so
            // skullLivesArray needs at least 3 entries.
            if (numberOfLives < 3)
            {
                animationController.skullLivesArray[2].SetActive(false);
            }

            if (numberOfLives < 2)
            {
                animationController.skullLivesArray[1].SetActive(false);
            }
        }

        /// <summary>
        /// Start the game after the player has pressed play
        /// </summary>
        public void startGame()
        {
            instructionScreen.SetActive(false);
            // The final slot is always a loss, so the last turn always uses up the last life.
            winThisTurnArray = new bool[numberOfTurnsToPlay];
            winThisTurnArray[winThisTurnArray.Length - 1] = false;
            var numberOfWins = bonusResults.Count;
            // One life is held back for the final slot. This makes the slots before it hold
            // exactly the wins plus the remaining losses.
            var numberOfLoses = numberOfLives - 1;
            for (int i = 0; i < numberOfTurnsToPlay - 1; i++)
            {
                if (numberOfLoses == 0 && numberOfWins == 0)
                {
                    break;
                }
                bool shouldThisTurnBeAWin = true;
                if (numberOfLoses > 0 && numberOfWins > 0)
                {
                    // A coin flip decides the turn while both kinds remain. Once one kind runs
                    // out, every later slot is the other kind.
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        shouldThisTurnBeAWin = false;
                        numberOfLoses--;
                    }
                    else
                    {
                        numberOfWins--;
                    }
                }
                else if (numberOfLoses > 0)
                {
                    shouldThisTurnBeAWin = false;
                    numberOfLoses--;
                }
                else if (numberOfWins > 0)
                {
                    shouldThisTurnBeAWin = true;
                    numberOfWins--;
                }

                winThisTurnArray[i] = shouldThisTurnBeAWin;
            }
            StartCoroutine(startGameCycle(winThisTurnArray));
        }

        /// <summary>
        /// Start the bonus sequence.
        /// </summary>
        IEnumerator startGameCycle(bool[] turnsArray)
        {
            var winValueCounter = 0;
            var thisTurnWinAmount = 0;

            for (int i = 0; i < turnsArray.Length; i++)
            {
                var shouldThisTurnBeAWin = turnsArray[i];

                yield return StartCoroutine(animationController.playPoisonVialAnimationRoutine());         //Play the poison pouring out
                yield return StartCoroutine(animationController.playShuffleGobletsAnimationRoutine());     //Play the goblet sequence
                yield return StartCoroutine(animationController.showQueenTurn(shouldThisTurnBeAWin));           //Reveal the witch on the current goblet
                // The flag is cleared before touch is enabled, so the wait below only ends on a
                // press made during this turn.
                hasPlayerPickedGoblet = false;
                enableTouchReading = true;
                animationController.promptPlayerToChoose();                                        //Highlight the choose which goblet prompt
                yield return StartCoroutine(waitForUserActionRoutine());

                // On a losing turn, thisTurnWinAmount still holds the last win's value (0 before
                // any win) when it is passed on.
                if (shouldThisTurnBeAWin)
                {
                    // The true entries equal bonusResults.Count, so winValueCounter never goes
                    // past the list's end.
                    thisTurnWinAmount = (int)bonusResults[winValueCounter].EntryValue;
                    winValueCounter++;
                }
                yield return StartCoroutine(animationController.startPlayerTurn(shouldThisTurnBeAWin, pickedGoblet, thisTurnWinAmount));

                yield return StartCoroutine(animationController.resetAnimations());              //Reset all the properties to default for the next loop
                // shouldEndBonus is public and only read here. When it is set, the end routine
                // plays, but the loop still runs the remaining turns.
                if (shouldEndBonus)
                {
                    yield return StartCoroutine(animationController.runEndGameRoutine());
                    SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                }

            }
            endGame();
        }

        /// <summary>
        /// Wait for the player to input their choice.
        /// If they haven't chosen a goblet wait for the next frame to check again.
        /// </summary>
        IEnumerator waitForUserActionRoutine()
        {
            // Polls once per frame until onGobletPress sets the flag.
            while(!hasPlayerPickedGoblet)
            {
                yield return new WaitForEndOfFrame();
            }
        }


        /// <summary>
        /// Ends the bonus game.
        /// </summary>
        public void endGame()
        {
            // Reports finalWinAmount, the value given to StartBonus, and not a sum of the per-turn
            // amounts.
            screen.Close();
            onBonusEnd(finalWinAmount);
        }

        /// <summary>
        /// Called when the player presses down on a goblet.
        /// </summary>
        /// <param name="goblet">The goblet gameobject the player pressed.</param>
        public void onGobletPress(GameObject goblet)
        {
            // Presses outside a turn's wait are ignored. Clearing enableTouchReading means only
            // the first press in a turn counts.
            if(enableTouchReading)
            {
                SoundManager.sharedManager().playEffect(cupClick);
                hasPlayerPickedGoblet = true;
                pickedGoblet = goblet;
                enableTouchReading = false;
            }
        }
    }
}
