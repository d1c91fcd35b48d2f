/*
 * Runs a pick-to-multiply bonus. runPickingGameLoop splits the total multiplier into one random
 * positive part per pick, the Go button hides the instructions and starts runGameLoop, and each
 * click in onPick reveals one part and adds it to the running multiplier. runGameLoop and onPick
 * share the isWaitingForPick flag: the loop enables the remaining buttons and polls until a pick
 * clears the flag. After the last pick, the unpicked items reveal random values, a summary shows
 * the win times the multiplier, and closing that summary closes this screen after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{

    /// <summary>
    /// Handles the game loop of the picking game itself
    /// </summary>
    public class NightOfTheWolfPickingGame : MonoBehaviour
    {

        private Screen screen;

        public tk2dUIItem[] buttonsArray;
        /// <summary>
        /// Holds the buttons not yet picked; onPick removes entries, and the loop, the blink
        /// routine and the final reveal all work from what is left.
        /// </summary>
        private List<tk2dUIItem> clickableItems = new List<tk2dUIItem>();
        private int[] clicksArray;


        public GameObject instructions;
        public GameObject summaryScreenPrefab;
        public tk2dUIItem goButton;
        private bool isGameRunning = false;
        /// <summary>
        /// Set true by the loop before each pick and false by onPick, which lets the loop move on.
        /// </summary>
        private bool isWaitingForPick = true;
        private TMPro.TextMeshPro previousKeepPickingText;

        private GoTween pulseTween;

        //UI Elemnts
        public TMPro.TextMeshPro multiplierShown;
        public TMPro.TextMeshPro collectedScore;  

        private int currentMultiplier = 0;
        public tk2dCameraAnchor anchor;

        public AudioClip[] pickingSounds;
        public AudioClip backgroundMusic;
        public AudioClip winSound, collectWinSound;

        /// <summary>
        /// A copy of clicksArray whose values onPick draws out one at a time, in random order.
        /// </summary>
        private List<int> multipliersList;

        //Summary Screen Values
        private float totalWinValue;
        private int totalMultiplierValue;


        private void Awake()
        {
            anchor.AnchorCamera = Camera.main;
            previousKeepPickingText = null;
            screen = GetComponent<Screen>();
            for (int i = 0; i < buttonsArray.Length; i++)
            {
                clickableItems.Add(buttonsArray[i]);
				buttonsArray[i].OnClickUIItem += onPick;
                // Buttons start disabled, so nothing can be picked before runGameLoop enables
                // them.
                buttonsArray[i].enabled = false;
            }
        }

        /// <summary>
        /// initiates the picking game with it's known parameters
        /// </summary>
        /// <param name="numberOfPicks"></param>
        /// <param name="multiplier"></param>
        public void runPickingGameLoop(int numberOfPicks, int multiplier, float winValue)
        {
            SoundManager.sharedManager()
                .crossInBackgroundMusic(backgroundMusic, 1f);

            totalWinValue = winValue;
            totalMultiplierValue = multiplier;

            collectedScore.text = Tools.getNumericFormatString(winValue);
            multiplierShown.text = string.Empty;

            //creating a random clicks array that adds up to the multiplier
            //might be a bit complicated than necessary...
            clicksArray = new int[numberOfPicks];            
            int countDownPickings = numberOfPicks;
            int countDownClicks = multiplier;
            for (int i = 0; i < numberOfPicks; i++)
            {
                int random = 0;
                // The upper bound leaves at least one for every later pick, and the last pick
                // takes the remainder, so each part is at least 1 and the parts sum to multiplier;
                // this needs a multiplier of at least numberOfPicks. For example, with 3 picks and
                // a multiplier of 10, the first draw is 1 to 8, say 5; the second is 1 to 4, say
                // 2; the third takes 3.
                random = (countDownPickings == 1) ? countDownClicks : UnityEngine.Random.Range(1, countDownClicks - countDownPickings + 2);
                clicksArray[i] = random;
                countDownClicks -= random;
                countDownPickings--;
            }

            runButtonPulse();
            goButton.OnClick += onGoClick;

            multipliersList = new List<int>(clicksArray);
        }

        /// <summary>
        /// The function that holds the main picking loop of the picking game
        /// </summary>
        /// <returns></returns>
        private IEnumerator runGameLoop()
        {
            foreach (var button in buttonsArray) {
                button.transform.parent.GetComponent<NightOfTheWolfPickingGameItem>().revealFadedWolf();
            }

            yield return new WaitForSeconds(1.2f);
            isGameRunning = true;
            StartCoroutine(blinkRoutine());

            int numberOfPicks = clicksArray.Length;

            // One pass per pick; each pass re-enables the remaining buttons, because onPick
            // disables all of them.
            for (int i = 0; i < numberOfPicks; i++)
            {
                isWaitingForPick = true;

                foreach (var button in clickableItems) {
                    button.enabled = true;
                }

                while (isWaitingForPick)
                {
                    // Polls once per frame until onPick clears the flag.
                    yield return new WaitForEndOfFrame();

                }

                // The pause lets the revealed wolf and the multiplier update play before the next
                // pick.
                yield return new WaitForSeconds(1.2f);

            }

            // Clearing isGameRunning ends blinkRoutine at its next check.
            isGameRunning = false;
            StartCoroutine(runNonPickedSymbols());

            yield return new WaitForSeconds(2.5f);

            var summaryScreen = GameObject.Instantiate(summaryScreenPrefab);
            SoundManager.sharedManager().playEffect(winSound);
            // Closing the summary, which its button's handler does through onCollect, starts
            // delayExit, and that closes this screen half a second later.
            summaryScreen.GetComponent<Screen>().onClose += (screen) => {
                StartCoroutine(delayExit());
            };

            summaryScreen.GetComponentInChildren<tk2dUIItem>().OnClick += () =>
            {
                SoundManager.sharedManager().playEffect(collectWinSound);
                onCollect (summaryScreen);
            };

            // Passes the multiplier, the base win and their product: 10 and 500 give 5000.
            summaryScreen.GetComponent<NightOfTheWolfBonusSummary> ().runSummary (totalMultiplierValue, totalWinValue, totalWinValue * totalMultiplierValue);
        }

        private IEnumerator delayExit ()
        {
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            yield return new WaitForSeconds(0.5f);
            screen.Close();
        }

        private void onCollect (GameObject summaryScreen)
        {                     
            summaryScreen.GetComponent<Screen>().Close();                          
        }


        /// <summary>
        /// The callback function for a picking event
        /// </summary>
        /// <param name="itemPicked"></param>
		private void onPick(tk2dUIItem itemPicked)
        {
            if (previousKeepPickingText != null)
            {
                // Fades the previous pick's keep-picking text as soon as the next pick is made.
                Go.addTween(previousKeepPickingText.Fade(0.5f, 0f));
            }

            foreach (var button in buttonsArray) {
                button.enabled = false;
            }

            clickableItems.Remove(itemPicked);

            
            //Remove the symbol from the list itself

            var randomClick = multipliersList[UnityEngine.Random.Range(0, multipliersList.Count)];
            // randomClick is drawn at random from the remaining parts, not in clicksArray order;
            // because each part is removed once drawn, currentMultiplier ends equal to the full
            // multiplier. Remove drops only one matching value, so duplicate parts each count
            // once.
            playSoundAccordingToMultiplier(randomClick);
            currentMultiplier += randomClick;

            multipliersList.Remove(randomClick);

            // The second argument is true while parts remain and false on the last pick.
            StartCoroutine ( itemPicked.transform.parent.GetComponent<NightOfTheWolfPickingGameItem>().showWolf(randomClick, multipliersList.Count == 0 ? false : true  ));
            previousKeepPickingText = itemPicked.transform.parent.GetComponent<NightOfTheWolfPickingGameItem>().getKeepPickingText();
            isWaitingForPick = false;


            // This starts after currentMultiplier has grown, so the delayed text update shows the
            // new total.
            StartCoroutine(multiplierChangeRoutine());
        }

        private void playSoundAccordingToMultiplier(int clicksArrayMultiplier)
        {
            // The thresholds choose one of five sounds, so pickingSounds needs at least five
            // entries; values above 20 play no sound.
            if (clicksArrayMultiplier <= 4)
            {
                SoundManager.sharedManager().playEffect(pickingSounds[0]);                
            } else if (clicksArrayMultiplier <= 8)
            {
                SoundManager.sharedManager().playEffect(pickingSounds[1]);                
            } else if (clicksArrayMultiplier <= 12)
            {
                SoundManager.sharedManager().playEffect(pickingSounds[2]);                
            }
            else if (clicksArrayMultiplier <= 16)
            {
                SoundManager.sharedManager().playEffect(pickingSounds[3]);                
            }
            else if (clicksArrayMultiplier <= 20)
            {
                SoundManager.sharedManager().playEffect(pickingSounds[4]);                
            }
        }

        /// <summary>
        /// The routine for scaling down and up for the multiplier and change the shown value at the center of the scaling
        /// </summary>
        /// <returns></returns>
        private IEnumerator multiplierChangeRoutine ()
        {
            //YIeld for a while until the first wolf appears
            yield return new WaitForSeconds(0.8f );

            var scaleDownUpChain = new GoTweenChain();
            var scaleDown = multiplierShown.gameObject.transform.scaleTo(0.2f, new Vector3(0f, 0f, 1f), false);
            scaleDown.easeType = GoEaseType.BackIn;

            var scaleUp = multiplierShown.gameObject.transform.scaleTo(0.2f, new Vector3(1f, 1f, 1f), false);
            scaleUp.easeType = GoEaseType.BackOut;

            //Callback handler to update the inner text when the multiplier is scaled down to zero and ready to scale up
            scaleDown.setOnCompleteHandler((t) => {
                // The text changes when the shrink ends, so the new value appears while the label
                // is at zero scale.
                multiplierShown.text = "X" + currentMultiplier.ToString();
            });
            scaleDownUpChain.append(scaleDown).append(scaleUp);
            scaleDownUpChain.play();
        }

        /// <summary>
        /// The callback function that initialize the game and hide the instructions screen
        /// </summary>
		private void onGoClick() {
			if (pulseTween != null) {
				// Completes the pulse tween from runButtonPulse before the instructions shrink.
				pulseTween.complete ();
			}
			// Disabling Go stops a second click from starting another game loop.
			goButton.enabled = false;
			var hideInstructionsTween = instructions.transform.scaleTo(0.3f, Vector3.zero, false);
			hideInstructionsTween.easeType = GoEaseType.BackIn;

			//Wait for the the end of the scale down tween to start the game
			hideInstructionsTween.setOnCompleteHandler((t) => {
				StartCoroutine(runGameLoop());
			});
			Go.addTween(hideInstructionsTween);
		}


		/// <summary>
		/// Blink routine to create a call to blink in the items in a certain time gap
		/// </summary>
		/// <returns></returns>
		private IEnumerator blinkRoutine()
		{
			while (isGameRunning == true)
			{
				// Every three seconds, one remaining button is chosen to blink; none blinks once
				// all are picked.
				if (clickableItems.Count >= 1)
				{
                    var randomButton = clickableItems[UnityEngine.Random.Range(0, clickableItems.Count)];
                    StartCoroutine(randomButton.transform.parent.GetComponent<NightOfTheWolfPickingGameItem>().blink());
				}

				yield return new WaitForSeconds(3.0f);
			}
		}

        private void runButtonPulse()
        {
            GoTweenConfig scaleUpDown = new GoTweenConfig();
            ScaleTweenProperty scale = new ScaleTweenProperty(new Vector3(0.9f, 0.9f, 1f), false);
            scaleUpDown.loopType = GoLoopType.PingPong;
            // An endless ping-pong between full scale and 0.9 scale on the Go sprite, kept in
            // pulseTween so onGoClick can complete it.
            scaleUpDown.setIterations(-1);
            scaleUpDown.addTweenProperty(scale);

            pulseTween = new GoTween(goButton.GetComponentInChildren<SpriteRenderer>().gameObject.transform, 1.5f, scaleUpDown, (tween)=> {
            });
            Go.addTween(pulseTween);
        }

        private IEnumerator runNonPickedSymbols()
        {
            yield return new WaitForSeconds(1.0f);
            foreach (var button in clickableItems) {
                // Unpicked items show a random value from 1 to 5, because the integer upper bound
                // of 6 is excluded; these values do not change the win.
                StartCoroutine(button.transform.parent.GetComponent<NightOfTheWolfPickingGameItem>().showWolf(UnityEngine.Random.Range(1,6), false));
            }
        }
	}
}
