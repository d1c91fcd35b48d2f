/*
 * Runs the cauldron bonus. StartBonus splits the win into ingredient values. The go button hides
 * the instructions and starts spawning ingredients into four lanes. Each catch reported through
 * CollisionDetected adds the next value, fills the cauldron sprite in stages and pops a points
 * label. The catch that uses the last value calls endGame, which stops spawning, removes loose
 * ingredients, freezes dragging and slides the cauldron to the centre. After the tweens and a
 * 2-second delay, it closes the screen and hands the full win to the callback. Update redraws the
 * score text every frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;



namespace MelriRia.Bonuses
{
    
    public class CauldronFillingBonus : AbstractBonus
    { 
        public Action<int> onBonusEnd;
        
        public int maxIngredientsToCollect;

        public TextMeshPro scoreTextObject;
        public tk2dUIItem goButton;
        
        public GameObject instructionScreen;
        
        public GameObject ingredientPrefab;
        public GameObject cauldron;
        public GameObject leftMostPos;
        public GameObject leftPos;
        public GameObject rightPos;
        public GameObject rightMostPos;
        public GameObject pointsPrefab;
        public GameObject cauldraonSwitchingLayer;
        public GameObject cauldronGlow;
        public float scoreYOffset;
        public AudioClip backGroundMusic;
        public AudioClip winBonusSound;
        public AudioClip catchIngredientSound;
        public List<AudioClip> hitSounds; 
        

        
        private AudioSource musicSource;
        private int score;
        private Screen screen;
        
        private int finalWinAmount;
        /// <summary>
        /// Values handed out in order, one per catch; resultsIndex points at the next one.
        /// </summary>
        private List<BonusResultEntry> bonusResults;
        private int resultsIndex;
        /// <summary>
        /// Loop flag for the spawn coroutine; clearing it stops spawning after the current wait.
        /// </summary>
        private bool generateIngredients;
        private List<GameObject> generatedItems;

        void Awake()
        {
            goButton.OnClick += startGame;
            generatedItems = new List<GameObject>();
        }


        void Start()
        {
            screen = GetComponent<Screen>();
        }
        
        void Update()
        {
            scoreTextObject.text = score.ToString();
        }

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(backGroundMusic);
            finalWinAmount = scoreAmount;
            Debug.Log("bonus final win amount: " + finalWinAmount);
            this.onBonusEnd = onBonusEnd;
            
            LimitedLengthBonusResultsGenerator resultsGenerator = BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength) as LimitedLengthBonusResultsGenerator;
            resultsGenerator.isMinLengthStripRequest = true;
            resultsGenerator.MinimumLengthStrip = 14;
           
            // Results are generated only here, so StartBonus must run before the first catch or
            // bonusResults is still null.
            bonusResults = resultsGenerator.GenerateBonusResults(scoreAmount, maxIngredientsToCollect, LOWEST_BONUS_DENOMINATOR);

        }

        void update()
        {
            scoreTextObject.text = score.ToString();
        }
        
        void startGame()
        {
            instructionScreen.SetActive(false);
            generateIngredients = true;
            startIngredientsGeneration();
        }

        void startIngredientsGeneration()
        {
            StartCoroutine(ingredientsGenerationRoutine());
        }

        IEnumerator ingredientsGenerationRoutine()
        {
            while (generateIngredients)
            {
                generateItem();
                // One ingredient per wait, and each wait is drawn anew between 0.3 and 1.7
                // seconds.
                yield return new WaitForSeconds(UnityEngine.Random.Range(.3f, 1.7f));
            }
        }
        
        public void CollisionDetected()
        {
            // Fill stages use integer division on the entry count. With 16 entries the sprite
            // becomes cauldron1 from the 4th catch, cauldron2 from the 8th and cauldron3 on the
            // 16th. With fewer than 4 entries Count/4 is 0, so cauldron1 shows from the first
            // catch.
            if (resultsIndex + 1 == bonusResults.Count)
            {
                cauldraonSwitchingLayer.GetComponent<tk2dSprite>().SetSprite("cauldron3");
            }
            else if(resultsIndex + 1 >= bonusResults.Count/2 )
            {
                cauldraonSwitchingLayer.GetComponent<tk2dSprite>().SetSprite("cauldron2");
            }
            else if(resultsIndex + 1 >= bonusResults.Count/4)
            {
                cauldraonSwitchingLayer.GetComponent<tk2dSprite>().SetSprite("cauldron1");
            }
            SoundManager.sharedManager().playEffectFromClip(catchIngredientSound);
            // The value is read before the index moves, so the first catch uses entry 0.
            int value = (int)bonusResults[resultsIndex].EntryValue;
            showPointsAnimation(value);
            score += value;

            // On the final catch the index stays on the last entry and the game ends instead.
            if (resultsIndex + 1 == bonusResults.Count)
            {
                endGame();
            }
            else
            {
                resultsIndex++;
            }
        }
        
        public void endGame()
        {
            generateIngredients = false;
            destroyAllExistingItems();
            // Turning off both drag scripts keeps touch input and the clamp from moving the
            // cauldron while the centring tween runs.
            cauldron.GetComponent<Dragging>().enabled = false;
            cauldron.GetComponent<DragLimit>().enabled = false;
            
            GoTweenFlow goTweenFlow = new GoTweenFlow();
            GoTween goTween = cauldron.transform.localPositionTo(1.5f, new Vector3(0,0, cauldron.transform.position.z));
            goTweenFlow.insert(0,goTween);
            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.append(goTweenFlow);
            // The glow starts with the 1.5-second slide, and the win sound plays when the slide
            // ends.
            goTweenFlow.setOnBeginHandler(tween =>
            {
                cauldronGlow.GetComponent<ParticleSystem>().Play();
            });
            goTweenFlow.setOnCompleteHandler(tween =>
            {
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                SoundManager.sharedManager().playEffectFromClip(winBonusSound);
            });
            // The chain runs the slide, then a 2-second pause, before closing the screen and
            // reporting finalWinAmount.
            tweenChain.appendDelay(2);
            tweenChain.setOnCompleteHandler(tween =>
            {
                tweenChain.destroy();
                screen.Close();
                onBonusEnd(finalWinAmount);
            });
            tweenChain.play();

        }
        
        void generateItem()
        {
            // The integer Range excludes its upper bound, giving lanes 1 to 4, each with its own
            // spawn marker and sprite.
            int lane = UnityEngine.Random.Range(1, 5);

            // Spawned at Vector3.one, then moved to the lane marker's position shifted 1.3 lower
            // on z.
            GameObject newItem = (GameObject) Instantiate(ingredientPrefab, Vector3.one, Quaternion.identity);
            switch (lane)
            {
                case 1:
                    newItem.transform.position = new Vector3(leftMostPos.transform.position.x, leftMostPos.transform.position.y, leftMostPos.transform.position.z - 1.3f);
                    newItem.GetComponent<tk2dSprite>().SetSprite("item1");
                    break;
                case 2:
                    newItem.transform.position = new Vector3(leftPos.transform.position.x, leftPos.transform.position.y, leftPos.transform.position.z - 1.3f);
                    newItem.GetComponent<tk2dSprite>().SetSprite("item2");
                    break;
                case 3:
                    newItem.transform.position = new Vector3(rightPos.transform.position.x, rightPos.transform.position.y, rightPos.transform.position.z - 1.3f);
                    newItem.GetComponent<tk2dSprite>().SetSprite("item3");
                    break;
                case 4:
                    newItem.transform.position = new Vector3(rightMostPos.transform.position.x, rightMostPos.transform.position.y, rightMostPos.transform.position.z - 1.3f);
                    newItem.GetComponent<tk2dSprite>().SetSprite("item4");
                    break;
                default:
                    newItem.transform.position = new Vector3(rightMostPos.transform.position.x, rightMostPos.transform.position.y, rightMostPos.transform.position.z - 1.3f);
                    newItem.GetComponent<tk2dSprite>().SetSprite("item4");
                    break;

            }
            // Kept so endGame can destroy leftovers; entries already destroyed compare equal to
            // null and are skipped there.
            generatedItems.Add(newItem);
        }

         void destroyAllExistingItems()
        {
            foreach(GameObject item in generatedItems)
            if (item != null)
                {
                    Destroy(item);
                }
        }

         public void showPointsAnimation(int value)
         {
             // Places the label scoreYOffset above the cauldron's current position; the prefab's
             // own script animates and removes it.
             Vector3 ScorePosition = new Vector3(cauldron.transform.position.x, cauldron.transform.position.y + scoreYOffset, cauldron.transform.position.z);
             GameObject points = Instantiate(pointsPrefab, ScorePosition, Quaternion.identity) as GameObject;
             points.GetComponent<CauldronFillingPointsScript>().m_Points.text = "+" + value;
         }

         public void reactToSideHit()
         {
             // Picks index 0, 1 or 2, so hitSounds needs at least three clips.
             int randomSound = UnityEngine.Random.Range(0, 3);
             SoundManager.sharedManager().playEffectFromClip(hitSounds[randomSound]);
             
         }

    }
}
