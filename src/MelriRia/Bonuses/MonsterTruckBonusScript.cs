/*
 * Runs the monster truck bonus round. StartBonus generates a list of point values from the win
 * amount. The Go button starts the car waves and the engine loop, taps steer the truck between
 * three lanes, and each car or ramp hit takes the next value from the list. When the list runs
 * out, EndBonus plays the truck flip, then a chained win animation, then closes the screen and
 * reports the final amount. A static instance gives the truck, cars, ramps, background and spawner
 * access to this shared state.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;

namespace MelriRia.Bonuses
{
    public class MonsterTruckBonusScript : AbstractBonus
    {
        //consts
        public float CLOSE_WINDOW_DELAY;
        /// <summary>
        /// The delays and scale feed the end-of-round chain in EndBonus: a wait, then the win UI
        /// flow, then a second wait before closing.
        /// </summary>
        public float MAX_SCALE_FOR_WIN_UI;
        public float DELAY_BEFORE_WIN_ANIMATION;
        public float DELAY_AFTER_WIN_ANIMATION;
        
        /// <summary>
        /// Passed to the result generator as the number of point values to produce.
        /// </summary>
        public int m_MaxCarsToCollect;
        public float m_Speed;
        public Transform m_RightBound;
        public Transform m_LeftBound;
        public Screen m_Screen;
        public GameObject m_Truck;
        public GameObject m_ScoreTextGameObject;
        public GameObject m_Instructions;
        public GameObject m_SpawningCarsManager;
        public GameObject m_Points;
        public GameObject m_ParticleFX;
        /// <summary>
        /// Height above the truck at which each floating points label is spawned.
        /// </summary>
        public float m_PointsYoffset;
        
        //sounds
        public AudioClip bonusgame_MONSTERTRUCK;
		public AudioClip crash_sound;
		public AudioClip engine_sound;
		public AudioClip exhaust_sound;
		public AudioClip gameover_BONUSGAME;
		public AudioClip go_sound;
		public AudioClip hillclimb_sound;
		public AudioClip pointscore_sound;
		public AudioClip rev_sound;

        /// <summary>
        /// Lane anchors: the truck tweens to these positions, and the spawner reads their x values
        /// as the car lanes.
        /// </summary>
        public Transform m_LeftMostTruckPos;
        public Transform m_MiddleTruckPos;
        public Transform m_RightMostTruckPos;

		public tk2dUIItem m_GoButton;
        

        private	TextMeshPro m_ScoreText;
		private	AudioSource engineSound;
        private MonsterTruckScript m_MonsterTruckScript;
        private float m_ScreenWidth;
        private int m_Score;
        private bool m_IsGameOver;
        private bool m_IsGameStarted;

        /// <summary>
        /// Set when EndBonus first runs, so any later call returns at once.
        /// </summary>
        private bool m_IsGameOverAnimation;
		private bool m_GameAnimationPlayed;

        /// <summary>
        /// Index of the next result to hand out; it advances on every call, even past the end of
        /// the list.
        /// </summary>
        private int m_currCarResultIndex;
        
        /// <summary>
        /// Set in Awake and read by the other bonus scripts, so this object must have woken before
        /// they look it up.
        /// </summary>
        private static MonsterTruckBonusScript m_Instance;
        private System.Action<int> onBonusEnd;
        private int finalWinAmount;
        
        private List<BonusResultEntry> m_BonusResults;

        public bool isGameOverAnimation
        {
            get
            {
                return m_GameAnimationPlayed;
            }
        }

        public bool isGameStarted
        {
            get
            {
                return m_IsGameStarted;
            }
        }

        public int Score
        {
            get
            {
                return m_Score;
            }
        }

        public float Speed
        {
            get
            {
                return m_Speed;
            }
        }

        public Transform LeftMostTruckPos
        {
            get
            {
                return m_LeftMostTruckPos;
            }
        }

        public Transform MiddleTruckPos
        {
            get
            {
                return m_MiddleTruckPos;
            }
        }

        public Transform RightMostTruckPos
        {
            get
            {
                return m_RightMostTruckPos;
            }
        }

        public bool IsGameOver
        {
            get
            {
                return m_IsGameOver;
            }
            set
            {
                m_IsGameOver = value;
            }
        }

        void Awake()
        {
            // Registers the singleton; a later instance would replace this one.
            m_Instance = this;
			m_GoButton.OnClick += startGame;
            m_Score = 0;
            m_IsGameOver = false;
            m_IsGameStarted = false;
        }

        void Start()
        {
            m_ScoreText = m_ScoreTextGameObject.GetComponent<TextMeshPro>();
            if (m_ScoreText == null)
            {
                Debug.Log("m_ScoreTextGameObject.GetComponent<TextMeshPro>() is null");
            }
            // Horizontal span between the bound markers, split into thirds for lane picking.
            m_ScreenWidth = m_RightBound.position.x - m_LeftBound.position.x;
            m_MonsterTruckScript = m_Truck.GetComponent<MonsterTruckScript>();
			//play monster track bg background music
			SoundManager.sharedManager().crossInBackgroundMusic(this.bonusgame_MONSTERTRUCK);
        }
            
        void Update()
        {
            // The score text refreshes every frame, not inside AddPointsToScore.
            m_ScoreText.text = m_Score.ToString();
            // Taps steer only between the Go press and game over.
            if (m_IsGameStarted && !m_IsGameOver && Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                moveTrucktoTrackByPos(mousePos);
            }
        }

        private void moveTrucktoTrackByPos(Vector3 mousePos)
        {
            if (m_IsGameOver)
            {
                return;
            }
			SoundManager.sharedManager().playEffect(rev_sound, null);
            eTrack track;
            float fmousePosX = mousePos.x;

            // Lanes by thirds, e.g. bounds at -300 and 300 give width 600: x above 100 is right, x
            // strictly between -100 and 100 is middle, and everything else is left, including
            // exactly -100 or 100.
            if (fmousePosX > m_RightBound.position.x - (m_ScreenWidth / 3))
            {
                track = eTrack.RightTrack;
            }
            else if (fmousePosX > m_LeftBound.position.x + (m_ScreenWidth / 3) && fmousePosX < m_LeftBound.position.x + 2 * (m_ScreenWidth / 3))
            {
                track = eTrack.MiddleTrack;
            }
            else
            {
                track = eTrack.LeftMostTrack;
            }
            // The truck drops this request while any of its animations holds the shared flag.
            m_MonsterTruckScript.MoveTruckToTrack(track);
        }

        public static MonsterTruckBonusScript Instance()
        {
            return m_Instance;
        }

        public void AddPointsToScore(int i_Points)
        {
            m_Score += i_Points;
        }

        /// <summary>
        /// Returns -1 once the list is used up, which the car and ramp scripts treat as the end
        /// signal; e.g. with 5 results, hits one to five get values and the sixth gets -1.
        /// </summary>
        public int GetNextValueOfPoints()
        {
            int nextValue = -1;
            
            if (m_currCarResultIndex < m_BonusResults.Count)
            {
                nextValue = (int)m_BonusResults[m_currCarResultIndex].EntryValue;
            }
            m_currCarResultIndex++;
            return nextValue;
        }

        private void startGame()
        {
			SoundManager.sharedManager().playEffect(go_sound,null);
            m_Instructions.SetActive(false);
            m_IsGameStarted = true;
            // The started flag is set before this, because the spawn loop only spawns while it is
            // true.
            m_SpawningCarsManager.GetComponent<SpawningCarsManagerScript>().StartCarWaves();
			// The looped engine handle is kept so EndBonus can stop it.
			engineSound = SoundManager.sharedManager().PlayEffectLooped(this.engine_sound);
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            finalWinAmount = scoreAmount;
            this.onBonusEnd = onBonusEnd;
            // The cast needs the factory to return the limited-length generator for this type.
            LimitedLengthBonusResultsGenerator generator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
            generator.isMinLengthStripRequest = true;
            generator.MinimumLengthStrip = 8;
            // The results must exist before the first hit calls GetNextValueOfPoints, so this has
            // to run before play begins.
            m_BonusResults = generator.GenerateBonusResults(scoreAmount, m_MaxCarsToCollect, LOWEST_BONUS_DENOMINATOR);
        }

        public void ShowPointsAnimation(int i_Value)
        {
			SoundManager.sharedManager().playEffect(pointscore_sound, null);
            Vector3 target = new Vector3(m_Truck.transform.position.x, m_Truck.transform.position.y + m_PointsYoffset, m_Truck.transform.position.z);

            // The spawned label animates and destroys itself through MonsterTruckPointsScript.
            GameObject newObject = Instantiate(m_Points, target, Quaternion.identity) as GameObject;
            newObject.GetComponent<MonsterTruckPointsScript>().m_Points.text = "+" + i_Value;
        }

        public void ShowSmokePrticles(Vector3 i_Target)
        {
			SoundManager.sharedManager().playEffect(exhaust_sound,null);
            GameObject newObject = Instantiate(m_ParticleFX, i_Target, Quaternion.identity) as GameObject;
            newObject.transform.Rotate(new Vector3(0, 180, 0));
        }

        public void PlayJumpTruckAnimation()
        {
			SoundManager.sharedManager().playEffect(hillclimb_sound, null);
            m_MonsterTruckScript.TruckJump();
        }
        
        public void EndBonus()
        {
            // Both a car and a ramp can reach this; the flag makes only the first call build the
            // animation.
            if (m_IsGameOverAnimation)
            {
                return;
            }
            m_IsGameOverAnimation = true;
            // The win UI is the score text's parent, so the text is moved and scaled with it.
            GameObject coinBottom = m_ScoreTextGameObject.transform.parent.gameObject;
            
            GoTweenFlow flow = new GoTweenFlow();
            // Flow timing: centering runs from 0 to 1 second, then scaling to MAX_SCALE_FOR_WIN_UI
            // starts at 1.05 and lasts 0.7 seconds.
            flow.insert(1.05f, GoKitTweenExtensions.scaleTo(coinBottom.transform, 0.7f, MAX_SCALE_FOR_WIN_UI, false));

            GoTween centerWinUIAnimation = GoKitTweenExtensions.localPositionTo(coinBottom.transform, 1f, new Vector3(0f, 0f, coinBottom.transform.position.z), false);
            flow.insert(0f, centerWinUIAnimation);
            
            // These sounds switch when the flow begins, after DELAY_BEFORE_WIN_ANIMATION has
            // elapsed in the chain.
            flow.setOnBeginHandler((AbstractGoTween t) =>
            {
                SoundManager.sharedManager().StopEffectLooped(engineSound);
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                SoundManager.sharedManager().playEffect(gameover_BONUSGAME, null);
            }
            );
            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
            tweenChain.append(flow);
            tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
            
            // On completion the chain is destroyed, the screen is closed and the amount stored by
            // StartBonus is handed to its callback.
            tweenChain.setOnCompleteHandler(tween =>
            {
                tweenChain.destroy();
                m_Screen.Close();
                onBonusEnd.Invoke(finalWinAmount);
            }
            );
            
            // Nothing in the chain plays until the flip finishes. Its callback sets IsGameOver,
            // which stops the background, moving objects, spawner loop and tap input, and then
            // starts the chain.
            m_MonsterTruckScript.CarFlippedAnimation(() =>
            {
                SoundManager.sharedManager().playEffect(crash_sound, null);
				IsGameOver = true;
                tweenChain.play();
            }
            );        
        }


        private IEnumerator pause(Action i_action)
        {
            yield return new WaitForSeconds(CLOSE_WINDOW_DELAY);
            i_action();
        }

    }
}
