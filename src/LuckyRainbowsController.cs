using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

/// <summary>
/// Bonus where the player moves a pot between rainbows to catch sliding coins. Coin values come in
/// order from a preset result list, and the game ends on the first catch after that list runs out.
/// </summary>
public class LuckyRainbowsController: AbstractBonus
{
	private const int InitialSelectedRainbow = 2;
	/// <summary>
	/// Valid rainbow indices are 0 to 3; SetSelectedRainbow rejects anything outside that range.
	/// </summary>
	private const int MaxNumOfRainbows = 4;

	// Objects placeholders fields
	public List <GameObject> _potsPlaceholders;
	public List <GameObject> _rainbows;
	public GameObject _potObject;

	// Sliding coin instantiation field. Coins are instantiated at runtime.
	public GameObject _slidingCoinPrefab;
	public GameObject _coinScoreTextPrefab;
	public GameObject _leprechaunPrefab;

	public GameObject _scoreBarObject;
	public GameObject _instructionsObject;

	// Sounds
	public AudioClip _backgroundMusic;
	public AudioClip _coinCollected;
	public AudioClip _leprechaunLaugh;

	// Score bar
	public GameObject _scoreAmountTextObject;

	PotScript _potScript;
	tk2dTextMesh _scoreAmountTextMesh;

	private int _score;
	private int _numOfCoinsCollected;
	private int _currCoinResultIndex;

	private List<BonusResultEntry> _bonusResults;

	// Positions of top and bottom boundaries of the screen
	private Vector3 _screenTopEdge;
	private Vector3 _screenBottomEdge;

	/// <summary>
	/// This must match the pot position set in Start, because GameOver stops generation on this
	/// rainbow.
	/// </summary>
	private int _selectedRainbow = InitialSelectedRainbow;

	private System.Action<int> _onBonusEnd;

	enum State
	{
		WaitForFirstSelection,
		GamePlay,
		GameOver
	}

	private State _currState;

	// Tentative bonus win. Should come from server.
	private int _bonusWin = 500; 

	// Tentative value. Should be calculated based on bonus win.
	private int _maxCoinsToCollect = 20; 

	// Singleton
	private static LuckyRainbowsController _theInstance;
	public static LuckyRainbowsController Instance()
	{
		return _theInstance;
	}

	private int finalWinAmount;

	/// <summary>
	/// The same amount is both the target total split across coins and the value reported at the
	/// end. Called before Start, since Start reads _bonusWin to build the results.
	/// </summary>
	public override void StartBonus (int scoreAmount, System.Action<int> onBonusEnd)
	{
		finalWinAmount = scoreAmount;
		_bonusWin = scoreAmount;
		_onBonusEnd = onBonusEnd;
	}

	// Use this for initialization
	void Awake()
	{
		// Set in Awake so RainbowScript.Start, which reads Instance(), finds it whichever Start
		// runs first.
		_theInstance = this;
	}

	void Start()
	{

		_potScript = _potObject.GetComponent<PotScript>();

		_scoreAmountTextMesh = _scoreAmountTextObject.GetComponent<tk2dTextMesh>();

		// Rainbow at index 2 is the initially selected one
		SetSelectedRainbow(InitialSelectedRainbow);

		// By default, the first pot is empty
		_potScript.SetFillLevel(0);

		// Hook to rainbow events
		foreach (var rainbow in _rainbows)
		{
			var rainbowScript = rainbow.GetComponent<RainbowScript>();
			rainbowScript.CoinCollected += OnCoinCollected;
			rainbowScript.RainbowSelected += OnRainbowSelected;
			rainbowScript.CoinGenerated += OnCoinGenerated;
		}


		// The win is split into at most _maxCoinsToCollect entries whose unit is
		// LOWEST_BONUS_DENOMINATOR.
		var resGenerator = (LimitedLengthBonusResultsGenerator) BonusResultsGeneratorFactory.GetResultsGenerator (BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);

		_bonusResults = resGenerator.GenerateBonusResults (_bonusWin, _maxCoinsToCollect, LOWEST_BONUS_DENOMINATOR);

		// Only Coin entries are logged, for example "100, 50, ", with a trailing separator left in
		// place.
		string resultsValues = string.Empty;
		foreach (var result in _bonusResults)
		{
			if (result.EntryType == BonusEntryType.DecimalValue)
			{
				resultsValues += (int) result.EntryValue + ", ";
			}
		}

		LogManager.sharedManager.Log(string.Format ("Bonus Win={0}, Results: {1}", _bonusWin, resultsValues));

		// Get the boundaries of the visible screen
		_screenTopEdge = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.0f, 0.0f));
		_screenBottomEdge = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.0f, 0.0f));

		SoundManager.sharedManager().crossInBackgroundMusic(_backgroundMusic);
	}

	void Update ()
	{
	}

	/// <summary>
	/// With no children, the object's own Renderer is required. With children, every child needs a
	/// Renderer, or the loop throws.
	/// </summary>
	private Bounds GetGameObjectBounds(GameObject obj)
	{
		// Adaptation of: http://answers.unity3d.com/answers/357278/view.html

		var center = Vector3.zero;

		// If the object has no children, use plain bounds
		if (obj.transform.childCount == 0)
			return obj.GetComponent<Renderer>().bounds;

		// If the object contains children, compute the center as average of children positions
		foreach (Transform child in obj.transform)
		{
			center += child.gameObject.GetComponent<Renderer>().bounds.center;
		}
		// This center only seeds the bounds; Encapsulate widens them to cover every child anyway.
		center /= obj.transform.childCount;

		// Encapsulate all children bounds in one bounds object
		var bounds = new Bounds (center, Vector3.zero);
		foreach (Transform child in obj.transform)
		{
			bounds.Encapsulate(child.gameObject.GetComponent<Renderer>().bounds);
		}

		return bounds;


	}

	/// <summary>
	/// The full height is twice the extents, so each bar ends up one full height in from its edge.
	/// </summary>
	private void AlignUIElements()
	{
		var topEdge = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1, 0));
		var bottomEdge = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.0f, 0));

		var scoreBarSize = GetGameObjectBounds (_scoreBarObject);
		var instructionSize = GetGameObjectBounds (_instructionsObject);

		// Lock score bar at the bottom of the screen
		_scoreBarObject.transform.position = new Vector3 (bottomEdge.x, bottomEdge.y + scoreBarSize.extents.y * 2, _scoreBarObject.transform.position.z);

		// Lock instructions at the top of the screen
		_instructionsObject.transform.position = new Vector3 (topEdge.x, topEdge.y - instructionSize.extents.y * 2, _instructionsObject.transform.position.z);

	}

	// Setup the pot position on the selected rainbow
	private void SetSelectedRainbow(int index)
	{
		if (index < 0 || index >= MaxNumOfRainbows)
		{
			LogManager.sharedManager.LogError(string.Format("Invalid rainbow index. index={0}", index));
			return;
		}
		_potObject.transform.position = _potsPlaceholders[index].transform.position;

		_selectedRainbow = index;
	}

	/// <summary>
	/// Maps the catch count to pot sprites: 0 gives 0, 1–7 gives 1, 8–15 gives 2, and 16 or more
	/// gives 3.
	/// </summary>
	private void UpdatePotFillLevel()
	{
		int fillLevel = 0;

		if (_numOfCoinsCollected >= 1 && _numOfCoinsCollected <= 7)
		{
			fillLevel = 1;
		}
		else if (_numOfCoinsCollected >= 7 + 1 &&
			_numOfCoinsCollected <= 15)
		{
			fillLevel = 2;
		}
		else if (_numOfCoinsCollected >= 15 + 1)
		{
			fillLevel = 3;
		}

		_potScript.SetFillLevel(fillLevel);
	}

	/// <summary>
	/// The first click starts coin flow on every rainbow; later clicks only move the pot. Clicks in
	/// GameOver are ignored.
	/// </summary>
	private void OnRainbowSelected(object sender, System.EventArgs args)
	{
		RainbowSelectedEventArgs selectedArgs = (RainbowSelectedEventArgs)args;

		var selectedRainbowIndex = selectedArgs.RainbowIndex;

		// On the first time, a rainbow gets selected we start the game
		if (_currState == State.WaitForFirstSelection)
		{
			SetSelectedRainbow (selectedRainbowIndex);
			FadeOutInstructions();

			foreach(var rainbow in _rainbows)
			{
				var rainbowScript = rainbow.GetComponent<RainbowScript>();
				rainbowScript.SetCoinsGeneration(true);
			}

			_currState = State.GamePlay;
		}
		else if (_currState == State.GamePlay)
		{
			SetSelectedRainbow (selectedRainbowIndex);
		}
	}

	private void OnCoinGenerated(object sender, System.EventArgs args)
	{
	}

	/// <summary>
	/// Returns -1 once the list is exhausted and keeps advancing the index, so every later call
	/// also returns -1.
	/// </summary>
	private int GetNextCoinValue()
	{
		int value = -1;
		if (_currCoinResultIndex < _bonusResults.Count)
		{
			value = (int) _bonusResults[_currCoinResultIndex].EntryValue;
		}

		_currCoinResultIndex++;

		return value;

	}

	private void GameOver()
	{
		_currState = State.GameOver;

		// Only the selected rainbow is stopped; the other rainbows keep their generation flag set.
		var rainbow = _rainbows[_selectedRainbow];
		var rainbowScript = rainbow.GetComponent<RainbowScript>();

		rainbowScript.SetCoinsGeneration(false);

		// This will end the bonus
		StartCoroutine(GameOverCoroutine());
	}

	IEnumerator GameOverCoroutine()
	{
		SoundManager.sharedManager().playEffect(_leprechaunLaugh, null);
		var leprechaun = Instantiate(_leprechaunPrefab) as GameObject;

		// Assign the leprechaun to the bonus object
		leprechaun.transform.parent = this.transform;

		var leprechaunDestination = _potObject.transform.position;

		// Offsets in world units place the leprechaun above and in front of the pot.
		leprechaunDestination.x += 15.0f;
		leprechaunDestination.y += 170.0f;
		leprechaunDestination.z -= 0.5f;

		leprechaun.transform.position = leprechaunDestination;

		// The wait must cover the leprechaun animation, or the screen closes mid-animation.
		yield return new WaitForSeconds(4); //Leprechaun duration is deginedin its animation

		// Close game menu and report about bonus end
		var screen = GetComponent<MelriRia.Screen>();
		screen.Close(() =>
		{ 
			SoundManager.sharedManager().crossInSpinSound();
			// Reports the amount given to StartBonus, not the sum of caught coins in _score.
			_onBonusEnd(finalWinAmount);
		});
	}

	private void FadeOutInstructions()
	{
		var tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		tweenConfig.delay = 0;

		// Fades alpha to 0 while keeping RGB white. The second setEaseType overrides ExpoInOut, so
		// SineIn applies.
		var tweenColor = new ColorTweenProperty("color", new Color(1,1,1,0), false);
		tweenConfig.addTweenProperty(tweenColor);
		tweenConfig.setEaseType(GoEaseType.SineIn);

		var spriteText = _instructionsObject.GetComponent<tk2dTextMesh>();

		// The score bar and pot become visible only when the fade completes, so the pot cannot be
		// hit before then.
		var gt = new GoTween(spriteText, 0.2f, tweenConfig,
			(AbstractGoTween tween) =>  { _scoreBarObject.SetActive(true); _potScript.SetVisible(true); }
		);


		Go.addTween(gt);
	}

	private void OnCoinCollected(object sender, System.EventArgs args)
	{
		if (_currState == State.GameOver)
		{
			return;
		}
		// The count and pot level rise even on the catch that ends the game.
		_numOfCoinsCollected++;

		UpdatePotFillLevel();

		var value = GetNextCoinValue();

		if (value == -1)
		{
			GameOver();
			return;
		}

		SoundManager.sharedManager().playEffect(_coinCollected, null);

		// Generate coin score animation

		Vector3 spawnPos = _potObject.transform.position;
		spawnPos.y += 50.0f;
		spawnPos.z = -10.0f;

		var textScore = Instantiate(_coinScoreTextPrefab, spawnPos, Quaternion.identity) as GameObject;

		// Assign the coin score text to the bonus object. This will destroy it when the bonus
		// object is destroyed.
		textScore.transform.parent = this.gameObject.transform;

		var coinScoreScript = textScore.GetComponent<CoinScoreTextScript>();

		coinScoreScript.SetScore(value);

		_score += value;
		_scoreAmountTextMesh.text = _score.ToString();
	}
}
