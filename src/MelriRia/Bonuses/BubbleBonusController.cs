/*
 * Runs one round of the bubble bonus. It passes its own handlers to the bubble spawner, which
 * hands them to each bubble it creates, so every pop, pause and resume from a bubble comes back
 * here. The play or auto-play button starts the countdown, the spawning and the music. Each pop
 * scores the bubble type's value, may complete a combo, and is replaced by a new random bubble.
 * Sand-clock bubbles pause the countdown through a shared counter. When time reaches zero the
 * screen closes and the final score goes to the callbacks registered by StartBonus.
 */
using UnityEngine;
using System.Collections;
using System;
using TMPro;
using System.Collections.Generic;


namespace MelriRia.Bonuses {
    [RequireComponent(typeof(Screen))]
    public class BubbleBonusController : AbstractBonus {
        public const int DEBUG_MODE = 1;

        private AudioSource audioSource;
        public static BubbleBonusController instance;

        public GameObject bubbleSpawner;
        public tk2dUIItem playButton;
        public tk2dUIItem autoplayButton;
        public GameObject autoplayIndicationSprite;

        private int score;
        /// <summary>
        /// Holds every live bubble. The spawner adds each one as it is created and bubblePop
        /// removes it; bombs and auto-play read this list.
        /// </summary>
        public List<BubbleHandler> bubbleList = new List<BubbleHandler>();
        private int bombCounter;
        private int timeCounter;
        private int gemCounter;
        private int time = 30;

        // ------------------------ Score/timer tags ------------------------
        public GameObject winText;
        public GameObject timeText;
        public GameObject startLayer;
        public GameObject comboLabel;
        public GameObject comboText;
        public GameObject comboWinText;

        //------------------------ Audio stuff -------------------------------
        public AudioClip bombFuseSound;
        public AudioClip bombExplodeSound;
        public AudioClip gemBonusSound;
        public AudioClip tickTockSound;
        public AudioClip comboSound;
        public AudioClip bubblePopSound;
        public AudioClip backgroundMusic;

        //------------------------ Particle system stuff ---------------------
        public ParticleSystem coinFountainParticle;

        /// <summary>
        /// Sets how many counted pops each combo needs and how many points it adds: the bomb combo
        /// needs five and the other two need four.
        /// </summary>
        private int BOMB_COMBO = 5;
        private int TIME_STOPPER_COMBO = 4;
        private int GEM_COMBO = 4;
        private int BOMB_COMBO_WIN = 50;
        private int TIME_STOPPER_COMBO_WIN = 50;
        private int GEM_COMBO_WIN = 50;

        //------------------------ Prefabs -----------------------------------
        public GameObject bubblePopParticle;

        //------------------------ Script ------------------------------------
        private BubbleSpawner bubbleSpawnerScript;


        private Action<int> onBonusEnd;
        private Screen myScreen;
        /// <summary>
        /// Counts the sand clocks currently pausing the countdown. Pauses can overlap, so the timer
        /// and music resume only when this drops back to zero; each pause also stops the music.
        /// </summary>
        public int timePauseCount;

        /// <summary>
        /// Counts the combo banners still inside their two-second display window; the banner fades
        /// only when the last one expires.
        /// </summary>
        private int comboCount;
        private bool m_AutoPlay = false;

        public bool isAutoPlay { get { return m_AutoPlay; } }

        /// <summary>
        /// Formats whole seconds as a clock label: 30 gives 00:30 and 9 gives 00:09.
        /// </summary>
        private string timeToStr(int time) {
            if (time >= 10)
                return "00:" + time.ToString();
            else
                return "00:0" + time.ToString();
        }

        public void updateScore(int scoreToAdd) {
            score += scoreToAdd;
            winText.GetComponent<TextMeshPro>().text = score.ToString();
        }

        /// <summary>
        /// Advances the counter for the popped type. When the counter hits its threshold it is
        /// reset, the combo name and bonus are shown, and the bonus points are added. Regular
        /// bubbles fall to the default case and never count.
        /// </summary>
        public void updateComboData(BUBBLE_TYPE bubbleType) {
            bool startCR = false;
            switch (bubbleType) {
                case BUBBLE_TYPE.BOMB:
                    bombCounter += 1;
                    if (bombCounter == BOMB_COMBO) {
                        bombCounter = 0;
                        comboText.GetComponent<tk2dTextMesh>().text = "BOMB MASTER";
                        comboWinText.GetComponent<tk2dTextMesh>().text = "+" + BOMB_COMBO_WIN.ToString();
                        startCR = true;
                        updateScore(BOMB_COMBO_WIN);
                    }
                    break;
                case BUBBLE_TYPE.FREEZE_TIME:
                    timeCounter += 1;
                    if (timeCounter == TIME_STOPPER_COMBO) {
                        timeCounter = 0;
                        comboText.GetComponent<tk2dTextMesh>().text = "TIME WIZARD";
                        comboWinText.GetComponent<tk2dTextMesh>().text = "+" + TIME_STOPPER_COMBO_WIN.ToString();
                        startCR = true;
                        updateScore(TIME_STOPPER_COMBO_WIN);
                    }
                    break;
                case BUBBLE_TYPE.GEM:
                    gemCounter += 1;
                    if (gemCounter == GEM_COMBO) {
                        gemCounter = 0;
                        comboText.GetComponent<tk2dTextMesh>().text = "GEM HUNTER";
                        comboWinText.GetComponent<tk2dTextMesh>().text = "+" + GEM_COMBO_WIN.ToString();
                        startCR = true;
                        updateScore(GEM_COMBO_WIN);
                    }
                    break;
                default:
                    break;

            }
            // Restarting the fountain and raising comboCount lets a new combo show while an
            // earlier banner is still up; each combo schedules its own comboRemoveLayer.
            if (startCR) {
                coinFountainParticle.Stop();
                comboCount += 1;
                Debug.Log("----------- COMBOCOUNT IS " + comboCount.ToString());
                comboLabel.SetActive(true);
                SoundManager.sharedManager().playEffect(comboSound, null);
                coinFountainParticle.Play();

                StartCoroutine(comboRemoveLayer());
            }
        }

        /// <summary>
        /// Builds a one-second fade of the first three text meshes under comboLabel, all inserted
        /// at time zero so they fade together. The target for both color and color2 keeps the RGB
        /// of the first text mesh, with alpha zero. comboLabel needs at least three tk2dTextMesh
        /// children.
        /// </summary>
        GoTweenFlow fadeComboLayer() {
            GoTweenConfig config = new GoTweenConfig();
            ColorTweenProperty tweenPropBack = new ColorTweenProperty("color", new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color.r, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color.g, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color.b, 0f));
            ColorTweenProperty tweenPropFront = new ColorTweenProperty("color2", new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color2.r, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color2.g, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color2.b, 0f));

            config.addTweenProperty(tweenPropBack);
            config.addTweenProperty(tweenPropFront);

            GoTweenFlow tweenSequence = new GoTweenFlow();
            for (int i = 0; i < 3; i++) {
                GoTween tween = new GoTween(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i], 1f, config);
                tweenSequence.insert(0f, tween);
            }

            // Alpha is restored to one before the label is hidden, so the next combo shows it
            // fully opaque.
            tweenSequence.setOnCompleteHandler((x) => {
                for (int i = 0; i < 3; i++) {
                    comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color = new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color.r, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color.g, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color.b, 1f);
                    comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2 = new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2.r, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2.g, comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2.b, 1f);
                }
                coinFountainParticle.Stop();
                comboLabel.SetActive(false);
            }

            );
            return tweenSequence;
        }

        /// <summary>
        /// Example: combos at 0 s and 1 s raise comboCount to 2. At 2 s it drops to 1 and nothing
        /// fades; at 3 s it reaches 0 and the fade starts.
        /// </summary>
        IEnumerator comboRemoveLayer() {
            yield return new WaitForSeconds(2f);

            comboCount -= 1;

            if (comboCount == 0) {
                GoTweenFlow fadeTween = fadeComboLayer();
                fadeTween.play();
            }



        }

        public void updateTime(int timeToDisp) {
            timeText.GetComponent<TextMeshPro>().text = timeToStr(timeToDisp);

        }



        /// <summary>
        /// Only registers the end-of-bonus callback; the round itself starts from the buttons. A
        /// callback must be registered before the countdown ends, because Timer invokes it
        /// directly.
        /// </summary>
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd) {
            this.onBonusEnd += onBonusEnd;

        }

        /// <summary>
        /// Sets the static instance first, because the spawner and the bubbles reach the controller
        /// through it. It then shows score 0 and the starting time and passes the pause, resume,
        /// pop and creation handlers to the spawner.
        /// </summary>
        void Awake() {
            myScreen = GetComponent<Screen>();
            instance = this;
            updateScore(0);
            updateTime(time);
            bubbleSpawnerScript = bubbleSpawner.GetComponent<BubbleSpawner>();
            bubbleSpawnerScript.setActionTimePause(setTimePause);
            bubbleSpawnerScript.setActionTimeResume(setTimeResume);
            bubbleSpawnerScript.setActionControllerPopBubble(bubblePop);
            bubbleSpawnerScript.setOnBubbleCreated(onBubbleCreated);

            playButton.OnClick += OnPlay;
            autoplayButton.OnClick += OnAutoPlay;

        }

        void Start() {

        }

        public void OnPlay() {
            m_AutoPlay = false;
            gameStart();
        }

        void gameStart() {
            startLayer.SetActive(false);
            StartCoroutine(Timer());
            BubbleSpawner.instance.BeginSpawn();
            startBkMusic();
        }

        /// <summary>
        /// Runs for every bubble the spawner creates, including the replacement made after each
        /// pop.
        /// </summary>
        void onBubbleCreated( BubbleHandler bubble ) {
            if( m_AutoPlay ) { // Disable the popping button on auto play. The script will handle the popping.
                bubble.GetComponentInChildren<tk2dUIItem>().enabled = false;
            }
        }

        public void OnAutoPlay() {
            m_AutoPlay = true;
            if( autoplayIndicationSprite ) {
                autoplayIndicationSprite.SetActive( true );
            }
            // Added before gameStart so that it is in place before the spawner creates any
            // bubbles.
            gameObject.AddComponent<BubbleBonusAutoPlay>();
            gameStart();
        }

        public void popBubbleParticle(BubbleHandler bubble) {
            Vector3 pos = new Vector3(bubble.transform.position.x, bubble.transform.position.y, bubble.transform.position.z - 100f);
            GameObject bubblePopParticleObject = (GameObject)Instantiate(bubblePopParticle, pos, Quaternion.identity);
            bubblePopParticleObject.GetComponent<ParticleSystem>().Play();


        }

        /// <summary>
        /// Above 0, every state except 3 plays the pop sound and adds the bubble type's value as
        /// points. Only 2 and 3 count toward combos, and every state above 0 spawns the pop
        /// particle. Example: a finished bomb reports 3, so it scores nothing itself but counts
        /// toward BOMB MASTER.
        /// </summary>
        void bubblePop(BubbleHandler bubble, int state) {
            if (state > 0) {
                if (state != 3) {
                    SoundManager.sharedManager().playEffect(bubblePopSound, null);
                    updateScore((int)bubble.bubbleType);
                }

                if (state == 2 || state == 3) {
                    updateComboData(bubble.bubbleType);
                }

                popBubbleParticle(bubble);
            }
            
            // Every pop, whatever its state, removes, destroys and replaces the bubble, so each
            // pop is matched by exactly one new bubble.
            bubbleList.Remove(bubble);
            
            Destroy(bubble.gameObject);
            
            bubbleSpawnerScript.CreateRandomBubble();
        }

        // Update is called once per frame
        void Update() {

        }

        public void setTimePause() {
            timePauseCount += 1;
            stopBkMusic();
        }

        public void setTimeResume() {
            timePauseCount -= 1;
            if (timePauseCount == 0) {
                startBkMusic();
            }
        }

        public void startBkMusic() {
            // The AudioSource is created on first use, so stopBkMusic depends on startBkMusic
            // having run at least once.
            if (!audioSource) {
                audioSource = (AudioSource)gameObject.AddComponent<AudioSource>();
            }
            audioSource.clip = backgroundMusic;
            audioSource.loop = true;
            audioSource.Play();
        }

        public void stopBkMusic() {
            audioSource.Stop();
        }

        //Function to run the timer
        IEnumerator Timer() {
            // Each loop waits one second even while paused. A 30-second round with one 5-second
            // sand clock therefore lasts roughly 35 seconds, plus the final one-second wait.
            while (time > 0) {
                if (timePauseCount == 0) {
                    time -= 1;
                    updateTime(time);
                }
                yield return new WaitForSeconds(1f);

            }
            yield return new WaitForSeconds(1);
            SoundManager.sharedManager().crossInSpinSound();
            // Closes the bonus screen and, once it has closed, hands the final score to every
            // callback registered through StartBonus.
            myScreen.Close(() =>
            {
                onBonusEnd(score);
            });
        }




    }
}
