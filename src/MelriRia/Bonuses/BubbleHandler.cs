/*
 * Drives one bubble. Each tap lowers bubbleLife, and a regular bubble pops when the count reaches
 * zero. Bombs, sand clocks and gems start disguised as regular bubbles, show their real sprite on
 * each tap and fire their effect when life reaches zero. Every pop ends in the controller's pop
 * handler, which the spawner supplies through the setters. The state sent with a pop is 2 for a
 * tap, a gem or a blast victim, and 3 for a bomb or sand clock finishing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;


namespace MelriRia.Bonuses {
    public class BubbleHandler : MonoBehaviour {

        public BUBBLE_TYPE bubbleType;
        public int bubbleLife;


        //------------------------ Particle system stuff ---------------------
        public GameObject bubblePopParticle;

        private const int bombDestructionDelimiter = 130;
        private const int bombForceDelimiter = 230;

        private const int bombBlastDelay = 2;

        public ParticleSystem bombSparksParticle;
        public ParticleSystem bombBlastParticle;

        public GameObject prefRisingScore;

        tk2dUIItem popButton;
        Action<BubbleHandler, int> actionControllerPopBubble;
        Action actionTimePause;
        Action actionTimeResume;


        // Use this for initialization
        void Awake() {
            // Instantiate runs Awake before the spawner calls the setters, so nothing here may use
            // the action fields.
            popButton = GetComponentInChildren<tk2dUIItem>();
            popButton.OnDown += bubbleClick;

            discloseSpecialItems();

        }

        // Update is called once per frame
        void Update() {


        }

        /// <summary>
        /// Pauses the countdown for five seconds, then resumes it and pops with state 3, which
        /// counts toward TIME WIZARD without sound or points.
        /// </summary>
        IEnumerator triggerSandClock() {
            SoundManager.sharedManager().playEffect(BubbleBonusController.instance.tickTockSound, null);
            actionTimePause();
            yield return new WaitForSeconds(5f);
            
            actionTimeResume();
            popBubble(this, 3);
        }

        /// <summary>
        /// Returns the plane distance between the two positions, ignoring z and truncated to int:
        /// offsets of 3 and 4 give 5.
        /// </summary>
        int bubbleDistance(BubbleHandler thisBubble, BubbleHandler bubble) {
            return (int)(Mathf.Sqrt(Mathf.Pow(thisBubble.transform.position.x - bubble.transform.position.x, 2) + Mathf.Pow(thisBubble.transform.position.y - bubble.transform.position.y, 2)));
        }



        /// <summary>
        /// Pushes the body outward along the line from the blast point with magnitude
        /// explosionForce times 100, the same at every distance; 1500 gives 150000.
        /// </summary>
        void AddExplosionForce(Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius) {
            Vector3 dir = (body.transform.position - explosionPosition);
            float wearoff = 100f;
            body.AddForce(dir.normalized * explosionForce * wearoff);
        }

        IEnumerator triggerBomb(BubbleHandler thisObj) {
            thisObj.bombSparksParticle.Play();
            SoundManager.sharedManager().playEffect(BubbleBonusController.instance.bombFuseSound, null);
            yield return new WaitForSeconds(bombBlastDelay);
            SoundManager.sharedManager().playEffect(BubbleBonusController.instance.bombExplodeSound, null);

            thisObj.GetComponent<tk2dSprite>().SetSprite("bombBox-hd");
            thisObj.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            // Iterates over a copy because each pop removes a bubble from the controller's list
            // and adds a replacement.
            List<BubbleHandler> bubbles = new List<BubbleHandler>(BubbleBonusController.instance.bubbleList);
            for (int i = 0; i < bubbles.Count; i++) {
                BubbleHandler bubbleObj = bubbles[i];
                Debug.Log("bubbleObj:" + bubbleObj.ToString());
                // Within 130 units, other bubbles pop with state 2, except bombs and sand clocks,
                // which are neither popped nor pushed. From 130 up to 230 they are pushed away.
                // Example: a bubble 100 away pops, one 200 away is pushed, and one 300 away is
                // left alone.
                if (bubbleDistance(thisObj, bubbleObj) < bombDestructionDelimiter && thisObj != bubbleObj) {
                    if (bubbleObj.bubbleType != BUBBLE_TYPE.BOMB && bubbleObj.bubbleType != BUBBLE_TYPE.FREEZE_TIME) {
                        bubbleObj.popBubble(bubbleObj, 2);
                    }

                } else if (bubbleDistance(thisObj, bubbleObj) >= bombDestructionDelimiter && bubbleDistance(thisObj, bubbleObj) < bombForceDelimiter) {
                    AddExplosionForce(bubbleObj.GetComponent<Rigidbody2D>(), 1500f, thisObj.transform.position, 500f);

                }
            }
            thisObj.bombSparksParticle.Stop();
            thisObj.bombBlastParticle.Play();
            yield return new WaitForSeconds(0.3f);
            // The bomb pops itself last, with state 3, after 0.3 seconds of blast particles.
            popBubble(thisObj, 3);
        }

        void handleBomb(BubbleHandler thisBubble) {
            StartCoroutine(triggerBomb(thisBubble));
        }


        void handleSandClock() {
            StartCoroutine(triggerSandClock());
        }

        /// <summary>
        /// Runs on every tap of a special item. The real sprite is set each time, but the effect
        /// fires only on the tap that brings bubbleLife to exactly zero. A gem pops at once with
        /// state 2 and scores normally.
        /// </summary>
        void handleSpecialItem() {

            if (bubbleType != BUBBLE_TYPE.BUBBLE_S) {
                string spriteName = null;
                switch (bubbleType) {
                    case BUBBLE_TYPE.FREEZE_TIME:
                        spriteName = String.Format("sand_clock-hd");
                        if (bubbleLife == 0) {
                            handleSandClock();
                        }
                        break;
                    case BUBBLE_TYPE.BOMB:
                        spriteName = String.Format("bomb-hd");

                        if (bubbleLife == 0) {
                            handleBomb(this);
                        }
                        break;
                    case BUBBLE_TYPE.GEM:
                        spriteName = String.Format("gem-hd");
                        if (bubbleLife == 0) {
                            SoundManager.sharedManager().playEffect(BubbleBonusController.instance.gemBonusSound, null);
                            popBubble(this, 2);
                        }
                        break;
                    default:
                        break;
                }
                if (spriteName != null) {
                    this.GetComponent<tk2dSprite>().SetSprite(spriteName);
                }

            }


        }

        /// <summary>
        /// Gems are left out here, so they still get the rising score in popBubble, while
        /// isRegularBubble also excludes them.
        /// </summary>
        bool isSpecialItem() {
            return (bubbleType == BUBBLE_TYPE.BOMB || bubbleType == BUBBLE_TYPE.FREEZE_TIME);
        }

        bool isRegularBubble() {
            return (bubbleType != BUBBLE_TYPE.BOMB && bubbleType != BUBBLE_TYPE.FREEZE_TIME && bubbleType != BUBBLE_TYPE.GEM);
        }

        /// <summary>
        /// Spawns the score text at the bubble's x and y. In one flow it moves the text 100 up and
        /// to z -50 over duration while fading its alpha over 1.5 seconds, then destroys it. The
        /// number shown is the type's value, the same amount the controller adds.
        /// </summary>
        GoTweenFlow showRisingScore(GameObject gameObj, float duration) {



            Vector3 position = new Vector3(gameObj.transform.position.x, gameObj.transform.position.y, this.gameObject.transform.position.z);

            GameObject risingScoreObj = (GameObject)Instantiate(prefRisingScore, position, Quaternion.identity);

            GoTween posTween = risingScoreObj.transform.positionTo(duration, new Vector3(risingScoreObj.transform.position.x, risingScoreObj.transform.position.y + 100f, -50f));

            GoTweenConfig tweenConfig = new GoTweenConfig();
            ColorTweenProperty colorProp = new ColorTweenProperty("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));

            tweenConfig.addTweenProperty(colorProp);

            GoTween colorTween = new GoTween(
                risingScoreObj.GetComponent<TextMeshPro>(),
                1.5f,
                tweenConfig);

            risingScoreObj.GetComponent<TextMeshPro>().text = "+" + ((int)bubbleType).ToString();

            GoTweenFlow tweenSeq = new GoTweenFlow();
            tweenSeq.insert(0, posTween);
            tweenSeq.insert(0, colorTween);
            tweenSeq.setOnCompleteHandler((x) =>
            {
                Destroy(risingScoreObj.gameObject);
            });
            return tweenSeq;
        }

        /// <summary>
        /// Shared by the tap button and BubbleBonusAutoPlay.
        /// </summary>
        public void bubbleClick() {
            bubbleLife -= 1;
            if (isRegularBubble()) {
                if (bubbleLife == 0) {
                    popBubble(this, 2);
                }

            } else {
                handleSpecialItem();
            }
        }



        /// <summary>
        /// The rising-score check uses this bubble's type, while the pop forwarded is for the
        /// bubble passed in; the controller then destroys that bubble's object.
        /// </summary>
        public void popBubble(BubbleHandler bubble, int state) {
            if (!isSpecialItem()) {
                //state 2 = player has clicked. n SOund and Rising score tween is played
                if (state == 1 || state == 2) {

                    GoTweenFlow tweenSeq = showRisingScore(this.gameObject, 1.5f);
                    tweenSeq.play();

                }


            }

            actionControllerPopBubble(bubble, state);

        }

        /// <summary>
        /// The sprite is one of bubble-1-hd to bubble-4-hd, since the integer Range excludes its
        /// upper bound.
        /// </summary>
        public void discloseSpecialItems() { //get a random number and choose a random sprite

            if (isSpecialItem() || bubbleType == BUBBLE_TYPE.GEM) {

                string spriteName = "bubble-" + UnityEngine.Random.Range(1, 5).ToString() + "-hd";
                if (spriteName != null) {
                    this.GetComponent<tk2dSprite>().SetSprite(spriteName);
                }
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





    }
}
