using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace MelriRia.Bonuses
{
	// The script handles the flow of the game.
	public class DiscusBonus : AbstractBonus {

		// The callback to be fired after the bonus has finished.
		public System.Action<int> onBonusEnd = null;

		// The background object.
		public GameObject background = null;

		// The render object.
		[SerializeField]
		private MeshRenderer m_RenderScreen;
		private RenderTexture m_TargetTexture;

		// The disc prefabs.
		public List<GameObject> discPrefabs;

		// The disc spawner prefab.
		public GameObject discSpawnerprefab;
		private ISpawner discSpawner;

		// The generated discs.
		List<GameObject> generatedItems;

		// Max discus to explode.
		public int maxDiscsToExplode;
		// Win amount per disc.
		private float amountPerDisc = 0f;

		// The prefab of the disc explosion.
		public GameObject lightningPrefab;

		// The head prefab.
		public GameObject headObject;
		// The heads contoller component.
		private HeadController head;
		// The head left mouth piece.
		public GameObject mouthLeft;
		// The head right mouth piece.
		public GameObject mouthRight;
		// the head top mouth piece.
		public GameObject mouthTop;
		// the head bottom mouth piece.
		public GameObject mouthBottom;
		// power bar controller.
		public PowerBarController powerBar;

		// the instruction screen.
		public GameObject instructionScreen;
		// the instructions object.
		public GameObject instructions;
		// go button controller.
		public ClickButton goButton;

		// the darken layer object.
		public GameObject darkenLayer;

		// score.
		private int score = 0;
		// An object containing the scroe.
		public TextMeshPro scoreTextObject;

		// The final win amount.
		private float finalWinAmount = 0;
		private float _finalWinAmount = 0;
		// final score object.
		public GameObject finalScore;
		// The final score object.
		public TextMeshPro finalScoreTextObject;
		// The final score amount.
		public GameObject finalScoreAmount;

		// The camera in the scehe.
		public Camera bonusCamera;

		#region sounds

		// Play the game background music.
		public AudioClip backGroundMusic;
		// Play when a bonus points are granted.
		public AudioClip winBonusSound;
		// Play when the head is opened.
		public AudioClip mouthOpenSound;
		// Play when the head shoots discs.
		public AudioClip discFlightSound;
		// Play when an explosion occurs.
		public AudioClip discExplodeSound;

		#endregion

		// The screen component.
		private Screen screen;

		// The end animation state.
		private bool isAnimationComplete = false;
		private bool isFinished = false;
		private GoTween amountCounterTween;

		// The script's bonus results.
		private List<BonusResultEntry> bonusResults;
		// The array index.
		private int resultsIndex = 0;

		private void OnDestroy()
		{
			// The render texture is created in code, so it is destroyed here with the bonus.
			GameObject.Destroy(m_TargetTexture);
		}

		// assign the callbacks.
		private void Awake () {

			// 1136 x 768 is the fixed render resolution used for the touch ratio below.
			m_TargetTexture = new RenderTexture(1136, 768, 24, RenderTextureFormat.ARGB32);

			goButton.clicked += startGame;
			head = headObject.GetComponent<HeadController> ();
			head.finishedPreperations += StartPlay;
			discSpawner = discSpawnerprefab.GetComponent<ISpawner> ();
			discSpawner.itemGenerated += itemGenerated;
			generatedItems = new List<GameObject> ();
		}
		
		// Use this for initialization
		void Start () {
			screen = GetComponent<Screen>();
			m_RenderScreen.sharedMaterial.SetTexture("_MainTex", m_TargetTexture);
			bonusCamera.targetTexture = m_TargetTexture;
			showInstructions ();
		}

		// Update is called once per frame
		void Update () {
			scoreTextObject.text = score.ToString();

			// get touch.
			if(Input.GetMouseButtonDown(0))
			{
				// get the ratio between game resolution and device resolution.
				float xRatio = 1136f / UnityEngine.Screen.currentResolution.width;
				float yRatio = 768f / UnityEngine.Screen.currentResolution.height;
				// Get the screen coordinates of the touch.
				Vector2 screenCoords = new Vector2(Input.mousePosition.x , Input.mousePosition.y );
				// Convert the coordinates to world coordinates.
				Vector3 worldCoords = UnityEngine.Camera.main.ScreenToWorldPoint(screenCoords);
				// cast the ray.
				Ray forwardRay = bonusCamera.ScreenPointToRay(new Vector2(worldCoords.x, worldCoords.y));
				// get the game object.
				RaycastHit rayCast;
				if ( Physics.Raycast (forwardRay, out rayCast) && rayCast.collider != null && rayCast.collider.gameObject != null) {
					// if an object was detected, find it's button component and fire a callback.
					IClickableButton currentButton = rayCast.collider.gameObject.GetComponent<IClickableButton> ();
					if (currentButton != null) {
						// Any IClickableButton is handled, covering both discs and the go button.
						currentButton.Clicked ();
					}
				}
			}
		}

		public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
		{
			SoundManager.sharedManager().crossInBackgroundMusic(backGroundMusic);

			this.finalWinAmount = scoreAmount;

			Debug.Log("bonus final win amount: " + finalWinAmount);

			this.onBonusEnd = onBonusEnd;

			var resultsGenerator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
			resultsGenerator.isMinLengthStripRequest = true;
			resultsGenerator.MinimumLengthStrip = 14;
			// Results are a split of scoreAmount into at least 14 entries; each destroyed disc
			// pays out the next entry in order.
			bonusResults = resultsGenerator.GenerateBonusResults (scoreAmount, maxDiscsToExplode, LOWEST_BONUS_DENOMINATOR);
		}

		private void update()
		{
			scoreTextObject.text = score.ToString();
		}

		// show the instructions of the game.
		private void showInstructions()
		{
			// show the darken layer.
			darkenLayer.SetActive (true);
		}

		// hide the instructions when the game starts.
		private void hideInstructions()
		{
			instructions.SetActive (false);
			goButton.gameObject.SetActive (false);
		}

		// show the final score.
		private void showFinalScore()
		{
			darkenLayer.SetActive (true);
			finalScore.SetActive (true);
			instructionScreen.SetActive (true);
		}

		// start the play.
		private void startGame()
		{
			var scaleDown = instructionScreen.transform.scaleTo (0.3f, Vector3.zero);
			scaleDown.setOnCompleteHandler ((tween) => {
				instructionScreen.SetActive (false);
				darkenLayer.SetActive (false);
				SoundManager.sharedManager().playEffectFromClip (mouthOpenSound);
				head.OpenMouth ();
			});
		}

		// after finished, run the discusSpawner spawning.
		private void StartPlay()
		{
			// Set the top, bottom, left and right boundaries.
			discSpawner.SetSpawnBoundries (mouthLeft.transform.localPosition.x, mouthRight.transform.localPosition.x,
				mouthTop.transform.localPosition.y, mouthBottom.transform.localPosition.y);
			// Start spawning.
			discSpawner.StartSpawn (discPrefabs);
		}

		// enable the animation counter.
		public void endGame()
		{

			hideInstructions ();
			showFinalScore ();

			// Cross in, background
			SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
			// play the bonus sound.
			SoundManager.sharedManager().playEffectFromClip (winBonusSound);

			// start the tween flow: final score scale up.
			var scaleUp = instructionScreen.transform.scaleTo (0.3f, Vector3.one);

			// The counter tweens finalWinProp from zero to the win over 1.5 seconds after the
			// scale-up.
			var target = finalWinAmount;
			var config = new GoTweenConfig (); 
			config.setEaseType (GoEaseType.Linear);
			var finalWinTween = new FloatTweenProperty("finalWinProp", target, false);
			config.addTweenProperty(finalWinTween);

			amountCounterTween = new GoTween (this, 1.5f, config, 
				(tween) => {
				});
			amountCounterTween.setOnCompleteHandler ((tween) => {
				isAnimationComplete = true;
				StartCoroutine(finishGame());
			});
			
			GoTweenChain chain = new GoTweenChain();
			chain.append( scaleUp );
			chain.append( amountCounterTween );
			chain.play();
		}

		public float finalWinProp {
			set {
				_finalWinAmount = value;
				finalScoreTextObject.text = Tools.getNumericFormatString( _finalWinAmount );
			}
			get {
				return _finalWinAmount;
			}
		}

		#region BattleBonusAnimationControllerCallbacks

		private IEnumerator finishGame()
		{
			yield return new WaitForSeconds (3);
			screen.Close(() => {
				// nothing to do.
			});
			// call the controller's onBonusEnd.
			onBonusEnd((int)finalWinAmount);
		}
		#endregion

		#region callbacks from the discus

		// callback for assigning the code to the discus.
		private void itemGenerated (GameObject item)
		{
			IProjectile discus = item.GetComponent<IProjectile> ();
			discus.onDestroyed += discDestroyed;
			discus.onLeftScreen += discLeftScreen;
			discus.onFlyBy += discFlyBy;
			generatedItems.Add (item);
		}

		// callback for destroying the discu.
		private void discDestroyed (GameObject disc)
		{
			// discs hit after the last result do not count.
			if (isFinished)
				return;
			// get the amount per disc for the power bar.
			amountPerDisc = (int)bonusResults[resultsIndex].EntryValue / finalWinAmount;
			powerBar.LowerBar (amountPerDisc);
			// instantiate the disc explosion effect.
			GameObject effectPrefab = Instantiate(lightningPrefab, new Vector3 (disc.transform.position.x,
			                                               disc.transform.position.y, 
			                                               disc.transform.position.z), Quaternion.identity) as GameObject;
			// With 14 entries, speed-ups begin from the fourth hit, at index 3 where index plus
			// one reaches 14 / 4 = 3.
			if (resultsIndex + 1 == bonusResults.Count) {
				discSpawner.SpeedUp ();
			}
			// speed up the discs.
			else if (resultsIndex + 1 >= bonusResults.Count / 2) {
				discSpawner.SpeedUp ();
			} else if (resultsIndex + 1 >= bonusResults.Count / 4) {
				discSpawner.SpeedUp ();
			}
			// play the sound.
			SoundManager.sharedManager().playEffectFromClip (discExplodeSound);
			int winAmount = (int)bonusResults [resultsIndex].EntryValue;
			score += winAmount;
			// if it's the last disc.
			if (resultsIndex + 1 == bonusResults.Count) {
				// Later hits return early, so no index past the last result is read.
				isFinished = true;
				// stop spawning.
				discSpawner.StopSpawn ();
				// end game after delay.
				Invoke ("endGame", 2f);
			} 
			// else increase the index.
			else {
				resultsIndex++;
			}
		}

		// callback for disc left screen.
		private void discLeftScreen (GameObject disc)
		{
			// shake the head and the background.
			var timeToShake = 1f;
			var background = this.background.transform.shake (timeToShake, new Vector3 (2, 2, 0), GoShakeType.Position, 1);
			var head = headObject.transform.shake (timeToShake, new Vector3 (2, 2, 0), GoShakeType.Position, 1);
			// play the tweens.
			background.play ();
			head.play ();
		}

		// callback for disc flyby.
		private void discFlyBy (GameObject disc)
		{
			// play filght sound.
			SoundManager.sharedManager().playEffectFromClip (discFlightSound);
		}
	
		#endregion
	}
}
