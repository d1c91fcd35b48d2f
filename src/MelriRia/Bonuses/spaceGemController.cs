/*
 * Runs the timed gem bonus round. StartBonus stores the end callback. The go button's click hides
 * the start layer and starts the one-second timer, the wheel spin, the gem spawner and the music,
 * after which Update fires a free cannon on each left click. Collected records come back through
 * AddPower, which applies score, time freeze, potion strength and falling score text. When time
 * reaches zero, EndRoutine waits for every counted gem to be gone, switches both cannons off and
 * closes the screen, reporting the score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses {
  [RequireComponent(typeof(Screen))]

  public class spaceGemController : AbstractBonus {
    private const float STRENGTH_POTION_DURATION = 5.0f;
    public static spaceGemController instance;

    private int score = 0;
    public GameObject winText;
    public GameObject timeText;
    public float time = 0f;
    /// <summary>
    /// Seconds of freeze remaining; while it is nonzero, each timer tick spends it instead of time.
    /// </summary>
    public float timeFreeze = 0f;
    public tk2dUIItem goButton;

    public string enabledButtonName;
    public string pressedButtonName;

    public GameObject startLayer;

    public GameObject scoreTextObject;

    public GameObject spaceShip;
    public GameObject spinningWheels;
    public GameObject laser1;
    public GameObject laser2;
    public GameObject FlyingSpaceship;

    public AudioClip backgroundMusic;
    public AudioClip timeFrozen;
    public AudioClip potionSound;
    public AudioClip asteroidSound;
    public AudioClip gemBigSound;
    public AudioClip gemMediumSound;
    public AudioClip gemSmallSound;
    public AudioClip beamShoot;



    private List<GameObject> gemsList;
    /// <summary>
    /// This counter, not gemsList.Count, decides when the round may end. It rises in AddGemToList
    /// and falls in RemoveGemFromList, which gems call from OnDestroy.
    /// </summary>
    private int gemCount;
    private Screen screen;
    private int finalWinAmount;

    private Action<int> onBonusEnd;
    /// <summary>
    /// canRun is set by the button click, and gameRunning follows it on the next Update. Clicks are
    /// therefore ignored before the round starts and after the timer clears gameRunning.
    /// </summary>
    private bool gameRunning = false;
    private bool canRun = false;

    private bool isSpaceShipFlyed = false;


    public void AddGemToList(GameObject gem) {
      this.gemsList.Add(gem);
      this.gemCount++;
    }

    public void RemoveGemFromList() {
      this.gemCount--;
    }


    void Awake() {
      // Initialize
      this.gemsList = new List<GameObject>();
      this.screen = this.GetComponent<Screen>();

      // Assign this class an instance
      spaceGemController.instance = this;

      // UI Initialization
      winText.GetComponent<TMPro.TextMeshPro>().text = score.ToString();
      timeText.GetComponent<TMPro.TextMeshPro>().text = formatTime(time);
      goButton.OnClick += onButtonClick;
      goButton.OnUp += onButtonUp;
      goButton.OnDown += onButtonDown;

    }


    void Update() {
      // Shoot laser
      if (this.gameRunning && Input.GetMouseButtonDown(0))
      {
        LaserCannon cannon1Script = this.laser1.GetComponent<LaserCannon>();
        LaserCannon cannon2Script = this.laser2.GetComponent<LaserCannon>();

        // Cannon 1 is tried first; cannon 2 fires only when cannon 1's beam is still out or cannon
        // 1 is off.
        if (cannon1Script.CanShoot())
        {
          cannon1Script.PointAndshoot(Input.mousePosition);
          SoundManager.sharedManager().playEffect(beamShoot);

        }
        else if (cannon2Script.CanShoot()) {
          cannon2Script.PointAndshoot(Input.mousePosition);
          SoundManager.sharedManager().playEffect(beamShoot);

        }
      }

      //countDown
      if (canRun && ! gameRunning) {
        gameRunning = true;
      }
    }

    public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
    {
      this.finalWinAmount = scoreAmount;
      // Callbacks are added with +=, so each call adds another listener. The stored amount is
      // later replaced by the round's score in EndRoutine.
      this.onBonusEnd += onBonusEnd;
    }

    // Button click handlers
    public void onButtonClick() {
      startLayer.SetActive(false);
      this.StartCoroutine(this.Timer());
      SpinWheels wheel = spinningWheels.GetComponent<SpinWheels>();
      wheel.StartSpinWheels();
      GemSpawner.instance.BeginSpawn();
      SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
      SoundManager.sharedManager().playEffect(backgroundMusic);
      this.canRun = true;

    }

    public void onButtonDown() {
      goButton.GetComponent<tk2dSprite>().SetSprite(pressedButtonName);
    }

    public void onButtonUp() {
      goButton.GetComponent<tk2dSprite>().SetSprite(enabledButtonName);
    }

    private IEnumerator Timer() {
      // Each tick spends one second of either time or timeFreeze. For example, with time at 30 and
      // a freeze of 10, the display holds at 00:30 for ten ticks. The tick that brings time to
      // zero starts End before the loop exits.
      while (this.time > 0) {
        if (timeFreeze == 0)
        {
          this.time--;
        }
        else {
          this.timeFreeze--;
        }
        ShowSpaceShip();
        if (this.time <= 0) {
          gameRunning = false;
          End();
        }
        timeText.GetComponent<TMPro.TextMeshPro>().text = formatTime(time);
        yield return new WaitForSeconds(1);
      }
    }

    private void End() {
      this.StartCoroutine(this.EndRoutine());
    }

    private IEnumerator EndRoutine() {
      LaserCannon cannon1Script = this.laser1.GetComponent<LaserCannon>();
      LaserCannon cannon2Script = this.laser2.GetComponent<LaserCannon>();
      // Waits frame by frame until every counted gem has been destroyed, whether caught by a beam
      // or removed elsewhere, so late catches still add to score before it is read.
      while (this.gemCount > 0) {
        yield return new WaitForEndOfFrame();
      }
      cannon1Script.off = true;
      cannon2Script.off = true;

      yield return new WaitForSeconds(2f);

      this.finalWinAmount = this.score;
      SoundManager.sharedManager().crossInSpinSound();
      this.screen.Close(() => {
        this.onBonusEnd(this.finalWinAmount);
        });

    }

    private void ShowSpaceShip() {
      // Range(0, 10) gives a one-in-ten chance per tick, and isSpaceShipFlyed limits the saucer to
      // one appearance per round.
      bool needToShowSpaceShip = UnityEngine.Random.Range(0, 10) == 0;
      if (!needToShowSpaceShip || this.isSpaceShipFlyed || this.time < 0f) {
        return;
      }
      this.isSpaceShipFlyed = true;
      this.FlyingSpaceship.SetActive(true);
    }

    private string formatTime(float time) {
      // Times of 10 or more follow "00:" directly, while smaller times get a leading zero (9 gives
      // "00:09"); fractions are truncated.
      if (time >= 10) {
        return "00:" + ((int)time).ToString();
      }
      return "00:0" + ((int)time).ToString();
    }

    public void AddPower(GemInfo gem) {
      this.score += gem.Score;
      winText.GetComponent<TMPro.TextMeshPro>().text = score.ToString();
      // A freeze starts only while time remains, and it resets to 10 rather than adding to a
      // freeze already running.
      if (gem.Type == GEM_TYPE.TIME_FREEZE && time > 0) {
        this.timeFreeze = 10f;
      }
      PlayCollectSound(gem);
      if (gem.Type == GEM_TYPE.STRENGTH_POTION)
      {
        AddStrength();
        // Each potion doubles both beams and schedules its own halving 5 s later, so overlapping
        // potions unwind one at a time.
        StartCoroutine(ReturnNormalDragPower());
      }
      // Potions and clocks score 0, so they show no drop text.
      if (gem.Score > 0) {
        this.StartDropScore(gem.Score, this.spaceShip.transform.position);
      }
    }


    private void AddStrength() {
      this.laser1.GetComponent<LaserCannon>().AddStrength();
      this.laser2.GetComponent<LaserCannon>().AddStrength();
    }

    private void removeStrength() {
     this.laser1.GetComponent<LaserCannon>().RemoveStrength();
     this.laser2.GetComponent<LaserCannon>().RemoveStrength();
          
    }

    private IEnumerator ReturnNormalDragPower()
    {
        yield return new WaitForSeconds(STRENGTH_POTION_DURATION);
        removeStrength();
    }


    private void StartDropScore(float scoreAmount, Vector3 position) {
      // The text starts at z -5 and drops 430 units over 2.2 s while fading over 2 s; it is
      // destroyed when the drop finishes.
      GameObject scoreInstance = GameObject.Instantiate(this.scoreTextObject) as GameObject;
      scoreInstance.transform.parent = this.transform;
      scoreInstance.transform.localPosition = new Vector3(position.x, position.y, -5f);
      TMPro.TextMeshPro scoreDrop = scoreInstance.GetComponent<TMPro.TextMeshPro>();
      scoreDrop.text = "+" + scoreAmount.ToString();
            scoreInstance.SetActive(true);
			GoTween tween2 = Go.to(scoreInstance.transform,2.2f, new GoTweenConfig().localPosition(new Vector3( scoreInstance.transform.position.x , scoreInstance.transform.position.y-430 , -5) , false ));
			GoTween tween = scoreDrop.Fade(2,0);
			Go.addTween(tween);
			tween2.setOnCompleteHandler( (tween3) =>{
				Destroy(scoreInstance);
			});
			Go.addTween(tween2);
    }

    
		void OnDestroy() {
			 Go.killAllTweensWithTarget(this);
		}

    private void PlayCollectSound(GemInfo gem) {
      switch (gem.Type) {
        case GEM_TYPE.TIME_FREEZE:
          SoundManager.sharedManager().playEffect(timeFrozen);
          break;
        case GEM_TYPE.SMALL_ASTEROID: 
        case GEM_TYPE.BIG_ASTEROID:
            SoundManager.sharedManager().playEffect(asteroidSound);
                  break;
        case GEM_TYPE.BIG_GEM:
        // The flying saucer shares the big gem sound.
        case GEM_TYPE.FLYING_SAUCER:
           
            SoundManager.sharedManager().playEffect(gemBigSound);
                  break;
        case GEM_TYPE.MEDIUM_GEM:
                  SoundManager.sharedManager().playEffect(gemMediumSound);
                  break;
        case GEM_TYPE.SMALL_GEM:
                  SoundManager.sharedManager().playEffect(gemSmallSound);
                  break;
        case GEM_TYPE.STRENGTH_POTION:
          SoundManager.sharedManager().playEffect(potionSound);
          break;
          }
    }


      }
}
