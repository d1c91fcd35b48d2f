/*
 * Creates the bonus bubbles. BeginSpawn runs a fixed number of rounds that lift the spawn point
 * and create a batch of random bubbles at its height. The controller calls CreateRandomBubble
 * again after every pop. Each new bubble gets a weighted size and type, is snapped to a column
 * inside the bounds, added to the controller's bubbleList, and given the handlers passed to the
 * setters. OnDestroy lowers the spawn point by the total it was raised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


namespace MelriRia.Bonuses {
    public class BubbleSpawner : MonoBehaviour {

        private const int wallDelimiter = 20;

        public float bubbleSizeIncrease = 0.4f;

        public static BubbleSpawner instance;

        public List<GameObject> prefList;

        public GameObject boundLeft;
        public GameObject boundRight;
        public GameObject spawnPoint;


        private int bubbleAutomaticRounds = 19;
        private int bubbleMoveUpIncrenement = 50;

        private int bubbleSpawnCurrentHeight = 0;
        private bool produceBubbles = true;

        private int posX;

        private Action<BubbleHandler, int> actionControllerPopBubble;
        private Action<BubbleHandler> actionOnBubbleCreated;
        private Action actionTimePause;
        private Action actionTimeResume;



        // Use this for initialization
        void Awake() {
            instance = this;

        }

        void Start() {


        }

        // Update is called once per frame
        void Update() {

        }

        /// <summary>
        /// Runs 19 rounds, 0.2 seconds apart; each raises the spawn point 50 units and creates 5 to
        /// 9 bubbles, for a total rise of 950 units.
        /// </summary>
        IEnumerator Spawn() {
            for (int j = 0; j < bubbleAutomaticRounds; j++) {
                spawnPoint.transform.localPosition = new Vector3(
                    spawnPoint.transform.localPosition.x,
                    spawnPoint.transform.localPosition.y + bubbleMoveUpIncrenement,
                    spawnPoint.transform.localPosition.z);

                bubbleSpawnCurrentHeight += bubbleMoveUpIncrenement;

                int rand = UnityEngine.Random.Range(5, 10);
                for (int i = 0; i < rand; i++) {
                    CreateRandomBubble();
                }
                yield return new WaitForSeconds(0.2f);

            }
        }

        public void CreateRandomBubble() {
            float sizeInc = bubbleSizeIncrease;
            // Picks an x 20 units inside each bound, then truncates it to a multiple of 70: 213.4
            // gives 210.
            posX = (int)(UnityEngine.Random.Range(wallDelimiter + boundLeft.transform.position.x, boundRight.transform.position.x - wallDelimiter) / 70) * 70;

            GameObject prefToGen = null;

            // Big bubbles (choice 0) get the full size increase added to the prefab scale, medium
            // ones half and small ones a quarter; with the default that is 0.4, 0.2 and 0.1.
            int biasedChoice = generateBiasedChoice();

            // prefList needs at least nine entries: 0 to 3 regular, 4 medium, 5 small, 6 gem, 7
            // sand clock, 8 bomb.
            switch (biasedChoice) {

                case 0://spawn big shit
                    BUBBLE_TYPE chosenSpecialItem = getRandomSpecialItem();

                    switch (chosenSpecialItem) {
                        case BUBBLE_TYPE.GEM:
                            prefToGen = prefList[6]; //gem
                            break;
                        case BUBBLE_TYPE.BOMB:
                            prefToGen = prefList[8]; //bomb
                            break;
                        case BUBBLE_TYPE.FREEZE_TIME:
                            prefToGen = prefList[7]; //timeStopper
                            break;
                        case BUBBLE_TYPE.BUBBLE_S:
                            int i = UnityEngine.Random.Range(0, 4);
                            prefToGen = prefList[i];
                            break;

                    }
                    break;

                case 1: //spawn medium shit
                    prefToGen = prefList[4];
                    sizeInc /= 2;

                    break;
                case 2: //spawn small shit
                    prefToGen = prefList[5];
                    sizeInc /= 4;
                    break;
                default:
                    break;
            }

            Vector3 spawnPos = new Vector3(posX, spawnPoint.transform.position.y, gameObject.transform.position.z);


            GameObject bub = (GameObject)Instantiate(prefToGen, spawnPos, Quaternion.identity);


            bub.transform.localScale += new Vector3(sizeInc, sizeInc, 0f);
            bub.transform.parent = this.transform;

            BubbleHandler bubHandScript = bub.GetComponent<BubbleHandler>();
            // The controller's instance must already exist when this runs.
            BubbleBonusController.instance.bubbleList.Add(bubHandScript);

            bubHandScript.setActionTimePause(actionTimePause);
            bubHandScript.setActionTimeResume(actionTimeResume);
            bubHandScript.setActionControllerPopBubble(actionControllerPopBubble);

            // The creation hook runs last, after the handlers are set, and is skipped when none
            // was given.
            if (actionOnBubbleCreated != null)
                actionOnBubbleCreated(bubHandScript);
        }

        IEnumerator spawnCoroutine = null;
        public void BeginSpawn() {
            spawnCoroutine = Spawn();
            StartCoroutine(spawnCoroutine);
        }

        /// <summary>
        /// Undoes the rise recorded in bubbleSpawnCurrentHeight, so the spawn point ends where it
        /// began.
        /// </summary>
        void OnDestroy() {
            if (spawnCoroutine != null)
                StopCoroutine(spawnCoroutine);

            if (spawnPoint != null) {
                spawnPoint.transform.localPosition = new Vector3(
                    spawnPoint.transform.localPosition.x,
                    spawnPoint.transform.localPosition.y - bubbleSpawnCurrentHeight,
                    spawnPoint.transform.localPosition.z);
            }
        }

        /// <summary>
        /// Range(0, 100) returns 0 to 99: 31 to 99 gives big (69%), 9 to 30 gives medium (22%), and
        /// 0 to 8 gives small (9%).
        /// </summary>
        int generateBiasedChoice() {
            int choice = UnityEngine.Random.Range(0, 100);

            if (choice > 30) {
                //spawn big Bubble
                return 0;
            } else if (choice > 8) {
                //spawn medium
                return 1;
            } else {
                //spawn small
                return 2;
            }
        }

        /// <summary>
        /// Out of 0 to 99: 0 gives a gem (1%), 1 a sand clock (1%), 2 to 4 a bomb (3%), and
        /// anything else a regular bubble. Only big bubbles use this, so about 2% of all new
        /// bubbles are bombs.
        /// </summary>
        BUBBLE_TYPE getRandomSpecialItem() {
            int random = UnityEngine.Random.Range(0, 100);
            if (random == 0) {
                return BUBBLE_TYPE.GEM;
            } else if (random <= 1) {
                return BUBBLE_TYPE.FREEZE_TIME;
            } else if (random <= 4) {
                return BUBBLE_TYPE.BOMB;
            } else {
                return BUBBLE_TYPE.BUBBLE_S;
            }
        }

        public void setActionTimePause(Action timePauseAction) {
            actionTimePause = timePauseAction;
        }

        public void setActionTimeResume(Action timeResumeAction) {
            actionTimeResume = timeResumeAction;
        }

        public void setActionControllerPopBubble(Action<BubbleHandler, int> controllerPopBubbleAction) {
            actionControllerPopBubble = controllerPopBubbleAction;

        }

        public void setOnBubbleCreated(Action<BubbleHandler> action) {
            actionOnBubbleCreated = action;
        }
    }
}
