/*
 * Shows a collect panel that slides in from below when enabled, and when disabled shows a time
 * string, then slides the panel out after a delay. SetPanelStatus is the entry point. It ignores
 * calls that match the panel's current active state and calls that arrive while a slide tween
 * runs. SlideIn and SlideOut set _slideTweenActive, and their tween completion callbacks clear it.
 * _slideOutCoroutineStarted keeps a single delayed slide-out pending at a time.
 */
using UnityEngine;
using System.Collections;

public class LegendSlotsLobbyCollectPanel: MonoBehaviour {

	public tk2dTextMesh _collectText;
	public tk2dTextMesh _collectTimeText;

	private bool _slideTweenActive;
	private string _initialCollectText;
	private bool _slideOutCoroutineStarted;

	// Use this for initialization
	void Awake () {
		_slideTweenActive = false;
		_slideOutCoroutineStarted = false;
		_initialCollectText = _collectText.text;
	}

	void Start() {
		// The panel starts hidden, so the first SetPanelStatus(true) passes the activeInHierarchy
		// check and slides it in.
		gameObject.SetActive(false);

		_collectText.enabled = true;
		_collectTimeText.enabled = false;
	} 
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetPanelStatus(bool enabled, string collectTimeString) {
		// For example, true while already active, or false while hidden, does nothing. Requests
		// made during a tween are dropped, not queued.
		if (enabled == gameObject.activeInHierarchy ||
		    _slideTweenActive) {
			return;
		}

		if (enabled) {
			// Enable collect text
			_collectText.gameObject.SetActive(true);
			_collectTimeText.gameObject.SetActive(false);
			
			// Move out of display area
			Vector3 position = gameObject.transform.localPosition;
			// Lowers the panel by its renderer's bounds height so the slide-in starts below its
			// resting spot.
			position.y = position.y - gameObject.GetComponent<Renderer>().bounds.size.y;
			gameObject.transform.localPosition = position;

			// Slide in
			SlideIn();
		}
		else {
			// Enable collect time text
			_collectText.gameObject.SetActive(false);
			_collectTimeText.gameObject.SetActive(true);
			_collectTimeText.text = collectTimeString;

			// Repeated false calls while the delay runs only refresh the time text and don't start
			// another coroutine.
			if (!_slideOutCoroutineStarted) {
				StartCoroutine(StartPanelSlideOutCoroutine(collectTimeString));
			}
		}
	}

	private IEnumerator StartPanelSlideOutCoroutine(string collectTimeString)
	{
		_slideOutCoroutineStarted = true;
		// The time text stays on screen for three seconds before the slide-out begins.
		yield return new WaitForSeconds(3.0f);

		// Slide out
		SlideOut(()=>{
			// The flag clears only after the 4-second slide-out finishes, so false calls during
			// the tween can't start a second coroutine.
			_slideOutCoroutineStarted = false;
		});
	}
	
	
	private void SlideIn() {
		_slideTweenActive = true;

		// Enable collect panel
		gameObject.SetActive(true);

		// Tween collect panel
		GoTweenConfig slideTweenConfig = new GoTweenConfig();
		// Target is x 0, y 61, with z taken from the current world position. The move takes 2
		// seconds with sine easing.
		PositionTweenProperty slidePositionTween = new PositionTweenProperty(new Vector3(0.0f, 61, transform.position.z) , false, true);
		slideTweenConfig.addTweenProperty( slidePositionTween );
		slideTweenConfig.setEaseType(GoEaseType.SineInOut);

		GoTween tween = new GoTween(transform, 2.0f, slideTweenConfig, (tween_) => {
			_slideTweenActive = false;
		} );

		Go.addTween(tween);
	}
	
	private void SlideOut(System.Action onCompletion) {
		_slideTweenActive = true;
		
		// Tween collect panel
		GoTweenConfig slideTweenConfig = new GoTweenConfig();
		// Target y is the negative of the renderer's height, which moves the panel below its
		// resting area.
		PositionTweenProperty slidePositionTween = new PositionTweenProperty(new Vector3(0.0f, -gameObject.GetComponent<Renderer>().bounds.size.y, transform.position.z) , false, true);
		slideTweenConfig.addTweenProperty( slidePositionTween );
		slideTweenConfig.setEaseType(GoEaseType.SineInOut);
		
		GoTween tween = new GoTween(transform, 4.0f, slideTweenConfig, (tween_) => {
			// Deactivating at the end makes activeInHierarchy false, so the next
			// SetPanelStatus(true) slides the panel in again.
			gameObject.SetActive(false);
			
			_slideTweenActive = false;
			onCompletion();
		} );
		
		Go.addTween(tween);
	}
}
