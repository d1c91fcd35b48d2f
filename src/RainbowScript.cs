using UnityEngine;

/// <summary>
/// One rainbow lane. It spawns one sliding coin at a time and forwards clicks and catches to the
/// controller.
/// </summary>
public class RainbowScript : MonoBehaviour
{
	// Index of this specific rainbow from the list of all rainbows in the controller
	public int _rainbowIndex;

	// Position of the sliding coin object
	public Vector3 _coinsSourcePosition;
	private GameObject _slidingCoinObj;

	private CoinScript _slidingCoinScript;
	private LuckyRainbowsController _controller;

	public System.EventHandler CoinCollected;
	public System.EventHandler RainbowSelected;
	public System.EventHandler CoinGenerated;

	private bool _generateCoins;

	void Start()
	{
		_controller = LuckyRainbowsController.Instance();
		// Deferred with Invoke so _generateCoins is checked after setup. Before the first
		// selection it returns without spawning.
		Invoke("InstantiateCoin", 0.0f);
	}

	void Update()
	{
		// Check for mouse button down
		if (Input.GetMouseButtonDown(0)) 
		{
			//create a ray cast and set it to the mouses cursor position in game
			var worldPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// A zero-direction ray acts as a point test; it reports only the collider under the
			// cursor.
			var hitInfo = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(worldPoint),Vector2.zero);

			// Notify listeners only if the hit is on this rainbow
			if (hitInfo && hitInfo.collider.gameObject == this.gameObject) 
			{
				NotifyRainbowSelectedEvent();
			}
		}
	}

	private void NotifyRainbowSelectedEvent()
	{
		if (null != RainbowSelected)
		{
			RainbowSelectedEventArgs args = new RainbowSelectedEventArgs();
			args.RainbowIndex = _rainbowIndex;
			RainbowSelected(this.gameObject, args);
		}
	}

	private void InstantiateCoin()
	{
		if (!_generateCoins)
		{
			return;
		}

		// Per-lane tags are Coin1 to Coin4, from the zero-based index plus one.
		string coinTag = "Coin" + (_rainbowIndex + 1);

		_slidingCoinObj = Instantiate(_controller._slidingCoinPrefab) as GameObject;
	
		// Assign the coin to the rainbow object to be deleted when we delete the rainbow
		_slidingCoinObj.transform.parent = transform.parent.transform;
	
		_slidingCoinObj.transform.localPosition= _coinsSourcePosition;
		_slidingCoinObj.tag = coinTag;
		_slidingCoinScript = _slidingCoinObj.GetComponentInChildren<CoinScript>();
		// This is a Transform despite its name. The sprite child must exist, or the next line
		// throws.
		var coinScript = _slidingCoinObj.transform.FindChild ("coinSprite");
		coinScript.gameObject.tag = coinTag;
		_slidingCoinScript.CoinCollected += OnCoinCollected;
		_slidingCoinScript.CoinHitGround += OnCoinHitGround;
		_slidingCoinScript.CoinClicked += OnCoinClicked;

		if (null != CoinGenerated)
		{
			CoinGenerated (this.gameObject, System.EventArgs.Empty);
		}
	}

	private void OnCoinCollected(object sender, System.EventArgs args)
	{
		GameObject coin = (GameObject)sender;
		coin.GetComponent<Renderer>().enabled = false;

		if (null != CoinCollected)
		{
			CoinCollected(this.gameObject, System.EventArgs.Empty);
		}
	}

	private void OnCoinHitGround(object sender, System.EventArgs args)
	{
		GameObject coin = (GameObject)sender;
	
		//Particle effect is attached to the coin so we need to remove the coin's parent, too. 
		Destroy (coin.transform.parent.gameObject);
		InstantiateCoin();
	}

	private void OnCoinClicked(object sender, System.EventArgs args)
	{
		NotifyRainbowSelectedEvent();
	}

	public void SetCoinsGeneration(bool enabled)
	{
		_generateCoins = enabled;
		// Enabling spawns immediately. Calling it twice spawns two coins on this lane.
		if (enabled)
		{
			InstantiateCoin();
		}
	}
}

public class RainbowSelectedEventArgs: System.EventArgs
{
	public int RainbowIndex
	{
		get;
		set;
	}
}
