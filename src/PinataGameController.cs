/*
 * Runs the pinata bonus. Start generates a list of per-hit win entries from the bonus win. Closing
 * the start dialog switches to GamePlay and enables the hit buttons, and each button swings its
 * own bat. Each bat hit during GamePlay adds the next entry to the score bar, spawns particles and
 * sets pinata damage by hit count. The hit that uses up the last entry ends the game, which closes
 * the screen after five seconds and reports finalWinAmount through the callback given to
 * StartBonus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class PinataGameController : AbstractBonus
{
    /// <summary>
    /// MinHits becomes the generator's minimum strip length, and MaxHits is passed with the win to
    /// GenerateBonusResults.
    /// </summary>
    const int MinHits = 20;
    const int MaxHits = 60;
    
    private enum State
    {
        WaitForGameStart,
        GamePlay,
        GameOver
    }


    public HitButton _leftHitButton;
    public HitButton _rightHitButton;
    public BatScript _leftBat;
    public BatScript _rightBat;
    public PinataScript _pinata;
    public GameObject _coinsAndCandiesParticlesPrefab;
    public GameObject _smokeParticlesPrefab;
    public GameObject _gameOverParticlesPrefab;
    public StartDialog _startDialog;
    public GameObject _particlesLayer;

    public AudioClip _backgroundMusic;
    public AudioClip _punchSound;
    public AudioClip _winSound;
    public AudioClip _gameOverSound;

    public ScoreBar _scoreBar;

    private static PinataGameController _theInstance;

    private Action<int> _onBonusEnd;
    private List<MelriRia.BonusResultEntry> _bonusResults;
    private State _currState;
    private int _currWin;
    private int _hitCount;
    private int finalWinAmount;
    /// <summary>
    /// Start reads this value to generate results, so StartBonus must run before Start for the
    /// passed amount to shape the hits. Otherwise the results use 500, while finalWinAmount still
    /// reports the passed amount.
    /// </summary>
    private int _bonusWin = 500;

    public static PinataGameController Instance()
    {
        return _theInstance;
    }

    void Awake()
    {
        // Whichever controller ran Awake last becomes the static instance that Instance returns.
        _theInstance = this;
    }

	// Use this for initialization
	void Start () 
    {
        MelriRia.LimitedLengthBonusResultsGenerator resultsGenerator =
            (MelriRia.LimitedLengthBonusResultsGenerator)
            MelriRia.BonusResultsGeneratorFactory.GetResultsGenerator(MelriRia.BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);

        resultsGenerator.MinimumLengthStrip = MinHits;
        resultsGenerator.isMinLengthStripRequest = true;
        _bonusResults = resultsGenerator.GenerateBonusResults(_bonusWin, MaxHits, LOWEST_BONUS_DENOMINATOR);

        string resultsListString = string.Empty;
        foreach (MelriRia.BonusResultEntry entry in _bonusResults)
        {
            // Only DecimalValue entries go into the debug string, and all other entry types are
            // skipped.
            if (entry.EntryType == MelriRia.BonusEntryType.DecimalValue)
            {
                resultsListString += ((int)entry.EntryValue + ", ");
            }
        }

        Debug.Log(string.Format("Bonus Win={0}, Results: {1}", _bonusWin, resultsListString));

        _leftHitButton.OnClick += LeftHitButtonHit;
        _rightHitButton.OnClick += RightHitButtonHit;

        _leftBat.OnHit += OnBatHit;
        _rightBat.OnHit += OnBatHit;

        _leftBat.OnHitMissed += OnBatHitMissed;
        _rightBat.OnHitMissed += OnBatHitMissed;

        _startDialog.OnDialogClose += OnDialogClose;

        // The buttons stay disabled until the start dialog closes.
        SetHitButtonsStatus(false);

        MelriRia.SoundManager.sharedManager().crossInBackgroundMusic(_backgroundMusic);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
    {
        finalWinAmount = scoreAmount;
        _bonusWin = scoreAmount;
        _onBonusEnd = onBonusEnd;
    }

    void GameOver()
    {
        Debug.Log("Game over!");
        InstantiateParticles(_gameOverParticlesPrefab, _pinata.gameObject.transform.position);
        _scoreBar.RunGameOverAnimation(1.0f);
        MelriRia.SoundManager.sharedManager().playEffect(_gameOverSound);
        _currState = State.GameOver;
        SetHitButtonsStatus(false);
        StartCoroutine(GameOverCoroutine());
    }

    private IEnumerator GameOverCoroutine()
    {
        // The five-second pause lets the game-over particles, the score bar animation and the
        // sound play before the screen closes.
        yield return new WaitForSeconds(5.0f);

        MelriRia.Screen screen = GetComponent<MelriRia.Screen>();

        screen.Close(() =>
             {
            MelriRia.SoundManager.sharedManager().crossInSpinSound();
				_onBonusEnd(finalWinAmount);
             });
    }

    void LeftHitButtonHit(object sender, EventArgs args)
    {
        _leftBat.Hit();
    }

    void RightHitButtonHit(object sender, EventArgs args)
    {
        _rightBat.Hit();
    }

    void OnBatHit(object sender, EventArgs args)
    {
        // Hits in any other state, including after GameOver, add nothing.
        if (_currState != State.GamePlay)
        {
            return;
        }

        MelriRia.SoundManager.sharedManager().playEffect(_punchSound);
        BatHitEventArgs hitArgs = (BatHitEventArgs)args;
        Vector2 hitPosition = hitArgs.HitPosition;

        // _hitCount indexes the results in order. With 25 entries, the 25th hit uses index 24,
        // raises the count to 25 and ends the game.
        MelriRia.BonusResultEntry currBonusEntry = _bonusResults[_hitCount];
        AddWinAmount((int)currBonusEntry.EntryValue);
        _hitCount++;

        // The final hit skips the win sound and the coin particles, because GameOver spawns its
        // own particles and sound.
        if (_hitCount == _bonusResults.Count)
        {
            _pinata.SetDamageLevel(3);
            GameOver();
            return;
        }

        MelriRia.SoundManager.sharedManager().playEffect(_winSound);

        // The damage stage follows the hit count after incrementing: counts 1 to 4 give stage 0, 5
        // to 14 give stage 1, and 15 or more give stage 2. Stage 3 is reserved for the final hit.
        if (_hitCount < 5)
        {
            InstantiateParticles(_coinsAndCandiesParticlesPrefab, hitPosition);
            _pinata.SetDamageLevel(0);
        }

        else if (_hitCount < 15)
        {
            InstantiateParticles(_coinsAndCandiesParticlesPrefab, hitPosition);
            _pinata.SetDamageLevel(1);
        }

        else
        {
            InstantiateParticles(_coinsAndCandiesParticlesPrefab, hitPosition);
            _pinata.SetDamageLevel(2);
        }
    }

    void OnBatHitMissed(object sender, EventArgs args)
    {
    }

    void InstantiateParticles(GameObject particlesPrefab, Vector2 position)
    {
        GameObject particles = (GameObject)GameObject.Instantiate(particlesPrefab);
        particles.transform.parent = _particlesLayer.transform;

        // Keeps the hit's x and y but uses the particles layer's z.
        Vector3 particlesPosition = new Vector3(position.x, position.y, _particlesLayer.transform.position.z);
        particles.transform.position = particlesPosition;
    }

    void OnDialogClose(object sender, EventArgs args)
    {
        _currState = State.GamePlay;
        SetHitButtonsStatus(true);
    }

    void AddWinAmount(int win)
    {
        _currWin += win;
        _scoreBar.SetScore(_currWin);
    }

    void SetHitButtonsStatus(bool enabled)
    {
        _leftHitButton.enabled = enabled;
        _rightHitButton.enabled = enabled;
    }
}
